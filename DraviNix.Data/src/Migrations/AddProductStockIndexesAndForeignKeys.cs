/*
 * Indexes ProductStocks on ProductId and WarehouseId and links both columns to their parent
 * tables. Down undoes these steps in reverse order.
 */
using System.Data.Entity.Migrations;

namespace DraviNix.Data.Migrations
{
    public partial class AddProductStockIndexesAndForeignKeys : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.ProductStocks", "ProductId");
            CreateIndex("dbo.ProductStocks", "WarehouseId");
            // With cascade delete, removing a product or warehouse also removes its stock rows.
            AddForeignKey("dbo.ProductStocks", "ProductId", "dbo.Products", "ProductId", cascadeDelete: true);
            AddForeignKey("dbo.ProductStocks", "WarehouseId", "dbo.Warehouses", "WarehouseId", cascadeDelete: true);
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.ProductStocks", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.ProductStocks", "ProductId", "dbo.Products");
            DropIndex("dbo.ProductStocks", new[] { "WarehouseId" });
            DropIndex("dbo.ProductStocks", new[] { "ProductId" });
        }
    }
}
