/*
 * Takes a sales quote through SalesOrderBL and DeliveryBL against the master database. The steps
 * run from saving and re-saving the quote, through ordering and a partial delivery, to invoicing
 * that delivery. A second test checks that failed saves are reported and leave the quote Open. The
 * main test uses a new context per step so each step reads what the previous one stored, carrying
 * only the quote id and order id between them. Printed documents are read back as text with
 * SalesInvoiceTests.PdfText, and the ledger row booked by the delivery invoice gives the final
 * amount.
 */
using System;
using System.Data.Entity;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// A quote through SalesOrderBL as a back office calls it: saved, edited, turned into an order,
    /// delivered in part and the delivery invoiced.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class SalesOrderTests : IDisposable
    {
        private readonly BackOffice backOffice;

        public SalesOrderTests(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
        }

        public void Dispose()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        /// <summary>
        /// Copies the product's description onto the line, so the product must exist in the given
        /// context. Find returns null otherwise, and reading Description then throws.
        /// </summary>
        private SalesOrderDetail Line(DraviNixMasterContext master, int productId, decimal quantity, decimal price, int vatId)
        {
            var line = SalesOrderBL.NewDetail();
            line.Product = master.Products.Find(productId);
            (line.ProductId, line.Description, line.QuantityOrdered, line.PriceExVat, line.VatId, line.UnitCOID) = (productId, line.Product.Description, quantity, price, vatId, (int)Units.Piece);
            return line;
        }

        [Fact]
        public void AQuoteBecomesAnOrderThatIsDeliveredInPartAndInvoiced()
        {
            var salesOrderBL = new SalesOrderBL();
            int quoteId;
            using (var master = new DraviNixMasterContext())
            {
                // A new delivery condition and a 30-day payment condition are saved first so the
                // quote can refer to their ids.
                var deliveryCondition = DeliveryConditionBL.Create();
                var paymentCondition = new PaymentCondition { Description = "30 dagen", NumberOfDays = 30, DeleteCOID = 2001 };
                master.DeliveryConditions.Add(deliveryCondition);
                master.PaymentConditions.Add(paymentCondition);
                master.SaveChanges();
                // A quote with a 10 % global discount: 10 loaves at 2.00 at the low rate and 4
                // coffees at 3.00 at the high rate.
                var quote = SalesOrderBL.New(SalesOrderTypes.Quote);
                (quote.CustomerId, quote.WarehouseId, quote.PriceListId, quote.SalesContactId, quote.GlobalDiscount) = (backOffice.CustomerId, backOffice.ShopId, backOffice.PriceListId, backOffice.UserId, 10m);
                (quote.DeliveryConditionId, quote.PaymentConditionId) = (deliveryCondition.DeliveryConditionId, paymentCondition.PaymentConditionId);
                quote.SalesOrderDetail.Add(Line(master, backOffice.BreadId, 10, 2.00m, backOffice.VatLowId));
                quote.SalesOrderDetail.Add(Line(master, backOffice.CoffeeId, 4, 3.00m, backOffice.VatHighId));
                Assert.True(salesOrderBL.Save(quote, master).IsSucces);
                // Only the id leaves this context; the next step reloads the quote.
                quoteId = quote.SalesOrderId;
            }

            // The saved quote edited later, read as an edit screen reads it: without its histories.
            using (var master = new DraviNixMasterContext())
            {
                // Loaded with customer, line products and VAT but without its document histories.
                var quote = master.SalesOrders.Include("Customer").Include("SalesOrderDetail.Product").Include("SalesOrderDetail.Vat").Single(o => o.SalesOrderId == quoteId);
                quote.SalesOrderDetail.Single(l => l.ProductId == backOffice.BreadId).QuantityOrdered = 12;
                Assert.True(salesOrderBL.Save(quote, master).IsSucces);
                // Re-saving gives version 2, and the quote must now have two DocumentHistory rows.
                Assert.Equal(2, quote.VersionNumber);
                Assert.Equal(2, master.DocumentHistories.Count(h => h.SalesOrderId == quoteId));
                // The new version as printed: 12 x 2.00 and 4 x 3.00.
                var pdf = SalesInvoiceTests.PdfText(master.DocumentHistories.Where(h => h.SalesOrderId == quoteId).OrderByDescending(h => h.DocumentHistoryId).First().PDF);
                foreach (var text in new[] { "Bakkerij Peeters", "Offerte", $"{quote.SalesOrderNumber}-2", "Brasserie De Linde", "Grijs brood", "24.00", "6 %", "Koffie", "12.00", "36.00" })
                    Assert.True(pdf.Contains(text), text + " not in\n" + pdf);

                // Order returns the new order in AdditionalInfo, and its only DocumentHistory
                // holds the order's PDF.
                var result = salesOrderBL.Order(quote, master);
                Assert.True(result.IsSucces, result.Message);
                // The order as stored: each line less the quote's 10 %.
                var made = (SalesOrder)result.AdditionalInfo;
                pdf = SalesInvoiceTests.PdfText(master.DocumentHistories.Single(h => h.SalesOrderId == made.SalesOrderId).PDF);
                // Each line less 10 %: 24.00 becomes 21.60 and 12.00 becomes 10.80.
                foreach (var text in new[] { "Grijs brood", "21.60", "Koffie", "10.80" })
                    Assert.True(pdf.Contains(text), text + " not in\n" + pdf);
            }

            int orderId;
            using (var master = new DraviNixMasterContext())
            {
                // The order is found through SalesOrdersSourceQuoteId, and the quote itself must
                // now be in the Ordered state.
                var order = master.SalesOrders.Include("SalesOrderDetail").Single(o => o.SalesOrdersSourceQuoteId == quoteId);
                orderId = order.SalesOrderId;
                Assert.Equal(SalesOrderStates.Ordered, (SalesOrderStates)master.SalesOrders.Find(quoteId).SalesOrderStateCOID);
                // Ordered by detail id, the lines keep the quote's order: bread at the low rate,
                // then coffee at the high rate.
                Assert.Equal(new int?[] { backOffice.VatLowId, backOffice.VatHighId }, order.SalesOrderDetail.OrderBy(l => l.SalesOrderDetailId).Select(l => l.VatId));
                Assert.All(order.SalesOrderDetail, l => Assert.Equal((int)Units.Piece, l.UnitCOID));

                // 4 of the 12 loaves now, the coffee later.
                SalesOrderBL.LoadSalesOrderDetail(order.SalesOrderDetail, master);
                order.SalesOrderDetail.Single(l => l.ProductId == backOffice.BreadId).QuantityToDeliver = 4;
                // On success Deliver returns a Delivery in AdditionalInfo. With 4 of 12 loaves and
                // no coffee delivered, the order must be in PartialDelivery.
                var result = salesOrderBL.Deliver(order, false);

                Assert.True(result.AdditionalInfo is Delivery, result.Message);
                // AsNoTracking reads the state as stored in the database, not the copy this
                // context already tracks.
                Assert.Equal(SalesOrderStates.PartialDelivery, (SalesOrderStates)master.SalesOrders.AsNoTracking().Single(o => o.SalesOrderId == orderId).SalesOrderStateCOID);
            }

            using (var master = new DraviNixMasterContext())
            {
                var delivery = master.Deliveries.Include("DeliveryDetails.Product").Include("DeliveryDetails.Vat").Include("Customer").Include("DeliveryCondition").Include("PaymentCondition").Include("Warehouse")
                    .Single(d => d.DeliveryDetails.Any(dd => dd.SalesOrderDetail.SalesOrderId == orderId));
                // Only the bread is on the delivery, with 4 pieces and the order's 10 % as its
                // discount rate.
                var line = delivery.DeliveryDetails.Single();
                Assert.Equal((backOffice.BreadId, 4m, 10m), (line.ProductId.Value, line.QuantityToDeliver.Value, line.DiscountRate.Value));

                // The line is marked fully delivered before the delivery is set ready and sent,
                // and both steps must succeed.
                line.QuantityDelivered = line.QuantityToDeliver;
                var deliveryBL = new DeliveryBL(master, delivery);
                Assert.False(deliveryBL.SetReadyToSend().HasErrors);
                Assert.False(deliveryBL.Send().HasErrors);
                // The transporter's import file: each line has the header's 56 fields.
                delivery.Customer.Country = master.Countries.Find(backOffice.CountryId);
                var export = deliveryBL.GenerateExportForTransport(new System.Collections.Generic.List<Delivery> { delivery }, DeliveryBL.Transporters.BpostInternational).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                // Every non-empty line of the export must have 56 semicolon-separated fields.
                Assert.All(export, line => Assert.Equal(56, line.Split(';').Length));
                var pdf = new System.IO.MemoryStream();
                // The delivery note report is exported to PDF in memory and read back as text.
                DeliveryBL.GetReport(delivery).ExportToPdf(pdf);
                var note = SalesInvoiceTests.PdfText(pdf.ToArray());
                foreach (var text in new[] { "Leveringsbon", $"{delivery.DeliveryId}", "Brasserie De Linde", "Grijs brood", "4", "2.00", "6 %" })
                    Assert.True(note.Contains(text), text + " not in\n" + note);
                var invoiced = deliveryBL.Invoice();
                Assert.False(invoiced.HasErrors, invoiced.Message);

                // 4 x 2.00 less 10 %, 7.20 with 6 % VAT.
                Assert.Equal(7.63m, master.CompanyHistories.Single(h => h.Comment.EndsWith("voor levering " + delivery.DeliveryId)).Debit);
            }
        }

        [Fact]
        public void AStepWhoseSaveFailsIsReportedAndTheQuoteStaysOpen()
        {
            var salesOrderBL = new SalesOrderBL();
            using (var master = new DraviNixMasterContext())
            {
                var quote = SalesOrderBL.New(SalesOrderTypes.Quote);
                (quote.CustomerId, quote.WarehouseId, quote.PriceListId, quote.SalesContactId) = (backOffice.CustomerId, backOffice.ShopId, backOffice.PriceListId, backOffice.UserId);
                quote.SalesOrderDetail.Add(Line(master, backOffice.BreadId, 10, 2.00m, backOffice.VatLowId));
                // The quote is first saved as valid, so it exists in the Open state.
                Assert.True(salesOrderBL.Save(quote, master).IsSucces);

                // A reference longer than its 50 characters, typed in and not saved.
                quote.CustomersReference = new string('x', 51);
                // Order with the overlong reference must report errors and leave the quote Open;
                // Cancel must then report errors too.
                Assert.True(salesOrderBL.Order(quote, master).HasErrors);
                Assert.Equal(SalesOrderStates.Open, (SalesOrderStates)quote.SalesOrderStateCOID);
                Assert.True(salesOrderBL.Cancel(quote, master).HasErrors);

                // The same 51-character reference on a new delivery with its own new context and
                // one product-less line of 1 piece. SetReadyToSend must report errors.
                var delivery = DeliveryBL.New(DeliveryTypes.Delivery, DateTime.Today);
                (delivery.CustomerId, delivery.WarehouseId, delivery.CustomersReference) = (backOffice.CustomerId, backOffice.ShopId, new string('x', 51));
                var deliveryBL = new DeliveryBL(new DraviNixMasterContext(), delivery);
                deliveryBL.AddDetail(null, "Grijs brood", null, 1, (int)Units.Piece, (int)SalesDetailTypes.Normal).QuantityDelivered = 1;
                Assert.True(deliveryBL.SetReadyToSend().HasErrors);
            }
        }
    }
}
