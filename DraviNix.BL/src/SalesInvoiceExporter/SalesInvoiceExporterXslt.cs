namespace DraviNix.BL.SalesInvoiceExporter
{
    /// <summary>
    /// Adds nothing to the XML exporter and keeps its behaviour.
    /// </summary>
    public class SalesInvoiceExporterXslt : SalesInvoiceExporterXml
    {

    }
}
