namespace DraviNix.MasterData.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class ProductLabelRequestIntColumnsMigration : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        string IMigrationMetadata.Id
        {
            get { return "202204271325445_20220427-1"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            DropForeignKey("dbo.ProductLabelRequests", "ProductId", "dbo.Products");
            DropIndex("dbo.ProductLabelRequests", new[] { "ProductId" });
            AlterColumn("dbo.ProductLabelRequests", "ProductId", c => c.Int());
            AlterColumn("dbo.ProductLabelRequests", "Quantity", c => c.Int());
            CreateIndex("dbo.ProductLabelRequests", "ProductId");
            AddForeignKey("dbo.ProductLabelRequests", "ProductId", "dbo.Products", "ProductId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.ProductLabelRequests", "ProductId", "dbo.Products");
            DropIndex("dbo.ProductLabelRequests", new[] { "ProductId" });
            AlterColumn("dbo.ProductLabelRequests", "Quantity", c => c.Int(nullable: false));
            AlterColumn("dbo.ProductLabelRequests", "ProductId", c => c.Int(nullable: false));
            CreateIndex("dbo.ProductLabelRequests", "ProductId");
            AddForeignKey("dbo.ProductLabelRequests", "ProductId", "dbo.Products", "ProductId", cascadeDelete: true);
        }
    }
}
