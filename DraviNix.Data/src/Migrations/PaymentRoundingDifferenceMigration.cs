/*
 * Adds a nullable decimal(18,2) PaymentRoundingDifference column to sales transaction details.
 * Down drops it, and existing rows get NULL because no default is given.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PaymentRoundingDifferenceMigration : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.SalesTransactionDetails", "PaymentRoundingDifference", c => c.Decimal(precision: 18, scale: 2));
        }
        
        public override void Down()
        {
            DropColumn("dbo.SalesTransactionDetails", "PaymentRoundingDifference");
        }
    }
}
