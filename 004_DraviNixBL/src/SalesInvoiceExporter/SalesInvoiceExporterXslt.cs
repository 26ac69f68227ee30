namespace DraviNix.BL.SalesInvoiceExporter
{
    /// <summary>
    /// Adds nothing to the abstract base and keeps its behaviour.
    /// </summary>
    public class SalesInvoiceExporterXslt : SalesInvoiceExporterAbstract
    {

    }
}
