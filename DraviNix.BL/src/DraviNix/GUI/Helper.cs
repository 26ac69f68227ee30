using DevExpress.XtraReports.UI;
using System.IO;

namespace DraviNix.GUI
{
    public static class Helper
    {
        /// <summary>
        /// The report as PDF in a stream that is rewound to its start.
        /// </summary>
        public static Stream DoReportAsMemoryStream(XtraReport report)
        {
            MemoryStream stream = new MemoryStream();
            report.ExportToPdf(stream);
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        public static void ShowRibbonPreview(XtraReport report)
        {
            new ReportPrintTool(report).ShowRibbonPreview();
        }
    }
}
