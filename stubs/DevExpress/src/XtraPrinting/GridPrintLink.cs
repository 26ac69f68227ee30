// Stand-in for DevExpress XtraPrintingLinks (not served by any registry): prints a grid view as
// plain text lines, one per row, with a header and the summaries.
using DevExpress.XtraGrid.Views.Grid;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.XtraPrintingLinks
{
    internal static class GridPrintLink
    {
        public static List<string> Lines(GridView view)
        {
            var columns = view.VisibleColumns.ToList();
            var lines = new List<string> { string.Join(" | ", columns.Select(c => c.Caption ?? c.FieldName)) };
            for (int handle = 0; handle < view.RowCount; handle++)
                lines.Add(string.Join(" | ", columns.Select(c => view.RowText(handle, c))));
            if (columns.Any(c => c.Summary.Count > 0))
                lines.Add(string.Join(" | ", columns.Select(view.SummaryText)));
            return lines;
        }
    }
}
