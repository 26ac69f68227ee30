/*
 * Adds to Products two optional references into Codes, for purchase and sales BOM types. It also
 * gives ProductBoms an optional Product_ProductId link back to Products, and each new column gets
 * an index and a foreign key. Down drops keys, then indexes, then columns.
 */
namespace DraviNix.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class syncProductBom2 : DbMigration
    {
        public override void Up()
        {
            // Nullable, so existing products need no value.
            AddColumn("dbo.Products", "BomTypeForPurchaseCOID", c => c.Int());
            AddColumn("dbo.Products", "BomTypeForSalesCOID", c => c.Int());
            AddColumn("dbo.ProductBoms", "Product_ProductId", c => c.Int());
            CreateIndex("dbo.Products", "BomTypeForPurchaseCOID");
            CreateIndex("dbo.Products", "BomTypeForSalesCOID");
            CreateIndex("dbo.ProductBoms", "Product_ProductId");
            // No cascadeDelete, so a Codes row still used here cannot be deleted.
            AddForeignKey("dbo.Products", "BomTypeForPurchaseCOID", "dbo.Codes", "CodeId");
            AddForeignKey("dbo.Products", "BomTypeForSalesCOID", "dbo.Codes", "CodeId");
            // This is a third link from ProductBoms to Products, separate from ParentProductId and
            // ChildProductId.
            AddForeignKey("dbo.ProductBoms", "Product_ProductId", "dbo.Products", "ProductId");
        }
        
        public override void Down()
        {
            // The keys are removed first because the indexes and columns below are still bound to
            // them.
            DropForeignKey("dbo.ProductBoms", "Product_ProductId", "dbo.Products");
            DropForeignKey("dbo.Products", "BomTypeForSalesCOID", "dbo.Codes");
            DropForeignKey("dbo.Products", "BomTypeForPurchaseCOID", "dbo.Codes");
            DropIndex("dbo.ProductBoms", new[] { "Product_ProductId" });
            DropIndex("dbo.Products", new[] { "BomTypeForSalesCOID" });
            DropIndex("dbo.Products", new[] { "BomTypeForPurchaseCOID" });
            DropColumn("dbo.ProductBoms", "Product_ProductId");
            DropColumn("dbo.Products", "BomTypeForSalesCOID");
            DropColumn("dbo.Products", "BomTypeForPurchaseCOID");
        }
    }
}
