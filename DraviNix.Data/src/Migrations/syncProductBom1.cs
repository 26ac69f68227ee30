/*
 * Creates ProductBoms, where each row links a parent product to a child product with a quantity.
 * Both links are foreign keys into Products with their own index, and Down removes them before the
 * table.
 */
namespace DraviNix.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class syncProductBom1 : DbMigration
    {
        public override void Up()
        {
            // ProductBomId is not marked identity, so every insert must supply its own key;
            // DeleteCOID is required but has no default.
            CreateTable(
                "dbo.ProductBoms",
                c => new
                    {
                        ProductBomId = c.Int(nullable: false),
                        ParentProductId = c.Int(nullable: false),
                        ChildProductId = c.Int(nullable: false),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        RowVersion = c.Binary(maxLength: 8),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ProductBomId)
                .ForeignKey("dbo.Products", t => t.ChildProductId)
                .ForeignKey("dbo.Products", t => t.ParentProductId)
                .Index(t => t.ParentProductId)
                .Index(t => t.ChildProductId);
            
        }
        
        public override void Down()
        {
            // Keys and indexes are dropped before the table, the reverse of Up.
            DropForeignKey("dbo.ProductBoms", "ParentProductId", "dbo.Products");
            DropForeignKey("dbo.ProductBoms", "ChildProductId", "dbo.Products");
            DropIndex("dbo.ProductBoms", new[] { "ChildProductId" });
            DropIndex("dbo.ProductBoms", new[] { "ParentProductId" });
            DropTable("dbo.ProductBoms");
        }
    }
}
