/*
 * Adds a non-null integer column to inventory products, and every existing row receives the
 * default 3411; Down drops the column again.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class AddInventoryProductTypeCoid : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.InventoryProducts", "InventoryProductTypeCOID", c => c.Int(nullable: false, defaultValue: 3411));
        }
        
        public override void Down()
        {
            DropColumn("dbo.InventoryProducts", "InventoryProductTypeCOID");
        }
    }
}
