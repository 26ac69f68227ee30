/*
 * Adds a required decimal MoneyInOutAmount column to sales transaction details, and drops it on
 * rollback.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddMoneyInOutAmount : DbMigration
    {
        public override void Up()
        {
            // Precision 18 with scale 2 allows up to 16 digits before the decimal point and 2
            // after, for example 1234.56.
            AddColumn("dbo.SalesTransactionDetails", "MoneyInOutAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
        
        public override void Down()
        {
            DropColumn("dbo.SalesTransactionDetails", "MoneyInOutAmount");
        }
    }
}
