/*
 * Declares the Entity Framework DbSet collections, one per master-data entity, that a master-data
 * context exposes, so code can query and add entities through this interface rather than a
 * concrete context. It also defines an enumeration sorting failures from saving changes into three
 * kinds.
 */
using System.Data.Entity;

namespace DraviNix.MasterData
{
    /// <remarks>
    /// Ensure that, if this interface is extended, the context that implements it is extended in the
    /// same way.
    /// </remarks>
    public interface IDraviNixMasterContext
    {
        DbSet<CateringTable> CateringTables { get; set; }

        DbSet<Language> Languages { get; set; }

        DbSet<LayoutProfile> LayoutProfiles { get; set; }

        DbSet<LayoutProfileContainer> LayoutProfileContainers { get; set; }

        DbSet<LayoutProfileContainerButton> LayoutProfileContainerButtons { get; set; }

        DbSet<Money> Moneys { get; set; }

        DbSet<Parameter> Parameters { get; set; }

        DbSet<PaymentMethod> PaymentMethods { get; set; }

        /// <summary>
        /// Unlike the other sets, this one is named after its entity type without a plural form.
        /// </summary>
        DbSet<Pos> Pos { get; set; }

        DbSet<PriceList> PriceLists { get; set; }

        DbSet<PriceListProduct> PriceListProducts { get; set; }

        DbSet<Product> Products { get; set; }

        DbSet<ProductBarcode> ProductBarcodes { get; set; }

        DbSet<ProductCategory> ProductCategories { get; set; }

        DbSet<ProductCountry> ProductCountries { get; set; }

        DbSet<ProductDepartment> ProductDepartments { get; set; }

        DbSet<ProductFamily> ProductFamilies { get; set; }

        DbSet<ProductPicture> ProductPictures { get; set; }

        DbSet<ProductStock> ProductStocks { get; set; }

        DbSet<ProductStockHistory> ProductStockHistories { get; set; }

        DbSet<Role> Roles { get; set; }

        DbSet<SalesInvoice> SalesInvoices { get; set; }

        DbSet<SalesInvoiceDetail> SalesInvoiceDetails { get; set; }

        DbSet<SalesTransaction> SalesTransactions { get; set; }

        DbSet<SalesTransactionDetail> SalesTransactionDetails { get; set; }

        DbSet<UserRole> UserRoles { get; set; }

        DbSet<User> Users { get; set; }

        DbSet<Vat> Vats { get; set; }

        DbSet<Warehouse> Warehouses { get; set; }

    }

    /// <summary>
    /// Classifies a failed save as an optimistic concurrency conflict, a duplicate key raised by a
    /// newly added entity, or any other failure.
    /// </summary>
    public enum SaveChangesExceptions
    {
        Concurrency,

        DuplicateKeyWithNewEntity,

        /// <summary>
        /// Undefined is the catch-all for failures that match neither of the first two kinds.
        /// </summary>
        Undefined,
    }
}
