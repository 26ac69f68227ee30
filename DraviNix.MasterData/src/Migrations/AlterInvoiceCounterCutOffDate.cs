/*
 * Migration making the invoice counter cut-off date optional in Up and required again in Down,
 * which needs every row to hold a date.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AlterInvoiceCounterCutOffDate : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.LanmetoContractInvoices", "CounterCutOffDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            AlterColumn("dbo.LanmetoContractInvoices", "CounterCutOffDate", c => c.DateTime(nullable: false));
        }
    }
}
