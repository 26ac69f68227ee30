/*
 * Adds four columns: a non-null delivery flag defaulting to false, a nullable source invoice id on
 * sales invoices, and on VAT regimes a non-null integer defaulting to 0 plus a string column.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddDeliveryAndVatRegimeColumns : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Deliveries", "PrintCommentOnDeliveryNote", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.SalesInvoices", "SourceSalesInvoiceId", c => c.Int());
            AddColumn("dbo.VatRegimes", "DeleteCOID", c => c.Int(nullable: false, defaultValue: 0));
            AddColumn("dbo.VatRegimes", "JSONData", c => c.String());
        }
        
        /// <summary>
        /// Drops the same columns in the reverse order of Up, discarding any values stored in them.
        /// </summary>
        public override void Down()
        {
            DropColumn("dbo.VatRegimes", "JSONData");
            DropColumn("dbo.VatRegimes", "DeleteCOID");
            DropColumn("dbo.SalesInvoices", "SourceSalesInvoiceId");
            DropColumn("dbo.Deliveries", "PrintCommentOnDeliveryNote");
        }
    }
}
