/*
 * Builds and removes the database schema for inventory counts, the products counted in them,
 * warehouse zones and product label requests. Up creates four tables with identity keys, foreign
 * keys into each other and into the existing Codes, Products and Warehouses tables, and an index
 * on each foreign key column. Down undoes Up in reverse dependency order: constraints first, then
 * indexes, then tables. It drops none of the tables these new ones point to.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InventoryTablesMigration : DbMigration
    {
        /// <summary>
        /// Every integer column except the keys is non-nullable, so each row must point at existing
        /// rows in the referenced tables. Only the Description columns accept null.
        /// </summary>
        public override void Up()
        {
            // An inventory points at the Codes table twice, once for its state and once for its
            // type, so the two columns need separate constraints and indexes even though they
            // reference the same table.
            CreateTable(
                "dbo.Inventories",
                c => new
                    {
                        InventoryId = c.Int(nullable: false, identity: true),
                        InventoryStateCOID = c.Int(nullable: false),
                        InventoryTypeCOID = c.Int(nullable: false),
                        WarehouseId = c.Int(nullable: false),
                        DateFrom = c.DateTime(nullable: false),
                        DateTo = c.DateTime(nullable: false),
                        Description = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.InventoryId)
                .ForeignKey("dbo.Codes", t => t.InventoryStateCOID)
                .ForeignKey("dbo.Codes", t => t.InventoryTypeCOID)
                .ForeignKey("dbo.Warehouses", t => t.WarehouseId)
                .Index(t => t.WarehouseId)
                .Index(t => t.InventoryTypeCOID)
                .Index(t => t.InventoryStateCOID);
            
            // Quantity is decimal(18,2), which allows 16 digits before the point and two after. A
            // count of 12.5 fits, and so does 9999999999999999.99.
            CreateTable(
                "dbo.InventoryProducts",
                c => new
                    {
                        InventoryProductId = c.Int(nullable: false, identity: true),
                        InventoryId = c.Int(nullable: false),
                        ProductId = c.Int(nullable: false),
                        WarehouseZoneId = c.Int(nullable: false),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.InventoryProductId)
                .ForeignKey("dbo.Inventories", t => t.InventoryId)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .ForeignKey("dbo.WarehouseZones", t => t.WarehouseZoneId)
                .Index(t => t.InventoryId)
                .Index(t => t.ProductId)
                .Index(t => t.WarehouseZoneId);
            
            // A zone belongs to one warehouse. An inventory product names its zone here and
            // reaches its warehouse only through its inventory, so the schema itself does not
            // check that the two warehouses match.
            CreateTable(
                "dbo.WarehouseZones",
                c => new
                    {
                        WarehouseZoneId = c.Int(nullable: false, identity: true),
                        WarehouseId = c.Int(nullable: false),
                        Description = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.WarehouseZoneId)
                .ForeignKey("dbo.Warehouses", t => t.WarehouseId)
                .Index(t => t.WarehouseId);
            
            // Unlike the inventory quantity, the label Quantity is a whole number. Both the source
            // and the layout are Codes rows.
            CreateTable(
                "dbo.ProductLabelRequests",
                c => new
                    {
                        ProductLabelRequestId = c.Int(nullable: false, identity: true),
                        ProductId = c.Int(nullable: false),
                        LabelRequestSourceCOID = c.Int(nullable: false),
                        LabelLayoutCOID = c.Int(nullable: false),
                        Quantity = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductLabelRequestId)
                .ForeignKey("dbo.Codes", t => t.LabelLayoutCOID)
                .ForeignKey("dbo.Codes", t => t.LabelRequestSourceCOID)
                .ForeignKey("dbo.Products", t => t.ProductId)
                .Index(t => t.LabelRequestSourceCOID)
                .Index(t => t.ProductId)
                .Index(t => t.LabelLayoutCOID);
            
        }
        
        /// <summary>
        /// Constraints are dropped first because a table cannot be dropped while a foreign key
        /// still points at it.
        /// </summary>
        public override void Down()
        {
            DropForeignKey("dbo.ProductLabelRequests", "ProductId", "dbo.Products");
            DropForeignKey("dbo.ProductLabelRequests", "LabelRequestSourceCOID", "dbo.Codes");
            DropForeignKey("dbo.ProductLabelRequests", "LabelLayoutCOID", "dbo.Codes");
            DropForeignKey("dbo.Inventories", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.Inventories", "InventoryTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.Inventories", "InventoryStateCOID", "dbo.Codes");
            // The link from inventory products to zones goes before the zone table is dropped, so
            // dropping WarehouseZones ahead of InventoryProducts further down still works.
            DropForeignKey("dbo.InventoryProducts", "WarehouseZoneId", "dbo.WarehouseZones");
            DropForeignKey("dbo.WarehouseZones", "WarehouseId", "dbo.Warehouses");
            DropForeignKey("dbo.InventoryProducts", "ProductId", "dbo.Products");
            DropForeignKey("dbo.InventoryProducts", "InventoryId", "dbo.Inventories");
            // Each index is named by its table and column list, matching the single-column indexes
            // Up created.
            DropIndex("dbo.ProductLabelRequests", new[] { "LabelLayoutCOID" });
            DropIndex("dbo.ProductLabelRequests", new[] { "ProductId" });
            DropIndex("dbo.ProductLabelRequests", new[] { "LabelRequestSourceCOID" });
            DropIndex("dbo.WarehouseZones", new[] { "WarehouseId" });
            DropIndex("dbo.InventoryProducts", new[] { "WarehouseZoneId" });
            DropIndex("dbo.InventoryProducts", new[] { "ProductId" });
            DropIndex("dbo.InventoryProducts", new[] { "InventoryId" });
            DropIndex("dbo.Inventories", new[] { "InventoryStateCOID" });
            DropIndex("dbo.Inventories", new[] { "InventoryTypeCOID" });
            DropIndex("dbo.Inventories", new[] { "WarehouseId" });
            // Only the four tables Up created are dropped. Codes, Products and Warehouses stay,
            // along with their data.
            DropTable("dbo.ProductLabelRequests");
            DropTable("dbo.WarehouseZones");
            DropTable("dbo.InventoryProducts");
            DropTable("dbo.Inventories");
        }
    }
}
