/*
 * Pins the money, classification and numbering rules of the point-of-sale line, ticket and voucher
 * types. It builds plain objects in memory and reads their computed properties, with no database
 * or context involved. Each test sets only the fields a rule reads, so every expected value can be
 * traced by hand from the inputs. Objects are created inline per assertion, so no state is shared
 * between the facts.
 */
using System.Collections.Generic;
using DraviNix.GenericData;
using Xunit;

namespace DraviNix.Data.Tests
{
    public class SalesRulesTests
    {
        /// <summary>
        /// The chain is traced from the inputs. Gross is 12 × 3 = 36, and the unit discount of 1 is
        /// taken per piece, giving 36 − 3 = 33. The 10% rate then gives 29.70, the assigned share
        /// of 2.35 leaves 27.35, and 27.35 / 1.21 rounds to 22.60 ex VAT. LineDiscount is 36 −
        /// 29.70 = 6.30, so the assigned share is not part of it. The last check strips 21% VAT
        /// from a unit price: 12.10 / 1.21 = 10.
        /// </summary>
        [Fact]
        public void LineTotalsApplyUnitDiscountThenRateThenAssignedShare()
        {
            var line = new SalesTransactionDetail { Price = 12m, Quantity = 3m, DiscountAmount = 1m, DiscountRate = 10m, DiscountAmountAssigned = 2.35m, Vat = new Vat { VatRate = 21m } };

            Assert.Equal(36m, line.LineTotalGross);
            Assert.Equal(33m, line.LineSubTotal2);
            Assert.Equal(29.70m, line.LineTotalNet);
            Assert.Equal(27.35m, line.LineTotalNetNet);
            Assert.Equal(22.60m, line.LineTotalExVat);
            Assert.Equal(6.30m, line.LineDiscount);
            Assert.Equal(10m, new SalesTransactionDetail { Price = 12.10m, Vat = new Vat { VatRate = 21m } }.PriceExVat);
        }

        /// <summary>
        /// 1.005 sits exactly on the midpoint between two cents. Banker's rounding, the .NET
        /// default for Math.Round on decimals, would give 1.00, so the expected 1.01 and −1.01 show
        /// rounding away from zero for both signs.
        /// </summary>
        [Fact]
        public void LineTotalsRoundHalfAwayFromZero()
        {
            Assert.Equal(1.01m, new SalesTransactionDetail { Price = 1.005m, Quantity = 1m }.LineTotalNet);
            Assert.Equal(-1.01m, new SalesTransactionDetail { Price = 1.005m, Quantity = -1m }.LineTotalNet);
        }

        /// <summary>
        /// DiscountAmountAssigned reflects both parts whichever is set last: 1.50 + 0.25 = 1.75.
        /// Setting ActualAmountPayed is expected to show up in AmountPayed.
        /// </summary>
        [Fact]
        public void AssignedDiscountIsTheSumOfItsTwoParts()
        {
            var line = new SalesTransactionDetail { DiscountAmountAssignedFromDiscountAmount = 1.50m };
            line.DiscountAmountAssignedFromDiscountRate = 0.25m;
            Assert.Equal(1.75m, line.DiscountAmountAssigned);

            line.ActualAmountPayed = 20m;
            Assert.Equal(20m, line.AmountPayed);
        }

        /// <summary>
        /// Each pair of filled fields pins one precedence. A product id outranks a payment method
        /// and a discount rate, and a payment method outranks a voucher. A rate outranks an amount,
        /// and a voucher or a money amount each outrank a comment. The sign of MoneyInOutAmount
        /// picks in or out, and a line with nothing set is Undefined.
        /// </summary>
        [Fact]
        public void LineTypeFollowsTheFirstFilledField()
        {
            Assert.Equal(SalesTransactionDetailTypes.Product, new SalesTransactionDetail { ProductId = 1, PaymentMethodId = 2, DiscountRate = 5m }.SalesTransactionDetailType);
            Assert.Equal(SalesTransactionDetailTypes.Payment, new SalesTransactionDetail { PaymentMethodId = 2, VoucherId = 3 }.SalesTransactionDetailType);
            Assert.Equal(SalesTransactionDetailTypes.GlobalDiscountRate, new SalesTransactionDetail { DiscountRate = 5m, DiscountAmount = 1m }.SalesTransactionDetailType);
            Assert.Equal(SalesTransactionDetailTypes.GlobalDiscountAmount, new SalesTransactionDetail { DiscountAmount = 1m }.SalesTransactionDetailType);
            Assert.Equal(SalesTransactionDetailTypes.Voucher, new SalesTransactionDetail { VoucherId = 3, Comment = "x" }.SalesTransactionDetailType);
            Assert.Equal(SalesTransactionDetailTypes.MoneyIN, new SalesTransactionDetail { MoneyInOutAmount = 1m, Comment = "x" }.SalesTransactionDetailType);
            Assert.Equal(SalesTransactionDetailTypes.CommentLine, new SalesTransactionDetail { Comment = "x" }.SalesTransactionDetailType);
            Assert.Equal(SalesTransactionDetailTypes.MoneyOUT, new SalesTransactionDetail { MoneyInOutAmount = -1m }.SalesTransactionDetailType);
            Assert.Equal(SalesTransactionDetailTypes.Undefined, new SalesTransactionDetail().SalesTransactionDetailType);
        }

