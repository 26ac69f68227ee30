/*
 * Tests LegacySync against a legacy database built by LegacySync.CreateDatabase next to the till
 * fixture's databases. LegacyFixture adds a depot with stock, writes a 2 by 2 PNG named brood.png
 * into the pictures folder, creates the legacy database and runs one full sync, keeping its log.
 * LegacySyncTests then check the imported master data, sales, receptions, stock and pictures, the
 * log of a failing customer row, and a till sale that is sent back into the legacy tables.
 * LegacySalesTests gets a fixture of its own and runs further gets on it. Parallel test runs are
 * switched off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DraviNix.BL.Tests;
using DraviNix.MasterData;
using DraviNix.Testing;
using Xunit;
using BackOffice = DraviNix.BL.Tests.BackOffice;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraviNix.Sync.Tests
{
    /// <summary>
    /// A back office with its till registered and synchronised (TillFixture's databases), and the
    /// legacy database of LegacyV6.sql, synchronised once as the README's example does it
    /// (LegacySync.Run, every step on), with the bread's picture in the folder's pics.
    /// </summary>
    public class LegacyFixture : IDisposable
    {
        /// <summary>
        /// Created by the field initialiser, before the constructor body runs; Dispose releases it
        /// only after the legacy database has been dropped.
        /// </summary>
        public readonly TillFixture Till = new TillFixture();
        public readonly string Legacy, Pictures;
        public readonly List<string> Log;

        public LegacyFixture()
        {
            // Replace changes every "master" in the name, so a master database named "shop_master"
            // gives a legacy database named "shop_legacy".
            Legacy = Till.MasterDatabase.Replace("master", "legacy");
            Pictures = Path.Combine(Till.Folder, "pics");
            try
            {
                // Supplies the country, language and cake ids that the depot and its stock row are
                // given.
                var backOffice = BackOffice.Of(Till);
                // A depot with stock and no till: the stock get passes it over.
                using (var master = new DraviNixMasterContext())
                {
                    var depot = BL.WarehouseBL.New();
                    (depot.Name, depot.WarehouseCode, depot.CountryId, depot.LanguageId) = ("Depot", "DEPOT", backOffice.CountryId, backOffice.LanguageId);
                    master.ProductStocks.Add(new ProductStock { ProductId = backOffice.CakeId, Warehouse = depot, MiscInQuantity = 5m, DeleteCOID = 2001 });
                    master.SaveChanges();
                }
                Directory.CreateDirectory(Pictures);
                // The 2 by 2 image only has to exist; AProductsPictureIsTakenFromThePictureFolder
                // expects its file name as the picture's description.
                using (var picture = new Bitmap(2, 2)) picture.Save(Path.Combine(Pictures, "brood.png"), ImageFormat.Png);
                LegacySync.CreateDatabase(Legacy);
                // The log lines are checked one by one and by position in
                // AFailedRowEndsOnlyItsPass, so the sync's exact texts matter.
                Log = LegacySync.Run(Legacy, Pictures);
            }
            catch
            {
                // A constructor that throws leaves no fixture for xunit to dispose, so the
                // databases made so far are removed here; the bare throw then keeps the original
                // stack trace.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Runs raw SQL on the named legacy database and maps each row to T, for example a single
        /// string column. ToList reads every row before the context is disposed.
        /// </summary>
        public static List<T> Query<T>(string legacy, string sql)
        {
            using (var context = new DbContext(Testing.BackOffice.ConnectionString(legacy)))
                return context.Database.SqlQuery<T>(sql).ToList();
        }

        public void Dispose()
        {
            // The existence check covers a fixture whose constructor failed before CreateDatabase
            // ran.
            using (var context = new DbContext(Testing.BackOffice.ConnectionString(Legacy)))
                if (context.Database.Exists()) context.Database.Delete();
            Till.Dispose();
        }
    }

    public class LegacySyncTests : IClassFixture<LegacyFixture>
    {
        private readonly LegacyFixture fixture;

        public LegacySyncTests(LegacyFixture fixture)
        {
            this.fixture = fixture;
            // xunit creates the test class anew for each test while sharing the fixture, so this
            // call is repeated before every test.
            BackOffice.Of(fixture.Till);
        }

        [Fact]
        public void TheLegacyBackOfficeComesInWithItsSalesAndReceptions()
        {
            // Contains matches a whole log line, so the line must be exactly "Sync ended".
            Assert.Contains("Sync ended", fixture.Log);
            using (var master = new DraviNixMasterContext())
            {
                // The legacy shop keeps its legacy key, "1", as its external id.
                Assert.Contains(master.Warehouses.ToList(), w => w.Name == "Winkel Brugge" && w.WarehouseIdExternal == "1");
                var bread = master.Products.Include("Prices").Include("ProductCountries.Vat").Include("ProductSuppliers")
                    .Include("ProductCategory.ProductFamily.ProductDepartment").Single(p => p.ProductCode == "V6BROOD");
                // The latest of the two descriptions, the price of the legacy tariff, VAT 6 %, the supplier's price.
                Assert.Equal("Volkoren brood", bread.Description);
                // Single also proves that only one price came in for the bread.
                Assert.Equal(3.20m, bread.Prices.Single().Price);
                Assert.Equal(6m, bread.ProductCountries.Single().Vat.VatRate);
                Assert.Equal("Grijs brood", bread.ProductCategory.Description);
                Assert.Equal("Brood", bread.ProductCategory.ProductFamily.Description);
                Assert.Equal(1.10m, bread.ProductSuppliers.Single().Price1);
                Assert.Equal(master.Companies.Single(c => c.IsSupplier && c.Name == "Meelfabriek").CompanyId, bread.SupplierId);
                Assert.Equal(bread.ProductId, master.ProductBarcodes.Single(b => b.Barcode == "5412345678903").ProductId);
                Assert.True(master.Companies.Any(c => c.IsCustomer && c.Name == "Peeters"));
                Assert.True(master.PaymentMethods.Any(p => p.PaymentMethodIdExternal == "1" && p.Description == "Cash"));

                // The legacy ticket number 100 is kept, and its time is kept to the second.
                var sale = master.SalesTransactions.Include("SalesTransactionDetails").Single(s => s.SalesTicketNumber == 100);
                Assert.Equal(new DateTime(2026, 12, 1, 10, 15, 30), sale.TransactionDateTime);
                Assert.Equal(2m, sale.SalesTransactionDetails.Single(d => d.ProductId == bread.ProductId).Quantity);
                var reception = master.Receptions.Include("ReceptionDetails").Single(r => r.Comment == "V6 levering R200");
                // The reception's 24 is one of the figures that TheLegacyStockComesInOnce builds
                // on.
                Assert.Equal(24, reception.ReceptionDetails.Single().QuantityReceived);
            }
        }

        [Fact]
        public void AFailedRowEndsOnlyItsPass()
        {
            // The customer without a country stops the customers; the sync goes on with the suppliers.
            int customers = fixture.Log.IndexOf("Started Klanten");
            // The error line is the second line after "Started Klanten", indented by three spaces,
            // and "Einde Klanten" follows it directly; the line right after the start is not
            // checked.
            Assert.StartsWith("   Fout tijdens het ophalen van de gegevens", fixture.Log[customers + 2]);
            Assert.Equal("Einde Klanten", fixture.Log[customers + 3]);
            Assert.Contains("Started Leveranciers", fixture.Log);
            // No line of a failed synchronisation as a whole appears, so the customers' error
            // ended only their own pass.
            Assert.DoesNotContain(fixture.Log, line => line.StartsWith("Fout tijdens de synchronisatie"));
        }

        [Fact]
        public void TheLegacyStockComesInOnce()
        {
            // 12 in the legacy shop, after the legacy sale of 2 and reception of 24 made it 22.
            using (var master = new DraviNixMasterContext())
            {
                // The till's own POS row gives the shop whose warehouse holds the legacy stock.
                var shop = master.Pos.Single(p => p.PosGuid == new Guid("00000000-0000-0000-0000-000000000001")).ShopId;
                var bread = master.Products.Include("ProductStocks").Single(p => p.ProductCode == "V6BROOD");
                // The shop ends at 12, the legacy figure, and not at 22, which is 0 less the sale
                // of 2 plus the reception of 24.
                Assert.Equal(12m, bread.ProductStocks.Single(s => s.WarehouseId == shop).PhysicalStockQuantity);
                // A single correction of 22 − 10 = 12 proves the stock was corrected once; the
                // depot, which has no till, gets no correction.
                Assert.Equal(-10m, master.MiscStockDetails.Single(d => d.ProductId == bread.ProductId).Quantity);
            }
        }

        [Fact]
        public void AProductsPictureIsTakenFromThePictureFolder()
        {
            using (var master = new DraviNixMasterContext())
                Assert.Equal("brood.png", master.Products.Include("ProductPictures").Single(p => p.ProductCode == "V6BROOD").ProductPictures.Single().Description);
        }

        [Fact]
        public void ATillSaleGoesBackToTheLegacyTables()
        {
            // The back office prices the legacy bread for the till, the till gets it with the legacy
            // payments and sells one, paid with the legacy cash.
            using (var master = new DraviNixMasterContext())
            {
                // Without a price on the back office's own price list the till would not get the
                // bread, so the price is added first.
                var price = BL.PriceListBL.NewPrice();
                price.PriceListId = BackOffice.Current.PriceListId;
                price.ProductId = master.Products.Single(p => p.ProductCode == "V6BROOD").ProductId;
                price.Price = 3.20m;
                master.PriceListProducts.Add(price);
                master.SaveChanges();
            }
            // Sends the price and the legacy payment methods to the till.
            BackOffice.Current.Sync();
            using (var till = new Till())
            {
                // The barcode imported from the legacy data puts the bread on the sale.
                till.Sale.ProcessEntry("5412345678903");
                var cash = till.Context.PaymentMethods.Single(p => p.PaymentMethodIdExternal == "1");
                Assert.False(till.Sale.TryAddPayment("", cash.PaymentMethodId).HasErrors);
            }

            // The same sync, now with sending switched on, writes the till's sale into the legacy
            // tables.
            var log = LegacySync.Run(fixture.Legacy, fixture.Pictures, send: true);

            Assert.DoesNotContain(log, line => line.StartsWith("Fout"));
            // HeaderType 1 selects sales, and HeaderNumber above 200 leaves out the imported
            // ticket 100, so only tickets written back by the send are listed.
            var details = LegacyFixture.Query<string>(fixture.Legacy,
                "select d.DetailDesc + ' ' + cast(d.DetailQuantity as varchar(10)) + ' ' + cast(p.PayAmount as varchar(10)) from TransactionHeaders h"
                + " join TransactionDetails d on d.DetailHeader = h.HeaderNumber join TransactionPayments p on p.PayHeader = h.HeaderNumber"
                + " where h.HeaderType = 1 and h.HeaderNumber > 200");
            Assert.Equal(new[] { "Volkoren brood 1 3.2" }, details);
            using (var local = new Data.DraviNixContext())
                Assert.DoesNotContain(local.SalesTransactions.ToList(), s => s.Processed == null);
        }
    }

    /// <summary>
    /// Further gets from the legacy back office, on databases of their own (the stock and the
    /// receptions of a later get would change the other tests' figures).
    /// </summary>
    public class LegacySalesTests : IClassFixture<LegacyFixture>
    {
        private readonly LegacyFixture fixture;

        public LegacySalesTests(LegacyFixture fixture)
        {
            this.fixture = fixture;
            BackOffice.Of(fixture.Till);
        }

        [Fact]
        public void AnotherGetTakesOnlyTheLegacySalesMadeSinceTheLastOne()
        {
            // Counts fresh from a new context each time, so each call sees what the last sync
            // saved.
            int sales() { using (var master = new DraviNixMasterContext()) return master.SalesTransactions.Count(); }
            int before = sales();
            LegacySync.Run(fixture.Legacy, fixture.Pictures);
            // A second get with no new legacy tickets adds no sale, so ticket 100 is not taken
            // again.
            Assert.Equal(before, sales());

            // A ticket of a bread made in V6 after that comes in.
            using (var legacy = new DbContext(Testing.BackOffice.ConnectionString(fixture.Legacy)))
            {
                // The ticket is dated one second ahead of now so that it falls after the last get;
                // HeaderType 1 makes it a sale.
                legacy.Database.ExecuteSqlCommand("INSERT INTO TransactionHeaders (HeaderNumber, ColRoot, WsRoot, HeaderDocument, HeaderLearning, HeaderState, HeaderType, HeaderInv, HeaderInvCol, HeaderInvWs,"
                    + " HeaderDeli, HeaderDeliCol, HeaderDeliWs, HeaderRecInv, HeaderCustSuppl, HeaderCustSupplCol, HeaderCustSupplWs, HeaderReference, HeaderDateCreate, HeaderDateDue,"
                    + " HeaderCashier, HeaderCashierCol, HeaderCashierWs, HeaderSeller, HeaderSellerCol, HeaderSellerWs, HeaderVat, HeaderAutoNumber, HeaderSession) VALUES"
                    + " (101, 1, 1, '101', 0, 0, 1, -1, -1, -1, -1, -1, -1, 0, -1, -1, -1, '', @p0, @p0, 1, 1, 1, 1, 1, 1, 1, 101, 1)", DateTime.Now.AddSeconds(1));
                // The detail points at header 101 and sells one bread at 3.2.
                legacy.Database.ExecuteSqlCommand("INSERT INTO TransactionDetails (DetailNumber, ColRoot, WsRoot, DetailHeader, DetailHeaderCol, DetailHeaderWs, DetailType, DetailItem, DetailItemCol, DetailItemWs,"
                    + " DetailDesc, DetailAmountBrut, DetailAmountNet, DetailBenifit, DetailDiscTot, DetailQuantity, DetailQuantityDelivery, DetailVat, DetailVatCol, DetailVatWs, DetailFlags, DetailOrder)"
                    + " VALUES (1001, 1, 1, 101, 1, 1, 0, 1, 1, 1, 'Volkoren brood', 3.2, 3.2, 0, 0, 1, 0, 2, 1, 1, 0, 1)");
                // The payment of 3.2 is tied to header 101 and paid with legacy payment method 1.
                legacy.Database.ExecuteSqlCommand("INSERT INTO TransactionPayments (PayNumber, ColRoot, WsRoot, PayHeader, PayHeaderCol, PayHeaderWs, PayPayment, PayPaymentCol, PayPaymentWs, PayAmount, PayAmountCurr)"
                    + " VALUES (2, 1, 1, 101, 1, 1, 1, 1, 1, 3.2, 3.2)");
            }
            // Settings without the payment methods' key still get the sales.
            LegacySync.Run(fixture.Legacy, fixture.Pictures, paymentMethods: false);
            // Exactly one new sale arrives even without the payment methods' key.
            Assert.Equal(before + 1, sales());
            using (var master = new DraviNixMasterContext())
                Assert.Equal(1, master.SalesTransactions.Count(s => s.SalesTicketNumber == 101));
        }
    }
}
