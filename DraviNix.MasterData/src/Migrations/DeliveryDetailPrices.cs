/*
 * Adds a required IsPriceNet flag to PriceListProducts on Up and drops it on Down, so each step
 * undoes the other.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class DeliveryDetailPrices : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.PriceListProducts", "IsPriceNet", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.PriceListProducts", "IsPriceNet");
        }
    }
}
