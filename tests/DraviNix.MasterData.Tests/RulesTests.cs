/*
 * Checks computed properties and calculations of master-data documents built in memory. These
 * cover invoice and credit note totals, invoice line discounts, the structured payment reference,
 * sales order texts and delivery quantities, and ticket debt. They also cover stock movement
 * directions and which entity types carry the audit attribute. No context or database is used, and
 * the Invoice helper builds one fixed set of lines that both totals tests trace by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;
using Xunit;

namespace DraviNix.MasterData.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Two live lines, 2 × 10 at 21% and 1 × 50 at 6%, plus a third with DeleteCOID 2002 whose
        /// 5 × 99 must not show up in any total.
        /// </summary>
        private static SalesInvoice Invoice(InvoiceTypes type)
        {
            var vat21 = new Vat { VatId = 1, VatRate = 21 };
            var vat6 = new Vat { VatId = 2, VatRate = 6 };
            var invoice = new SalesInvoice { SalesInvoiceTypeCOID = (int)type, SalesInvoiceDetails = new List<SalesInvoiceDetail>() };
            invoice.SalesInvoiceDetails.Add(new SalesInvoiceDetail { SalesInvoice = invoice, Quantity = 2, PriceExVat = 10m, VatId = 1, Vat = vat21, DeleteCOID = 2001 });
            invoice.SalesInvoiceDetails.Add(new SalesInvoiceDetail { SalesInvoice = invoice, Quantity = 1, PriceExVat = 50m, VatId = 2, Vat = vat6, DeleteCOID = 2001 });
            invoice.SalesInvoiceDetails.Add(new SalesInvoiceDetail { SalesInvoice = invoice, Quantity = 5, PriceExVat = 99m, VatId = 1, Vat = vat21, DeleteCOID = 2002 });
            return invoice;
        }

        [Fact]
        public void SalesInvoiceTotalsSkipDeletedLinesAndCreditNotesComeOutNegative()
        {
            var invoice = Invoice(InvoiceTypes.Invoice);
            // Totals come from the live lines only. Ex VAT is 20 + 50 = 70, VAT is 20 × 0.21 + 50
            // × 0.06 = 4.20 + 3.00, the total is 77.20, and there is one VAT summary per rate.
            invoice.CalculateTotals();
            Assert.Equal(70m, invoice.TotalAmountExVat);
            Assert.Equal(4.20m + 3.00m, invoice.TotalVat);
            Assert.Equal(77.20m, invoice.TotalAmount);
            Assert.Equal(2, invoice.VatSummaries.Count);

            var credit = Invoice(InvoiceTypes.CreditNote);
            // The same lines on a credit note give the same totals with the sign flipped.
            credit.CalculateTotals();
            Assert.Equal(-70m, credit.TotalAmountExVat);
            Assert.Equal(-77.20m, credit.TotalAmount);
        }

        [Fact]
        public void SalesInvoiceLineUsesInvoiceDiscountWhenItHasNone()
        {
            // The line has no rate of its own, so the invoice's 10% applies: 2 × 10 = 20 becomes
            // 18.00, and 18.00 × 1.21 = 21.78 with VAT.
            var invoice = new SalesInvoice { GlobalDiscountRate = 10 };
            var line = new SalesInvoiceDetail { SalesInvoice = invoice, Quantity = 2, PriceExVat = 10m, Vat = new Vat { VatRate = 21 } };
            Assert.Equal(18.00m, line.AmountExVat);
            Assert.Equal(21.78m, line.AmountIncVat);
            // An explicit 0 counts as the line's own rate and overrides the invoice's, giving the
            // undiscounted 20.00; only an unset rate falls back.
            line.DiscountRate = 0;
            Assert.Equal(20.00m, line.AmountExVat);
        }

        [Fact]
        public void AStructuredPaymentReferenceWhoseNumberDividesBy97EndsIn97()
        {
            // The prefix is static, so this assignment stays in effect for any later code that
            // reads it.
            Parameter.SalesInvoiceStructuredCommentPrefix = "100";
            // Prefix 100 and invoice 63, padded to ten digits, give 1000000063 = 97 × 10309279.
            // With a remainder of 0 the check digits are 97, and the twelve digits are grouped
            // 3/4/5 between +++ marks.
            Assert.Equal("+++100/0000/06397+++", new SalesInvoice { InvoiceNo = 63 }.StructuredComment);
        }

        [Fact]
        public void SalesOrderTextsAndLineTotals()
        {
            // The number text joins the order number and version with a hyphen. The type text
            // follows SalesOrderTypeCOID when it changes.
            var order = new SalesOrder { SalesOrderNumber = 1024, VersionNumber = 3, SalesOrderTypeCOID = (int)SalesOrderTypes.Quote };
            Assert.Equal("Offerte", order.SalesOrderTypeText);
            Assert.Equal("1024-3", order.SalesOrderNumberText);
            order.SalesOrderTypeCOID = (int)SalesOrderTypes.Order;
            Assert.Equal("Bestelling", order.SalesOrderTypeText);

            var open = new Delivery { DeliveryStateCOID = (int)DeliveryStates.Open };
            var sent = new Delivery { DeliveryStateCOID = (int)DeliveryStates.Sent };
            // QuantityDelivered takes the open delivery's quantity to deliver, 3, plus the sent
            // delivery's delivered quantity, 4, giving 7. QuantityDeliverable is what remains of
            // the 10 ordered, 3. SubTotal is 10 × 5 = 50 until the line is flagged deleted, when
            // it becomes null.
            var line = new SalesOrderDetail
            {
                DeleteCOID = 2001, QuantityOrdered = 10, PriceExVat = 5m,
                DeliveryDetails = new List<DeliveryDetail>
                {
                    new DeliveryDetail { Delivery = open, QuantityToDeliver = 3, QuantityDelivered = 1 },
                    new DeliveryDetail { Delivery = sent, QuantityToDeliver = 9, QuantityDelivered = 4 },
                }
            };
            Assert.Equal(50m, line.SubTotal);
            Assert.Equal(7m, line.QuantityDelivered);
            Assert.Equal(3m, line.QuantityDeliverable);
            line.IsDeleted = true;
            Assert.Null(line.SubTotal);
        }

        [Fact]
        public void SalesTransactionDebtRefundAndQuarter()
        {
            // Debt is the amount to pay less what was paid and the rounding difference, 50 − 40 −
            // 0.02 = 9.98, and incoming vouchers of 9.98 clear it. October falls in quarter 4.
            var st = new SalesTransaction { TotalAmountToPay = 50m, TotalPayed = 40m, TotalRoundingDifference = 0.02m, TransactionDateTime = new DateTime(2021, 10, 1) };
            Assert.Equal(9.98m, st.TotalAmountDebt);
            st.TotalAmountVouchersIn = 9.98m;
            Assert.Equal(0m, st.TotalAmountDebt);
            Assert.Equal(4, st.SalesQuarter);
            Assert.False(st.IsRefund);
            // IsRefund follows the sign of TotalAmountNet.
            st.TotalAmountNet = -1m;
            Assert.True(st.IsRefund);
            // Setting the enum property writes its int value into the COID field.
            st.LoyaltyCardState = LoyaltyCardStates.Collected;
            Assert.Equal((int)LoyaltyCardStates.Collected, st.LoyaltyCardStateCOID);

            // A price of 121 including 21% VAT holds 121 − 121 / 1.21 = 21.00 of VAT.
            var line = new SalesTransactionDetail { Quantity = 1, Price = 121m, Vat = new Vat { VatRate = 21 } };
            Assert.Equal(21.00m, line.LineTotalVatAmount);
        }

        [Fact]
        public void StockHistoryDirectionsFollowThePhysicalStock()
        {
            // Local helper returning the physical stock change for a movement of 4 of the given
            // type. Inflows add, outflows subtract, and orders and delivery-note placements leave
            // physical stock unchanged.
            decimal Delta(StockTransactionTypes type) => new ProductStockHistory { StockTransactionTypeCOID = (int)type, Quantity = 4 }.QuantityPhysicalDelta;
            foreach (var type in new[] { StockTransactionTypes.Reception, StockTransactionTypes.MiscStockIn, StockTransactionTypes.TransferIn })
                Assert.Equal(4m, Delta(type));
            foreach (var type in new[] { StockTransactionTypes.MiscStockOut, StockTransactionTypes.TransferOut, StockTransactionTypes.Delivery, StockTransactionTypes.PosSale })
                Assert.Equal(-4m, Delta(type));
            foreach (var type in new[] { StockTransactionTypes.PurchaseOrder, StockTransactionTypes.SalesOrder, StockTransactionTypes.PutOnDeliveryNote })
                Assert.Equal(0m, Delta(type));
        }

        [Fact]
        public void ToolsAuditMarksTheAuditedEntitiesAndTruncateCutsText()
        {
            // Scans every type of the master-data assembly for a directly declared Audit
            // attribute, since inherit is false. Exactly these four names, sorted, are expected.
            var audited = typeof(DraviNixMasterContext).Assembly.GetTypes().Where(t => t.GetCustomAttributes(typeof(Tools.Audit), false).Any()).Select(t => t.Name).OrderBy(n => n);
            Assert.Equal(new[] { "BookYear", "Journal", "PaymentMethod", "ProductSupplier" }, audited);
            // Truncate cuts to the given length and leaves shorter strings unchanged.
            Assert.Equal("abc", "abcdef".Truncate(3));
            Assert.Equal("ab", "ab".Truncate(3));
        }
    }
}
