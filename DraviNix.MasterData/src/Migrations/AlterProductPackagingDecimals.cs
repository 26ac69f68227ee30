/*
 * Widens the decimal scale of the packaging weight and volume columns, keeping precision 18, and
 * narrows both back to two decimals on rollback.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AlterProductPackagingDecimals : DbMigration
    {
        public override void Up()
        {
            // Precision 18 with scale 3 leaves 15 digits before the decimal point.
            AlterColumn("dbo.ProductPackagings", "Weight", c => c.Decimal(precision: 18, scale: 3));
            AlterColumn("dbo.ProductPackagings", "Volume", c => c.Decimal(precision: 18, scale: 6));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.ProductPackagings", "Volume", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.ProductPackagings", "Weight", c => c.Decimal(precision: 18, scale: 2));
        }
    }
}
