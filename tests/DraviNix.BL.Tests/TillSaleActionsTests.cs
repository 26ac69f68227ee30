/*
 * Each test drives sale-screen actions through a Till's Sale.ProcessEntry and checks the returned
 * result's message or error flag, the open ticket, or the rows saved in the till's context. The
 * constructor takes the back office from the collection's shared fixture. Dispose sets
 * ParameterBL's static working environment back to Local, so whichever test runs next in the
 * collection starts from it. The card test compares ticket files taken before and after each
 * payment and starts a CcvTerminal.Terminal on the loopback address only after the failing case.
 */
using System;
using System.Linq;
using System.Net;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.Testing;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The sale screen's buttons that SalesForm hands to ProcessEntry(entry, action): money in and
    /// out of the drawer, plus and minus on the selected line, the customer's credit and the card
    /// payment on the CCV terminal (its stand-in on this machine, as the back office's till has it).
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class TillSaleActionsTests : IDisposable
    {
        private readonly BackOffice backOffice;

        public TillSaleActionsTests(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
        }

        public void Dispose()
        {
            // ParameterBL.WorkingEnvironment is static and shared by every test of the collection,
            // so a test that switched it would otherwise leak the switch.
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        [Fact]
        public void MoneyGoesIntoAndOutOfTheDrawerWhenAllowed()
        {
            using (var till = new Till())
            {
                Assert.False(till.Sale.ProcessEntry("50", SalesActions.MoneyInOut).HasErrors);
                // The comma is read as the decimal separator, so this is -20.50, and a negative
                // amount is booked as money out.
                Assert.False(till.Sale.ProcessEntry("-20,50", SalesActions.MoneyInOut).HasErrors);
                Assert.Equal("Ingave is geen geldig bedrag.", till.Sale.ProcessEntry("", SalesActions.MoneyInOut).Message);

                // Sorting by id descending puts the later move first, which is why the expected
                // order is the -20.50 out before the 50 in.
                var moves = till.Context.SalesTransactionDetails.Where(d => d.MoneyInOutAmount != null).OrderByDescending(d => d.SalesTransactionDetailId).Take(2).ToList();
                Assert.Equal(new[] { (-20.50m, SalesTransactionDetailTypes.MoneyOUT), (50m, SalesTransactionDetailTypes.MoneyIN) },
                    moves.Select(d => (d.MoneyInOutAmount.Value, d.SalesTransactionDetailType)));
            }

            // A till built with authorisation 1019 set to Deny refuses the same entry that
            // succeeded above.
            using (var till = new Till((1019, AuthorisationStandard.Deny)))
                Assert.Equal("U bent niet gemachtigd voor deze actie", till.Sale.ProcessEntry("50", SalesActions.MoneyInOut).Message);
        }

        [Fact]
        public void PlusAndMinusChangeTheSelectedLineByOne()
        {
            using (var till = new Till())
            {
                // With no line on the ticket, plus has nothing selected to change.
                Assert.True(till.Sale.ProcessEntry("", SalesActions.Plus).HasErrors);
                till.Sale.ProcessEntry(BackOffice.CoffeeCode);
                till.Sale.ProcessEntry("", SalesActions.Plus);
                till.Sale.ProcessEntry("", SalesActions.Plus);
                // The coffee comes in with quantity 1, and two pluses make it 3.
                Assert.Equal(3, till.Sale.SalesTransaction.SalesTransactionDetails.Single().Quantity);
                till.Sale.ProcessEntry("", SalesActions.Minus);
                Assert.Equal(2, till.Sale.SalesTransaction.SalesTransactionDetails.Single().Quantity);
                till.Sale.ProcessEntry("", SalesActions.Minus);
                till.Sale.ProcessEntry("", SalesActions.Minus);
                // Minus at quantity 1 removes the line rather than leaving a zero, so the ticket
                // ends empty.
                Assert.True(till.Sale.IsTicketEmpty());

                // The selected last line deleted, no line is selected: a price or plus asks for one.
                till.Sale.ProcessEntry(BackOffice.CoffeeCode);
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                // Deleting the selected last line leaves the coffee line with no selection.
                till.Sale.TryDeleteSelectedLine();
                Assert.Equal("Selecteer eerst een artikel om de prijs van aan te passen", till.Sale.TryApplyPrice("2").Message);
                Assert.Equal("Selecteer eerst een artikel om het aantal aan te passen", till.Sale.ProcessEntry("", SalesActions.Plus).Message);
            }
        }

        [Fact]
        public void TheCreditStateOfTheSelectedCustomerIsShown()
        {
            using (var till = new Till())
            {
                Assert.Equal("Selecteer eerst een klant.", till.Sale.ProcessEntry("", SalesActions.ShowCustomersCreditState).Message);
                till.Sale.TryAssignCustomer(backOffice.CustomerId);
                var result = till.Sale.ProcessEntry("", SalesActions.ShowCustomersCreditState);
                Assert.False(result.HasErrors);
                Assert.Equal("Resterend krediet Brasserie De Linde: -", result.Message);
            }
        }

        [Fact]
        public void ACardPaymentOnTheCcvTerminalClosesTheSaleWithItsSlipAndTheSlipIsPrintedAgain()
        {
            var terminal = new CcvTerminal.Terminal(IPAddress.Loopback);
            using (var till = new Till())
            {
                // No terminal answers: the sale stays open.
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                // No terminal is listening yet, so the payment fails and the bread line stays on
                // the open ticket.
                Assert.StartsWith("Elektronische betaling is niet gelukt", till.Sale.ProcessEntry("", SalesActions.ElectronicPayment).Message);
                Assert.Single(till.Sale.SalesTransaction.SalesTransactionDetails);

                terminal.Start();
                try
                {
                    var ticketsBefore = Tickets.Files();
                    // This time the terminal answers, so the payment closes the sale and the
                    // ticket empties.
                    Assert.False(till.Sale.ProcessEntry("", SalesActions.ElectronicPayment).HasErrors);
                    Assert.True(till.Sale.IsTicketEmpty());

                    // The newest sale is the one with the highest ticket number.
                    var sale = till.Context.SalesTransactions.Include("SalesTransactionDetails").OrderByDescending(st => st.SalesTicketNumber).First();
                    var card = sale.SalesTransactionDetails.Single(d => d.PaymentMethodId.HasValue);
                    // The 2.95 is the bread's price on the till's price list, paid in full by
                    // card.
                    Assert.Equal((backOffice.CardId, 2.95m, (int)SalesTransactionDetailStates.NormalUndeleteable), (card.PaymentMethodId.Value, card.AmountPayed.Value, card.SalesTransactionDetailStateCOID));
                    Assert.Contains("Bedrag EUR 2.95", card.TicketData);
                    // The first new file is the sale ticket and the second is the card slip, which
                    // the till prints after the ticket.
                    Assert.Contains("Grijs brood", Tickets.Next(ticketsBefore));
                    Assert.Contains("Bedrag EUR 2.95", Tickets.Next(ticketsBefore));

                    // The answer to the reprint comes in two reads.
                    terminal.AnswersInTwoParts = true;
                    ticketsBefore = Tickets.Files();
                    // Running the reprint on a task with a 20-second wait turns a reprint that
                    // never ends into a failed assertion instead of a hung test.
                    var reprint = System.Threading.Tasks.Task.Run(() => till.Sale.ProcessEntry("", SalesActions.ElectronicPaymentReprintTicket));
                    Assert.True(reprint.Wait(TimeSpan.FromSeconds(20)), "the reprint does not end");
                    Assert.False(reprint.Result.HasErrors, reprint.Result.Message);
                    Assert.Contains("Bedrag EUR 2.95", Tickets.Next(ticketsBefore));
                }
                finally
                {
                    // Stopping in finally frees the listener even when an assertion above fails.
                    terminal.Stop();
                }
            }
        }
    }
}
