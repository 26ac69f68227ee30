/*
 * Changes the database schema through an Entity Framework 6 code-first migration. Up links
 * products, product categories and sales invoice details to cost types through new columns,
 * indexes and foreign keys, and adds transport cost fields to delivery conditions. It also
 * replaces the single cost type account number with separate purchase and sales columns. Down
 * undoes the steps in reverse order.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CostTypeMigration : DbMigration
    {
        public override void Up()
        {
            // Nullable, so existing product rows can stay without a cost type.
            AddColumn("dbo.Products", "CostTypeId", c => c.Int());
            // Both amount columns are non-nullable decimals with 18 digits, 2 after the point, so
            // they can hold values such as 12345.67.
            AddColumn("dbo.DeliveryConditions", "TransportCostAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.DeliveryConditions", "TransportCostDescription", c => c.String());
            AddColumn("dbo.DeliveryConditions", "TransportCostMaximumAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // This non-nullable column gets no index or foreign key; the nullable
            // CostType_CostTypeId below is the one tied to CostTypes.
            AddColumn("dbo.SalesInvoiceDetails", "CostTypeId", c => c.Int(nullable: false));
            AddColumn("dbo.SalesInvoiceDetails", "CostType_CostTypeId", c => c.Int());
            AddColumn("dbo.CostTypes", "AccountNoPurchase", c => c.String(maxLength: 10));
            AddColumn("dbo.CostTypes", "AccountNoSales", c => c.String(maxLength: 10));
            AddColumn("dbo.ProductCategories", "CostTypeId", c => c.Int());
            CreateIndex("dbo.Products", "CostTypeId");
            CreateIndex("dbo.SalesInvoiceDetails", "CostType_CostTypeId");
            CreateIndex("dbo.ProductCategories", "CostTypeId");
            // Without cascade delete, deleting a cost type that a product, category or invoice
            // line still references fails rather than removing those rows.
            AddForeignKey("dbo.Products", "CostTypeId", "dbo.CostTypes", "CostTypeId", cascadeDelete: false);
            AddForeignKey("dbo.SalesInvoiceDetails", "CostType_CostTypeId", "dbo.CostTypes", "CostTypeId", cascadeDelete: false);
            AddForeignKey("dbo.ProductCategories", "CostTypeId", "dbo.CostTypes", "CostTypeId", cascadeDelete: false);
            // Dropped last, after the purchase and sales columns exist; its values are not copied
            // into them.
            DropColumn("dbo.CostTypes", "AccountNo");
        }
        
        public override void Down()
        {
            // Comes back empty, so earlier account numbers are not restored.
            AddColumn("dbo.CostTypes", "AccountNo", c => c.String(maxLength: 10));
            // Foreign keys and then indexes are removed before their columns, because SQL Server
            // will not drop a column that a constraint or index depends on.
            DropForeignKey("dbo.ProductCategories", "CostTypeId", "dbo.CostTypes");
            DropForeignKey("dbo.SalesInvoiceDetails", "CostType_CostTypeId", "dbo.CostTypes");
            DropForeignKey("dbo.Products", "CostTypeId", "dbo.CostTypes");
            DropIndex("dbo.ProductCategories", new[] { "CostTypeId" });
            DropIndex("dbo.SalesInvoiceDetails", new[] { "CostType_CostTypeId" });
            DropIndex("dbo.Products", new[] { "CostTypeId" });
            DropColumn("dbo.ProductCategories", "CostTypeId");
            DropColumn("dbo.CostTypes", "AccountNoSales");
            DropColumn("dbo.CostTypes", "AccountNoPurchase");
            DropColumn("dbo.SalesInvoiceDetails", "CostType_CostTypeId");
            DropColumn("dbo.SalesInvoiceDetails", "CostTypeId");
            DropColumn("dbo.DeliveryConditions", "TransportCostMaximumAmount");
            DropColumn("dbo.DeliveryConditions", "TransportCostDescription");
            DropColumn("dbo.DeliveryConditions", "TransportCostAmount");
            DropColumn("dbo.Products", "CostTypeId");
        }
    }
}
