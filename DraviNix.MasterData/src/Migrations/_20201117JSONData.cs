/*
 * Adds a nullable, unbounded text column named JSONData to 65 tables in the dbo schema, and
 * removes those same columns when rolled back. Up issues one AddColumn per table and Down one
 * DropColumn per table in exactly the opposite order, so each table altered on the way up is
 * restored on the way down. The companion partial declaration supplies the migration Id, a null
 * Source and the Target model snapshot read through a ResourceManager bound to the Configuration
 * type. Entity Framework runs Up or Down when the migrator moves the database across this Id; the
 * two methods share no state.
 */
namespace DraviNix.MasterData.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class _20201117JSONData : DbMigration
    {
        /// <summary>
        /// Only schema operations are queued here and no data is written, so the new columns start
        /// out holding NULL in every existing row of every listed table.
        /// </summary>
        public override void Up()
        {
            // String() with no MaxLength or IsNullable arguments maps on SQL Server to
            // nvarchar(max) allowing NULL, which is why no default value is needed for tables that
            // already contain rows.
            AddColumn("dbo.ApplicationMenus", "JSONData", c => c.String());
            AddColumn("dbo.Companies", "JSONData", c => c.String());
            AddColumn("dbo.CompanyAddresses", "JSONData", c => c.String());
            AddColumn("dbo.EntityAttributes", "JSONData", c => c.String());
            AddColumn("dbo.CustomAttributes", "JSONData", c => c.String());
            AddColumn("dbo.CustomAttributeValues", "JSONData", c => c.String());
            // Up fails if any listed table is missing or already has a JSONData column, because
            // the generated ALTER TABLE cannot add a column that exists or target a table that
            // does not.
            AddColumn("dbo.Products", "JSONData", c => c.String());
            AddColumn("dbo.Users", "JSONData", c => c.String());
            AddColumn("dbo.UserRoles", "JSONData", c => c.String());
            AddColumn("dbo.Roles", "JSONData", c => c.String());
            AddColumn("dbo.Warehouses", "JSONData", c => c.String());
            AddColumn("dbo.CateringTables", "JSONData", c => c.String());
            AddColumn("dbo.PaymentMethods", "JSONData", c => c.String());
            AddColumn("dbo.Countries", "JSONData", c => c.String());
            AddColumn("dbo.Currencies", "JSONData", c => c.String());
            AddColumn("dbo.Languages", "JSONData", c => c.String());
            AddColumn("dbo.Pictures", "JSONData", c => c.String());
            AddColumn("dbo.Pos", "JSONData", c => c.String());
            AddColumn("dbo.CostTypes", "JSONData", c => c.String());
            AddColumn("dbo.DeliveryConditions", "JSONData", c => c.String());
            AddColumn("dbo.Expeditions", "JSONData", c => c.String());
            AddColumn("dbo.PurchaseOrders", "JSONData", c => c.String());
            AddColumn("dbo.SalesOrders", "JSONData", c => c.String());
            AddColumn("dbo.PaymentConditions", "JSONData", c => c.String());
            AddColumn("dbo.PriceLists", "JSONData", c => c.String());
            AddColumn("dbo.Vats", "JSONData", c => c.String());
            // Every call uses the same column name and the same column builder. Once this
            // migration has been applied, its Id is recorded and it is not run again. A later
            // change to the type of JSONData therefore needs a new migration covering each table
            // rather than an edit here.
            AddColumn("dbo.SalesOrderDetails", "JSONData", c => c.String());
            AddColumn("dbo.SalesInvoices", "JSONData", c => c.String());
            AddColumn("dbo.ProductSerialNumbers", "JSONData", c => c.String());
            AddColumn("dbo.ReceptionDetails", "JSONData", c => c.String());
            AddColumn("dbo.PurchaseOrderDetails", "JSONData", c => c.String());
            AddColumn("dbo.Receptions", "JSONData", c => c.String());
            AddColumn("dbo.Journals", "JSONData", c => c.String());
            AddColumn("dbo.BookYears", "JSONData", c => c.String());
            AddColumn("dbo.SalesInvoiceDetails", "JSONData", c => c.String());
            AddColumn("dbo.CostCentres", "JSONData", c => c.String());
            AddColumn("dbo.Vouchers", "JSONData", c => c.String());
            // Each product-related table gets its own separate column. No shared table holds the
            // JSON, so the text lives on the row it belongs to.
            AddColumn("dbo.ProductAttributes", "JSONData", c => c.String());
            AddColumn("dbo.ProductBarcodes", "JSONData", c => c.String());
            AddColumn("dbo.ProductBoms", "JSONData", c => c.String());
            AddColumn("dbo.ProductCategories", "JSONData", c => c.String());
            AddColumn("dbo.ProductFamilies", "JSONData", c => c.String());
            AddColumn("dbo.ProductDepartments", "JSONData", c => c.String());
            AddColumn("dbo.ProductCollections", "JSONData", c => c.String());
            AddColumn("dbo.Collections", "JSONData", c => c.String());
            AddColumn("dbo.ProductCountries", "JSONData", c => c.String());
            AddColumn("dbo.ProductLanguages", "JSONData", c => c.String());
            AddColumn("dbo.ProductPackagings", "JSONData", c => c.String());
            AddColumn("dbo.ProductPictures", "JSONData", c => c.String());
            AddColumn("dbo.ProductRelateds", "JSONData", c => c.String());
            AddColumn("dbo.ProductStocks", "JSONData", c => c.String());
            AddColumn("dbo.ProductSuppliers", "JSONData", c => c.String());
            // The calls do not depend on one another, since no new column references another
            // table. Their order matters only because Down is written as its mirror image.
            AddColumn("dbo.CommercialActionProducts", "JSONData", c => c.String());
            AddColumn("dbo.CommercialActions", "JSONData", c => c.String());
            AddColumn("dbo.LayoutProfileContainerButtons", "JSONData", c => c.String());
            AddColumn("dbo.LayoutProfileContainers", "JSONData", c => c.String());
            AddColumn("dbo.LayoutProfiles", "JSONData", c => c.String());
            AddColumn("dbo.Lookups", "JSONData", c => c.String());
            AddColumn("dbo.MiscStockDetails", "JSONData", c => c.String());
            AddColumn("dbo.MiscStocks", "JSONData", c => c.String());
            AddColumn("dbo.Moneys", "JSONData", c => c.String());
            AddColumn("dbo.MoneyStates", "JSONData", c => c.String());
            AddColumn("dbo.ReportDefinitions", "JSONData", c => c.String());
            AddColumn("dbo.TransferDetails", "JSONData", c => c.String());
            // This is the last column added, and therefore the first one Down removes.
            AddColumn("dbo.Transfers", "JSONData", c => c.String());
        }
        
        /// <summary>
        /// Reverts Up by dropping the column from each of the same 65 tables. Any JSON text stored
        /// in those columns is lost and is not brought back if Up is applied again; the columns
        /// return holding NULL.
        /// </summary>
        public override void Down()
        {
            // Drops run in the reverse of the add order, starting with the table Up altered last.
            // Keeping the two lists mirrored makes it simple to check that every added column has
            // a matching drop.
            DropColumn("dbo.Transfers", "JSONData");
            DropColumn("dbo.TransferDetails", "JSONData");
            DropColumn("dbo.ReportDefinitions", "JSONData");
            DropColumn("dbo.MoneyStates", "JSONData");
            DropColumn("dbo.Moneys", "JSONData");
            DropColumn("dbo.MiscStocks", "JSONData");
            DropColumn("dbo.MiscStockDetails", "JSONData");
            DropColumn("dbo.Lookups", "JSONData");
            DropColumn("dbo.LayoutProfiles", "JSONData");
            DropColumn("dbo.LayoutProfileContainers", "JSONData");
            DropColumn("dbo.LayoutProfileContainerButtons", "JSONData");
            DropColumn("dbo.CommercialActions", "JSONData");
            DropColumn("dbo.CommercialActionProducts", "JSONData");
            DropColumn("dbo.ProductSuppliers", "JSONData");
            DropColumn("dbo.ProductStocks", "JSONData");
            DropColumn("dbo.ProductRelateds", "JSONData");
            DropColumn("dbo.ProductPictures", "JSONData");
            DropColumn("dbo.ProductPackagings", "JSONData");
            DropColumn("dbo.ProductLanguages", "JSONData");
            DropColumn("dbo.ProductCountries", "JSONData");
            DropColumn("dbo.Collections", "JSONData");
            DropColumn("dbo.ProductCollections", "JSONData");
            DropColumn("dbo.ProductDepartments", "JSONData");
            DropColumn("dbo.ProductFamilies", "JSONData");
            DropColumn("dbo.ProductCategories", "JSONData");
            DropColumn("dbo.ProductBoms", "JSONData");
            DropColumn("dbo.ProductBarcodes", "JSONData");
            DropColumn("dbo.ProductAttributes", "JSONData");
            DropColumn("dbo.Vouchers", "JSONData");
            DropColumn("dbo.CostCentres", "JSONData");
            DropColumn("dbo.SalesInvoiceDetails", "JSONData");
            // Each DropColumn fails if its table or column no longer exists, so a JSONData column
            // removed by hand before rolling back makes Down fail.
            DropColumn("dbo.BookYears", "JSONData");
            DropColumn("dbo.Journals", "JSONData");
            DropColumn("dbo.Receptions", "JSONData");
            DropColumn("dbo.PurchaseOrderDetails", "JSONData");
            DropColumn("dbo.ReceptionDetails", "JSONData");
            DropColumn("dbo.ProductSerialNumbers", "JSONData");
            DropColumn("dbo.SalesInvoices", "JSONData");
            DropColumn("dbo.SalesOrderDetails", "JSONData");
            DropColumn("dbo.Vats", "JSONData");
            DropColumn("dbo.PriceLists", "JSONData");
            DropColumn("dbo.PaymentConditions", "JSONData");
            DropColumn("dbo.SalesOrders", "JSONData");
            DropColumn("dbo.PurchaseOrders", "JSONData");
            DropColumn("dbo.Expeditions", "JSONData");
            DropColumn("dbo.DeliveryConditions", "JSONData");
            DropColumn("dbo.CostTypes", "JSONData");
            DropColumn("dbo.Pos", "JSONData");
            DropColumn("dbo.Pictures", "JSONData");
            DropColumn("dbo.Languages", "JSONData");
            DropColumn("dbo.Currencies", "JSONData");
            DropColumn("dbo.Countries", "JSONData");
            DropColumn("dbo.PaymentMethods", "JSONData");
            DropColumn("dbo.CateringTables", "JSONData");
            DropColumn("dbo.Warehouses", "JSONData");
            DropColumn("dbo.Roles", "JSONData");
            DropColumn("dbo.UserRoles", "JSONData");
            DropColumn("dbo.Users", "JSONData");
            DropColumn("dbo.Products", "JSONData");
            DropColumn("dbo.CustomAttributeValues", "JSONData");
            DropColumn("dbo.CustomAttributes", "JSONData");
            DropColumn("dbo.EntityAttributes", "JSONData");
            DropColumn("dbo.CompanyAddresses", "JSONData");
            DropColumn("dbo.Companies", "JSONData");
            // ApplicationMenus was the first table Up altered, so it is dropped last, closing the
            // mirror of the 65 AddColumn calls.
            DropColumn("dbo.ApplicationMenus", "JSONData");
        }
    }
}
