/*
 * Links remote countings to products by indexing the existing ProductId column and adding a
 * foreign key on it.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class AddRemoteCountingProductForeignKey : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.RemoteCountings", "ProductId");
            AddForeignKey("dbo.RemoteCountings", "ProductId", "dbo.Products", "ProductId");
        }
        
        /// <summary>
        /// The key is removed before the index, the reverse of the order in Up.
        /// </summary>
        public override void Down()
        {
            DropForeignKey("dbo.RemoteCountings", "ProductId", "dbo.Products");
            DropIndex("dbo.RemoteCountings", new[] { "ProductId" });
        }
    }
}
