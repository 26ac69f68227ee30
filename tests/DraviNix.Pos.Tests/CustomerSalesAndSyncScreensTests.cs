/*
 * Drives the till's customer, sales-search and synchronisation screens through their real forms,
 * against the databases and folder of the shared PosFixture. Each test runs its screen work inside
 * Ui.Run, which returns the messages shown, and opens the menu and sale screen through AtTheTill.
 * Dialogs are driven inside Ui.Dialog callbacks. After a sale the tests call backOffice.Sync and
 * then read the local DraviNixContext or the master DraviNixMasterContext. The collection shares
 * one fixture, so a setting a test changes, such as parameter 1030, is put back before the test
 * ends.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using DraviNix.Testing;
using DraviNix.Winforms.User_Controls;
using Xunit;

namespace DraviNix.Pos.Tests
{
    // The customers, sales and sync screens as a cashier uses them, under a display (xvfb-run).
    [Collection(PosFixture.Collection)]
    public class CustomerSalesAndSyncScreensTests
    {
        private readonly BackOffice backOffice;

        /// <summary>
        /// xUnit builds a new instance for every test, so the profile folder is selected again
        /// before each one, while the fixture is built once for the collection.
        /// </summary>
        public CustomerSalesAndSyncScreensTests(PosFixture fixture)
        {
            backOffice = fixture.BackOffice;
            BackOffice.UseProfile(fixture.Folder);
        }

        private static TextBox Entry(SalesForm sale) => Ui.Find<TextBox>(sale, "textBoxEntry");

        /// <summary>
        /// Opens the menu and starts the sale screen from its Kassa button, then hands both to the
        /// cashier's steps; the using block disposes the menu even when an assertion inside throws.
        /// </summary>
        private static void AtTheTill(Action<MenuForm, SalesForm> cashier)
        {
            using (var menu = new MenuForm())
            {
                menu.Show();
                cashier(menu, Ui.Open<SalesForm>(menu, "Kassa"));
                menu.Close();
            }
        }

        /// <summary>
        /// A table, the product typed and paid in cash; returns the sale's ticket number.
        /// </summary>
        private static int Sell(SalesForm sale, string product)
        {
            // Typing "1" and clicking Tafel takes table 1; the product is typed with a carriage
            // return, which enters it, and Cash closes the sale.
            Ui.Type(Entry(sale), "1");
            Ui.Click(sale, "Tafel");
            Ui.Type(Entry(sale), product + "\r");
            Ui.Click(sale, "Cash");
            // The ticket number is the highest one in the local database, so it is this sale's
            // only while no other sale has a higher number.
            using (var context = new DraviNixContext())
                return SalesTransactionBL.SalesTransactionQuery(context).Max(st => st.SalesTicketNumber);
        }

        /// <summary>
        /// Clicks the grid's row with the mouse, as the cashier does.
        /// </summary>
        private static void ClickRow<T>(Control form, string grid, Func<T, bool> match)
        {
            var control = Ui.Find<GridControl>(form, grid);
            var view = (GridView)control.MainView;
            // Single requires exactly one row that is a T and matches, and throws otherwise; the
            // handle is that row's index in the view.
            int handle = Enumerable.Range(0, view.RowCount).Single(h => view.GetRow(h) is T row && match(row));
            // When the auto filter row is shown it takes one line above the data, so the display
            // row is one further down than the handle.
            var cell = control.GetCellDisplayRectangle(0, handle + (view.OptionsView.ShowAutoFilterRow ? 1 : 0), false);
            // The point is packed for mouse messages, with y in the high 16 bits and x in the low
            // 16, at the centre of the row's first cell. For Top 40, Height 20, Left 0 and Width
            // 100 this gives (50 << 16) | 50 = 3276850.
            var point = (IntPtr)((cell.Top + cell.Height / 2) << 16 | (cell.Left + cell.Width / 2));
            foreach (int message in new[] { 0x0201 /* WM_LBUTTONDOWN */, 0x0202 /* WM_LBUTTONUP */ })
            {
                // Button-down carries 1 in wParam, meaning the left button is held, and button-up
                // carries 0. Both messages go straight to the control's window target rather than
                // being posted, so each is handled before the loop continues.
                var m = System.Windows.Forms.Message.Create(control.Handle, message, (IntPtr)(message == 0x0201 ? 1 : 0), point);
                control.WindowTarget.OnMessage(ref m);
            }
            // Lets any work the click queued run before the caller clicks a button.
            Application.DoEvents();
        }

        private static void AllowCounterBooking(CounterBookSalesTransactions value)
        {
            using (var context = new DraviNixContext())
            {
                // Stores the enum value's name as parameter 1030 in the local database, and
                // ParameterBL.Load below makes the running till read it again.
                context.Parameters.Find(1030).ParameterValue = value.ToString();
                context.SaveChanges();
            }
            ParameterBL.Load();
        }

        [Fact]
        public void ACustomerIsAddedDeletedAndChosenForASaleThatIsInvoicedAfterTheSync()
        {
            // Filled inside the wizard callback and compared after Ui.Run returns, once the master
            // can be read.
            string invoiceCustomer = null;
            var messages = Ui.Run(() => AtTheTill((menu, sale) =>
            {
                // A customer added to an empty list and deleted again leaves it empty.
                Ui.Type(Entry(sale), "geen klant");
                Ui.Dialog<CustomerSearchForm>(() => Ui.Click(sale, "Klanten"), customers =>
                {
                    // No name is typed before Bewaren; the confirmation of this Verwijderen is the
                    // first of the two "Ok to delete ?" messages checked at the end.
                    Ui.Click(customers, "Nieuw");
                    Ui.Click(customers, "Bewaren");
                    Ui.Click(customers, "Verwijderen");
                    Assert.Null(customers.SelectedCustomer);
                    customers.Close();
                });

                // The table is taken before Klanten is clicked; the customer chosen in this dialog
                // is the one the invoice must show at the end.
                Ui.Type(Entry(sale), "1");
                Ui.Click(sale, "Tafel");
                Ui.Dialog<CustomerSearchForm>(() => Ui.Click(sale, "Klanten"), customers =>
                {
                    Ui.Click(customers, "Nieuw");
                    Ui.Find<DevExpress.XtraEditors.TextEdit>(customers, "nameTextEdit").Text = "Cafe Nieuw";
                    Ui.Click(customers, "Bewaren");
                    var added = customers.SelectedCustomer;
                    Assert.Equal("Cafe Nieuw", added.Name);
                    Ui.Click(customers, "Verwijderen");
                    // The company is still found in the master after the second delete, with
                    // DeleteCOID 2002, so deleting keeps the row.
                    using (var master = new DraviNixMasterContext())
                        Assert.Equal(2002, master.Companies.Find(added.CompanyId).DeleteCOID);
                    var view = (GridView)Ui.Find<GridControl>(customers, "baseGridControl1").MainView;
                    Assert.DoesNotContain(added, Enumerable.Range(0, view.RowCount).Select(view.GetRow));
                    // Vernieuwen reads the customers again: the deleted one stays out, the others in.
                    Ui.Click(customers, "Vernieuwen");
                    var listed = Enumerable.Range(0, view.RowCount).Select(view.GetRow).OfType<Company>().Select(c => c.CompanyId).ToList();
                    Assert.DoesNotContain(added.CompanyId, listed);
                    Assert.Contains(backOffice.CustomerId, listed);

                    // Every group of the ribbon can be scrolled into the form's view, Selecteer's too.
                    var ribbon = Ui.Controls(customers).OfType<BaseRibbon>().Single();
                    // Only visible group boxes are checked, and one of them must be the Klant
                    // group.
                    var groups = Ui.Controls(ribbon).OfType<GroupBox>().Where(g => g.Visible).ToList();
                    Assert.Contains(groups, g => g.Text == "Klant");
                    foreach (var group in groups)
                    {
                        // After scrolling to each group, its screen rectangle must lie inside both
                        // its panel's and the form's client area; the group's text names the one
                        // that fails.
                        var panel = (ScrollableControl)group.Parent;
                        panel.ScrollControlIntoView(group);
                        var shown = group.RectangleToScreen(group.ClientRectangle);
                        Assert.True(panel.RectangleToScreen(panel.ClientRectangle).Contains(shown) && customers.RectangleToScreen(customers.ClientRectangle).Contains(shown), group.Text);
                    }
                    // The fixture's customer is selected in the grid and confirmed with Selecteer.
                    Ui.Select<Company>(customers, "baseGridControl1", c => c.CompanyId == backOffice.CustomerId);
                    Ui.Click(customers, "Selecteer");
                });
                Ui.Type(Entry(sale), BackOffice.CoffeeCode + "\r");
                Ui.Click(sale, "Cash");
                int number;
                // This read is the same highest-ticket read as in Sell, taken right after Cash
                // closed the coffee sale.
                using (var context = new DraviNixContext())
                    number = SalesTransactionBL.SalesTransactionQuery(context).Max(st => st.SalesTicketNumber);
                // The sale is synchronised before the search form is opened, as the test name
                // requires.
                backOffice.Sync();

                Ui.Dialog<SalesTransactionSearchForm>(() => Ui.Click(sale, "Verkopen"), search =>
                {
                    Ui.Select<Data.SalesTransaction>(search, "baseGridControl1", st => st.SalesTicketNumber == number);
                    Ui.Dialog<SalesInvoiceWizardForm>(() => Ui.Click(search, "Factuur"), wizard =>
                    {
                        invoiceCustomer = Ui.Find<Label>(wizard, "labelCustomer").Text;
                        wizard.Close();
                    });
                    search.Close();
                });
            }));

            // Exactly the two Verwijderen confirmations may be shown, in this order; any other
            // message fails the test.
            Assert.Equal(new[] { "Ok to delete ?", "Ok to delete ?" }, messages);
            using (var master = new DraviNixMasterContext())
                Assert.Equal(master.Companies.Find(backOffice.CustomerId).DisplayName, invoiceCustomer);
        }

        [Fact]
        public void TheCustomerSearchFormOpensAgainAfterItsGridWasFiltered()
        {
            GridView Grid(CustomerSearchForm customers) => (GridView)Ui.Find<GridControl>(customers, "baseGridControl1").MainView;

            var messages = Ui.Run(() => AtTheTill((menu, sale) =>
            {
                Ui.Dialog<CustomerSearchForm>(() => Ui.Click(sale, "Klanten"), customers =>
                {
                    // The filter keeps only names containing Linde, and the form is closed without
                    // clearing it.
                    Grid(customers).ActiveFilterString = "Contains([Name], 'Linde')";
                    customers.Close();
                });
                // The layout saved at closing, with its filter, is restored before the list is loaded.
                Ui.Dialog<CustomerSearchForm>(() => Ui.Click(sale, "Klanten"), customers =>
                {
                    var grid = Grid(customers);
                    // Row 0 being the fixture's customer shows that the restored filter applies to
                    // the newly loaded list.
                    Assert.Equal(backOffice.CustomerId, ((Company)grid.GetRow(0)).CompanyId);
                    // Clearing the filter before closing stops the layout saved this time from
                    // narrowing the list in later tests on the shared fixture.
                    grid.ActiveFilter.Clear();
                    customers.Close();
                });
            }));

            Assert.Empty(messages);
        }

        [Fact]
        public void ASaleClickedAfterAMessageIsReprintedAndCounterBooked()
        {
            string ticket = null;
            int bread = 0;
            var messages = Ui.Run(() => AtTheTill((menu, sale) =>
            {
                // Two sales are closed, bread first, and both are synchronised to the master
                // before the search opens.
                bread = Sell(sale, BackOffice.BreadBarcode);
                int coffee = Sell(sale, BackOffice.CoffeeCode);
                backOffice.Sync();
                Ui.Dialog<SalesTransactionSearchForm>(() => Ui.Click(sale, "Verkopen"), search =>
                {
                    // Refused while parameter 1030 is Deny.
                    Ui.Select<Data.SalesTransaction>(search, "baseGridControl1", st => st.SalesTicketNumber == coffee);
                    // While the parameter denies it, this click produces the refusal message,
                    // which must be the only message of the run.
                    Ui.Click(search, "Schrappen");

                    // The bread row is picked with a simulated mouse click instead of Ui.Select.
                    // Because the reprint must show bread and not coffee, the click decides which
                    // row Herdruk uses.
                    ClickRow<Data.SalesTransaction>(search, "baseGridControl1", st => st.SalesTicketNumber == bread);
                    // The ticket files are listed just before Herdruk, so the reprint can be told
                    // apart from the tickets of both sales.
                    var ticketsBefore = Tickets.Files();
                    Ui.Click(search, "Herdruk");
                    ticket = Tickets.Next(ticketsBefore);

                    // The finally block sets Deny back even when Schrappen throws, since the
                    // parameter stays in the database that the collection's tests share.
                    try
                    {
                        AllowCounterBooking(CounterBookSalesTransactions.Allow);
                        Ui.Click(search, "Schrappen");
                    }
                    finally
                    {
                        AllowCounterBooking(CounterBookSalesTransactions.Deny);
                    }
                    search.Close();
                });
            }));

            Assert.Equal(new[] { "Schrappen van een afgewerkte verkoop is niet toegestaan" }, messages);
            Assert.Contains("Grijs brood", ticket);
            Assert.DoesNotContain("Koffie", ticket);
            // In the master, this till's bread sale, found by ticket number and PosGuid, must end
            // in the Deleted state.
            using (var master = new DraviNixMasterContext())
                Assert.Equal((int)SalesTransactionStates.Deleted, master.SalesTransactions.Single(st => st.SalesTicketNumber == bread && st.PosGuid == BL.Settings.ActiveProfile.PosGuid).SalesTransactionStateCOID);
        }

        [Fact]
        public void TheSyncFormStartsAfterTheSaleScreenWasClosed()
        {
            Ui.Run(() =>
            {
                using (var menu = new MenuForm())
                {
                    menu.Show();
                    // The sync form is opened first, and the sale screen is then opened and
                    // closed; clicking Synchronisatie afterwards must show its group again and let
                    // Start run.
                    var sync = Ui.Open<SyncForm>(menu, "Synchronisatie");
                    Ui.Open<SalesForm>(menu, "Kassa").Close();
                    Ui.Click(menu, "Synchronisatie");
                    Assert.True(Ui.Controls(menu).OfType<GroupBox>().Single(g => g.Text == "Synchronisatie").Visible);
                    Ui.Click(menu, "Start");
                    // Ui.Until waits until IsBusy turns false, and the last entry of the sync log
                    // must then end with "Synchronisatie einde".
                    Ui.Until(() => !sync.IsBusy, "the synchronisation");
                    Assert.EndsWith("Synchronisatie einde", Ui.Find<DevExpress.XtraEditors.ListBoxControl>(sync, "listBox1").Items.Cast<object>().Last().ToString());
                    menu.Close();
                }
            });
        }
    }
}
