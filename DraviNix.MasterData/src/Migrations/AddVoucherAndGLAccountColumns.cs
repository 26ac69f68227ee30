/*
 * Adds a text GL account number to PaymentMethods and a nullable, indexed voucher link to
 * SalesTransactionDetails rows. Down undoes each step in reverse order.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class AddVoucherAndGLAccountColumns : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.PaymentMethods", "GLAccountNumber", c => c.String());
            AddColumn("dbo.SalesTransactionDetails", "VoucherId", c => c.Int());
            CreateIndex("dbo.SalesTransactionDetails", "VoucherId");
            AddForeignKey("dbo.SalesTransactionDetails", "VoucherId", "dbo.Vouchers", "VoucherId");
        }
        
        public override void Down()
        {
            // The foreign key and the index are dropped first because SQL Server refuses to drop a
            // column that an index or constraint still uses.
            DropForeignKey("dbo.SalesTransactionDetails", "VoucherId", "dbo.Vouchers");
            DropIndex("dbo.SalesTransactionDetails", new[] { "VoucherId" });
            DropColumn("dbo.SalesTransactionDetails", "VoucherId");
            DropColumn("dbo.PaymentMethods", "GLAccountNumber");
        }
    }
}
