/*
 * Runs the master-data Entity Framework model against a real database server. A class fixture
 * drops the test database and migrates it twice. The tests then compare the created schema with
 * the model, replay part of the migration chain on a second database, and round-trip entities
 * through SaveChanges. DraviNixMasterContext reads its connection string from a static property,
 * so every context follows whatever value the fixture or a test has last set. The data tests build
 * names from tick-based codes so their rows stay distinct in the shared database.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;
using DraviNix.MasterData.Migrations;
using Xunit;

namespace DraviNix.MasterData.Tests
{
    /// <summary>
    /// Empties the test database once and runs the project's migrator on it twice.
    /// </summary>
    public class MasterDatabaseFixture
    {
        /// <summary>
        /// True when the first migration run against the emptied database reports it changed
        /// something. SecondUpdate records the repeat run, which the tests expect to find nothing
        /// to do.
        /// </summary>
        public bool FirstUpdate { get; }
        public bool SecondUpdate { get; }

        public MasterDatabaseFixture()
        {
            // Set before any context is created, because each DraviNixMasterContext built
            // afterwards, in the fixture and in the tests, reads this static value.
            DraviNixMasterContext.ConnectionString = "server=127.0.0.1;database=dravinix_masterdata_tests;uid=dravinix;pwd=dravinix";
            using (var context = new DraviNixMasterContext())
            {
                if (context.Database.Exists()) context.Database.Delete();
            }
            var logger = log4net.LogManager.GetLogger(typeof(MasterDatabaseFixture));
            FirstUpdate = Migrate.UpDate(logger);
            SecondUpdate = Migrate.UpDate(logger);
        }
    }

    /// <summary>
    /// xUnit builds the fixture once for all tests of this class. The drop and both migration runs
    /// therefore happen once, and the tests share one migrated database.
    /// </summary>
    public class MasterDatabaseTests : IClassFixture<MasterDatabaseFixture>
    {
        private readonly MasterDatabaseFixture fixture;

        public MasterDatabaseTests(MasterDatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void MigratorCreatesTheModelFromEmptyAndThenHasNothingLeft()
        {
            // The first run applies everything and the second finds nothing pending, so no model
            // change is left unmigrated.
            Assert.True(fixture.FirstUpdate);
            Assert.False(fixture.SecondUpdate);

            using (var context = new DraviNixMasterContext())
            {
                // Passing true makes the check throw, rather than return false, when the database
                // holds no model metadata.
                Assert.True(context.Database.CompatibleWithModel(true));
                Assert.Equal(5, context.VatRegimes.Count());
                // Seeding is expected to point every VAT regime at the first VAT row.
                Assert.True(context.VatRegimes.All(r => r.DefaultMappedVatId == context.Vats.FirstOrDefault().VatId));

                // Every table and view of the model has exactly the columns the model maps.
                var storeItems = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace.GetItems<EntityContainer>(DataSpace.SSpace).Single();
                // Keys are table names, taken from the store set's Table metadata when present and
                // from the set name otherwise. Values are the sorted column names. Both are
                // lowercased, so the comparison ignores case and column order.
                var model = storeItems.EntitySets.ToDictionary(
                    s => ((string)s.MetadataProperties["Table"].Value ?? s.Name).ToLowerInvariant(),
                    s => s.ElementType.Properties.Select(p => p.Name.ToLowerInvariant()).OrderBy(n => n).ToList());
                // The same shape is built from INFORMATION_SCHEMA for the dbo schema, grouped by
                // table, so both dictionaries can be compared list by list.
                var database = context.Database.SqlQuery<TableColumn>(
                    "select TABLE_NAME as TableName, COLUMN_NAME as ColumnName from INFORMATION_SCHEMA.COLUMNS where TABLE_SCHEMA = 'dbo'").ToList()
                    .GroupBy(c => c.TableName.ToLowerInvariant())
                    .ToDictionary(g => g.Key, g => g.Select(c => c.ColumnName.ToLowerInvariant()).OrderBy(n => n).ToList());
                foreach (var table in model)
                {
                    // The table name is passed as the failure message, so a missing table is named
                    // in the test output.
                    Assert.True(database.ContainsKey(table.Key), table.Key);
                    Assert.Equal(table.Value, database[table.Key]);
                }
                // The database may hold extra tables or views only from this fixed list: the
                // migration history table and the named objects the model does not map.
                Assert.Empty(database.Keys.Except(model.Keys).Except(new[] { "__migrationhistory", "productcollectionview", "productvat", "productsupplierview", "productstockview", "productpriceview", "productattributeview", "productbarcodeview" }));
            }
        }

        /// <summary>
        /// Target of SqlQuery, which fills these properties from result columns by name, hence the
        /// aliases in the query.
        /// </summary>
        private class TableColumn
        {
            public string TableName { get; set; }
            public string ColumnName { get; set; }
        }

        /// <summary>
        /// Adds a code row only when Find sees none. Find also checks entities already added to
        /// this context, so two equal ids passed in one context yield one row.
        /// </summary>
        private static void AddCode(DraviNixMasterContext context, int codeId, string group)
        {
            if (context.Codes.Find(codeId) == null) context.Codes.Add(new Code { CodeId = codeId, CoidGroup = group, Description = group + " " + codeId });
        }

        /// <summary>
        /// Runs on its own database so the partial migration and the pre-inserted rows cannot
        /// disturb the fixture's database, which the other tests share.
        /// </summary>
        [Fact]
        public void CodeRowsThatAlreadyExistDoNotStopTheMigrations()
        {
            // The old value is kept so finally can restore it; the replacement only swaps the
            // database name.
            var connectionString = DraviNixMasterContext.ConnectionString;
            DraviNixMasterContext.ConnectionString = connectionString.Replace("dravinix_masterdata_tests", "dravinix_masterdata_codes");
            try
            {
                // The migration configuration type is created by reflection, with nonPublic true
                // so a non-public constructor is accepted.
                var migrator = new System.Data.Entity.Migrations.DbMigrator((System.Data.Entity.Migrations.DbMigrationsConfiguration)Activator.CreateInstance(
                    typeof(Migrate).Assembly.GetType("DraviNix.MasterData.Migrations.Configuration"), true));
                // Local migration ids come back in order, so an index marks a position in the
                // chain.
                var migrations = migrator.GetLocalMigrations().ToList();
                // first is the earlier of the two named migrations, and first − 1 is the one just
                // before it, so the update stops short of both. Both names must be found, since a
                // −1 from FindIndex would make the index negative.
                int first = Math.Min(migrations.FindIndex(m => m.EndsWith("_RoundingModes-1")), migrations.FindIndex(m => m.EndsWith("_20200310-1")));
                // Seed, which follows every update, reads tables of later migrations; the migrations up to the target stay in.
                Assert.Throws<System.Data.Entity.Core.EntityCommandExecutionException>(() => migrator.Update(migrations[first - 1]));
                // The codes these migrations insert are already there, as a back office may hold them.
                using (var context = new DraviNixMasterContext())
                {
                    // @p0 and @p1 take the int values of the two enum members, so the rows carry
                    // the ids the later migrations add.
                    context.Database.ExecuteSqlCommand("Insert into Codes (CodeId, CoidGroup, Description) values (@p0, 'RoundingModes', 'DoNotRound'), (@p1, 'LoyaltyCardStates', 'NA')",
                        (int)RoundingModes.DoNotRound, (int)LoyaltyCardStates.NA);
                }

                // With a null logger, the remaining migrations must still run through despite the
                // existing rows and report that they changed something.
                Assert.True(Migrate.UpDate(null));
            }
            finally
            {
                // Dropped in finally so a failure above leaves no half-migrated database behind.
                // The shared connection string is then restored for the other tests.
                using (var context = new DraviNixMasterContext())
                    if (context.Database.Exists()) context.Database.Delete();
                DraviNixMasterContext.ConnectionString = connectionString;
            }
        }

        [Fact]
        public void ShopPosCustomerAndProductAreSavedAndReadBackWithPriceAndStockInTheView()
        {
            // Holds when the first run migrated or the second found nothing pending, so the schema
            // exists before rows are added.
            Assert.True(fixture.FirstUpdate || !fixture.SecondUpdate);
            var posGuid = Guid.NewGuid();
            // The trailing digits of the current tick count make the codes, names and barcode
            // unique per run, so rows from other tests in the shared database do not clash.
            string code = DateTime.Now.Ticks.ToString().Substring(10);
            int productId, shopId, customerId;
            using (var context = new DraviNixMasterContext())
            {
                var shop = new Warehouse { WarehouseCode = "W" + code, Name = "Winkel " + code, IsShop = true, DeleteCOID = 2001, Pos = new List<Pos>() };
                shop.Pos.Add(new Pos { PosGuid = posGuid, CreationDate = DateTime.Now, DeleteCOID = 2001 });
                context.Warehouses.Add(shop);

                var customer = new Company { Name = "Klant " + code, IsCustomer = true };
                context.Companies.Add(customer);

                var priceList = new PriceList { Description = "Verkoop " + code, DeleteCOID = 2001 };
                context.PriceLists.Add(priceList);

                var product = new Product { ProductCode = "P" + code, Description = "Product " + code, IsStockManaged = true };
                // The product's default code ids must exist as Code rows before saving. Each
                // default must be non-null here, since .Value is read.
                foreach (int? codeId in new[] { product.ProductStateCOID, product.UnitCOID, product.SalesStateCOID, product.LabelTypeCOID, product.BomTypeForPurchaseCOID, product.BomTypeForSalesCOID })
                    AddCode(context, codeId.Value, "Test");
                product.ProductBarcodes.Add(new ProductBarcode { Barcode = "5400" + code, DeleteCOID = 2001 });
                product.Prices.Add(new PriceListProduct { PriceList = priceList, Price = 12.50m });
                context.Products.Add(product);
                // 10 received and 3 sent give the physical stock of 7 the view is expected to
                // show.
                context.ProductStocks.Add(new ProductStock { Product = product, Warehouse = shop, ReceivedQuantity = 10, SentQuantity = 3, DeleteCOID = 2001 });
                // Saved first so PriceListId holds its generated value before it is written into
                // the parameter.
                context.SaveChanges();

                // Parameter 3105 is pointed at the new price list and is created as global when
                // absent. The view's expected Price of 12.50 depends on it.
                var priceListParameter = context.Parameters.Find(3105);
                if (priceListParameter == null) context.Parameters.Add(priceListParameter = new Parameter { ParameterID = 3105, IsGlobalParameter = true });
                priceListParameter.ParameterValue = priceList.PriceListId.ToString();
                context.SaveChanges();
                productId = product.ProductId;
                shopId = shop.WarehouseId;
                customerId = customer.CompanyId;
            }

            // A fresh context reads everything back from the database instead of returning the
            // first context's tracked objects.
            using (var context = new DraviNixMasterContext())
            {
                var pos = context.Pos.Include("Shop").Single(p => p.PosGuid == posGuid);
                Assert.Equal(shopId, pos.ShopId);
                Assert.True(pos.Shop.IsShop);
                Assert.Single(context.Warehouses.Include("Pos").Single(w => w.WarehouseId == shopId).Pos);
                Assert.True(context.Companies.Find(customerId).IsCustomer);

                var product = context.Products.Include("ProductBarcodes").Include("Prices").Single(p => p.ProductId == productId);
                Assert.Equal("5400" + code, product.ProductBarcodes.Single().Barcode);
                Assert.Equal(12.50m, product.Prices.Single().Price);

                // ProductViewId carries the product's id.
                var view = context.ProductViews.Single(v => v.ProductViewId == productId);
                Assert.Equal(12.50m, view.Price);
                Assert.Equal(7m, view.QuantityPhysicalStock);
                Assert.Equal("5400" + code, view.Barcode);
            }
        }

        [Fact]
        public void SaveChangesWritesTheAuditTrailOfAnAuditedEntity()
        {
            Assert.True(fixture.FirstUpdate || !fixture.SecondUpdate);
            // Static user id that the audit rows are expected to record.
            DraviNixMasterContext.CurrentUserId = 42;
            string description = "BJ" + DateTime.Now.Ticks.ToString().Substring(10);
            int bookYearId;
            using (var context = new DraviNixMasterContext())
            {
                // Saved twice: once to create the row and get its id, then again after changing
                // ToDate, so the trail holds both create and update rows.
                var bookYear = new BookYear { Description = description, FromDate = new DateTime(2024, 1, 1), ToDate = new DateTime(2024, 12, 31), DeleteCOID = 2001 };
                context.BookYears.Add(bookYear);
                context.SaveChanges();
                bookYearId = bookYear.BookYearId;
                bookYear.ToDate = new DateTime(2025, 3, 31);
                context.SaveChanges();
            }
            using (var context = new DraviNixMasterContext())
            {
                // EntityKey is stored as text, so the id is converted before the query.
                string key = bookYearId.ToString();
                var trail = context.AuditTrails.Where(a => a.EntityName == "BookYear" && a.EntityKey == key).ToList();
                Assert.Contains(trail, a => a.CreateUpdateDelete == "C" && a.FieldName == "Description" && a.NewValue == description && a.UserId == 42);
                Assert.Contains(trail, a => a.CreateUpdateDelete == "C" && a.FieldName == "BookYearId" && a.NewValue == key);
                // Only ToDate changed, so exactly one update row is written, naming that field;
                // unchanged fields get none.
                Assert.Single(trail, a => a.CreateUpdateDelete == "U");
                Assert.Equal("ToDate", trail.Single(a => a.CreateUpdateDelete == "U").FieldName);
            }
        }
    }
}
