/*
 * Each test in this class gets one empty database per process from the fixture, which runs the
 * project's migrator on it twice, records the migration history after each run and seeds the
 * reference rows that the saved products, tickets and vouchers point to. The database is dropped
 * when the fixture is disposed. The tests then check the migration history, compare the migrated
 * schema column by column with the Entity Framework model, and round-trip products, barcodes,
 * tickets and vouchers. They also read the product search cache and exercise Tools and NextNumber.
 * All tests share that one database, so each uses its own product ids (101/102, 201, 301/302) and
 * its own ticket number.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Diagnostics;
using System.Linq;
using DraviNix.Data.Migrations;
using DraviNix.GenericData;
using Xunit;

namespace DraviNix.Data.Tests
{
    /// <summary>
    /// Starts from an empty database of its own, runs the project's migrator on it twice and adds
    /// the rows the saved entities refer to.
    /// </summary>
    public class LocalDatabaseFixture : IDisposable
    {
        /// <summary>
        /// Migration ids in MigrationId order after the first and second migrator runs;
        /// SecondUpdateFindsNothingPendingAndTheModelMatches compares the two lists.
        /// </summary>
        public List<string> HistoryAfterFirstUpdate { get; }
        public List<string> HistoryAfterSecondUpdate { get; }

        public LocalDatabaseFixture()
        {
            // The connection string must be set before any context is made; the process id in the
            // database name gives each running test process its own database.
            DraviNixContext.ConnectionString = $"server=127.0.0.1;database=dravinix_data_tests_{Process.GetCurrentProcess().Id};uid=dravinix;pwd=dravinix";
            using (var context = new DraviNixContext())
            {
                // A database left over under the same name is dropped, so the first migrator run
                // starts from nothing.
                if (context.Database.Exists()) context.Database.Delete();
            }
            Migrate.UpDate();
            HistoryAfterFirstUpdate = History();
            // The second run on an up-to-date database; its history is captured to show it applied
            // nothing more.
            Migrate.UpDate();
            HistoryAfterSecondUpdate = History();

            using (var context = new DraviNixContext())
            {
                // 2001, 7001 and 8001 are the code ids that NewProduct and the other seeded rows
                // store in their COID columns.
                foreach (var code in new[] { 2001, 7001, 8001 })
                    context.Codes.Add(new Code { CodeId = code, CoidGroup = "Test", Description = "Test " + code });
                // Lets Voucher.VoucherTypeCode resolve in VoucherIsSavedAndReadBack, which reads
                // this Description back.
                context.Codes.Add(new Code { CodeId = (int)VoucherTypes.GiftVoucher, CoidGroup = "VoucherTypes", Description = "GiftVoucher" });
                // VAT id 1 at 21 % is what every product and ticket line here uses; the 4.13
                // ex-VAT total in the ticket test comes from this rate.
                context.Vats.Add(new Vat { VatId = 1, VatCode = "21", VatRate = 21m, DeleteCOID = 2001 });
                context.ProductDepartments.Add(new ProductDepartment { ProductDepartmentId = 1, Description = "Voeding", DeleteCOID = 2001 });
                // Department 1, family 1 and category 1 form one chain; the search test reads
                // their three descriptions back through the product.
                context.ProductFamilies.Add(new ProductFamily { ProductFamilyId = 1, ProductDepartmentId = 1, Description = "Dranken", DeleteCOID = 2001 });
                context.ProductCategories.Add(new ProductCategory { ProductCategoryId = 1, ProductFamilyId = 1, Description = "Frisdrank", DeleteCOID = 2001 });
                context.PaymentMethods.Add(new PaymentMethod { PaymentMethodId = 1, Description = "Cash", RoundingMode = RoundingModes.Round, DeleteCOID = 2001 });
                context.SaveChanges();
            }
        }

        public void Dispose()
        {
            using (var context = new DraviNixContext())
                context.Database.Delete();
        }

        private static List<string> History()
        {
            using (var context = new DraviNixContext())
                return context.Database.SqlQuery<string>("select MigrationId from __MigrationHistory order by MigrationId").ToList();
        }

        /// <summary>
        /// Builds an unsaved product wired to the seeded VAT, category chain and codes. Its 8-byte
        /// RowVersion ends in 1 and then last, so last 0xFF gives {..,1,0xFF}, which sorts below
        /// {..,2,0}.
        /// </summary>
        public static Product NewProduct(int id, string code, byte last) => new Product
        {
            ProductId = id, ProductCode = code, Description = "Cola " + code, Price = 2.50m, VatId = 1, ProductCategoryId = 1, ProductFamilyId = 1, ProductDepartmentId = 1,
            ProductStateCOID = 7001, UnitCOID = 8001, SalesStateCOID = 2001, DeleteCOID = 2001, RowVersion = new byte[] { 0, 0, 0, 0, 0, 0, 1, last }
        };
    }

    /// <summary>
    /// xUnit makes one LocalDatabaseFixture for all tests of this class and passes it to every
    /// instance's constructor.
    /// </summary>
    public class LocalDatabaseTests : IClassFixture<LocalDatabaseFixture>
    {
        private readonly LocalDatabaseFixture fixture;

        public LocalDatabaseTests(LocalDatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void MigratorBuildsTheModelFromAnEmptyDatabase()
        {
            // 32 migrations, from initial to 20220524-1; no AutomaticMigration id means every
            // schema change came from an explicit migration.
            Assert.Equal(32, fixture.HistoryAfterFirstUpdate.Count);
            Assert.Equal("201904230924386_initial", fixture.HistoryAfterFirstUpdate.First());
            Assert.Equal("202205240757322_20220524-1", fixture.HistoryAfterFirstUpdate.Last());
            Assert.DoesNotContain(fixture.HistoryAfterFirstUpdate, id => id.Contains("AutomaticMigration"));

            using (var context = new DraviNixContext())
            {
                // Every table of the model has exactly the columns the model maps, nullable as mapped.
                var storeItems = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace.GetItems<EntityContainer>(DataSpace.SSpace).Single();
                // Maps each store table name, taken from the Table metadata or else the entity set
                // name and lowercased, to its sorted column list; a nullable column Description
                // becomes "description null".
                var model = storeItems.EntitySets.ToDictionary(
                    s => ((string)s.MetadataProperties["Table"].Value ?? s.Name).ToLowerInvariant(),
                    s => s.ElementType.Properties.Select(p => p.Name.ToLowerInvariant() + (p.Nullable ? " null" : "")).OrderBy(n => n).ToList());
                // The same format built from INFORMATION_SCHEMA for schema dbo, where IS_NULLABLE
                // "YES" adds " null", so the two dictionaries compare list to list.
                var database = context.Database.SqlQuery<TableColumn>(
                    "select TABLE_NAME as TableName, COLUMN_NAME as ColumnName, IS_NULLABLE as IsNullable from INFORMATION_SCHEMA.COLUMNS where TABLE_SCHEMA = 'dbo'").ToList()
                    .GroupBy(c => c.TableName.ToLowerInvariant())
                    .ToDictionary(g => g.Key, g => g.Select(c => c.ColumnName.ToLowerInvariant() + (c.IsNullable == "YES" ? " null" : "")).OrderBy(n => n).ToList());
                foreach (var table in model)
                {
                    // The table name is the failure message, so a missing table is named in the
                    // test output.
                    Assert.True(database.ContainsKey(table.Key), table.Key);
                    Assert.Equal(table.Value, database[table.Key]);
                }
                // Any table in the database but not in the model, other than the migration history
                // table, fails here.
                Assert.Equal(new[] { "__migrationhistory" }, database.Keys.Except(model.Keys));
            }
        }

        [Fact]
        public void SecondUpdateFindsNothingPendingAndTheModelMatches()
        {
            // Equal histories show the second UpDate added no migration; CompatibleWithModel(true)
            // also checks the stored model hash against the current model.
            Assert.Equal(fixture.HistoryAfterFirstUpdate, fixture.HistoryAfterSecondUpdate);
            using (var context = new DraviNixContext())
                Assert.True(context.Database.CompatibleWithModel(true));
        }

        /// <summary>
        /// SqlQuery fills these properties by the column aliases in the INFORMATION_SCHEMA query.
        /// </summary>
        private class TableColumn
        {
            public string TableName { get; set; }
            public string ColumnName { get; set; }
            public string IsNullable { get; set; }
        }

        [Fact]
        public void ProductWithBarcodeIsSavedAndReadBackWithItsRowVersion()
        {
            using (var context = new DraviNixContext())
            {
                // The product's RowVersion ends {1, 0xFF}, which is checked after the read-back.
                context.Products.Add(LocalDatabaseFixture.NewProduct(101, "P101", 0xFF));
                context.ProductBarcodes.Add(new ProductBarcode { ProductBarcodeId = 101, ProductId = 101, Barcode = "5400000001010", DeleteCOID = 2001, RowVersion = new byte[] { 0, 0, 0, 0, 0, 0, 2, 0 } });
                context.SaveChanges();
            }
            using (var context = new DraviNixContext())
            {
                var barcode = context.ProductBarcodes.Include(b => b.Product.Vat).Single(b => b.Barcode == "5400000001010");
                Assert.Equal("P101", barcode.Product.ProductCode);
                Assert.Equal(21m, barcode.Product.Vat.VatRate);
                // The stored RowVersion comes back exactly as written, so the database does not
                // replace it.
                Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 1, 0xFF }, barcode.Product.RowVersion);

                // The sync's watermark: the highest RowVersion stored, compared byte by byte.
                context.Products.Add(LocalDatabaseFixture.NewProduct(102, "P102", 0x00));
                // Find returns the added, still unsaved entity from the change tracker; its
                // RowVersion is raised to {..,2,0} before the save.
                context.Products.Find(102).RowVersion = new byte[] { 0, 0, 0, 0, 0, 0, 2, 0 };
                context.SaveChanges();
                // Max compares byte by byte: {..,2,0} beats {..,1,0xFF} because the seventh byte 2
                // outweighs 1, whatever follows.
                Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 2, 0 }, context.Products.Max(p => p.RowVersion));
                Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 2, 0 }, context.ProductBarcodes.Max(p => p.RowVersion));
            }
        }

        [Fact]
        public void SalesTransactionWithDetailsIsSavedAndReadBack()
        {
            using (var context = new DraviNixContext())
            {
                context.Products.Add(LocalDatabaseFixture.NewProduct(201, "P201", 1));
                // The ticket and its lines carry no ids; the database assigns them on save, and
                // the asserts below check they come back in list order.
                var ticket = new SalesTransaction
                {
                    TransactionDateTime = new DateTime(2024, 5, 6, 10, 30, 0), TransactionStartedDateTime = new DateTime(2024, 5, 6, 10, 29, 0),
                    SalesTransactionStateCOID = (int)SalesTransactionStates.Normal, SalesTicketNumber = 7, LoyaltyCardState = LoyaltyCardStates.Open,
                    SalesTransactionDetails = new List<SalesTransactionDetail>
                    {
                        new SalesTransactionDetail { LineNumber = 1, ProductId = 201, Description = "Cola", Quantity = 2m, Price = 2.50m, VatId = 1, SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Normal },
                        new SalesTransactionDetail { LineNumber = 2, PaymentMethodId = 1, Description = "Cash", AmountPayed = 5m, SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Normal },
                    }
                };
                context.SalesTransactions.Add(ticket);
                context.SaveChanges();
                Assert.True(ticket.SalesTransactionId > 0);
                Assert.True(ticket.SalesTransactionDetails[1].SalesTransactionDetailId > ticket.SalesTransactionDetails[0].SalesTransactionDetailId);
            }
            using (var context = new DraviNixContext())
            {
                var ticket = context.SalesTransactions.Include(t => t.SalesTransactionDetails.Select(d => d.Vat)).Single(t => t.SalesTicketNumber == 7);
                var lines = ticket.SalesTransactionDetails.OrderBy(d => d.LineNumber).ToList();
                Assert.Equal(new DateTime(2024, 5, 6, 10, 30, 0), ticket.TransactionDateTime);
                Assert.Equal(LoyaltyCardStates.Open, ticket.LoyaltyCardState);
                Assert.Equal(SalesTransactionDetailTypes.Product, lines[0].SalesTransactionDetailType);
                // 2 x 2.50 gives 5.00; 5.00 / 1.21 is about 4.132, which is 4.13 to two decimals.
                Assert.Equal(5.00m, lines[0].LineTotalNet);
                Assert.Equal(4.13m, lines[0].LineTotalExVat);
                // The second line has a payment method and no product, and it reads back as a
                // payment line.
                Assert.Equal(SalesTransactionDetailTypes.Payment, lines[1].SalesTransactionDetailType);
                Assert.Equal(5m, lines[1].AmountPayed);
            }
        }

        [Fact]
        public void VoucherIsSavedAndReadBack()
        {
            int first;
            using (var context = new DraviNixContext())
            {
                // Two vouchers with RowVersions 9 and 10; the second has no expiry date, and
                // neither has a collected date.
                var voucher = new Voucher { PosId = 3, DateCreated = new DateTime(2024, 5, 6), DateExpiry = new DateTime(2025, 5, 6), Amount = 25m, VoucherType = VoucherTypes.GiftVoucher, RowVersion = new byte[] { 0, 0, 0, 0, 0, 0, 0, 9 } };
                var next = new Voucher { PosId = 3, DateCreated = new DateTime(2024, 5, 7), Amount = 10m, VoucherType = VoucherTypes.GiftVoucher, RowVersion = new byte[] { 0, 0, 0, 0, 0, 0, 0, 10 } };
                context.Vouchers.Add(voucher);
                context.Vouchers.Add(next);
                context.SaveChanges();
                first = voucher.VoucherId;
                Assert.True(next.VoucherId > first);
            }
            using (var context = new DraviNixContext())
            {
                var voucher = context.Vouchers.Include(v => v.VoucherTypeCode).Single(v => v.VoucherId == first);
                Assert.Equal(25m, voucher.Amount);
                Assert.Equal(new DateTime(2025, 5, 6), voucher.DateExpiry);
                Assert.Equal("GiftVoucher", voucher.VoucherTypeCode.Description);
                // DateCollected was never set, so it reads back as null.
                Assert.Null(voucher.DateCollected);
                // The highest voucher RowVersion is the second voucher's 10.
                Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 0, 10 }, context.Vouchers.Max(v => v.RowVersion));
            }
        }

        [Fact]
        public void SearchCacheFilledWithTheShippedQueryFindsTheProduct()
        {
            using (var context = new DraviNixContext())
            {
                context.Products.Add(LocalDatabaseFixture.NewProduct(301, "P301", 1));
                // P302 is marked with DeleteCOID 2002 instead of 2001 and must not appear in the
                // search results.
                var deleted = LocalDatabaseFixture.NewProduct(302, "P302", 2);
                deleted.DeleteCOID = 2002;
                context.Products.Add(deleted);
                context.Warehouses.Add(new Warehouse { WarehouseId = 1, WarehouseCode = "W1", Name = "Winkel", DeleteCOID = 2001 });
                context.Warehouses.Add(new Warehouse { WarehouseId = 2, WarehouseCode = "W2", Name = "Magazijn", DeleteCOID = 2001 });
                // P301 has stock in both warehouses: physical 4 + 6 = 10, commercial 3 + 6 = 9,
                // the totals asserted below.
                context.ProductStocks.Add(new ProductStock { ProductStockId = 1, ProductId = 301, WarehouseId = 1, PhysicalStockQuantity = 4m, CommercialStockQuantity = 3m, DeleteCOID = 2001 });
                context.ProductStocks.Add(new ProductStock { ProductStockId = 2, ProductId = 301, WarehouseId = 2, PhysicalStockQuantity = 6m, CommercialStockQuantity = 6m, DeleteCOID = 2001 });
                context.SaveChanges();
            }

            // Replaces the static search cache with one filled by the shipped productSearchQuery
            // resource, run against this database.
            Product.SearchCache = new CachedEntity<ProductDto>(null, null, Resources.productSearchQuery);
            var found = Product.SearchCache.Entities.Single(p => p.ProductCode == "P301");

            Assert.Equal(301, found.ProductId);
            Assert.Equal("Cola P301", found.Description);
            Assert.Equal(2.50m, found.Price);
            Assert.Equal("21", found.VatCode);
            Assert.Equal(new[] { "Frisdrank", "Dranken", "Voeding" }, new[] { found.CategoryDescription, found.FamilyDescription, found.DepartmentDescription });
            Assert.Equal(10m, found.PhysicalStockQuantity);
            Assert.Equal(9m, found.CommercialStockQuantity);
            Assert.DoesNotContain(Product.SearchCache.Entities, p => p.ProductCode == "P302");
        }

        [Fact]
        public void ToolsSeedTheMoneysOnceAndNextNumberCountsUp()
        {
            // CheckDatabase runs twice before the seeding, so the money counts below also hold
            // after that repeat.
            Tools.CheckDatabase();
            Tools.CheckDatabase();
            using (var context = new DraviNixContext())
            {
                Tools.AddInitialData(context);
                // 15 moneys adding up to 888.88, three of which are 100 or more and hidden from
                // pay and refund.
                Assert.Equal(15, context.Moneys.Count());
                Assert.Equal(888.88m, context.Moneys.Sum(m => m.Amount));
                Assert.Equal(3, context.Moneys.Count(m => m.Amount >= 100m && !m.ShowInPayAndRefund));

                // The first SalesTicketNumber is 1; after the save, the plain string key continues
                // the same counter at 2.
                Assert.Equal(1, NextNumber.GetNextNumber(context, NextNumber.knownKeys.SalesTicketNumber));
                context.SaveChanges();
                Assert.Equal(2, NextNumber.GetNextNumber(context, "SalesTicketNumber"));
                // A new counter for "Proforma" and "Pos 1" starts at the given 100.
                Assert.Equal(100, NextNumber.GetNextNumber(context, "Proforma", "Pos 1", 100));
                // The counter just added and not yet saved counts on.
                Assert.Equal(101, NextNumber.GetNextNumber(context, "Proforma", "Pos 1", 100));
                context.SaveChanges();
            }
            // Two numbers, 1 and 2, were handed out, and the stored Value is 3, the number the
            // next call would return.
            using (var context = new DraviNixContext())
                Assert.Equal(3, context.NextNumbers.Single(n => n.Group == "SalesTicketNumber").Value);
        }
    }
}
