/*
 * Adds a required integer DeleteCOID column to dbo.PurchaseOrders. Down drops it again.
 */
using System.Data.Entity.Migrations;
    
namespace DraviNix.MasterData.Migrations
{
    public partial class purchaseorder21051 : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.PurchaseOrders", "DeleteCOID", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            // Values stored in DeleteCOID are discarded.
            DropColumn("dbo.PurchaseOrders", "DeleteCOID");
        }
    }
}
