/*
 * Adds a nullable date-time column to inventory products, so existing rows hold null; Down removes
 * the column with its values.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddInventoryProductProcessedDateTime : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.InventoryProducts", "ProcessedDateTime", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.InventoryProducts", "ProcessedDateTime");
        }
    }
}
