namespace DraviNix.GUI.Report
{
    // The built-in layouts, used when no report definition is set.

    public class SalesOrderReportInclVat : BaseDocumentReport
    {
    }

    public class SalesOrderReportExVat : BaseDocumentReport
    {
    }

    public class DeliveryPrepareReport : BaseDocumentReport
    {
    }

    public class DeliveryReport : BaseDocumentReport
    {
    }

    public class PurchaseOrderBase : BaseDocumentReport
    {
    }

    public class InvoiceTemplate1 : BaseDocumentReport
    {
    }
}
