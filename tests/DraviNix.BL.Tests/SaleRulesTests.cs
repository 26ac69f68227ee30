/*
 * Checks the sale arithmetic and bookkeeping on a till with default settings: totals and the VAT
 * split under line and global discounts, the limits of each discount, cash rounding, vouchers made
 * and cashed, change against overpayment vouchers, consecutive ticket numbers with a separate
 * training count, the book-year check of invoice journals, and synchronisation by row version.
 * Fill builds the basket shared by the totals and rounding tests. Last, and the same query written
 * out in two tests, reads the sale with the highest ticket number back from the till's context.
 * Section cuts the lines of one table out of a sync log, from its "Started: " line up to the next
 * one. Dispose sets ParameterBL.WorkingEnvironment back to Local after each test.
 */
using System;
using System.Linq;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The rules the till's jobs rest on: totals, the VAT split, discounts, the rounding of cash,
    /// vouchers, change, the ticket numbers and the watermark of the synchronisation.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class SaleRulesTests : IDisposable
    {
        /// <summary>
        /// Taken from the fixture through BackOffice.Of.
        /// </summary>
        private readonly BackOffice backOffice;

        public SaleRulesTests(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
        }

        /// <summary>
        /// Runs after every test, whatever it changed.
        /// </summary>
        public void Dispose()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        /// <summary>
        /// Bread 2.95 at 6 %, three coffees of 3.50 at 21 % with 10 % off, and 0.98 off the whole.
        /// </summary>
        private static void Fill(SalesTransactionBL sale)
        {
            // The quantity and the line discount below act on the coffee, the line entered last.
            sale.ProcessEntry(BackOffice.BreadBarcode, true);
            sale.ProcessEntry(BackOffice.CoffeeCode);
            sale.TryApplyQuantity("3");
            sale.TryApplyLineDiscountRate("10");
            // The 0.98 comes off the whole sale after the line discount.
            sale.TryApplyGlobalDiscountAmount("0.98");
        }

        [Fact]
        public void TotalsAndTheVatSplitFollowTheLinesAndTheDiscounts()
        {
            // A till with default settings.
            using (var till = new Till())
            {
                Fill(till.Sale);
                var sale = till.Sale.SalesTransaction;

                // 3 × 3.50 = 10.50, minus 10 % = 9.45; plus 2.95 makes 12.40, or 13.45 before the
                // 1.05 line discount; 12.40 − 0.98 = 11.42. TotalDiscount holds only the 1.05.
                Assert.Equal((13.45m, 1.05m, 11.42m), (sale.TotalAmount, sale.TotalDiscount, sale.TotalAmountNet));
                // The coffee's share: 9.45 / 12.40 of 0.98 = 0.7469, rounded to 0.75.
                var high = sale.VatDetails.Single(v => v.VatRate == 21);
                var low = sale.VatDetails.Single(v => v.VatRate == 6);
                // The 0.98 is shared by the lines' weight: 0.23 on the bread, 0.75 on the coffee.
                Assert.Equal((9.45m, 0.75m, 8.70m, 7.19m, 1.51m), (high.AmountNet, high.DiscountAmountAssignedFromDiscountAmount, high.AmountNetNet, high.AmountExVat, high.VatAmount));
                // The VAT is taken out of the net-net amount: 8.70 / 1.21 = 7.19, leaving 1.51
                // VAT, and 2.72 / 1.06 = 2.57, leaving 0.15 VAT.
                Assert.Equal((2.95m, 0.23m, 2.72m, 2.57m, 0.15m), (low.AmountNet, low.DiscountAmountAssignedFromDiscountAmount, low.AmountNetNet, low.AmountExVat, low.VatAmount));
                // 8.70 + 2.72 = 11.42: the split adds up to the total.
                Assert.Equal(sale.TotalAmountNet, sale.VatDetails.Sum(v => v.AmountNetNet));
            }
        }

        [Fact]
        public void DiscountsStayWithinTheirLimits()
        {
            // A till with default settings.
            using (var till = new Till())
            {
                var sale = till.Sale;
                sale.ProcessEntry(BackOffice.BreadBarcode, true);
                sale.ProcessEntry(BackOffice.CoffeeCode);
                // Two coffees at 3.50 each.
                sale.TryApplyQuantity("2");

                // A line discount in money is per piece and not more than the price.
                Assert.True(sale.TryApplyLineDiscountAmount("3.60").HasErrors);
                // A rate above 100 is refused.
                Assert.True(sale.TryApplyLineDiscountRate("101").HasErrors);
                // 0.50 off each coffee is accepted.
                Assert.Equal(ActionStates.Ok, sale.TryApplyLineDiscountAmount("0.50").ActionState);
                // 2 × (3.50 − 0.50) = 6.00.
                Assert.Equal(6.00m, sale.SalesTransaction.SalesTransactionDetails.Single(d => d.ProductId == backOffice.CoffeeId).LineTotalNet);

                // A global rate is taken from each line without a discount of its own, rounded per
                // line: 10 % of 2.95 is 0.30.
                Assert.Equal(ActionStates.Ok, sale.TryApplyGlobalDiscountRate("10").ActionState);
                // 2.95 − 0.30 + 6.00 = 8.65; the coffee keeps its own discount and gets none of
                // the 10 %.
                Assert.Equal(8.65m, sale.SalesTransaction.TotalAmountNet);
                // The global rate shows as a line of its own, holding −0.30.
                Assert.Equal(-0.30m, sale.SalesTransaction.SalesTransactionDetails.Single(d => d.SalesTransactionDetailType == SalesTransactionDetailTypes.GlobalDiscountRate).GlobalDiscountAmount);
                // A global rate above 100 is refused.
                Assert.True(sale.TryApplyGlobalDiscountRate("101").HasErrors);

                // A global amount is never more than what is due.
                sale.TryApplyGlobalDiscountRate("0");
                // The global rate is set back to 0 before an amount of 20 is tried.
                sale.TryApplyGlobalDiscountAmount("20");
                // Capped at 2.95 + 6.00 = 8.95, the whole amount due.
                Assert.Equal(8.95m, sale.SalesTransaction.GlobalDiscountAmount);
                Assert.Equal(0m, sale.SalesTransaction.TotalAmountNet);
            }
        }

        [Fact]
        public void CashIsRoundedToFiveCentsAndOtherMethodsAreNot()
        {
            // Each payment method gets its own till and sale, and the test keeps that sale's
            // payment line.
            var payments = new[] { backOffice.CashId, backOffice.CardId }.Select(method =>
            {
                using (var till = new Till())
                {
                    Fill(till.Sale);
                    Assert.False(till.Sale.TryAddPayment("", method).HasErrors);
                    // The highest ticket number is the sale just paid.
                    var number = till.Context.SalesTransactions.Max(st => st.SalesTicketNumber);
                    return till.Context.SalesTransactions.Include("SalesTransactionDetails").Single(st => st.SalesTicketNumber == number)
                        .SalesTransactionDetails.Single(d => d.PaymentMethodId == method);
                }
            }).ToList();

            // 11.42 paid in cash is rounded to 11.40, and the 0.02 is kept as the difference.
            Assert.Equal((11.40m, 0.02m), (payments[0].AmountPayed.Value, payments[0].PaymentRoundingDifference.Value));
            Assert.Equal(11.42m, payments[1].AmountPayed);
            // A card payment keeps the exact 11.42 and has no rounding difference at all.
            Assert.Null(payments[1].PaymentRoundingDifference);
        }

        [Fact]
        public void AReturnPaidWithAVoucherGivesAVoucherForAYearThatIsCashedOnce()
        {
            // Data.Voucher is written out in full.
            Data.Voucher voucher;
            using (var till = new Till())
            {
                // The voucher action comes first, then the code 4003 with a quantity of −1.
                till.Sale.ProcessEntry("", SalesActions.Voucher);
                till.Sale.ProcessEntry("4003");
                till.Sale.TryApplyQuantity("-1");
                Assert.False(till.Sale.TryCloseSale().HasErrors);
                // A question mentioning 18 is raised at the close.
                Assert.Contains(till.Questions, q => q.Contains("18"));
                // The highest ticket number is the sale just closed.
                var number = till.Context.SalesTransactions.Max(st => st.SalesTicketNumber);
                voucher = till.Context.SalesTransactions.Include("SalesTransactionDetails.Voucher").Single(st => st.SalesTicketNumber == number)
                    .SalesTransactionDetails.Single(d => d.VoucherTransactionTypeCOID == (int)VoucherTransactionTypes.Out).Voucher;
            }
            // The voucher is worth 18, expires a year from today and belongs to the back office's
            // till.
            Assert.Equal((18m, DateTime.Today.AddYears(1), backOffice.PosId), (voucher.Amount, voucher.DateExpiry.Value, voucher.PosId));

            using (var till = new Till())
            {
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                // The voucher's formatted number is entered like a product code.
                Assert.True(till.Sale.ProcessEntry(voucher.VoucherNumberFormatted).IsSucces);
                // 2.95 − 18 = −15.05 left in the customer's favour.
                Assert.Equal(-15.05m, till.Sale.SalesTransaction.TotalBalance);
                Assert.False(till.Sale.TryCloseSale().HasErrors);

                // A second sale tries the same voucher again.
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                var again = till.Sale.ProcessEntry(voucher.VoucherNumberFormatted);
                // A voucher already cashed is refused.
                Assert.True(again.HasErrors);
                Assert.StartsWith("Bon werd reeds geind", again.Message);
            }
        }

        [Fact]
        public void ChangeIsGivenOnlyFromPaymentsThatAllowARefund()
        {
            using (var till = new Till())
            {
                // Cash allows a refund: 20.00 for 2.95 gives 17.05 back and keeps 2.95 as cash.
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                // Paid with 20 in cash.
                Assert.False(till.Sale.TryAddPayment("20", backOffice.CashId).HasErrors);
                var cash = Last(till).SalesTransactionDetails.Single(d => d.PaymentMethodId == backOffice.CashId);
                // AmountPayed counts the 2.95 due, and ActualAmountPayed the 20 handed over.
                Assert.Equal((2.95m, 20m), (cash.AmountPayed.Value, cash.ActualAmountPayed.Value));

                // A card does not: what is paid too much becomes a voucher, once the cashier agrees.
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                // With 7 as the answer to the question, the card payment ends with errors.
                till.Answer = 7;
                Assert.True(till.Sale.TryAddPayment("20", backOffice.CardId).HasErrors);
                // With YesFunctionNumber as the answer, the sale can be closed.
                till.Answer = Constants.YesFunctionNumber;
                Assert.False(till.Sale.TryCloseSale().HasErrors);
                var card = Last(till);
                // The card keeps the whole 20.
                Assert.Equal(20m, card.SalesTransactionDetails.Single(d => d.PaymentMethodId == backOffice.CardId).AmountPayed);
                // A voucher of 20 − 2.95 = 17.05 is made from what was paid too much.
                Assert.Equal(17.05m, card.SalesTransactionDetails.Single(d => d.VoucherTransactionTypeCOID == (int)VoucherTransactionTypes.Out).Voucher.Amount);
            }
        }

        /// <summary>
        /// Reads the sale with the highest ticket number, with its lines and their vouchers.
        /// </summary>
        private static Data.SalesTransaction Last(Till till)
        {
            var number = till.Context.SalesTransactions.Max(st => st.SalesTicketNumber);
            return till.Context.SalesTransactions.Include("SalesTransactionDetails.Voucher").Single(st => st.SalesTicketNumber == number);
        }

        [Fact]
        public void TicketNumbersFollowEachOtherAndTrainingSalesKeepTheirOwnCount()
        {
            // SellForCash returns the ticket number of each sale.
            int first = Till.SellForCash(BackOffice.BreadBarcode);
            int second = Till.SellForCash(BackOffice.BreadBarcode);
            int sales, trainings;
            using (var till = new Till())
            {
                // Training mode is switched on with a password set on the till.
                till.Password = "1111";
                Assert.True(till.Sale.ProcessEntry("", SalesActions.ToggleTraining).IsSucces);
                // Counted after training is switched on, but before the training sale and the
                // third sale.
                sales = till.Context.SalesTransactions.Count();
                // Starts from 1 when there is no training counter yet.
                trainings = till.Context.NextNumbers.FirstOrDefault(n => n.Group == "TrainingTicketNumber")?.Value ?? 1;
                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
            }
            // Another ordinary sale, after the training sale.
            int third = Till.SellForCash(BackOffice.BreadBarcode);

            // Each ordinary number is one more than the one before, so the training sale took none
            // of them.
            Assert.Equal((first + 1, second + 1), (second, third));
            using (var context = new DraviNixContext())
            {
                // The training sale and the third sale come after the count, yet only one row is
                // added.
                Assert.Equal(sales + 1, context.SalesTransactions.Count());
                // The training counter went up by exactly one.
                Assert.Equal(trainings + 1, context.NextNumbers.Single(n => n.Group == "TrainingTicketNumber").Value);
            }
        }

        [Fact]
        public void AnInvoiceFromATicketIsDatedWithinTheBookYearOfItsJournal()
        {
            using (var master = new DraviNixMasterContext())
            {
                var shop = master.Warehouses.Find(backOffice.ShopId);
                var invoices = new SalesInvoiceBL(master);
                // The year of the journal's book year start.
                int year = master.Journal.Include("BookYear").Single(j => j.JournalId == backOffice.JournalId).BookYear.FromDate.Year;

                // 31 December of that year is accepted.
                Assert.True(invoices.GetJournal(shop, new DateTime(year, 12, 31), master).IsSucces);
                // The first day after that year is refused.
                Assert.True(invoices.GetJournal(shop, new DateTime(year + 1, 1, 1), master).HasErrors);
                // The last day before it is refused too.
                Assert.True(invoices.GetJournal(shop, new DateTime(year - 1, 12, 31), master).HasErrors);
            }
        }

        [Fact]
        public void TheSyncTakesOnlyWhatChangedSinceItsLastRun()
        {
            int croissantId;
            using (var master = new DraviNixMasterContext())
            {
                // Sets the current user before the master changes below.
                ParameterBL.CurrentUser = master.Users.Find(backOffice.UserId);
                // A new product at the low VAT rate.
                var croissant = ProductBL.New(master.Vats.Find(backOffice.VatLowId));
                croissant.ProductCode = "4100";
                croissant.Description = "Croissant";
                croissant.ProductStateCOID = (int)ProductStates.Active;
                croissant.UnitCOID = (int)Units.Piece;
                var price = PriceListBL.NewPrice();
                price.PriceListId = backOffice.PriceListId;
                price.Price = 1.20m;
                // Its only price is on the back office's price list.
                croissant.Prices = new System.Collections.Generic.List<MasterData.PriceListProduct> { price };
                master.Products.Add(croissant);
                master.SaveChanges();
                croissantId = croissant.ProductId;
            }
            // Sync returns its log as a list of lines.
            var log = backOffice.Sync();
            // The first sync logs exactly the new product, as its code, name and id.
            Assert.Equal(new[] { "4100 Croissant #" + croissantId }, Section(log, "Product"));
            using (var local = new DraviNixContext())
                Assert.Equal(1.20m, local.Products.Find(croissantId).Price);

            using (var master = new DraviNixMasterContext())
            {
                // Only the price changes in the master.
                master.PriceListProducts.Single(p => p.ProductId == croissantId).Price = 1.30m;
                master.SaveChanges();
            }
            log = backOffice.Sync();

            // The product row did not change, so the second sync leaves it out.
            Assert.Empty(Section(log, "Product"));
            // One price row is taken.
            Assert.Single(Section(log, "PriceListProduct"));
            using (var master = new DraviNixMasterContext())
            using (var local = new DraviNixContext())
            {
                // The new price reaches the local product even though the Product section is
                // empty.
                Assert.Equal(1.30m, local.Products.Find(croissantId).Price);
                var masterRowVersion = master.PriceListProducts.Single(p => p.ProductId == croissantId).RowVersion;
                // The local maximum row version of the prices equals the master's version of the
                // changed price.
                Assert.Equal(masterRowVersion, local.PriceListProducts.Max(p => p.RowVersion));
                // The VATs of the products are fetched since the last ProductCountry seen.
                var lastProductCountry = master.ProductCountries.Max(p => p.RowVersion);
                // The bytes of the version are reversed before ToInt32 reads the first four. On a
                // little-endian machine, a version ending in bytes 01 2C thus reads as 300.
                Assert.Equal(BitConverter.ToInt32(lastProductCountry.AsEnumerable().Reverse().ToArray(), 0), local.NextNumbers.Single(n => n.Group == "RowVersion" && n.Reference == "ProductCountry").Value);
            }
        }

        /// <summary>
        /// The rows a synchronisation logged for one table.
        /// </summary>
        private static string[] Section(System.Collections.Generic.List<string> log, string table) =>
            log.SkipWhile(l => l != "Started: " + table + " ").Skip(1).TakeWhile(l => !l.StartsWith("Started: ")).Select(l => l.Trim()).ToArray();
    }
}
