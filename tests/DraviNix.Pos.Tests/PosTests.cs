/*
 * Drives the till's forms for its core paths: registration at first start, a cash sale with its
 * printed ticket, a product brought in by the sync form, a table parked and moved, a customer
 * edited, and a sale reprinted. Entry, Lines, AtTheTill and SellBread are internal static, so
 * other test classes import them with using static. Most tests work inside Ui.Run and assert that
 * its returned list of shown messages is empty. They then read the local DraviNixContext, the
 * master DraviNixMasterContext or the printed ticket files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.MasterData;
using DraviNix.Testing;
using DevExpress.XtraEditors;
using Xunit;

namespace DraviNix.Pos.Tests
{
    // Run under a display (xvfb-run): the till's own forms are shown and driven.
    [Collection(PosFixture.Collection)]
    public class PosTests
    {
        private readonly BackOffice backOffice;
        /// <summary>
        /// The messages of the till's first start, gathered once by the fixture.
        /// </summary>
        private readonly List<string> firstStart;

        public PosTests(PosFixture fixture)
        {
            backOffice = fixture.BackOffice;
            firstStart = fixture.FirstStart;
            BackOffice.UseProfile(fixture.Folder);
        }

        internal static TextBox Entry(SalesForm sale) => Ui.Find<TextBox>(sale, "textBoxEntry");

        /// <summary>
        /// The text of each item on the sale screen's line list, in list order.
        /// </summary>
        internal static List<string> Lines(SalesForm sale) =>
            Ui.Find<ListView>(sale, "listViewLines").Items.Cast<ListViewItem>().Select(i => i.Text).ToList();

        /// <summary>
        /// The menu of a started till with its sale screen opened.
        /// </summary>
        internal static void AtTheTill(Action<MenuForm, SalesForm> cashier)
        {
            using (var menu = new MenuForm())
            {
                menu.Show();
                cashier(menu, Ui.Open<SalesForm>(menu, "Kassa"));
                menu.Close();
            }
        }

        /// <summary>
        /// The cashier takes a table, scans the bread and is paid in cash, which closes the sale.
        /// </summary>
        internal static void SellBread(SalesForm sale)
        {
            Ui.Type(Entry(sale), "1");
            Ui.Click(sale, "Tafel");
            Ui.Type(Entry(sale), BackOffice.BreadBarcode + "\r");
            // Waits until the scanned bread shows as a line before paying; an empty line list
            // after Cash shows the sale was closed.
            Ui.Until(() => Lines(sale).Contains("Grijs brood"), "the bread on the ticket");
            Ui.Click(sale, "Cash");
            Assert.Empty(Lines(sale));
        }

        /// <summary>
        /// The local sale with the highest ticket number, taken as the one closed last.
        /// </summary>
        private static Data.SalesTransaction LastSale(DraviNixContext context) =>
            SalesTransactionBL.SalesTransactionQuery(context).OrderByDescending(st => st.SalesTicketNumber).First();

        [Fact]
        public void TheTillRegistersItselfAtItsFirstStartOnly()
        {
            using (var master = new DraviNixMasterContext())
            {
                // Single fails if the master holds any other till, so this also shows the first
                // start registered exactly one.
                var pos = master.Pos.Include("Shop").Single();
                Assert.Equal(Settings.ActiveProfile.PosGuid, pos.PosGuid);
                Assert.Equal(backOffice.ShopId, pos.ShopId);
                Assert.Equal(new[] { $"Deze kassa werd aangemaakt op de backoffice en toegewezen aan winkel {pos.Shop}. " }, firstStart);

                // A second initialisation returns true, shows no message and adds no till, and it
                // leaves this till's pos both current and validated.
                Assert.Empty(Ui.Run(() => Assert.True(Helpers.Initialize(null))));
                Assert.Equal(1, master.Pos.Count());
                Assert.Equal((pos.PosId, pos.PosId, pos.ShopId), (ParameterBL.CurrentPosId, ParameterBL.ValidatedPosId, ParameterBL.CurrentShopId));

                // A till that lost its local registration takes its pos and shop back from the master.
                (ParameterBL.CurrentPosId, ParameterBL.CurrentShopId) = (0, 0);
                ParameterBL.Save();
                Assert.Empty(Ui.Run(() => Assert.True(Helpers.Initialize(null))));
                Assert.Equal((pos.PosId, pos.ShopId), (ParameterBL.CurrentPosId, ParameterBL.CurrentShopId));
            }
        }

        [Fact]
        public void ASaleIsScannedPaidInCashAndItsTicketPrinted()
        {
            // The ticket files are listed before the sale so the ticket it prints can be picked
            // out afterwards.
            var ticketsBefore = Tickets.Files();

            Assert.Empty(Ui.Run(() => AtTheTill((menu, sale) => SellBread(sale))));

            using (var context = new DraviNixContext())
            {
                var details = LastSale(context).SalesTransactionDetails;
                // Bread costs 2.95 and the cash line carries the same amount, so the cash covered
                // the whole sale.
                Assert.Equal(2.95m, details.Single(d => d.ProductId == backOffice.BreadId).Price);
                Assert.Equal(2.95m, details.Single(d => d.PaymentMethodId == backOffice.CashId).AmountPayed);
            }
            var ticket = Tickets.Next(ticketsBefore);
            foreach (var line in new[] { "Tafel 1", "Grijs brood", "Totaal", "Cash" })
                Assert.Contains(line, ticket);
        }

        [Fact]
        public void TheSyncFormBringsAProductAddedInTheBackOffice()
        {
            using (var master = new DraviNixMasterContext())
            {
                // The product and its barcode are added in the master only; the local checks below
                // depend on the sync started from the form.
                backOffice.AddProduct(master, "4004", "Croissant", backOffice.VatLowId, 1.20m, "5412345000044");
                master.SaveChanges();
            }

            Ui.Run(() =>
            {
                using (var menu = new MenuForm())
                {
                    menu.Show();
                    var sync = Ui.Open<SyncForm>(menu, "Synchronisatie");
                    Ui.Click(menu, "Start");
                    // Ui.Until polls IsBusy, so the database checks below run after the sync has
                    // ended.
                    Ui.Until(() => !sync.IsBusy, "the synchronisation");
                    Assert.EndsWith("Synchronisatie einde", Ui.Find<ListBoxControl>(sync, "listBox1").Items.Cast<object>().Last().ToString());
                    menu.Close();
                }
            });

            using (var context = new DraviNixContext())
            {
                var croissant = context.Products.Single(p => p.ProductCode == "4004");
                Assert.Equal(("Croissant", 1.20m), (croissant.Description, croissant.Price));
                Assert.Equal(croissant.ProductId, context.ProductBarcodes.Single(b => b.Barcode == "5412345000044").ProductId);
            }
        }

        [Fact]
        public void ATableIsParkedAndTransferredToAnother()
        {
            // Counts the lines of each catering table in table number order, read fresh on each
            // call; { 1, 0 } means table 1 holds one line and table 2 none.
            int[] tableLines()
            {
                using (var context = new DraviNixContext())
                    return context.CateringTables.OrderBy(t => t.CateringTableNumber).Select(t => t.CateringTableSalesTransactionDetails.Count).ToArray();
            }

            var messages = Ui.Run(() => AtTheTill((menu, sale) =>
            {
                Ui.Type(Entry(sale), "1");
                Ui.Click(sale, "Tafel");
                Ui.Type(Entry(sale), BackOffice.CoffeeCode + "\r");
                Ui.Click(sale, "Parkeer");
                Assert.Equal(new[] { 1, 0 }, tableLines());

                Ui.Dialog<CateringTableForm>(() => Ui.Click(sale, "Tafels"), tables =>
                {
                    // Selects the grid row of the table with that number; each of Van tafel and
                    // Naar tafel is clicked right after its own table is selected.
                    void select(int number) => Ui.Select<Data.CateringTable>(tables, "baseGridControl1", t => t.CateringTableNumber == number);
                    select(1);
                    Ui.Click(tables, "Van tafel");
                    select(2);
                    Ui.Click(tables, "Naar tafel");
                    Ui.Click(tables, "Verplaats");
                    Assert.Equal(new[] { 0, 1 }, tableLines());
                    tables.Close();
                });

                // The sale screen takes up the table chosen last, whose bill is paid.
                Assert.Equal(new[] { "Koffie" }, Lines(sale));
                // Paying clears table 2 as well, so both counts end at zero.
                Ui.Click(sale, "Cash");
            }));

            Assert.Empty(messages);
            Assert.Equal(new[] { 0, 0 }, tableLines());
        }

        [Fact]
        public void TheCustomerSearchFormFindsAndEditsACustomer()
        {
            var messages = Ui.Run(() => AtTheTill((menu, sale) =>
            {
                // Because "linde" is typed first, the form opens with the fixture's customer
                // already selected.
                Ui.Type(Entry(sale), "linde");
                Ui.Dialog<CustomerSearchForm>(() => Ui.Click(sale, "Klanten"), customers =>
                {
                    Assert.Equal(backOffice.CustomerId, customers.SelectedCustomer.CompanyId);
                    Ui.Click(customers, "Wijzigen");
                    // The city changed after Wijzigen is stored by Bewaren and checked in the
                    // master after the run.
                    Ui.Find<TextEdit>(customers, "cityTextEdit").Text = "Gent";
                    Ui.Click(customers, "Bewaren");
                    customers.Close();
                });

                // A search without a customer found.
                Ui.Type(Entry(sale), "geen klant");
                Ui.Dialog<CustomerSearchForm>(() => Ui.Click(sale, "Klanten"), customers =>
                {
                    Assert.Null(customers.SelectedCustomer);
                    customers.Close();
                });
            }));

            Assert.Empty(messages);
            using (var master = new DraviNixMasterContext())
                Assert.Equal("Gent", master.Companies.Find(backOffice.CustomerId).City);
        }

        [Fact]
        public void TheSalesTransactionSearchFormListsASaleAndReprintsIt()
        {
            var ticketsBefore = Tickets.Files();
            var messages = Ui.Run(() => AtTheTill((menu, sale) =>
            {
                SellBread(sale);
                int number;
                // The ticket number is read right after SellBread and before the reprint.
                using (var context = new DraviNixContext())
                    number = LastSale(context).SalesTicketNumber;
                // The sale's own ticket is consumed first and the file list is read again, so the
                // ticket read after the run is the reprint.
                Tickets.Next(ticketsBefore);
                ticketsBefore = Tickets.Files();

                Ui.Dialog<SalesTransactionSearchForm>(() => Ui.Click(sale, "Verkopen"), search =>
                {
                    Ui.Select<Data.SalesTransaction>(search, "baseGridControl1", st => st.SalesTicketNumber == number);
                    Ui.Click(search, "Herdruk");
                    search.Close();
                });
            }));

            Assert.Empty(messages);
            var ticket = Tickets.Next(ticketsBefore);
            Assert.Contains("Grijs brood", ticket);
            Assert.Contains("Cash", ticket);
        }
    }
}
