/*
 * Schema migration that lets a contract invoice reference a contract directly. Up adds the
 * contract column, its index and its foreign key, and relaxes the product column. Down undoes
 * these steps in roughly reverse order.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class AddLanmetoContractIdToInvoices : DbMigration
    {
        /// <summary>
        /// Adds a nullable LanmetoContractId with its own index and foreign key, and makes
        /// LanmetoContractProductId nullable, so an invoice can point at a contract without a product.
        /// </summary>
        public override void Up()
        {
            // The product foreign key and index are dropped first so that the column they depend
            // on can be altered; both are recreated below.
            DropForeignKey("dbo.LanmetoContractInvoices", "LanmetoContractProductId", "dbo.LanmetoContractProducts");
            DropIndex("dbo.LanmetoContractInvoices", new[] { "LanmetoContractProductId" });
            AddColumn("dbo.LanmetoContractInvoices", "LanmetoContractId", c => c.Int());
            AlterColumn("dbo.LanmetoContractInvoices", "LanmetoContractProductId", c => c.Int());
            CreateIndex("dbo.LanmetoContractInvoices", "LanmetoContractId");
            CreateIndex("dbo.LanmetoContractInvoices", "LanmetoContractProductId");
            AddForeignKey("dbo.LanmetoContractInvoices", "LanmetoContractId", "dbo.LanmetoContracts", "LanmetoContractId");
            // Recreated without cascadeDelete, whereas Down restores cascade delete, so after Up
            // deleting a product no longer deletes its invoices.
            AddForeignKey("dbo.LanmetoContractInvoices", "LanmetoContractProductId", "dbo.LanmetoContractProducts", "LanmetoContractProductId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.LanmetoContractInvoices", "LanmetoContractProductId", "dbo.LanmetoContractProducts");
            DropForeignKey("dbo.LanmetoContractInvoices", "LanmetoContractId", "dbo.LanmetoContracts");
            DropIndex("dbo.LanmetoContractInvoices", new[] { "LanmetoContractProductId" });
            DropIndex("dbo.LanmetoContractInvoices", new[] { "LanmetoContractId" });
            // Making the product column required again needs every invoice row to have a product
            // id; rows left null would make this step fail.
            AlterColumn("dbo.LanmetoContractInvoices", "LanmetoContractProductId", c => c.Int(nullable: false));
            DropColumn("dbo.LanmetoContractInvoices", "LanmetoContractId");
            CreateIndex("dbo.LanmetoContractInvoices", "LanmetoContractProductId");
            AddForeignKey("dbo.LanmetoContractInvoices", "LanmetoContractProductId", "dbo.LanmetoContractProducts", "LanmetoContractProductId", cascadeDelete: true);
        }
    }
}
