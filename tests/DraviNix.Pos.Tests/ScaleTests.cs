/*
 * Drives the till's sale screen through Ui.Run as a cashier would and then checks in the database
 * that a weighed sale was booked. The menu opens Kassa, "1" and Tafel are entered, and product
 * 4003 is typed with Enter. The demo scale is then given a weight, Weeg starts the reading,
 * Gewicht takes it and Cash pays. The test passes only when no message box appeared and the newest
 * ticket's cake line carries the weight and its net total.
 */
using System.Linq;
using System.Windows.Forms;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.Peripherals.Scale;
using DraviNix.Testing;
using DraviNix.Winforms.User_Controls;
using Xunit;

namespace DraviNix.Pos.Tests
{
    // Run under a display (xvfb-run): the till's own forms are shown and driven.
    [Collection(PosFixture.Collection)]
    public class ScaleTests
    {
        private readonly BackOffice backOffice;

        public ScaleTests(PosFixture fixture)
        {
            backOffice = fixture.BackOffice;
            // Runs before each test, so this fixture's profile is in use when the forms and the
            // DraviNixContext below are created.
            BackOffice.UseProfile(fixture.Folder);
        }

        [Fact]
        public void TheDemoScaleOfTheSaleScreenWeighsTheSelectedLine()
        {
            var messages = Ui.Run(() =>
            {
                using (var menu = new MenuForm())
                {
                    menu.Show();
                    var sale = Ui.Open<SalesForm>(menu, "Kassa");
                    var entry = Ui.Find<TextBox>(sale, "textBoxEntry");
                    Ui.Type(entry, "1");
                    Ui.Click(sale, "Tafel");
                    Ui.Type(entry, "4003\r");

                    // The weight is put on the demo scale, which the sale screen reads once started.
                    Ui.Find<TextBox>(Application.OpenForms.OfType<DemoScaleForm>().Single(), "textBoxWeight").Text = "1.25";
                    Ui.Click(sale, "Weeg");
                    var display = Ui.Controls(sale).OfType<ScaleDisplay>().Single();
                    // The display changes only after the scale has been read, so the test polls
                    // for it, for up to 60 seconds, instead of reading it once.
                    Ui.Until(() => display.Weight == 1.25m, "the weight on the scale display");
                    Ui.Click(sale, "Gewicht");
                    Ui.Click(sale, "Cash");
                    menu.Close();
                }
            });

            // Any answered message box, such as an error or a question, fails the test.
            Assert.Empty(messages);
            using (var context = new DraviNixContext())
            {
                // Ordering by ticket number descending picks the ticket this scenario has just
                // paid.
                var cake = SalesTransactionBL.SalesTransactionQuery(context).OrderByDescending(st => st.SalesTicketNumber).First()
                    .SalesTransactionDetails.Single(d => d.ProductId == backOffice.CakeId);
                // The quantity is the weight read from the scale, not a count; 22.50 for 1.25
                // implies a net 18.00 per unit.
                Assert.Equal((1.25m, 22.50m), (cake.Quantity.Value, cake.LineTotalNet));
            }
        }
    }
}
