namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class CreateEntityImportedMeasureAndColors : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                "dbo.EntityImportedMeasureAndColors",
                c => new
                    {
                        EntityImportedMeasureAndColorId = c.Int(nullable: false, identity: true),
                        ParentProductCode = c.String(maxLength: 30),
                        ColorCode = c.String(maxLength: 30),
                        MeasureCode = c.String(maxLength: 30),
                        BarCode = c.String(maxLength: 30),
                        PurchasePrice = c.Decimal(precision: 18, scale: 2),
                        SalesPrice = c.Decimal(precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.EntityImportedMeasureAndColorId, clustered: true);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.EntityImportedMeasureAndColors");
        }
    }
}
