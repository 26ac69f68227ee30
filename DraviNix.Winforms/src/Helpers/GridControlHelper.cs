/*
 * Static helpers for DevExpress UI pieces. One copies a grid view's data rows into a typed list,
 * and one looks up built-in images by name. ReportHelper fills report parameters by name and opens
 * a ribbon print preview. SetParameters ends by calling SetDefaultParameters, which passes false
 * back, so the two calls stop after one round.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Images;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting.Preview;
using DevExpress.XtraReports.UI;

namespace DraviNix.Winforms.Helpers
{
    public class GridControlHelper
    {
        /// <summary>
        /// GetRow's result is cast to T, so the view's row objects must be of type T or the cast
        /// throws.
        /// </summary>
        public static List<T> GetVisibleEntities<T>(DevExpress.XtraGrid.Views.Grid.GridView SelectedGridView)
        {
            var rows = new List<T>();
            for (int i = 0; i < SelectedGridView.DataRowCount; i++)
            {
                // i is the data row handle, in view order
                rows.Add((T)SelectedGridView.GetRow(i));
            }
            return rows;
        }
    }
    public class IconHelper
    {
        public static Image GetDevexpressIcon(string name)
        {
            return (ImageResourceCache.Default.GetImage(name));
        }
    }
    public class ReportHelper
    {
        public static void ShowReport(XtraReport xtraReport, bool ShowModal = false)
        {
            var reportPrintTool = new ReportPrintTool(xtraReport);
            ((PrintPreviewRibbonFormExBase)reportPrintTool.PreviewRibbonForm).SaveState = false;
            // The modal dialog blocks the caller until the preview is closed; the other branch
            // returns at once.
            if (ShowModal)
                reportPrintTool.ShowRibbonPreviewDialog();
            else
                reportPrintTool.ShowRibbonPreview();
        }

        /// <summary>
        /// These names are applied after a caller's values, so a caller's "CompanyName" is
        /// overwritten by BL.ParameterBL.CompanyName.
        /// </summary>
        public static void SetDefaultParameters(XtraReport xtraReport)
        {
            SetParameters(xtraReport, new Tuple<string, object>[] {
                new Tuple<string, object>("CompanyName", BL.ParameterBL.CompanyName),
                new Tuple<string, object>("CompanyAddress", BL.ParameterBL.CompanyAddress),
                new Tuple<string, object>("CompanyZip", BL.ParameterBL.CompanyZip),
                new Tuple<string, object>("CompanyCity", BL.ParameterBL.CompanyCity),
                new Tuple<string, object>("CompanyBank", BL.ParameterBL.CompanyBank1),
                new Tuple<string, object>("CompanyEmail", BL.ParameterBL.CompanyEmail),
                new Tuple<string, object>("CompanyPhone", BL.ParameterBL.CompanyPhone),
                new Tuple<string, object>("CompanyVAT", BL.ParameterBL.CompanyVAT),
                new Tuple<string, object>("CompanyWebsite", BL.ParameterBL.CompanyWebsite)
                },
                false
                );
        }

        public static void SetParameters(XtraReport xtraReport, Tuple<string, object>[] ParameterValues, bool AddDefaultParameter = true)
        {
            foreach (var parameter in xtraReport.Parameters)
            {
                // Names match by exact, case-sensitive string equality, and the first matching
                // tuple wins. Report parameters with no match keep their current value.
                var pt = ParameterValues.FirstOrDefault(x => x.Item1 == parameter.Name);
                if (pt != null)
                    parameter.Value = pt.Item2;
            }

            if (AddDefaultParameter)
                SetDefaultParameters(xtraReport);
        }

    }
}
