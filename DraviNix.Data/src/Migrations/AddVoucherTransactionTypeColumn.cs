/*
 * Adds a nullable voucher transaction type code column to sales transaction details, which is
 * empty on existing rows.
 */
using System.Data.Entity.Migrations;

namespace DraviNix.Data.Migrations
{
    public partial class AddVoucherTransactionTypeColumn : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.SalesTransactionDetails", "VoucherTransactionTypeCOID", c => c.Int());
        }

        public override void Down()
        {
            DropColumn("dbo.SalesTransactionDetails", "VoucherTransactionTypeCOID");
        }
    }
}
