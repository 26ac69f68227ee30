/*
 * Drives SalesTransactionBL through the Till helper, one till per using block, then checks the
 * local and master databases and the printed ticket files. Each Till sets only the parameters it
 * is given and puts them back when disposed, so a test sees the shared fixture data plus its own
 * parameter changes. Sales that must exist in the master go through SyncSales first. Dispose
 * resets ParameterBL.WorkingEnvironment to Local because that static is shared across the
 * collection.
 */
using System;
using System.Linq;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using DraviNix.Testing;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The other actions of the sale screen and the search screen: cancelling, a refund, logging
    /// in, catering tables, deleting a closed sale and printing a ticket again.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class TillActionsTests : IDisposable
    {
        /// <summary>
        /// The back office over the fixture's databases; it supplies the ids of the products,
        /// payment methods and user the tests use.
        /// </summary>
        private readonly BackOffice backOffice;

        public TillActionsTests(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
        }

        public void Dispose()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        /// <summary>
        /// Counts on a new context, so the result comes from the database and not from what a
        /// till's context still tracks.
        /// </summary>
        private static int SalesCount()
        {
            using (var context = new DraviNixContext())
                return context.SalesTransactions.Count();
        }

        [Fact]
        public void ACancelledSaleLeavesNothingBehind()
        {
            // Counted before the till opens, so the final comparison shows that cancelling stored
            // no sale.
            int sales = SalesCount();
            using (var till = new Till())
            {
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                till.Sale.ProcessEntry(BackOffice.CoffeeCode);

                Assert.Equal(ActionStates.Ok, till.Sale.TryCancelSale().ActionState);

                Assert.True(till.Sale.IsTicketEmpty());
            }
            Assert.Equal(sales, SalesCount());
        }

        [Fact]
        public void ARefundPaysTheReturnedGoodsBackInCash()
        {
            // The ticket files that exist before the refund, so Tickets.Next can pick out the one
            // this refund prints.
            var ticketsBefore = Tickets.Files();
            using (var till = new Till())
            {
                // The Refund action comes with an empty entry, then product code 4003 (the cake)
                // and a quantity of -1.
                till.Sale.ProcessEntry("", SalesActions.Refund);
                till.Sale.ProcessEntry("4003");
                till.Sale.TryApplyQuantity("-1");

                Assert.False(till.Sale.TryCloseSale().HasErrors);

                var number = till.Context.SalesTransactions.Max(st => st.SalesTicketNumber);
                var refund = till.Context.SalesTransactions.Include("SalesTransactionDetails").Single(st => st.SalesTicketNumber == number);
                var back = refund.SalesTransactionDetails.Single(d => d.PaymentMethodId.HasValue);
                // One payment line pays 18 back in cash as a negative amount, and the cake line
                // keeps quantity -1.
                Assert.Equal((backOffice.CashId, -18m), (back.PaymentMethodId.Value, back.AmountPayed.Value));
                Assert.Equal(-1, refund.SalesTransactionDetails.Single(d => d.ProductId == backOffice.CakeId).Quantity);
            }
            var ticket = Tickets.Next(ticketsBefore);
            Assert.Contains("Taart", ticket);
            Assert.Contains("Terug", ticket);
        }

        [Fact]
        public void TheLoginModeDecidesWhenTheCashierLogsInAndThePasswordIsChecked()
        {
            // Parameter 2104 holds the login mode; with no login required the sale starts active,
            // and logging out fails because no one is logged in.
            using (var till = new Till((2104, LoginModes.NoLoginRequired)))
            {
                Assert.Equal(SalesTransactionProcessStates.Active, till.Sale.CurrentsalesTransactionProcessState);
                Assert.True(till.Sale.TryLogOut().HasErrors);
            }

            using (var till = new Till((2104, LoginModes.LoginOnce), (3003, true)))
            {
                // With LoginOnce the till starts logged out and refuses products until someone
                // logs in.
                Assert.Equal(SalesTransactionProcessStates.LoggedOut, till.Sale.CurrentsalesTransactionProcessState);
                Assert.True(till.Sale.TryAddProduct(BackOffice.BreadBarcode).HasErrors);
                // The password the cashier types at the prompt; a wrong one gives the message
                // below, and the right one is set before the badge scan.
                till.Password = "0000";
                Assert.Equal("Paswoord is niet correct.", till.Sale.TryLogin(backOffice.UserId.ToString()).Message);
                till.Password = BackOffice.UserPassword;
                // The badge of the user: 29004, the user id in seven digits, a check digit.
                Assert.Equal(ActionStates.Ok, till.Sale.ProcessEntry($"29004{backOffice.UserId:0000000}0", true).ActionState);
                Assert.Equal(backOffice.UserId, till.Sale.CurrentLoggedUser.UserId);
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
                // The closed sale records the logged-in user as the user who closed the ticket.
                Assert.Equal(backOffice.UserId, till.Context.SalesTransactions.OrderByDescending(st => st.SalesTicketNumber).First().TicketClosingUserId);
                Assert.Equal(SalesTransactionProcessStates.Active, till.Sale.CurrentsalesTransactionProcessState);
                // With LoginOnce the cashier stays logged in after the sale and has to log out
                // explicitly.
                Assert.True(till.Sale.TryLogOut().IsSucces);
                Assert.Equal(SalesTransactionProcessStates.LoggedOut, till.Sale.CurrentsalesTransactionProcessState);
            }

            using (var till = new Till((2104, LoginModes.LoginForEachSale)))
            {
                Assert.Equal(ActionStates.Ok, till.Sale.TryLogin(backOffice.UserId.ToString()).ActionState);
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
                // With LoginForEachSale, paying a sale logs the cashier out and clears the current
                // user.
                Assert.Equal(SalesTransactionProcessStates.LoggedOut, till.Sale.CurrentsalesTransactionProcessState);
                Assert.Null(till.Sale.CurrentLoggedUser);
            }
        }

        /// <summary>
        /// The number of lines parked on each catering table, ordered by table number and read
        /// through a new context.
        /// </summary>
        private static int[] TableLines()
        {
            using (var context = new DraviNixContext())
                return context.CateringTables.Include("CateringTableSalesTransactionDetails").OrderBy(t => t.CateringTableNumber)
                    .Select(t => t.CateringTableSalesTransactionDetails.Count).ToArray();
        }

        [Fact]
        public void ACateringTableIsParkedMovedToAnotherTableAndPaidThere()
        {
            using (var till = new Till((2106, CateringTableModes.Local), (2131, CateringTableTypes.Table)))
            {
                // Before a table is selected, an entry either returns an error or leaves the
                // ticket empty; both outcomes are accepted.
                Assert.True(till.Sale.ProcessEntry(BackOffice.CoffeeCode).HasErrors || till.Sale.IsTicketEmpty());
                Assert.False(till.Sale.TrySelectTable("1").HasErrors);
                till.Sale.ProcessEntry(BackOffice.CoffeeCode);
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);

                Assert.False(till.Sale.TryParkTable(true).HasErrors);
                // Parking stores the two lines on table 1 and leaves table 2 empty.
                Assert.Equal(new[] { 2, 0 }, TableLines());

                var tables = till.Sale.CateringTables;
                Assert.True(till.Sale.TransferCateringTable(tables.Single(t => t.CateringTableNumber == 1), tables.Single(t => t.CateringTableNumber == 2)).IsSucces);
                // The transfer moves both lines from table 1 to table 2.
                Assert.Equal(new[] { 0, 2 }, TableLines());

                Assert.False(till.Sale.TrySelectTable("2").HasErrors);
                // Coffee 3.50 plus bread 2.95 gives 6.45.
                Assert.Equal(6.45m, till.Sale.SalesTransaction.TotalAmountNet);
                Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
                // Paying the table's sale leaves every table empty.
                Assert.Equal(new[] { 0, 0 }, TableLines());
            }
        }

        [Fact]
        public void AClosedSaleIsDeletedWithACounterBookingInTheBackOffice()
        {
            int number = Till.SellForCash(BackOffice.BreadBarcode);
            // The sale has to be in the master before it can be deleted there with a counter
            // booking.
            backOffice.SyncSales();

            using (var till = new Till())
                Assert.True(till.Sale.ProcessEntry(number.ToString(), SalesActions.DeleteSale).HasErrors);

            using (var till = new Till((1030, CounterBookSalesTransactions.Allow)))
            {
                var result = till.Sale.ProcessEntry(number.ToString(), SalesActions.DeleteSale);
                Assert.False(result.HasErrors, result.Message);
                // Deleting the same ticket number a second time is refused with this message.
                Assert.Equal("Deze verkoop werd reeds geschrapt", till.Sale.ProcessEntry(number.ToString(), SalesActions.DeleteSale).Message);
            }
            using (var master = new DraviNixMasterContext())
            {
                Assert.Equal((int)SalesTransactionStates.Deleted, master.SalesTransactions.Single(st => st.SalesTicketNumber == number).SalesTransactionStateCOID);
                // The counter booking's ticket number is 90000000 plus the original number, and
                // its bread quantity is negated: ticket 12 gives 90000012 with -1 bread.
                var counterBooking = master.SalesTransactions.Include("SalesTransactionDetails").Single(st => st.SalesTicketNumber == 90000000 + number);
                Assert.Equal(-1, counterBooking.SalesTransactionDetails.Single(d => d.ProductId == backOffice.BreadId).Quantity);
            }
        }

        [Fact]
        public void AClosedTicketIsPrintedAgain()
        {
            int number = Till.SellForCash(BackOffice.BreadBarcode, BackOffice.CoffeeCode);
            var ticketsBefore = Tickets.Files();
            using (var till = new Till())
            {
                // The search screen's "Herdruk" on the selected sale.
                till.Sale.SalesTransaction = SalesTransactionBL.SalesTransactionQuery(till.Context).Single(st => st.SalesTicketNumber == number);
                // Reprints the stored sale; the new ticket file must show its lines and its
                // payment method.
                till.Sale.RePrintTicket(till.Context);
            }
            var ticket = Tickets.Next(ticketsBefore);
            Assert.Contains("Grijs brood", ticket);
            Assert.Contains("Koffie", ticket);
            Assert.Contains("Cash", ticket);
        }
    }
}
