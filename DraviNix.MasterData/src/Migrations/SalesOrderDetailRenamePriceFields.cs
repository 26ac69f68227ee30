namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class SalesOrderDetailRenamePriceFields : DbMigration
    {
        /// <summary>
        /// Up adds the new columns before dropping the old ones, and copies existing PriceVatIn and
        /// Discount data on sales order lines into them.
        /// </summary>
        public override void Up()
        {
            AddColumn("dbo.DeliveryDetails", "PriceExVat", c => c.Decimal(precision: 18, scale: 2));
            AddColumn("dbo.DeliveryDetails", "PriceIncVat", c => c.Decimal(precision: 18, scale: 2));
            AddColumn("dbo.DeliveryDetails", "DiscountRate", c => c.Decimal(precision: 18, scale: 2));
            // A non-nullable Boolean added to a table that already has rows needs a default;
            // existing delivery lines get false.
            AddColumn("dbo.DeliveryDetails", "IsPriceNet", c => c.Boolean(nullable: false));
            AddColumn("dbo.SalesOrderDetails", "PriceIncVat", c => c.Decimal(precision: 18, scale: 2));
            AddColumn("dbo.SalesOrderDetails", "DiscountRate", c => c.Decimal(precision: 18, scale: 2));
            Sql("UPDATE dbo.SalesOrderDetails SET PriceIncVat = PriceVatIn, DiscountRate = Discount");
            // The drop follows the data copy, so anything still reading PriceVatIn or
            // Discount fails after Up.
            DropColumn("dbo.SalesOrderDetails", "PriceVatIn");
            DropColumn("dbo.SalesOrderDetails", "Discount");
        }
        
        /// <summary>
        /// Down undoes Up in reverse order, and the restored Discount and PriceVatIn columns come
        /// back empty.
        /// </summary>
        public override void Down()
        {
            AddColumn("dbo.SalesOrderDetails", "Discount", c => c.Decimal(precision: 18, scale: 2));
            AddColumn("dbo.SalesOrderDetails", "PriceVatIn", c => c.Decimal(precision: 18, scale: 2));
            DropColumn("dbo.SalesOrderDetails", "DiscountRate");
            DropColumn("dbo.SalesOrderDetails", "PriceIncVat");
            DropColumn("dbo.DeliveryDetails", "IsPriceNet");
            DropColumn("dbo.DeliveryDetails", "DiscountRate");
            DropColumn("dbo.DeliveryDetails", "PriceIncVat");
            DropColumn("dbo.DeliveryDetails", "PriceExVat");
        }
    }
}
