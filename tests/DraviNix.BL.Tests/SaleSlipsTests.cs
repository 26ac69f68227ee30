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
        private readonly BackOffice backOffice;

        public SaleSlipsTests(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
        }

        public void Dispose()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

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
                till.Sale.ProcessEntry("", SalesActions.Voucher);
                till.Sale.ProcessEntry("4003");
                till.Sale.TryApplyQuantity("-1");
                Assert.False(till.Sale.TryCloseSale().HasErrors);
                var refund = Last(till);
                Assert.Equal(0m, refund.GlobalDiscountAmount);
                var voucher = refund.SalesTransactionDetails.Single(d => d.VoucherTransactionTypeCOID == (int)VoucherTransactionTypes.Out).Voucher;

                till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                Assert.True(till.Sale.ProcessEntry(voucher.VoucherNumberFormatted).IsSucces);
                Assert.False(till.Sale.TryCloseSale().HasErrors);
                var voucherIn = Last(till).SalesTransactionDetails.Single(d => d.VoucherTransactionTypeCOID == (int)VoucherTransactionTypes.In);
                Assert.Equal((int)SalesTransactionDetailStates.Normal, voucherIn.SalesTransactionDetailStateCOID);
            }
        }

        [Fact]
        public void OnlyATillWithALoyaltyCardPrintsTheCustomersCard()
        {
            foreach (var (trigger, printed) in new[] { (LoyaltyCardTriggerTypes.NA, false), (LoyaltyCardTriggerTypes.SalesCountTriggered, true) })
            {
                var ticketsBefore = Tickets.Files();
                using (var till = new Till((2701, trigger)))
                {
                    Assert.True(till.Sale.TryAssignCustomer(backOffice.CustomerId).IsSucces);
                    till.Sale.ProcessEntry(BackOffice.BreadBarcode, true);
                    Assert.False(till.Sale.TryAddPayment("", backOffice.CashId).HasErrors);
                    Assert.Equal(printed ? LoyaltyCardStates.Open : LoyaltyCardStates.NA, Last(till).LoyaltyCardState);
                }
                Assert.Equal(printed, Tickets.Next(ticketsBefore).Contains("Uw klanten kaart"));
            }
        }
    }
}
