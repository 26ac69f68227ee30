/*
 * Maps an accounting application name to a new exporter instance, ignoring case. A null, empty or
 * unrecognised name yields null, so callers must check the result before exporting.
 */
namespace DraviNix.BL.SalesInvoiceExporter
{
    public class SalesInvoiceExporterFactory
    {
        public static SalesInvoiceExporterAbstract GetSalesInvoiceExporter(string AccountingApplicationName)
        {
            if (string.IsNullOrEmpty(AccountingApplicationName)) return null;

            // Lowercasing lets "Winbooks" and "WINBOOKS" both select the Winbooks exporter.
            switch (AccountingApplicationName.ToLower())
            {
                case "winbooks":
                    return new SalesInvoiceExporterWinbooks();

                case "xml":
                    return new SalesInvoiceExporterXml();

                case "xslt":
                    SalesInvoiceExporterXslt salesInvExpXslt =  new SalesInvoiceExporterXslt();
                    return salesInvExpXslt;

                case "razor":
                    return new SalesInvoiceExporterRazor();

                default:
                    return null;
            }
        }
    }
}
