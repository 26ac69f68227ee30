namespace DraviNix.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class AddVatIdToSalesDetails : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.CateringTableSalesTransactionDetails", "VatId", c => c.Int());
            AddColumn("dbo.SalesTransactionDetails", "VatId", c => c.Int());
            CreateIndex("dbo.CateringTableSalesTransactionDetails", "VatId");
            CreateIndex("dbo.SalesTransactionDetails", "VatId");
            AddForeignKey("dbo.CateringTableSalesTransactionDetails", "VatId", "dbo.Vats", "VatId");
            AddForeignKey("dbo.SalesTransactionDetails", "VatId", "dbo.Vats", "VatId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.SalesTransactionDetails", "VatId", "dbo.Vats");
            DropForeignKey("dbo.CateringTableSalesTransactionDetails", "VatId", "dbo.Vats");
            DropIndex("dbo.SalesTransactionDetails", new[] { "VatId" });
            DropIndex("dbo.CateringTableSalesTransactionDetails", new[] { "VatId" });
            DropColumn("dbo.SalesTransactionDetails", "VatId");
            DropColumn("dbo.CateringTableSalesTransactionDetails", "VatId");
        }
    }
}
