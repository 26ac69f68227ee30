/*
 * Adds dbo.PriceListProducts, which links a product to a price list with a price and an optional
 * Vats row. Down mirrors Up by dropping the foreign keys, then their indexes, then the table.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;

    public partial class PriceListProduct : DbMigration
    {
        public override void Up()
        {
            // PriceListProductId has no identity option, so each insert supplies its own key.
            // VatId is the only nullable foreign key, and RowVersion is a plain nullable binary of
            // up to 8 bytes rather than a store-managed rowversion.
            CreateTable(
                "dbo.PriceListProducts",
                c => new
                    {
                        PriceListProductId = c.Int(nullable: false),
                        PriceListId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        VatId = c.Int(),
                        Price = c.Decimal(nullable: false, precision: 18, scale: 2),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PriceListProductId)
                .ForeignKey("dbo.PriceLists", t => t.PriceListId)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.Vats", t => t.VatId)
                .Index(t => t.PriceListId)
                .Index(t => t.ProductId)
                .Index(t => t.VatId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.PriceListProducts", "VatId", "dbo.Vats");
            DropForeignKey("dbo.PriceListProducts", "ProductId", "dbo.Products");
            DropForeignKey("dbo.PriceListProducts", "PriceListId", "dbo.PriceLists");
            DropIndex("dbo.PriceListProducts", new[] { "VatId" });
            DropIndex("dbo.PriceListProducts", new[] { "ProductId" });
            DropIndex("dbo.PriceListProducts", new[] { "PriceListId" });
            // Dropping the table discards every stored product price of every price list.
            DropTable("dbo.PriceListProducts");
        }
    }
}
