/*
 * Makes the MoneyInOutAmount column on sales transaction details nullable while keeping
 * decimal(18,2), and makes it required again on rollback.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AlterMoneyInOutAmount : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.SalesTransactionDetails", "MoneyInOutAmount", c => c.Decimal(precision: 18, scale: 2));
        }
        
        public override void Down()
        {
            // Restoring NOT NULL fails while any row still holds a null in this column.
            AlterColumn("dbo.SalesTransactionDetails", "MoneyInOutAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
    }
}
