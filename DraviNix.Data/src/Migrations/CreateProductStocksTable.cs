/*
 * Creates the ProductStocks table, which holds a commercial and a physical stock quantity for each
 * product and warehouse pair. The table starts with no indexes or foreign keys.
 * AddProductStockIndexesAndForeignKeys adds these for ProductId and WarehouseId.
 */
using System;
using System.Data.Entity.Migrations;

namespace DraviNix.Data.Migrations
{
    public partial class CreateProductStocksTable : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                "dbo.ProductStocks",
                c => new
                    {
                        ProductStockId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        WarehouseId = c.Int(nullable: false),
                        CommercialStockQuantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        PhysicalStockQuantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductStockId);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.ProductStocks");
        }
    }
}
