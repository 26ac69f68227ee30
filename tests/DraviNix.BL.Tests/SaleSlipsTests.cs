/*
 * Drives a Till through whole sales and checks two things: what the closed sale stores, and what
 * the printed ticket holds where one is printed. The sales cover a return that issues a voucher
 * and a later sale that takes it in, loyalty card states and the printed card, a commented sale
 * turned into a sales order and fetched back, and the ticket language toggle. Each test opens its
 * own Till in a using block and reads the result through Last. Tests that check printing snapshot
 * the ticket files with Tickets.Files first and read the new ticket with Tickets.Next afterwards.
 * Dispose puts ParameterBL.WorkingEnvironment back to Local.
 */
using System;
using System.Linq;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.Testing;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The rows and totals of a sale where a voucher, a return or a loyalty card comes in.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class SaleSlipsTests : IDisposable
    {
        /// <summary>
        /// The back office view of the shared fixture, whose customer, shop, cash payment and bread
        /// ids the sales use.
        /// </summary>
        private readonly BackOffice backOffice;

        public SaleSlipsTests(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
        }

        public void Dispose()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        /// <summary>
        /// Takes the highest SalesTicketNumber in the till's context, so it returns the last closed
        /// sale only while ticket numbers grow per sale. Single throws if two transactions share
        /// that number. The Include loads each detail's Voucher so callers can read voucher fields
        /// such as the formatted number.
        /// </summary>
        private static Data.SalesTransaction Last(Till till)
        {
            var number = till.Context.SalesTransactions.Max(st => st.SalesTicketNumber);
            return till.Context.SalesTransactions.Include("SalesTransactionDetails.Voucher").Single(st => st.SalesTicketNumber == number);
        }

        [Fact]
        public void AReturnKeepsItsGlobalDiscountAtNothingAndItsVoucherComesInAsANormalLine()
        {
            using (var till = new Till())
            {
                // The voucher action with an empty entry, then the entry 4003 and a quantity of
                // -1: closing this gives a refund. The test expects the refund to carry no global
                // discount and exactly one outgoing voucher line.
                till.Sale.ProcessEntry("", SalesActions.Voucher);
                till.Sale.ProcessEntry("4003");
                till.Sale.TryApplyQuantity("-1");
                Assert.False(till.Sale.TryCloseSale().HasErrors);
                var refund = Last(till);
                Assert.Equal(0m, refund.GlobalDiscountAmount);
                // Single fails the test if the refund has no outgoing voucher line or more than
                // one.
                var voucher = refund.SalesTransactionDetails.Single(d => d.VoucherTransactionTypeCOID == (int)VoucherTransactionTypes.Out).Voucher;

                // A second sale on the same till: the bread, then the voucher's formatted number
                // typed as an entry, which must be accepted.
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                Assert.True(till.Sale.ProcessEntry(voucher.VoucherNumberFormatted).IsSucces);
                Assert.False(till.Sale.TryCloseSale().HasErrors);
                // The incoming voucher line must have the Normal detail state, like an ordinary
                // product line.
                var voucherIn = Last(till).SalesTransactionDetails.Single(d => d.VoucherTransactionTypeCOID == (int)VoucherTransactionTypes.In);
                Assert.Equal((int)SalesTransactionDetailStates.Normal, voucherIn.SalesTransactionDetailStateCOID);
            }
        }

        [Fact]
        public void OnlyATillWithALoyaltyCardPrintsTheCustomersCard()
        {
            // The same sale runs twice. With trigger NA no card is expected and the state stays
            // NA. With SalesCountTriggered the card goes Open and its text appears on the ticket.
            foreach (var (trigger, printed) in new[] { (LoyaltyCardTriggerTypes.NA, false), (LoyaltyCardTriggerTypes.SalesCountTriggered, true) })
            {
                // The snapshot is taken on each pass, so Tickets.Next at the end of the pass reads
                // only this pass's ticket.
                var ticketsBefore = Tickets.Files();
                using (var till = new Till((2701, trigger)))
                {
                    Assert.True(till.Sale.TryAssignCustomer(backOffice.CustomerId).IsSucces);
                    till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                    // The payment with an empty amount entry must succeed; Last is read after it.
                    Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
                    Assert.Equal(printed ? LoyaltyCardStates.Open : LoyaltyCardStates.NA, Last(till).LoyaltyCardState);
                }
                // The ticket text is checked outside the using block, after the till is disposed.
                Assert.Equal(printed, Tickets.Next(ticketsBefore).Contains("Uw klanten kaart"));
            }
        }

        [Fact]
        public void AFullCustomersCardPrintsItsAdvantageOnTheTicket()
        {
            var ticketsBefore = Tickets.Files();
            // These tuples configure the till so that, per the assertions, one sale already brings
            // the card to Collector and prints an advantage of 1 in the MaskAmount format.
            using (var till = new Till((2701, LoyaltyCardTriggerTypes.SalesCountTriggered), (2711, 0), (2702, LoyaltyCardResultTypes.DiscountAmount), (2721, 1)))
            {
                Assert.True(till.Sale.TryAssignCustomer(backOffice.CustomerId).IsSucces);
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
                Assert.Equal(LoyaltyCardStates.Collector, Last(till).LoyaltyCardState);
            }
            Assert.Contains("Uw voordeel: " + 1m.ToString(ParameterBL.MaskAmount), Tickets.Next(ticketsBefore));

            // The card's advantage goes with the customer taken off the sale.
            using (var till = new Till((2701, LoyaltyCardTriggerTypes.SalesCountTriggered), (2711, 0), (2702, LoyaltyCardResultTypes.DiscountAmount), (2721, 1)))
            {
                Assert.True(till.Sale.TryAssignCustomer(backOffice.CustomerId).IsSucces);
                // Assigning customer 0 takes the customer off again. The sale then closes with
                // state Open and a net total of 2.95.
                Assert.True(till.Sale.TryAssignCustomer(0).IsSucces);
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
                Assert.Equal((LoyaltyCardStates.Open, 2.95m), (Last(till).LoyaltyCardState, Last(till).TotalAmountNet));
            }
        }
        [Fact]
        public void ASaleWithACommentBecomesASalesOrderThatTheTillGetsBack()
        {
            // Counts sales orders in the master database through a new context on each call, so
            // rows saved by the till are counted.
            int orders() { using (var master = new MasterData.DraviNixMasterContext()) return master.SalesOrders.Count(); }
            int before = orders();
            using (var till = new Till())
            {
                Assert.True(till.Sale.TryAssignCustomer(backOffice.CustomerId).IsSucces);
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                // The comment entry becomes the order's second line, after the bread, matching the
                // description order asserted below.
                till.Sale.ProcessEntry("Gesneden", SalesActions.AddComment);
                var created = till.Sale.ProcessEntry("", SalesActions.SalesOrderCreate);
                Assert.True(created.IsSucces, created.Message);
                // A successful create carries the saved SalesOrder in AdditionalInfo.
                var order = (MasterData.SalesOrder)created.AdditionalInfo;
                Assert.Equal($"Bestelling {order.SalesOrderNumber} gemaakt.", created.Message);
                Assert.Equal((backOffice.ShopId, backOffice.CustomerId), (order.WarehouseId, order.CustomerId));
                Assert.Equal(new[] { "Grijs brood", "Gesneden" }, order.SalesOrderDetail.Select(d => d.Description));

                Assert.True(till.Sale.TryCancelSale().IsSucces);
                // Fetching the order by number after cancelling loads it into the sale. The sale
                // must then hold exactly one detail, the bread product, so the comment does not
                // come back as a sale line.
                Assert.False(till.Sale.ProcessEntry(order.SalesOrderNumber.ToString(), SalesActions.SalesOrderGet).HasErrors);
                Assert.Equal(new[] { backOffice.BreadId }, till.Sale.SalesTransaction.SalesTransactionDetails.Select(d => d.ProductId.Value));
                Assert.True(till.Sale.TryCancelSale().IsSucces);

                // A non-numeric order number must yield exactly one message, with this text.
                Assert.Equal(new[] { "Ingave in geen getal" }, till.Sale.ProcessEntry("abc", SalesActions.SalesOrderGet).Messages.Select(m => m.Item3));
            }
            // Exactly one order more than before: fetching and cancelling add none.
            Assert.Equal(before + 1, orders());

            // A payment condition the back office doesn't know: the order can't be saved.
            using (var till = new Till((3104, 99999)))
            {
                Assert.True(till.Sale.TryAssignCustomer(backOffice.CustomerId).IsSucces);
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                // The create must report errors, and the count after the block confirms that no
                // order row was written.
                Assert.True(till.Sale.ProcessEntry("", SalesActions.SalesOrderCreate).HasErrors);
            }
            Assert.Equal(before + 1, orders());
        }
        [Fact]
        public void TheTicketLanguageTogglesToTheShopsSecondLanguageAndTheTicketPrintsInIt()
        {
            // The back office edits the shop and its second language; both come to the till with
            // the same synchronisation.
            using (var master = new MasterData.DraviNixMasterContext())
            {
                // The shop is loaded with its Language2 so one SaveChanges stores both the city
                // and the language name.
                var shop = master.Warehouses.Include("Language2").Single(w => w.WarehouseId == backOffice.ShopId);
                (shop.City, shop.Language2.Name) = ("Gent", "Frans");
                master.SaveChanges();
            }
            // Sync returns its output lines; none may start with Fout.
            Assert.DoesNotContain(backOffice.Sync(), line => line.StartsWith("Fout"));
            var ticketsBefore = Tickets.Files();
            using (var till = new Till())
            {
                // The language is toggled before any product is entered.
                Assert.False(till.Sale.ProcessEntry("", SalesActions.ToggleTicketLanguage).HasErrors);
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
                // The ticket language stored on the sale is looked up in the till's own Languages.
                // The code fr shows that the toggle took the shop's second language from the sync.
                Assert.Equal("fr", till.Context.Languages.Find(Last(till).TicketLanguageId).LanguageCode);
            }
            var ticket = Tickets.Next(ticketsBefore);
            // The printed ticket carries the VAT header in the toggled language and lacks the
            // default-language total label.
            Assert.Contains("TVA %", ticket);
            Assert.DoesNotContain("Totaal", ticket);
        }
    }
}
