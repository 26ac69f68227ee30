/*
 * Entity Framework context over the master database, exposing one set per entity and adding
 * auditing, in-memory rollback and error reporting around saves. SaveChanges builds AuditTrail
 * rows from tracked changes of classes marked with Tools.Audit, saves the data, fills in
 * database-generated keys for new rows, and then stores the audit rows in a second save.
 * SaveChangesExtended wraps that for one entity and returns failures in an ActionResult instead of
 * throwing. ConnectionString is static and read when a context is constructed; CurrentUserId is
 * static and read at save time, so both are shared by every context in the process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.Validation;
using System.Linq;
using System.Reflection;
using DraviNix.GenericData;
using System.Data.SqlClient;
using System.Data.Common;
using System.Globalization;

namespace DraviNix.MasterData
{
    public class DraviNixMasterContext : DbContext, IDraviNixMasterContext
    {
        /// <summary>
        /// Shared by all instances; changing it affects only contexts constructed afterwards and
        /// GetDatabaseServerVersion.
        /// </summary>
        public static string ConnectionString { get; set; } = @"server=.;database=DraviNixV7Master;Trusted_Connection=True";

        public DraviNixMasterContext() {
            Database.Connection.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Weight keeps 3 decimals and Volume 6, both within 18 digits; other decimals keep the EF
        /// default precision.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<ProductPackaging>().Property(pp => pp.Weight).HasPrecision(18, 3);
            modelBuilder.Entity<ProductPackaging>().Property(pp => pp.Volume).HasPrecision(18, 6);

            base.OnModelCreating(modelBuilder);
        }

        public DbSet<ApplicationMenu> ApplicationMenus { get; set; }
        public DbSet<AttachedDocument> AttachedDocuments { get; set; }
        public DbSet<AuditTrail> AuditTrails { get; set; }
        public DbSet<BookYear> BookYears { get; set; }
        public DbSet<CateringTable> CateringTables { get; set; }
        public DbSet<CateringTableSalesTransactionDetail> CateringTableSalesTransactionDetails { get; set; }
        public DbSet<RemoteCounting> RemoteCountings { get; set; }
        public DbSet<PosClosure> PosClosures { get; set; }
        public DbSet<Code> Codes { get; set; }
        public DbSet<Collection> Collections { get; set; }
        public DbSet<CommercialAction> CommercialActions { get; set; }
        public DbSet<CommercialActionProduct> CommercialActionProducts { get; set; }
        public virtual DbSet<Company> Companies { get; set; }
        public DbSet<CompanyAddress> CompanyAddresses { get; set; }
        public DbSet<CompanyHistory> CompanyHistories { get; set; }
        public DbSet<CostType> CostTypes { get; set; }
        public DbSet<CostCentre> CostCentres { get; set; }
        public DbSet<Country> Countries { get; set; }
        public DbSet<Currency> Currencies { get; set; }
        public DbSet<CustomAttribute> CustomAttributes { get; set; }
        public DbSet<CustomAttributeValue> CustomAttributeValues { get; set; }
        public DbSet<Delivery> Deliveries { get; set; }
        public DbSet<DeliveryCondition> DeliveryConditions { get; set; }
        public DbSet<DeliveryDetail> DeliveryDetails { get; set; }
        public DbSet<DocumentHistory> DocumentHistories { get; set; }
        public DbSet<EntityAttribute> EntityAttributes { get; set; }
        public DbSet<EntityImported> EntitiesImported { get; set; }
        public DbSet<EntityImportedMeasureAndColor> EntityImportedMeasureAndColors { get; set; }
        public DbSet<History> Histories { get; set; }
        public DbSet<Inventory> Inventories { get; set; }
        public DbSet<InventoryProduct> InventoryProducts { get; set; }
        public virtual DbSet<Journal> Journal { get; set; }
        public DbSet<ProductLabelRequest> ProductLabelRequests { get; set; }
        public DbSet<Language> Languages { get; set; }
        public DbSet<Lookup> Lookups { get; set; }
        public DbSet<Message> Messages { get; set; }
        public DbSet<MiscStock> MiscStocks { get; set; }
        public DbSet<MiscStockDetail> MiscStockDetails { get; set; }
        public DbSet<Money> Moneys { get; set; }
        public DbSet<MoneyState> MoneyStates { get; set; }
        public DbSet<NextNumber> NextNumbers { get; set; }
        public DbSet<ObjectLock> ObjectLocks { get; set; }
        public DbSet<Parameter> Parameters { get; set; }
        public DbSet<LayoutProfile> LayoutProfiles { get; set; }
        public DbSet<LayoutProfileContainer> LayoutProfileContainers { get; set; }
        public DbSet<LayoutProfileContainerButton> LayoutProfileContainerButtons { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<UserRole> UserRoles { get; set; }
        public DbSet<PaymentCondition> PaymentConditions { get; set; }
        public DbSet<PaymentMethod> PaymentMethods { get; set; }
        public DbSet<Picture> Pictures { get; set; }
        public DbSet<Pos> Pos { get; set; }
        public DbSet<PriceIndex> PriceIndexes { get; set; }
        public DbSet<PriceList> PriceLists { get; set; }
        public DbSet<PriceListProduct> PriceListProducts { get; set; }
        public DbSet<Product> Products { get; set; }
        public DbSet<ProductAttribute> ProductAttributes { get; set; }
        public DbSet<ProductBarcode> ProductBarcodes { get; set; }
        public DbSet<ProductBom> ProductBoms { get; set; }
        public DbSet<ProductCategory> ProductCategories { get; set; }
        public DbSet<ProductCollection> ProductCollections { get; set; }
        public DbSet<ProductCountry> ProductCountries { get; set; }
        public DbSet<ProductDepartment> ProductDepartments { get; set; }
        public DbSet<ProductFamily> ProductFamilies { get; set; }
        public DbSet<ProductLanguage> ProductLanguages { get; set; }
        public DbSet<ProductPackaging> ProductPackagings { get; set; }
        public DbSet<ProductPicture> ProductPictures { get; set; }
        public DbSet<ProductSerialCustomer> ProductSerialCustomers { get; set; }
        public DbSet<ProductSerialNumber> ProductSerialNumbers { get; set; }
        public DbSet<ProductSerialNumberDetail> ProductSerialNumberDetails { get; set; }
        public DbSet<ProductStock> ProductStocks { get; set; }
        public DbSet<ProductStockHistory> ProductStockHistories { get; set; }
        public DbSet<ProductSupplier> ProductSuppliers { get; set; }
        public DbSet<ProductRelated> ProductRelateds { get; set; }
        public DbSet<ProductView> ProductViews { get; set; }
        public DbSet<PurchaseOrder> PurchaseOrders { get; set; }
        public DbSet<PurchaseOrderDetail> PurchaseOrderDetails { get; set; }
        public DbSet<Reception> Receptions { get; set; }
        public DbSet<ReceptionDetail> ReceptionDetails { get; set; }
        public DbSet<SalesInvoiceDetail> SalesInvoiceDetails { get; set; }
        public virtual DbSet<SalesInvoice> SalesInvoices { get; set; }
        public DbSet<SalesOrder> SalesOrders { get; set; }
        public DbSet<SalesOrderDetail> SalesOrderDetails { get; set; }
        public DbSet<SalesTransaction> SalesTransactions { get; set; }
        public DbSet<SalesTransactionDetail> SalesTransactionDetails { get; set; }
        public DbSet<Transfer> Transfers { get; set; }
        public DbSet<TransferDetail> TransferDetails { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<ReportDefinition> ReportDefinitions { get; set; }
        public virtual DbSet<Vat> Vats { get; set; }
        public DbSet<Voucher> Vouchers { get; set; }
        public DbSet<Warehouse> Warehouses { get; set; }
        public DbSet<WarehouseZone> WarehouseZones { get; set; }
        public DbSet<VatRegime> VatRegimes { get; set; }
        public DbSet<VatMapping> VatMappings { get; set; }
        public DbSet<LanmetoCounter> LanmetoCounters { get; set; }
        public DbSet<LanmetoContract> LanmetoContracts { get; set; }
        public DbSet<LanmetoContractInvoice> LanmetoContractInvoices { get; set; }
        public DbSet<LanmetoContractProduct> LanmetoContractProducts { get; set; }
        public DbSet<LanmetoWorkExecution> LanmetoWorkExecutions { get; set; }
        public DbSet<LanmetoWorkExecutionDetail> LanmetoWorkExecutionDetails { get; set; }
        public DbSet<LanmetoWorkOrder> LanmetoWorkOrders { get; set; }

        /// <summary>
        /// Stamped on each audit row; being static, all contexts and threads in the process write
        /// under the same user.
        /// </summary>
        public static int CurrentUserId { get; set; }


        /// <summary>
        /// Returns the count from the first save only; the audit rows saved afterwards are not
        /// included.
        /// </summary>
        public override int SaveChanges() {
            // The audit must be built before saving, because after the save every entry is
            // Unchanged and the original values are gone.
            List<Tuple<AuditTrail, DbEntityEntry>> auditTrails = GenerateAuditTrail(CurrentUserId);
            int saveChangesResult = base.SaveChanges();
            // If the first save throws, this point is never reached, so failed saves leave no
            // audit rows.
            auditTrails.ForEach(at => 
            { 
                // New rows had no key when the audit was built; after the insert the generated key
                // can be read.
                if (at.Item1.CreateUpdateDelete == "C")
                {
                    at.Item1.EntityKey = GetPrimaryKeyValue(at.Item2).ToString();
                    at.Item1.Info = at.Item2.Entity.ToString().Truncate(50);
                    // The key column's own row was recorded with its pre-insert value; for example
                    // a new table that receives id 17 gets EntityKey "17" and its CateringTableId
                    // row's NewValue becomes "17".
                    if (at.Item1.FieldName == GetPrimaryKeyName(at.Item2)) at.Item1.NewValue = at.Item1.EntityKey;
                }
                AuditTrails.Add(at.Item1);
            });
            // Calling base here, not this override, keeps the audit rows themselves from being
            // audited and stops the method from recursing.
            base.SaveChanges();
            return saveChangesResult;
        }

        /// <summary>
        /// Undoes pending changes in memory only, without touching the database.
        /// </summary>
        public void RollBack()
        {
            // Materialised with ToList because changing states below alters the change tracker
            // while it would be enumerated.
            List<DbEntityEntry> cs = ChangeTracker.Entries().Where(x => x.State != EntityState.Unchanged).ToList();

            foreach (DbEntityEntry item in cs)
            {
                switch (item.State)
                {
                    case EntityState.Modified:
                        // Copies the original values back, so the object shows what was loaded
                        // before the edit.
                        item.CurrentValues.SetValues(item.OriginalValues);
                        item.State = EntityState.Unchanged;
                        break;
                    case EntityState.Added:
                        // Detaching drops the new object from the context, so it will not be
                        // inserted.
                        item.State = EntityState.Detached;
                        break;
                    case EntityState.Deleted:
                        // Marking it Unchanged cancels the delete; the object's values are left as
                        // they are.
                        item.State = EntityState.Unchanged;
                        break;
                }
            }
        }

        public bool PropertyHasChanged(object SelectedEntity, string PropertyName)
        {
            object DatabaseValue = null;
            // A detached entity has no tracked original, so the comparison is against null.
            if (Entry(SelectedEntity).State != EntityState.Detached) DatabaseValue = Entry(SelectedEntity).OriginalValues[PropertyName];
            // Reads the live value by reflection, so PropertyName must match a public property of
            // the entity's runtime type.
            object CurrentValue = SelectedEntity.GetType().GetProperty(PropertyName).GetValue(SelectedEntity);
            // Equals compares boxed values by value; for example a detached entity with Zone "A"
            // counts as changed, while one with Zone null does not.
            return CurrentValue == null ? DatabaseValue != null : !CurrentValue.Equals(DatabaseValue);
        }

        public ActionResult SaveChangesExtended(object CurrentEntity)
        {
            Type EntityType = CurrentEntity.GetType();
            ActionResult saveChangesResult = new ActionResult { IsSucces = true };
            saveChangesResult.AdditionalInfo = SaveChangesExceptions.Undefined;
            // Only a detached entity is added as new; an entity already tracked keeps its state,
            // so updates and deletes pass through unchanged.
            if (this.Entry(CurrentEntity).State == EntityState.Detached)
            {
                this.Set(EntityType).Add(CurrentEntity);
            }
            SqlException se;
            try
            {
                // This runs the auditing override, so audit rows are written only if the data save
                // succeeds.
                this.SaveChanges();
            }
            catch (DbUpdateConcurrencyException)
            {
                // DbUpdateConcurrencyException derives from DbUpdateException, so it has to be
                // caught before the general update handler below.
                saveChangesResult.SetError(EntityType.Name, $"Iemand anders heeft ondertussen {CurrentEntity} aangepast. Uw wijzigingen gaan verloren.");
                saveChangesResult.AdditionalInfo = SaveChangesExceptions.Concurrency;
                // Reload overwrites the entity with the current database row, discarding the
                // caller's edits.
                this.Entry(CurrentEntity).Reload();
            }
            catch (DbUpdateException duee)
            {
                Console.WriteLine(duee.Message);
                // EF nests the provider's SqlException two levels down, inside the update
                // exception's own inner exception.
                if (duee.InnerException != null && duee.InnerException.InnerException != null)
                {
                    Console.WriteLine(duee.Message);
                    if (duee.InnerException != null) Console.WriteLine(duee.InnerException.Message);
                    se = duee.InnerException.InnerException as SqlException;
                    // SQL Server error 2601 is a duplicate key in a unique index, such as two
                    // tables with the same number in one shop.
                    if (se != null && se.Number == 2601)
                    {
                        saveChangesResult.SetError(EntityType.Name, "Code is reeds in gebruik");
                        if (this.Entry(CurrentEntity).State == EntityState.Added)
                        {
                            saveChangesResult.AdditionalInfo = SaveChangesExceptions.DuplicateKeyWithNewEntity;
                            // Removing an entity in the Added state detaches it, so the failed
                            // insert is not retried by the next save.
                            this.Set(EntityType).Remove(CurrentEntity);
                        }
                    }
                    else
                        SetError(EntityType, saveChangesResult, duee);
                }
                else
                    SetError(EntityType, saveChangesResult, duee);
            }
            catch (DbEntityValidationException eve)
            {
                // The data is left as it is, and one message is added per failing property across
                // all invalid entries.
                foreach(var entityValidationError in eve.EntityValidationErrors)
                {
                    entityValidationError.ValidationErrors.ToList().ForEach(x => saveChangesResult.SetError($"Fout met {entityValidationError.Entry.Entity}: {x.ErrorMessage}"));
                }
            }
            catch (Exception ee)
            {
                // Any other exception, including one from the audit save, is reported rather than
                // thrown.
                SetError(EntityType, saveChangesResult, ee);
            }
            // AdditionalInfo is Concurrency or DuplicateKeyWithNewEntity only in those two cases;
            // every other outcome leaves Undefined.
            return saveChangesResult;
        }

        /// <summary>
        /// Adds up to three messages: the outer text, the inner text when it differs, and the text
        /// of the inner exception's own inner exception.
        /// </summary>
        private static void SetError(Type entityType, ActionResult saveChangesResult, Exception ee)
        {
            saveChangesResult.SetError(entityType.Name, $"Er deed zich een fout voor bij het wegschrijven naar de database: {ee.Message}.");
            if (ee.InnerException != null)
            {
                if (ee.InnerException.Message != ee.Message) saveChangesResult.SetError(entityType.Name, ee.InnerException.Message + ".");
                if (ee.InnerException.InnerException != null) saveChangesResult.SetError(entityType.Name, ee.InnerException.InnerException.Message + ".");
            }
        }

        /// <summary>
        /// Returns null when the entity has no wrapper field, no context or no transaction handler,
        /// or when the owning context is another type.
        /// </summary>
        public static DraviNixMasterContext GetDbContextFromEntity(object entity)
        {
            ObjectContext objectContext = GetObjectContextFromEntity(entity);
            if (objectContext == null || objectContext.TransactionHandler == null) return null; else return objectContext.TransactionHandler.DbContext as DraviNixMasterContext;
        }

        public static decimal GetDatabaseServerVersion()
        {
            decimal databaseVersion = 0;
            // Opens its own connection from the static ConnectionString, independent of any
            // context instance.
            using (DbConnection sqlConnection = Database.DefaultConnectionFactory.CreateConnection(ConnectionString))
            {
                DbCommand sqlCommand = sqlConnection.CreateCommand();
                // The first four characters of the product version are kept; for example
                // "13.0.5026.0" becomes "13.0" and parses to 13.0.
                sqlCommand.CommandText = "select left(cast(serverproperty('productversion') as varchar), 4)";
                sqlConnection.Open();
                string result = (string)sqlCommand.ExecuteScalar();
                // Invariant culture makes the dot the decimal separator whatever the machine's
                // locale.
                databaseVersion = Convert.ToDecimal(result, CultureInfo.InvariantCulture);
                sqlConnection.Close();
            }
            return databaseVersion;
        }

        private static ObjectContext GetObjectContextFromEntity(object entity) {

            // GetField without binding flags finds only public fields; EF dynamic proxies carry
            // _entityWrapper, plain objects give null.
            FieldInfo field = entity.GetType().GetField("_entityWrapper");
            if (field == null)
                return null;

            //from POCO entity's EntityWrapper
            object entityWrapper = field.GetValue(entity);
            PropertyInfo propinfo = entityWrapper.GetType().GetProperty("Context");
            ObjectContext ctx = (ObjectContext)propinfo.GetValue(entityWrapper, null);
            return ctx;

        }

        /// <summary>
        /// Builds one AuditTrail per changed property of added or modified entities and one per
        /// deleted entity, each paired with its entry so SaveChanges can finish it after the
        /// insert.
        /// </summary>
        private List<Tuple<AuditTrail, DbEntityEntry>> GenerateAuditTrail(int UserId)
        {
            List<Tuple<AuditTrail, DbEntityEntry>> auditTrails = new List<Tuple<AuditTrail,DbEntityEntry>>();

            List<DbEntityEntry> changedEntities = ChangeTracker.Entries().Where(x => x.State != EntityState.Unchanged).ToList();
            foreach (DbEntityEntry change in changedEntities)
            {
                // GetObjectType maps an EF proxy type back to the entity class, so the Audit
                // attribute is found on proxies too.
                Type type = ObjectContext.GetObjectType(change.Entity.GetType());
                object[] attrs = type.GetCustomAttributes(typeof(Tools.Audit), false);
                if (attrs.Count() > 0)
                {
                    string entityName = type.Name;
                    // Added entities have no key yet; SaveChanges fills it in after the insert.
                    object primaryKeyValue = change.State == EntityState.Added ? null : GetPrimaryKeyValue(change);
                    switch (change.State)
                    {
                        case EntityState.Added:
                        case EntityState.Modified:
                            string changeType = change.State == EntityState.Added ? "C" : "U";
                            // For Added entries the original is null, so every property with a
                            // non-null value yields a row.
                            foreach (string propertyName in change.CurrentValues.PropertyNames)
                            {
                                object originalValue = change.State == EntityState.Modified ? change.OriginalValues[propertyName] : null;
                                object currentValue = change.CurrentValues[propertyName];
                                // For example a Modified entry whose Zone goes from "A" to "B"
                                // yields one "U" row with OldValue "A" and NewValue "B";
                                // properties left equal give no row.
                                if ((originalValue != null || currentValue != null)    //If they are both null, then there is no change
                                    && (originalValue == null || currentValue == null  //If one is null, then there is a change
                                        || !currentValue.Equals(originalValue))        //If they are <>, then there is a change
                                    )
                                {
                                    auditTrails.Add(new Tuple<AuditTrail, DbEntityEntry>(new AuditTrail
                                    {
                                        AuditDateTime = DateTime.Now,
                                        EntityKey = primaryKeyValue != null ? primaryKeyValue.ToString() : null,
                                        CreateUpdateDelete = changeType,
                                        EntityName = entityName,
                                        FieldName = propertyName.Truncate(20),
                                        OldValue = originalValue != null ? originalValue.ToString().Truncate(50) : null,
                                        NewValue = currentValue != null ? currentValue.ToString().Truncate(50) : null,
                                        UserId = UserId,
                                        Info = change.Entity.ToString().Truncate(50)
                                    }, change));
                                }
                            }
                            break;
                        case EntityState.Deleted:
                            // A delete is recorded as a single row without field values; its Info
                            // text is stored whole, unlike the truncated Info of other rows.
                            auditTrails.Add(new Tuple<AuditTrail, DbEntityEntry>(new AuditTrail{
                                AuditDateTime = DateTime.Now,
                                EntityKey = primaryKeyValue.ToString(),
                                CreateUpdateDelete = "D",
                                EntityName = entityName,
                                UserId = UserId,
                                Info = change.Entity.ToString()
                            }, change));
                            break;
                    }
                }
            }
            return auditTrails;
        }

        /// <summary>
        /// Takes the first key member only, so for a composite key the value of its first column is
        /// used.
        /// </summary>
        private object GetPrimaryKeyValue(DbEntityEntry entry)
        {
            var objectStateEntry = ((IObjectContextAdapter)this).ObjectContext.ObjectStateManager.GetObjectStateEntry(entry.Entity);
            return objectStateEntry.EntityKey.EntityKeyValues[0].Value;
        }

        private string GetPrimaryKeyName(DbEntityEntry entry)
        {
            var objectStateEntry = ((IObjectContextAdapter)this).ObjectContext.ObjectStateManager.GetObjectStateEntry(entry.Entity);
            return objectStateEntry.EntityKey.EntityKeyValues[0].Key;
        }
    }
}
