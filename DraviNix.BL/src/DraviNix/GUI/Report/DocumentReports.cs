/*
 * Each class builds its whole report in its constructor with one call to Layout, passing the
 * title, the paths of the number, date and customer, the columns and any totals. The sales order,
 * delivery and purchase layouts pass no linesMember, so their header paths go from a line to its
 * document, such as [SalesOrder.OrderDate]. The invoice passes SalesInvoiceDetails, so its header
 * paths start at the invoice itself.
 */
namespace DraviNix.GUI.Report
{
    // The built-in layouts, used when no report definition is set. Their rows are the document's
    // lines, except for the invoices, whose rows are the invoices.

    public class SalesOrderReportInclVat : BaseDocumentReport
    {
        public SalesOrderReportInclVat()
        {
            // The title is bound, so it prints the order's own type text, and the single total
            // sums [SubTotal] over all lines.
            Layout(Bound("[SalesOrder.SalesOrderTypeText]"), "[SalesOrder.SalesOrderNumberText]", "[SalesOrder.OrderDate]", "[SalesOrder.Customer.Name]", null,
                new[] { ("Omschrijving", "[Description]", null), ("Aantal", "[QuantityOrdered]", "{0:0.##}"), ("Prijs incl. btw", "[PriceIncVat]", "{0:n2}"), ("Btw", "[Vat.VatRate]", "{0:0.##} %"), ("Bedrag", "[SubTotal]", "{0:n2}") },
                ("Totaal incl. btw", "sumSum([SubTotal])"));
        }
    }

    public class SalesOrderReportExVat : BaseDocumentReport
    {
        public SalesOrderReportExVat()
        {
            // This differs from SalesOrderReportInclVat only in the price column [PriceExVat] and
            // the labels, and the total still sums [SubTotal].
            Layout(Bound("[SalesOrder.SalesOrderTypeText]"), "[SalesOrder.SalesOrderNumberText]", "[SalesOrder.OrderDate]", "[SalesOrder.Customer.Name]", null,
                new[] { ("Omschrijving", "[Description]", null), ("Aantal", "[QuantityOrdered]", "{0:0.##}"), ("Prijs excl. btw", "[PriceExVat]", "{0:n2}"), ("Btw", "[Vat.VatRate]", "{0:0.##} %"), ("Bedrag", "[SubTotal]", "{0:n2}") },
                ("Totaal excl. btw", "sumSum([SubTotal])"));
        }
    }

    public class DeliveryPrepareReport : BaseDocumentReport
    {
        public DeliveryPrepareReport()
        {
            // No totals are passed, so the footer holds only its blank label.
            Layout(Text("Klaarzetten levering"), "[Delivery.DeliveryId]", "[Delivery.RequestedDeliveryDate]", "[Delivery.Customer.Name]", null,
                new[] { ("Omschrijving", "[Description]", null), ("Te leveren", "[QuantityToDeliver]", "{0:0.##}"), ("Prijs excl. btw", "[PriceExVat]", "{0:n2}"), ("Btw", "[Vat.VatRate]", "{0:0.##} %") });
        }
    }

    public class DeliveryReport : BaseDocumentReport
    {
        public DeliveryReport()
        {
            // This has the same columns as DeliveryPrepareReport, but uses the delivery date and
            // the delivered quantity.
            Layout(Text("Leveringsbon"), "[Delivery.DeliveryId]", "[Delivery.DeliveryDate]", "[Delivery.Customer.Name]", null,
                new[] { ("Omschrijving", "[Description]", null), ("Geleverd", "[QuantityDelivered]", "{0:0.##}"), ("Prijs excl. btw", "[PriceExVat]", "{0:n2}"), ("Btw", "[Vat.VatRate]", "{0:0.##} %") });
        }
    }

    public class PurchaseOrderBase : BaseDocumentReport
    {
        public PurchaseOrderBase()
        {
            // The customer slot shows the supplier's name, and there is no VAT column.
            Layout(Text("Bestelbon"), "[PurchaseOrder.PurchaseOrderNumber]", "[PurchaseOrder.OrderDate]", "[PurchaseOrder.Supplier.Name]", null,
                new[] { ("Omschrijving", "[Description]", null), ("Aantal", "[QuantityOrdered]", "{0:0.##}"), ("Prijs excl. btw", "[PriceExVat]", "{0:n2}"), ("Bedrag", "[SubTotal]", "{0:n2}") },
                ("Totaal excl. btw", "sumSum([SubTotal])"));
        }
    }

    public class InvoiceTemplate1 : BaseDocumentReport
    {
        public InvoiceTemplate1()
        {
            // The totals are bound to the invoice's stored totals rather than summed from the
            // lines, and they print with two decimals.
            Layout(Bound("[SalesInvoiceType.Description]"), "[InvoiceNo]", "[InvoiceDate]", "[Customer.Name]", "SalesInvoiceDetails",
                new[] { ("Omschrijving", "[Description]", null), ("Aantal", "[Quantity]", "{0:0.##}"), ("Prijs excl. btw", "[PriceExVatActual]", "{0:n2}"), ("Btw", "[Vat.VatRate]", "{0:0.##} %"), ("Bedrag excl. btw", "[AmountExVat]", "{0:n2}") },
                ("Totaal excl. btw", "[SalesInvoice.TotalAmountExVat]"), ("Btw", "[SalesInvoice.TotalVat]"), ("Totaal", "[SalesInvoice.TotalAmount]"));
        }
    }
}
