using DevExpress.XtraReports.UI;
using DraviNix.GenericData;

namespace DraviNix.GUI.Report
{
    /// <summary>
    /// Base of the document reports (orders, deliveries, invoices) that print the company header.
    /// </summary>
    public class BaseDocumentReport : XtraReport
    {
        public CompanyInfo CompanyInfo { get; set; }
    }
}
