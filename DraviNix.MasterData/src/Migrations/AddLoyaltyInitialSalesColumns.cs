/*
 * Adds two nullable columns to Companies: a sales count and a sales amount with 18 digits and 2
 * decimals. Down removes them again in reverse order.
 */
using System.Data.Entity.Migrations;

namespace DraviNix.MasterData.Migrations
{
    public partial class AddLoyaltyInitialSalesColumns : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Companies", "LoyaltyInitialSalesCount", c => c.Int());
            AddColumn("dbo.Companies", "LoyaltyInitialSalesAmount", c => c.Decimal(precision: 18, scale: 2));
        }

        public override void Down()
        {
            DropColumn("dbo.Companies", "LoyaltyInitialSalesAmount");
            DropColumn("dbo.Companies", "LoyaltyInitialSalesCount");
        }
    }
}
