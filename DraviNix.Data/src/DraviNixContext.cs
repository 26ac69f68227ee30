/*
 * Defines the Entity Framework 6 context that exposes one DbSet per stored entity. Every instance
 * takes its connection from one static connection string. Code sets that string once, before
 * creating contexts, to point them all at another database.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace DraviNix.Data
{
    public class DraviNixContext : DbContext
    {
        public DbSet<Brand> Brands { get; set; }
        public DbSet<CateringTable> CateringTables { get; set; }
        public DbSet<CateringTableSalesTransactionDetail> CateringTableSalesTransactionDetails { get; set; }
        /// <summary>
        /// Only some sets are virtual, and a subclass can override just those, for example to
        /// substitute test data.
        /// </summary>
        public virtual DbSet<Code> Codes { get; set; }
        public virtual DbSet<CommercialAction> CommercialActions { get; set; }
        public virtual DbSet<CommercialActionProduct> CommercialActionProducts { get; set; }
        public DbSet<Language> Languages { get; set; }
        public DbSet<LayoutProfile> LayoutProfiles { get; set; }
        public DbSet<LayoutProfileContainer> LayoutProfileContainers { get; set; }
        public DbSet<LayoutProfileContainerButton> LayoutProfileContainerButtons { get; set; }
        public DbSet<Money> Moneys { get; set; }
        public DbSet<MoneyState> MoneyStates { get; set; }
        public virtual DbSet<NextNumber> NextNumbers { get; set; }
        public DbSet<Parameter> Parameters { get; set; }
        public virtual DbSet<PaymentMethod> PaymentMethods { get; set; }
        public virtual DbSet<Picture> Pictures { get; set; }
        public DbSet<PriceList> PriceLists { get; set; }
        public DbSet<PriceListProduct> PriceListProducts { get; set; }
        public virtual DbSet<Product> Products { get; set; }
        public DbSet<ProductBarcode> ProductBarcodes { get; set; }
        public DbSet<ProductBom> ProductBoms{ get; set; }
        public DbSet<ProductCategory> ProductCategories { get; set; }
        public DbSet<ProductDepartment> ProductDepartments { get; set; }
        public DbSet<ProductFamily> ProductFamilies { get; set; }
        public DbSet<ProductStock> ProductStocks { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<SalesTransaction> SalesTransactions { get; set; }
        public DbSet<SalesTransactionDetail> SalesTransactionDetails { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<UserRole> UserRoles { get; set; }
        public virtual DbSet<Vat> Vats { get; set; }
        public DbSet<Voucher> Vouchers { get; set; }
        public DbSet<Warehouse> Warehouses { get; set; }
        /// <summary>
        /// Static, so one assignment applies to every context built after it; contexts that already
        /// exist keep the string they copied in their constructor.
        /// </summary>
        public static string ConnectionString { get { return _connectionString; } set { _connectionString = value; } }
        /// <summary>
        /// The default is used until ConnectionString is assigned, so a database must be reachable
        /// under it or the value must be set first.
        /// </summary>
        private static string _connectionString = @"server=shop-db.example\SQLEXPRESS;database=DraviNixV7Local;Trusted_Connection=True";
        /// <summary>
        /// The base parameterless constructor picks a connection by convention, and the next line
        /// replaces that connection's string before any query opens it.
        /// </summary>
        public DraviNixContext() 
        {
            this.Database.Connection.ConnectionString = ConnectionString;
        }

    }
}
