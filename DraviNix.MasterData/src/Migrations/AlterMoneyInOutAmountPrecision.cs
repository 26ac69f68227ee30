namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AlterMoneyInOutAmountPrecision : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            AlterColumn("dbo.SalesTransactionDetails", "MoneyInOutAmount", c => c.Decimal(precision: 18, scale: 2));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.SalesTransactionDetails", "MoneyInOutAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
        
        string IMigrationMetadata.Id
        {
            get { return "202205041408448_20220504-2"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
    }
}
