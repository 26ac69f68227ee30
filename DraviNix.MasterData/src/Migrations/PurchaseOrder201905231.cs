/*
 * Adds drop-shipment support: a flag on companies, an optional link from a purchase order to a
 * company, and two free-text comment columns on orders; rollback removes each in reverse.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PurchaseOrder201905231 : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Companies", "AllowDropShipment", c => c.Boolean(nullable: false));
            // Nullable, so existing orders get no drop-shipment company and the foreign key added
            // below still holds for them.
            AddColumn("dbo.PurchaseOrders", "DropShipmentCompanyId", c => c.Int());
            AddColumn("dbo.PurchaseOrders", "CommentInternal", c => c.String());
            AddColumn("dbo.PurchaseOrders", "CommentExternal", c => c.String());
            CreateIndex("dbo.PurchaseOrders", "DropShipmentCompanyId");
            AddForeignKey("dbo.PurchaseOrders", "DropShipmentCompanyId", "dbo.Companies", "CompanyId");
        }
        
        public override void Down()
        {
            // The foreign key and index depend on the column, so both must go before the column is
            // dropped.
            DropForeignKey("dbo.PurchaseOrders", "DropShipmentCompanyId", "dbo.Companies");
            DropIndex("dbo.PurchaseOrders", new[] { "DropShipmentCompanyId" });
            DropColumn("dbo.PurchaseOrders", "CommentExternal");
            DropColumn("dbo.PurchaseOrders", "CommentInternal");
            DropColumn("dbo.PurchaseOrders", "DropShipmentCompanyId");
            DropColumn("dbo.Companies", "AllowDropShipment");
        }
    }
}
