/*
 * Opens a DevExpress report in a ribbon print preview and sets its declared parameters from
 * name/value pairs.
 */
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using System;
using System.Linq;

namespace DraviNix.Report
{
    public class ReportHelper
    {
        public static void ShowReport(XtraReport xtraReport, bool ShowModal = false)
        {
            var printTool = new ReportPrintTool(xtraReport);
            // Disabling SaveState keeps the preview form from saving its layout.
            printTool.PreviewRibbonForm.SaveState = false;
            // The dialog call blocks until the preview closes; the other call returns at once.
            if (ShowModal) printTool.ShowRibbonPreviewDialog();
            else printTool.ShowRibbonPreview();
        }

        public static void SetParameters(XtraReport xtraReport, Tuple<string, object>[] ParameterValues, bool AddDefaultParameter = true)
        {
            foreach (Parameter parameter in xtraReport.Parameters)
            {
                // Names match case-sensitively, and the first matching pair wins; parameters
                // without a match keep their current value.
                Tuple<string, object> nameValue = ParameterValues.FirstOrDefault(x => x.Item1 == parameter.Name);
                if (nameValue != null)
                {
                    parameter.Value = nameValue.Item2;
                }
            }
        }
    }
}
