namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class DecimalPriceColumnsMigration : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "202105311204486_20210531-2"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            AlterColumn("dbo.Products", "DisplayPurchasePrice", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.Products", "DisplayPurchaseDiscount", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.Products", "DisplayCostPrice", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.Products", "DisplaySalesPrice", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.Products", "DisplayVatRate", c => c.Decimal(precision: 18, scale: 2));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.Products", "DisplayVatRate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.Products", "DisplaySalesPrice", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.Products", "DisplayCostPrice", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.Products", "DisplayPurchaseDiscount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.Products", "DisplayPurchasePrice", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
    }
}
