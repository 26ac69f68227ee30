/*
 * Adds required GlobalDiscountRate and GlobalDiscountAmount decimal columns to
 * dbo.SalesTransactions, and Down drops them in reverse order.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class SalesTransactionGlobalDiscounts : DbMigration
    {
        public override void Up()
        {
            // Scale 2 keeps two digits after the point and precision 18 leaves 16 before it, so
            // the largest value is 9999999999999999.99.
            AddColumn("dbo.SalesTransactions", "GlobalDiscountRate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.SalesTransactions", "GlobalDiscountAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
        
        public override void Down()
        {
            DropColumn("dbo.SalesTransactions", "GlobalDiscountAmount");
            DropColumn("dbo.SalesTransactions", "GlobalDiscountRate");
        }
    }
}
