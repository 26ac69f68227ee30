/*
 * Adds LanmetoContractInvoices, which records that a SalesInvoices row billed a LanmetoContracts
 * row for the period from InvoicedPeriodeFrom to InvoicedPeriodeTo; Down removes the table again.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class _20190606_LanmetoStuff_6 : DbMigration
    {
        public override void Up()
        {
            // Every column is required and the key is an identity, so each row needs both a
            // contract and an invoice. Neither foreign key cascades, so a contract or invoice
            // still referenced here cannot be deleted.
            CreateTable(
                "dbo.LanmetoContractInvoices",
                c => new
                    {
                        LanmetoContractInvoiceId = c.Int(nullable: false, identity: true),
                        LanmetoContractId = c.Int(nullable: false),
                        SalesInvoiceId = c.Int(nullable: false),
                        InvoicedPeriodeFrom = c.DateTime(nullable: false),
                        InvoicedPeriodeTo = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.LanmetoContractInvoiceId)
                .ForeignKey("dbo.LanmetoContracts", t => t.LanmetoContractId)
                .ForeignKey("dbo.SalesInvoices", t => t.SalesInvoiceId)
                .Index(t => t.LanmetoContractId)
                .Index(t => t.SalesInvoiceId);
        }
        
        public override void Down()
        {
            // The constraints and indexes are removed in the reverse order of their creation, and
            // then the table itself is dropped.
            DropForeignKey("dbo.LanmetoContractInvoices", "SalesInvoiceId", "dbo.SalesInvoices");
            DropForeignKey("dbo.LanmetoContractInvoices", "LanmetoContractId", "dbo.LanmetoContracts");
            DropIndex("dbo.LanmetoContractInvoices", new[] { "SalesInvoiceId" });
            DropIndex("dbo.LanmetoContractInvoices", new[] { "LanmetoContractId" });
            DropTable("dbo.LanmetoContractInvoices");
        }
    }
}
