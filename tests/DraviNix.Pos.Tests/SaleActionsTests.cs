/*
 * Drives the sale screen buttons that open a screen or dialog of their own: product search, gift
 * voucher and refund, and the two invoice paths. Entry, Lines and AtTheTill come from PosTests
 * through using static. Each test checks the messages Ui.Run returns and then the local or master
 * database.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraPrinting.Preview;
using DraviNix.MasterData;
using DraviNix.Testing;
using Xunit;
using static DraviNix.Pos.Tests.PosTests;

namespace DraviNix.Pos.Tests
{
    // Run under a display (xvfb-run): the sale screen's buttons that open a screen of their own.
    [Collection(PosFixture.Collection)]
    public class SaleActionsTests
    {
        private readonly BackOffice backOffice;

        /// <summary>
        /// Selects the profile folder for each test instance, as the collection's other test
        /// classes do.
        /// </summary>
        public SaleActionsTests(PosFixture fixture)
        {
            backOffice = fixture.BackOffice;
            BackOffice.UseProfile(fixture.Folder);
        }

        [Fact]
        public void AProductFoundInTheSearchIsAddedToTheSale()
        {
            var messages = Ui.Run(() => AtTheTill((menu, sale) =>
            {
                Ui.Type(Entry(sale), "1");
                Ui.Click(sale, "Tafel");
                Ui.Dialog<ProductSearchForm>(() => Ui.Click(sale, "Zoeken"), search =>
                {
                    // The uppercase filter must still find the lowercase description, which is
                    // held in the second column of each listed item.
                    Ui.Type(Ui.Find<TextBox>(search, "textBoxFilter"), "BROOD");
                    Assert.Equal(new[] { "Grijs brood" }, Ui.Find<ListView>(search, "listViewProducts").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                    Ui.Click(search, "Selecteer");
                });

                // Selecteer adds the found product as the only line of the sale.
                Assert.Equal(new[] { "Grijs brood" }, Lines(sale));
                Ui.Click(sale, "Cash");
            }));

            Assert.Empty(messages);
        }

        [Fact]
        public void AVoucherSoldFromItsButtonIsCashedOnTheNextSaleAndARefundCloses()
        {
            // Read inside the run and checked afterwards against the local database.
            Data.Voucher voucher = null;
            var messages = Ui.Run(() => AtTheTill((menu, sale) =>
            {
                // Bon, then 5 in cash: the sale closes with a gift voucher of 5.
                Ui.Type(Entry(sale), "1");
                Ui.Click(sale, "Tafel");
                Ui.Click(sale, "Bon");
                Ui.Type(Entry(sale), "5");
                Ui.Click(sale, "Cash");
                Assert.Empty(Lines(sale));
                using (var context = new Data.DraviNixContext())
                    voucher = context.Vouchers.OrderByDescending(v => v.VoucherId).First();

                // The next sale takes it in and the rest in cash.
                Ui.Type(Entry(sale), "1");
                Ui.Click(sale, "Tafel");
                Ui.Type(Entry(sale), BackOffice.BreadBarcode + "\r");
                Ui.Type(Entry(sale), BackOffice.CoffeeCode + "\r");
                // The voucher's formatted number is typed like a barcode and becomes the sale's
                // third line.
                Ui.Type(Entry(sale), voucher.VoucherNumberFormatted + "\r");
                Assert.Equal(3, Lines(sale).Count);
                Ui.Click(sale, "Cash");
                Assert.Empty(Lines(sale));

                // Retour: a bread brought back is paid back as the sale closes.
                Ui.Type(Entry(sale), "1");
                Ui.Click(sale, "Tafel");
                Ui.Type(Entry(sale), BackOffice.BreadBarcode + "\r");
                // Typing -1 and clicking Aantal sets the bread line's quantity to minus one before
                // Retour and Afsluiten close the sale.
                Ui.Type(Entry(sale), "-1");
                Ui.Click(sale, "Aantal");
                Ui.Click(sale, "Retour");
                Ui.Click(sale, "Afsluiten");
                Assert.Empty(Lines(sale));
            }));

            // Only the voucher sale asks for confirmation, and it shows the 5 that was entered.
            Assert.Equal(new[] { "Bedrag: 5.00€\r\n\r\nAkkoord?" }, messages);
            using (var context = new Data.DraviNixContext())
            {
                Assert.NotNull(context.Vouchers.Find(voucher.VoucherId).DateCollected);
                // Paid back in cash, not as a voucher (which would have asked a second time).
                var refund = context.SalesTransactions.Include("SalesTransactionDetails").OrderByDescending(st => st.SalesTicketNumber).First();
                // Minus 2.95 in cash is the one bread paid back.
                Assert.Contains(refund.SalesTransactionDetails, d => d.PaymentMethodId == backOffice.CashId && d.AmountPayed == -2.95m);
            }
        }

        [Fact]
        public void ASaleClosedWithInvoiceAndTheLastSaleAreInvoiced()
        {
            // Chooses the fixture customer by typing "linde" and confirming the dialog, then takes
            // table 1 and scans the bread.
            void chooseCustomer(SalesForm sale)
            {
                Ui.Type(Entry(sale), "linde");
                Ui.Dialog<CustomerSearchForm>(() => Ui.Click(sale, "Klanten"), customers => Ui.Click(customers, "Selecteer"));
                Ui.Type(Entry(sale), "1");
                Ui.Click(sale, "Tafel");
                Ui.Type(Entry(sale), BackOffice.BreadBarcode + "\r");
            }
            // The wizard must name the fixture customer before Factureren invoices the sale.
            void invoiceIt(SalesInvoiceWizardForm wizard)
            {
                Assert.StartsWith("Brasserie De Linde", Ui.Find<Label>(wizard, "labelCustomer").Text);
                Ui.Click(wizard, "Factureren");
            }
            int[] numbers = null;

            var messages = Ui.Run(() => AtTheTill((menu, sale) =>
            {
                // Factuur: the sale is invoiced as it closes.
                chooseCustomer(sale);
                Ui.Click(sale, "Factuur");
                // Because Factuur was clicked first, Cash opens the invoice wizard as the sale
                // closes.
                Ui.Dialog<SalesInvoiceWizardForm>(() => Ui.Click(sale, "Cash"), invoiceIt);

                // Laatste factuur: the sale closed last is invoiced afterwards.
                chooseCustomer(sale);
                Ui.Click(sale, "Cash");
                // Here Cash closes the sale without the wizard, and Laatste factuur opens the
                // wizard for that sale afterwards.
                Ui.Dialog<SalesInvoiceWizardForm>(() => Ui.Click(sale, "Laatste factuur"), invoiceIt);

                using (var context = new Data.DraviNixContext())
                    numbers = context.SalesTransactions.OrderByDescending(st => st.SalesTransactionId).Take(2).Select(st => st.SalesTicketNumber).ToArray();
                // Any print preview still open is closed before the run ends.
                foreach (var preview in Application.OpenForms.OfType<PrintPreviewRibbonFormExBase>().ToList()) preview.Close();
            }));

            Assert.Empty(messages);
            using (var master = new DraviNixMasterContext())
            {
                // Ticket numbers are matched together with this till's PosGuid, and each of the
                // two sales must point to an invoice for the fixture customer.
                var sales = master.SalesTransactions.Where(st => numbers.Contains(st.SalesTicketNumber) && st.PosGuid == BL.Settings.ActiveProfile.PosGuid).ToList();
                Assert.Equal(2, sales.Count);
                foreach (var invoiced in sales)
                    Assert.Equal(backOffice.CustomerId, master.SalesInvoices.Find(invoiced.SalesInvoiceId).CustomerId);
            }
        }
    }
}
