/*
 * Adds a required integer ExportJobNumber column to SalesInvoices on upgrade and drops it on
 * downgrade.
 */
#pragma warning disable CS1591

namespace DraviNix.MasterData.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class SalesInvoiceExportJobNumber : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.SalesInvoices", "ExportJobNumber", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            // Downgrading drops every stored job number together with the column.
            DropColumn("dbo.SalesInvoices", "ExportJobNumber");
        }
    }
}