        /// <summary>
        /// Product lines show price × quantity, 2.50 × 3 = 7.50. Payments and incoming vouchers
        /// show their amount negated, while an outgoing voucher shows its positive price.
        /// DisplayDiscount prefers a rate, shown as a negative percentage, over an amount. With no
        /// discount and a price below PriceDefault, it shows the default price.
        /// </summary>
        [Fact]
        public void DisplayedSubTotalCountsPaymentsAndVouchersInAgainstTheTicket()
        {
            Assert.Equal(7.50m, new SalesTransactionDetail { ProductId = 1, Price = 2.50m, Quantity = 3m }.DisplaySubTotal);
            Assert.Equal(-20m, new SalesTransactionDetail { PaymentMethodId = 1, ActualAmountPayed = 20m }.DisplaySubTotal);
            Assert.Equal(-15m, new SalesTransactionDetail { VoucherId = 1, AmountPayed = 15m, VoucherTransactionTypeCOID = (int)VoucherTransactionTypes.In }.DisplaySubTotal);
            Assert.Equal(25m, new SalesTransactionDetail { VoucherId = 1, Price = 25m, VoucherTransactionTypeCOID = (int)VoucherTransactionTypes.Out }.DisplaySubTotal);
            Assert.Equal("-10%", new SalesTransactionDetail { DiscountRate = 10m, DiscountAmount = 1m }.DisplayDiscount);
            Assert.Equal("3", new SalesTransactionDetail { Price = 2.50m, PriceDefault = 3m }.DisplayDiscount);
        }

        [Fact]
        public void OnlyNormalLinesMayBeChanged()
        {
            // Local helper that builds a line in the given state and keeps only the error code
            // from the tuple IsUpdateAllowed returns.
            ErrorCodes StateCheck(SalesTransactionDetailStates state) => new SalesTransactionDetail { SalesTransactionDetailStateCOID = (int)state }.IsUpdateAllowed().Item1;

            Assert.Equal(ErrorCodes.Succes, StateCheck(SalesTransactionDetailStates.Normal));
            Assert.Equal(ErrorCodes.CannotUpdateDeletedLine, StateCheck(SalesTransactionDetailStates.Deleted));
            // Corrected lines are refused with the same code as deleted ones.
            Assert.Equal(ErrorCodes.CannotUpdateDeletedLine, StateCheck(SalesTransactionDetailStates.Corrected));
            Assert.Equal(ErrorCodes.CannotUpdateCorrectionLine, StateCheck(SalesTransactionDetailStates.Correction));
            Assert.Equal(ErrorCodes.CannotUpdateThisLine, StateCheck(SalesTransactionDetailStates.NormalUndeleteable));
        }

        /// <summary>
        /// Rounding on payment is the rounded total minus the net total, 20.02 − 20 = 0.02. The
        /// debt is the rounded total less what was paid, 20.02 − 15 = 5.02. Switching RefundMode to
        /// Refund makes the same deficit owe nothing.
        /// </summary>
        [Fact]
        public void DebtIsOnlyOwedWhenTheDeficitIsGivenAsDebt()
        {
            var ticket = new SalesTransaction { TotalAmountNet = 20m, TotalAmountNetRounded = 20.02m, TotalPayed = 15m, RefundMode = RefundModes.Debt };
            Assert.Equal(0.02m, ticket.TotalRoundingOnPayment);
            Assert.Equal(5.02m, ticket.TotalDebt);
            ticket.RefundMode = RefundModes.Refund;
            Assert.Equal(0m, ticket.TotalDebt);
        }

        [Fact]
        public void RefundAndMixedSignsFollowTheNetAmounts()
        {
            // A net amount of zero has no sign, so 10 and 0 are not mixed; only adding −2 beside
            // 10 makes them mixed.
            var ticket = new SalesTransaction { VatDetails = new List<VatDetail> { new VatDetail { AmountNet = 10m }, new VatDetail { AmountNet = 0m } } };
            Assert.False(ticket.HasMixedSigns());
            ticket.VatDetails.Add(new VatDetail { AmountNet = -2m });
            Assert.True(ticket.HasMixedSigns());

            // IsRefund needs a strictly negative net total, so −0.01 counts and 0 does not.
            Assert.True(new SalesTransaction { TotalAmountNet = -0.01m }.IsRefund);
            Assert.False(new SalesTransaction { TotalAmountNet = 0m }.IsRefund);
        }

        /// <summary>
        /// Codes outside the known states, such as 6006, are expected to fall back to a question
        /// mark rather than throw.
        /// </summary>
        [Fact]
        public void StateTextNamesTheKnownStates()
        {
            Assert.Equal("Geparkeerd", new SalesTransaction { SalesTransactionStateCOID = 6002 }.SalesTransactionStateText);
            Assert.Equal("Tegengeboekt", new SalesTransaction { SalesTransactionStateCOID = 6005 }.SalesTransactionStateText);
            Assert.Equal("?", new SalesTransaction { SalesTransactionStateCOID = 6006 }.SalesTransactionStateText);
        }

        [Fact]
        public void VoucherNumberAppendsMod97OfPosAndNumber()
        {
            // The number is PosId × 100000 + PosVoucherId, here 1200345, with its remainder modulo
            // 97 appended as two digits: 1200345 mod 97 = 67, giving 120034567. VoucherId is
            // ignored while PosVoucherId is set. The formatted text left-pads to ten digits and
            // groups them 3-4-3, so 0120034567 becomes 012-0034-567. With no PosVoucherId, as in
            // the second voucher, VoucherId takes its place, and a remainder below ten keeps its
            // leading zero.
            var voucher = new Voucher { PosId = 12, VoucherId = 999, PosVoucherId = 345 };
            Assert.Equal(120034567, voucher.VoucherNumber);
            Assert.Equal("012-0034-567", voucher.VoucherNumberFormatted);
            // Till 250: 25000012 mod 97 is 8.
            Assert.Equal("250-0001-208", new Voucher { PosId = 250, VoucherId = 12 }.VoucherNumberFormatted);
        }
    }
}
