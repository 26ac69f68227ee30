/*
 * Adds a nullable CustomerId and a required NeedsInvoicing flag to dbo.SalesTransactions, and Down
 * drops both in reverse order.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class SalesTransactionCustomerMigration : DbMigration
    {
        public override void Up()
        {
            // Existing rows get no customer and NeedsInvoicing becomes false.
            AddColumn("dbo.SalesTransactions", "CustomerId", c => c.Int());
            AddColumn("dbo.SalesTransactions", "NeedsInvoicing", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Rolling back discards each transaction's customer link and invoicing flag.
            DropColumn("dbo.SalesTransactions", "NeedsInvoicing");
            DropColumn("dbo.SalesTransactions", "CustomerId");
        }
    }
}
