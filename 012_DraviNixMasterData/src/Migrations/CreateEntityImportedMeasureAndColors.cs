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
                        MeasurementTypeNo = c.String(maxLength: 30),
                        ProductEntityId = c.String(maxLength: 30),
                        ColorEntityID = c.String(maxLength: 30),
                        ItemsInPack = c.String(maxLength: 30),
                        PackItemValue = c.Decimal(precision: 18, scale: 2),
                        UnAssignedItemsInPack = c.Decimal(precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.EntityImportedMeasureAndColorId, clustered: true);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.EntityImportedMeasureAndColors");
        }
    }
}
