using System.Collections.Generic;
using DraviNix.GenericData;
using Xunit;

namespace DraviNix.Data.Tests
{
    public class SalesRulesTests
    {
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

        [Fact]
        public void LineTotalsRoundHalfAwayFromZero()
        {
            Assert.Equal(1.01m, new SalesTransactionDetail { Price = 1.005m, Quantity = 1m }.LineTotalNet);
            Assert.Equal(-1.01m, new SalesTransactionDetail { Price = 1.005m, Quantity = -1m }.LineTotalNet);
        }

        [Fact]
        public void AssignedDiscountIsTheSumOfItsTwoParts()
        {
            var line = new SalesTransactionDetail { DiscountAmountAssignedFromDiscountAmount = 1.50m };
            line.DiscountAmountAssignedFromDiscountRate = 0.25m;
            Assert.Equal(1.75m, line.DiscountAmountAssigned);

            line.ActualAmountPayed = 20m;
            Assert.Equal(20m, line.AmountPayed);
        }

        [Fact]
        public void RefundAndMixedSignsFollowTheNetAmounts()
        {
            var ticket = new SalesTransaction { VatDetails = new List<VatDetail> { new VatDetail { AmountNet = 10m }, new VatDetail { AmountNet = 0m } } };
            Assert.False(ticket.HasMixedSigns());
            ticket.VatDetails.Add(new VatDetail { AmountNet = -2m });
            Assert.True(ticket.HasMixedSigns());

            Assert.True(new SalesTransaction { TotalAmountNet = -0.01m }.IsRefund);
            Assert.False(new SalesTransaction { TotalAmountNet = 0m }.IsRefund);
        }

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
            var voucher = new Voucher { PosId = 12, VoucherId = 999, PosVoucherId = 345 };
            Assert.Equal(120034567, voucher.VoucherNumber);
            Assert.Equal("012-0034-567", voucher.VoucherNumberFormatted);
        }
    }
}
