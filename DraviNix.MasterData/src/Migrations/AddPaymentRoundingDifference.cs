/*
 * Adds a nullable two-decimal column PaymentRoundingDifference to dbo.SalesTransactionDetails on
 * upgrade and drops it again on rollback.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class AddPaymentRoundingDifference : DbMigration
    {
        public override void Up()
        {
            // No nullable flag is given, so existing rows take null and need no default value.
            AddColumn("dbo.SalesTransactionDetails", "PaymentRoundingDifference", c => c.Decimal(precision: 18, scale: 2));
        }
        
        public override void Down()
        {
            DropColumn("dbo.SalesTransactionDetails", "PaymentRoundingDifference");
        }
    }
}
