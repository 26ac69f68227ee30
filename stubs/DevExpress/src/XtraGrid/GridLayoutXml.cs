// Stand-in for DevExpress XtraGrid (not served by any registry): saves and restores a grid view's
// layout (columns shown, their order and width, sorting, filter) as an XML file.
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Linq;
using System.Xml.Linq;

namespace DevExpress.XtraGrid.Views.Layout
{
    internal static class GridLayoutXml
    {
        public static void Save(GridView view, string xmlFile)
        {
            new XElement("GridLayout", new XAttribute("Filter", view.ActiveFilterString),
                view.Columns.Select(c => new XElement("Column", new XAttribute("Name", c.Name ?? c.FieldName),
                    new XAttribute("Visible", c.Visible), new XAttribute("VisibleIndex", c.VisibleIndex), new XAttribute("Width", c.Width))),
                view.SortInfo.Select(s => new XElement("Sort", new XAttribute("Column", s.Column.Name ?? s.Column.FieldName), new XAttribute("Order", s.SortOrder))))
                .Save(xmlFile);
        }

        /// <summary>
        /// Columns are matched by name; columns the file does not name keep their settings.
        /// </summary>
        public static void Restore(GridView view, string xmlFile)
        {
            var root = XElement.Load(xmlFile);
            Func<string, GridColumn> find = name => view.Columns.FirstOrDefault(c => (c.Name ?? c.FieldName) == name);
            foreach (var element in root.Elements("Column"))
                find((string)element.Attribute("Name"))?.Restore((bool)element.Attribute("Visible"), (int)element.Attribute("VisibleIndex"), (int)element.Attribute("Width"));
            view.SortInfo.Clear();
            foreach (var element in root.Elements("Sort"))
            {
                var column = find((string)element.Attribute("Column"));
                if (column != null) view.SortInfo.Add(new GridColumnSortInfo(column, (ColumnSortOrder)Enum.Parse(typeof(ColumnSortOrder), (string)element.Attribute("Order"))));
            }
            view.ActiveFilterString = (string)root.Attribute("Filter") ?? "";
        }
    }
}
