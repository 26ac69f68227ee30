/*
 * Adds a nullable VoucherId column to dbo.SalesTransactionDetails when upgrading, with no foreign
 * key or index, and drops it when downgrading.
 */
namespace DraviNix.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class SalesTransactionDetailVoucherMigration : DbMigration
    {
        public override void Up()
        {
            // Nullable, so existing detail rows carry no voucher.
            AddColumn("dbo.SalesTransactionDetails", "VoucherId", c => c.Int());
        }
        
        public override void Down()
        {
            // Any voucher values stored in the column are lost here, and running Up again brings
            // the column back empty.
            DropColumn("dbo.SalesTransactionDetails", "VoucherId");
        }
    }
}
