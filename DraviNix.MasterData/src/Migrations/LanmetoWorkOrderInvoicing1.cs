/*
 * Links each LanmetoWorkExecution to an optional sales invoice and a required invoicing-state
 * code, and Down removes both links again.
 */
namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class LanmetoWorkOrderInvoicing1 : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.LanmetoWorkExecutions", "SalesInvoiceId", c => c.Int());
            // Existing executions receive 2001 so the NOT NULL column can be added; a Codes row
            // with that CodeId must exist before the foreign key below is created.
            AddColumn("dbo.LanmetoWorkExecutions", "InvoicingStateCOID", c => c.Int(nullable: false, defaultValue: 2001));
            CreateIndex("dbo.LanmetoWorkExecutions", "SalesInvoiceId");
            CreateIndex("dbo.LanmetoWorkExecutions", "InvoicingStateCOID");
            // Without cascadeDelete, a code or invoice still referenced by an execution cannot be
            // deleted.
            AddForeignKey("dbo.LanmetoWorkExecutions", "InvoicingStateCOID", "dbo.Codes", "CodeId");
            AddForeignKey("dbo.LanmetoWorkExecutions", "SalesInvoiceId", "dbo.SalesInvoices", "SalesInvoiceId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.LanmetoWorkExecutions", "SalesInvoiceId", "dbo.SalesInvoices");
            DropForeignKey("dbo.LanmetoWorkExecutions", "InvoicingStateCOID", "dbo.Codes");
            DropIndex("dbo.LanmetoWorkExecutions", new[] { "InvoicingStateCOID" });
            DropIndex("dbo.LanmetoWorkExecutions", new[] { "SalesInvoiceId" });
            DropColumn("dbo.LanmetoWorkExecutions", "InvoicingStateCOID");
            DropColumn("dbo.LanmetoWorkExecutions", "SalesInvoiceId");
        }
    }
}
