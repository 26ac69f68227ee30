/*
 * Makes SalesInvoices.PriceListId nullable on Up and required again on Down, taking down its
 * foreign key and index first and rebuilding both afterwards.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class SalesInvoicePriceListIdNullable : DbMigration
    {
        public override void Up()
        {
            // The key and index depend on the column, so they must go before AlterColumn and
            // return after it.
            DropForeignKey("dbo.SalesInvoices", "PriceListId", "dbo.PriceLists");
            DropIndex("dbo.SalesInvoices", new[] { "PriceListId" });
            AlterColumn("dbo.SalesInvoices", "PriceListId", c => c.Int());
            CreateIndex("dbo.SalesInvoices", "PriceListId");
            AddForeignKey("dbo.SalesInvoices", "PriceListId", "dbo.PriceLists", "PriceListId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.SalesInvoices", "PriceListId", "dbo.PriceLists");
            DropIndex("dbo.SalesInvoices", new[] { "PriceListId" });
            AlterColumn("dbo.SalesInvoices", "PriceListId", c => c.Int(nullable: false));
            CreateIndex("dbo.SalesInvoices", "PriceListId");
            // Down restores cascade delete, which the key added in Up leaves out.
            AddForeignKey("dbo.SalesInvoices", "PriceListId", "dbo.PriceLists", "PriceListId", cascadeDelete: true);
        }
    }
}
