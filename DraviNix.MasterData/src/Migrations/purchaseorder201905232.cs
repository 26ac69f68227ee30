/*
 * Renames the purchase order link column in DocumentHistories and its index to shorter names,
 * reversing both on rollback.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class purchaseorder201905232 : DbMigration
    {
        public override void Up()
        {
            RenameColumn("dbo.DocumentHistories", "PurchaseOrder_PurchaseOrderId", "PurchaseOrderId");
            // Renaming only the column leaves the index under its old name, so the index is
            // renamed separately to match.
            RenameIndex("dbo.DocumentHistories", "IX_PurchaseOrder_PurchaseOrderId", "IX_PurchaseOrderId");
        }
        
        public override void Down()
        {
            RenameIndex("dbo.DocumentHistories", "IX_PurchaseOrderId", "IX_PurchaseOrder_PurchaseOrderId");
            RenameColumn("dbo.DocumentHistories", "PurchaseOrderId", "PurchaseOrder_PurchaseOrderId");
        }
    }
}
