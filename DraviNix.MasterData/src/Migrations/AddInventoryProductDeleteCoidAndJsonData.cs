/*
 * Adds a non-null integer column and a nullable string column to inventory products; Down drops
 * them again in reverse order.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddInventoryProductDeleteCoidAndJsonData : DbMigration
    {
        public override void Up()
        {
            // Unlike DeleteCOID on VAT regimes, no default value is given here.
            AddColumn("dbo.InventoryProducts", "DeleteCOID", c => c.Int(nullable: false));
            AddColumn("dbo.InventoryProducts", "JSONData", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.InventoryProducts", "JSONData");
            DropColumn("dbo.InventoryProducts", "DeleteCOID");
        }
    }
}
