/*
 * Schema migration that queues a seed row for the open back-order state, creates the
 * CompanyHistories and Vouchers tables, and adds columns, indexes and foreign keys to existing
 * sales and delivery tables. Up runs its operations in the order they are queued, so the seed row
 * exists before the new back-order foreign key is added. Down removes the constraints and indexes
 * first, then the columns, then the two new tables.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddCompanyHistoryAndVouchers : DbMigration
    {
        public override void Up()
        {
            try
            {
                // The inserted CodeId is the integer value of BackOrderStates.Open, and
                // string.Format writes the enum's name into Description. This row is the target
                // that the BackOrderStateCOID default and foreign key below depend on.
                Sql(string.Format("Insert into Codes (CodeId, CoidGroup, Description) values ({0}, 'BackOrderStates', '{1}')", (int)GenericData.BackOrderStates.Open, GenericData.BackOrderStates.Open));
            }
            catch { }
            // Each history row must belong to a company, and deleting that company cascades to its
            // rows. The sales transaction, invoice and payment method links are nullable and have
            // no cascade, and Debit and Credit may both be null.
            CreateTable(
                "dbo.CompanyHistories",
                c => new
                    {
                        CompanyHistoryId = c.Int(nullable: false, identity: true),
                        CompanyId = c.Int(nullable: false),
                        SalesTransactionId = c.Int(),
                        SalesInvoiceId = c.Int(),
                        PaymentMethodId = c.Int(),
                        DateTime = c.DateTime(nullable: false),
                        Debit = c.Decimal(precision: 18, scale: 2),
                        Credit = c.Decimal(precision: 18, scale: 2),
                        Comment = c.String(),
                        CheckOff = c.String(),
                    })
                .PrimaryKey(t => t.CompanyHistoryId)
                .ForeignKey("dbo.Companies", t => t.CompanyId, cascadeDelete: true)
                .ForeignKey("dbo.PaymentMethods", t => t.PaymentMethodId)
                .ForeignKey("dbo.SalesInvoices", t => t.SalesInvoiceId)
                .ForeignKey("dbo.SalesTransactions", t => t.SalesTransactionId)
                .Index(t => t.CompanyId)
                .Index(t => t.SalesTransactionId)
                .Index(t => t.SalesInvoiceId)
                .Index(t => t.PaymentMethodId);
            
            // Deleting a voucher type code cascades to its vouchers.
            CreateTable(
                "dbo.Vouchers",
                c => new
                    {
                        VoucherId = c.Int(nullable: false, identity: true),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        VoucherTypeCOID = c.Int(nullable: false),
                        DateCreated = c.DateTime(nullable: false),
                        DateExpiry = c.DateTime(),
                        DateCollected = c.DateTime(),
                        DeleteCOID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.VoucherId)
                .ForeignKey("dbo.Codes", t => t.VoucherTypeCOID, cascadeDelete: true)
                .Index(t => t.VoucherTypeCOID);

            // Every added column is nullable except AllowDebtSales, NeedsInvoicing and
            // BackOrderStateCOID; only BackOrderStateCOID is given an explicit default here.
            AddColumn("dbo.Companies", "AllowDebtSales", c => c.Boolean(nullable: false));
            AddColumn("dbo.DeliveryDetails", "VatId", c => c.Int());
            // Existing delivery rows receive the Open value, so they already point at the Codes
            // row seeded above when the foreign key is added.
            AddColumn("dbo.DeliveryDetails", "BackOrderStateCOID", c => c.Int(nullable: false, defaultValue: (int)GenericData.BackOrderStates.Open));
            AddColumn("dbo.SalesOrderDetails", "VatId", c => c.Int());
            AddColumn("dbo.SalesTransactions", "CustomerId", c => c.Int());
            AddColumn("dbo.SalesTransactions", "NeedsInvoicing", c => c.Boolean(nullable: false));
            AddColumn("dbo.SalesTransactionDetails", "PurchaseValue", c => c.Decimal(precision: 18, scale: 2));
            // Each new reference column is indexed before its foreign key is created.
            CreateIndex("dbo.DeliveryDetails", "VatId");
            CreateIndex("dbo.DeliveryDetails", "BackOrderStateCOID");
            CreateIndex("dbo.SalesOrderDetails", "VatId");
            CreateIndex("dbo.SalesTransactions", "CustomerId");
            // This constraint only succeeds if every BackOrderStateCOID value, including the
            // default given to existing rows, has a matching Codes.CodeId.
            AddForeignKey("dbo.DeliveryDetails", "BackOrderStateCOID", "dbo.Codes", "CodeId");
            AddForeignKey("dbo.SalesOrderDetails", "VatId", "dbo.Vats", "VatId");
            AddForeignKey("dbo.SalesTransactions", "CustomerId", "dbo.Companies", "CompanyId");
            AddForeignKey("dbo.DeliveryDetails", "VatId", "dbo.Vats", "VatId");
        }
        
        /// <summary>
        /// Reverses the schema changes of Up. Foreign keys are dropped first, because an index or
        /// column that a constraint still uses cannot be removed.
        /// </summary>
        public override void Down()
        {
            // The new tables' outgoing constraints are removed here, so that DropTable at the end
            // meets no remaining references.
            DropForeignKey("dbo.Vouchers", "VoucherTypeCOID", "dbo.Codes");
            DropForeignKey("dbo.CompanyHistories", "SalesTransactionId", "dbo.SalesTransactions");
            DropForeignKey("dbo.CompanyHistories", "SalesInvoiceId", "dbo.SalesInvoices");
            DropForeignKey("dbo.CompanyHistories", "PaymentMethodId", "dbo.PaymentMethods");
            DropForeignKey("dbo.CompanyHistories", "CompanyId", "dbo.Companies");
            DropForeignKey("dbo.DeliveryDetails", "VatId", "dbo.Vats");
            DropForeignKey("dbo.SalesTransactions", "CustomerId", "dbo.Companies");
            DropForeignKey("dbo.SalesOrderDetails", "VatId", "dbo.Vats");
            DropForeignKey("dbo.DeliveryDetails", "BackOrderStateCOID", "dbo.Codes");
            // Index names are derived from the column arrays, so each array must match the columns
            // indexed in Up.
            DropIndex("dbo.Vouchers", new[] { "VoucherTypeCOID" });
            DropIndex("dbo.CompanyHistories", new[] { "PaymentMethodId" });
            DropIndex("dbo.CompanyHistories", new[] { "SalesInvoiceId" });
            DropIndex("dbo.CompanyHistories", new[] { "SalesTransactionId" });
            DropIndex("dbo.CompanyHistories", new[] { "CompanyId" });
            DropIndex("dbo.SalesTransactions", new[] { "CustomerId" });
            DropIndex("dbo.SalesOrderDetails", new[] { "VatId" });
            DropIndex("dbo.DeliveryDetails", new[] { "BackOrderStateCOID" });
            DropIndex("dbo.DeliveryDetails", new[] { "VatId" });
            // Columns are dropped only after the indexes and foreign keys that use them are gone.
            DropColumn("dbo.SalesTransactionDetails", "PurchaseValue");
            DropColumn("dbo.SalesTransactions", "NeedsInvoicing");
            DropColumn("dbo.SalesTransactions", "CustomerId");
            DropColumn("dbo.SalesOrderDetails", "VatId");
            DropColumn("dbo.DeliveryDetails", "BackOrderStateCOID");
            DropColumn("dbo.DeliveryDetails", "VatId");
            DropColumn("dbo.Companies", "AllowDebtSales");
            // Both new tables are dropped last, once all constraints on them have been removed.
            DropTable("dbo.Vouchers");
            DropTable("dbo.CompanyHistories");
        }
    }
}
