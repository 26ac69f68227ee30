#pragma warning disable CS1591

namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class SalesTransactionDetailVat : DbMigration
    {
        public override void Up()
        {
            // The column is nullable, so existing lines get null and the key below holds for them.
            AddColumn("dbo.SalesTransactionDetails", "VatId", c => c.Int());
            CreateIndex("dbo.SalesTransactionDetails", "VatId");
            AddForeignKey("dbo.SalesTransactionDetails", "VatId", "dbo.Vats", "VatId");
        }
        
        public override void Down()
        {
            // The key is dropped before the index and column, since these cannot be dropped while
            // the constraint uses them.
            DropForeignKey("dbo.SalesTransactionDetails", "VatId", "dbo.Vats");
            DropIndex("dbo.SalesTransactionDetails", new[] { "VatId" });
            DropColumn("dbo.SalesTransactionDetails", "VatId");
        }
    }
}
