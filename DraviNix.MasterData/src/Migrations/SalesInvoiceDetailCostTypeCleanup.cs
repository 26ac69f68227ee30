/*
 * Removes the cost type links from SalesInvoiceDetails and moves the name UnitCOID onto the column
 * behind the Unit relation, replacing an older UnitCOID column. Down brings the dropped columns
 * back, but not the values they held before.
 */
#pragma warning disable CS1591

namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class SalesInvoiceDetailCostTypeCleanup : DbMigration
    {
        public override void Up()
        {
            DropForeignKey("dbo.SalesInvoiceDetails", "CostType_CostTypeId", "dbo.CostTypes");
            DropIndex("dbo.SalesInvoiceDetails", new[] { "CostType_CostTypeId" });
            // The old UnitCOID column must go before the rename on the next line, or the two names
            // would clash.
            DropColumn("dbo.SalesInvoiceDetails", "UnitCOID");
            RenameColumn(table: "dbo.SalesInvoiceDetails", name: "Unit_CodeId", newName: "UnitCOID");
            // The index is renamed as well, so that its name follows the column's new name.
            RenameIndex(table: "dbo.SalesInvoiceDetails", name: "IX_Unit_CodeId", newName: "IX_UnitCOID");
            DropColumn("dbo.SalesInvoiceDetails", "CostTypeId");
            DropColumn("dbo.SalesInvoiceDetails", "CostType_CostTypeId");
        }
        
        public override void Down()
        {
            AddColumn("dbo.SalesInvoiceDetails", "CostType_CostTypeId", c => c.Int());
            AddColumn("dbo.SalesInvoiceDetails", "CostTypeId", c => c.Int(nullable: false));
            RenameIndex(table: "dbo.SalesInvoiceDetails", name: "IX_UnitCOID", newName: "IX_Unit_CodeId");
            RenameColumn(table: "dbo.SalesInvoiceDetails", name: "UnitCOID", newName: "Unit_CodeId");
            // Only after the rename back is the name UnitCOID free again for a new non-nullable
            // column.
            AddColumn("dbo.SalesInvoiceDetails", "UnitCOID", c => c.Int(nullable: false));
            CreateIndex("dbo.SalesInvoiceDetails", "CostType_CostTypeId");
            AddForeignKey("dbo.SalesInvoiceDetails", "CostType_CostTypeId", "dbo.CostTypes", "CostTypeId");
        }
    }
}
