/*
 * Holds the teardown half and the identity data of the first Entity Framework migration for this
 * data context. The Id names the migration, Source returns null, and Target reads the stored model
 * snapshot through the shared resource manager. Down removes the schema in three passes: every
 * listed foreign key, then every listed index, then every table. Dropping all keys first means no
 * table is dropped while a listed constraint still points at it.
 */
namespace DraviNix.Data.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class initial : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Reads the model snapshot stored in the resources of Configuration, which every
        /// migration of this context shares.
        /// </summary>
        private readonly ResourceManager Resources = new ResourceManager(typeof(Configuration));
        
        /// <summary>
        /// Entity Framework writes this Id into its migration history table and orders migrations
        /// by it, so changing the string makes a database that already ran this migration look as
        /// if it never had.
        /// </summary>
        string IMigrationMetadata.Id
        {
            get { return "201904230924386_initial"; }
        }
        
        string IMigrationMetadata.Source
        {
            // Null here means no source model snapshot is supplied for this migration; only Target
            // carries one.
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            // Fetches the resource entry named Target, the model snapshot Entity Framework
            // compares against the current model when it looks for pending changes.
            get { return Resources.GetString("Target"); }
        }
        
        /// <summary>
        /// Reverses the schema in dependency order, so the three blocks below must stay in this
        /// sequence.
        /// </summary>
        public override void Down()
        {
            // Keys come first because a referenced table cannot be dropped while a key still
            // points at it; for example, the keys from ProductBarcodes, SalesTransactionDetails
            // and CateringTableSalesTransactionDetails into Products are all removed here, long
            // before Products is dropped.
            DropForeignKey("dbo.SalesTransactionDetails", "SalesTransactionId", "dbo.SalesTransactions");
            DropForeignKey("dbo.SalesTransactions", "TicketClosingUserId", "dbo.Users");
            DropForeignKey("dbo.UserRoles", "Userid", "dbo.Users");
            DropForeignKey("dbo.UserRoles", "RoleId", "dbo.Roles");
            DropForeignKey("dbo.SalesTransactionDetails", "ProductCategoryId", "dbo.ProductCategories");
            DropForeignKey("dbo.SalesTransactionDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.SalesTransactionDetails", "PaymentMethodId", "dbo.PaymentMethods");
            DropForeignKey("dbo.ProductBarcodes", "ProductId", "dbo.Products");
            DropForeignKey("dbo.MoneyStates", "MoneyId", "dbo.Moneys");
            DropForeignKey("dbo.LayoutProfileContainerButtons", "LayoutProfileContainerID", "dbo.LayoutProfileContainers");
            DropForeignKey("dbo.LayoutProfileContainers", "LayoutProfileID", "dbo.LayoutProfiles");
            DropForeignKey("dbo.Pos", "ShopId", "dbo.Shops");
            DropForeignKey("dbo.CateringTables", "ShopId", "dbo.Shops");
            DropForeignKey("dbo.CateringTableSalesTransactionDetails", "CateringTableId", "dbo.CateringTables");
            DropForeignKey("dbo.CateringTableSalesTransactionDetails", "ProductId", "dbo.Products");
            DropForeignKey("dbo.Products", "VatId", "dbo.Vats");
            // Products holds three separate keys into Codes (UnitCOID, SalesStateCOID,
            // ProductStateCOID), and each one must be dropped on its own column.
            DropForeignKey("dbo.Products", "UnitCOID", "dbo.Codes");
            DropForeignKey("dbo.Products", "SalesStateCOID", "dbo.Codes");
            DropForeignKey("dbo.Products", "ProductStateCOID", "dbo.Codes");
            DropForeignKey("dbo.Products", "ProductCategoryId", "dbo.ProductCategories");
            DropForeignKey("dbo.ProductCategories", "ProductFamilyId", "dbo.ProductFamilies");
            DropForeignKey("dbo.ProductFamilies", "ProductDepartmentId", "dbo.ProductDepartments");
            DropForeignKey("dbo.CateringTableSalesTransactionDetails", "PaymentMethodId", "dbo.PaymentMethods");
            // These indexes are identified by their column lists rather than by name, and each one
            // matches a column whose key was dropped above.
            DropIndex("dbo.UserRoles", new[] { "RoleId" });
            DropIndex("dbo.UserRoles", new[] { "Userid" });
            DropIndex("dbo.SalesTransactions", new[] { "TicketClosingUserId" });
            DropIndex("dbo.SalesTransactionDetails", new[] { "PaymentMethodId" });
            DropIndex("dbo.SalesTransactionDetails", new[] { "ProductCategoryId" });
            DropIndex("dbo.SalesTransactionDetails", new[] { "ProductId" });
            DropIndex("dbo.SalesTransactionDetails", new[] { "SalesTransactionId" });
            DropIndex("dbo.ProductBarcodes", new[] { "ProductId" });
            // Dropped by explicit name instead of columns, so this string must match the index
            // name in the database exactly.
            DropIndex("dbo.NextNumbers", "IX_GroupAndReference");
            DropIndex("dbo.MoneyStates", new[] { "MoneyId" });
            DropIndex("dbo.LayoutProfileContainers", new[] { "LayoutProfileID" });
            DropIndex("dbo.LayoutProfileContainerButtons", new[] { "LayoutProfileContainerID" });
            DropIndex("dbo.Pos", new[] { "ShopId" });
            DropIndex("dbo.ProductFamilies", new[] { "ProductDepartmentId" });
            DropIndex("dbo.ProductCategories", new[] { "ProductFamilyId" });
            DropIndex("dbo.Products", new[] { "VatId" });
            DropIndex("dbo.Products", new[] { "SalesStateCOID" });
            DropIndex("dbo.Products", new[] { "UnitCOID" });
            DropIndex("dbo.Products", new[] { "ProductCategoryId" });
            DropIndex("dbo.Products", new[] { "ProductStateCOID" });
            // ProductCode is the only indexed column in this block with no matching key drop
            // above.
            DropIndex("dbo.Products", new[] { "ProductCode" });
            DropIndex("dbo.CateringTableSalesTransactionDetails", new[] { "PaymentMethodId" });
            DropIndex("dbo.CateringTableSalesTransactionDetails", new[] { "ProductId" });
            DropIndex("dbo.CateringTableSalesTransactionDetails", new[] { "CateringTableId" });
            DropIndex("dbo.CateringTables", new[] { "ShopId" });
            // With the listed keys gone, none of them can block these drops; tables such as
            // Pictures, Parameters and Languages have no keys listed above at all.
            DropTable("dbo.UserRoles");
            DropTable("dbo.Users");
            DropTable("dbo.SalesTransactions");
            DropTable("dbo.SalesTransactionDetails");
            DropTable("dbo.Roles");
            DropTable("dbo.ProductBarcodes");
            DropTable("dbo.PriceLists");
            DropTable("dbo.Pictures");
            DropTable("dbo.Parameters");
            DropTable("dbo.NextNumbers");
            DropTable("dbo.MoneyStates");
            DropTable("dbo.Moneys");
            DropTable("dbo.LayoutProfiles");
            DropTable("dbo.LayoutProfileContainers");
            DropTable("dbo.LayoutProfileContainerButtons");
            DropTable("dbo.Languages");
            DropTable("dbo.Pos");
            DropTable("dbo.Shops");
            DropTable("dbo.Vats");
            DropTable("dbo.Codes");
            DropTable("dbo.ProductDepartments");
            DropTable("dbo.ProductFamilies");
            DropTable("dbo.ProductCategories");
            DropTable("dbo.Products");
            DropTable("dbo.PaymentMethods");
            DropTable("dbo.CateringTableSalesTransactionDetails");
            DropTable("dbo.CateringTables");
            // Brands is neither the source nor the target of any key dropped above.
            DropTable("dbo.Brands");
        }
    }
}
