// Stand-in for DevExpress XtraReports (not served by any registry): a report is rendered as plain
// text, its title, parameters and data rows (of an object or a SQL data source) as the labels and
// tables of its bands or as a listing, shown in a preview form or written as PDF. A layout saves as
// XML naming the report class, its parameters and data source.
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.DataAccess.Sql;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting.Preview;
using DevExpress.XtraReports.Parameters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport : Component, ISupportInitialize
    {
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public string DisplayName { get; set; }
        public List<Parameter> Parameters { get; } = new List<Parameter>();
        public List<Band> Bands { get; } = new List<Band>();
        public List<IComponent> ComponentStorage { get; } = new List<IComponent>();
        public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);
        public int PageWidth { get; set; } = 827;
        public int PageHeight { get; set; } = 1169;
        public PaperKind PaperKind { get; set; } = PaperKind.A4;
        public XRControlScripts Scripts { get; } = new XRControlScripts();
        public string ScriptsSource { get; set; }
        public string StyleSheetPath { get; set; }
        public string Version { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        /// <summary>
        /// Page size is in hundredths of an inch, as PageWidth and PageHeight are.
        /// </summary>
        public void ExportToPdf(Stream stream)
        {
            PdfTextWriter.Write(stream, DocumentLines(), PageWidth * 0.72f, PageHeight * 0.72f);
        }

        /// <summary>
        /// A report whose bands hold controls bound only to what the stand-in evaluates prints them
        /// band by band (see Render). Otherwise each data row is a block of "field: value" lines:
        /// the fields "[Field]" the detail band's bindings name, or else the row's simple properties.
        /// </summary>
        internal List<string> DocumentLines()
        {
            var lines = new List<string> { DisplayName ?? GetType().Name, "" };
            foreach (var parameter in Parameters.Where(p => p.Value != null))
                lines.Add((parameter.Description ?? parameter.Name) + ": " + Convert.ToString(parameter.Value, CultureInfo.CurrentCulture));
            var data = DataSource is ObjectDataSource objectDataSource ? objectDataSource.DataSource
                : DataSource is SqlDataSource sqlDataSource ? sqlDataSource.Fill(DataMember, Parameters).DefaultView : DataSource;
            if (!(data is IEnumerable rows) || data is string) return lines;
            var controls = Controls(Bands).ToList();
            if (controls.Count > 0 && controls.SelectMany(c => c.ExpressionBindings).All(b => Regex.IsMatch(b.Expression.Trim(), @"^(\[[^\[\]]+\]|sumSum\(\[[^\[\]]+\]\))$")))
            {
                Render(Bands, rows.Cast<object>().ToList(), lines);
                return lines;
            }
            var fields = Bands.OfType<DetailBand>().SelectMany(b => b.Controls).SelectMany(c => c.ExpressionBindings)
                .SelectMany(b => Regex.Matches(b.Expression, @"\[([^\[\]]+)\]").Cast<Match>()).Select(m => m.Groups[1].Value).Distinct().ToList();
            foreach (var row in rows)
            {
                lines.Add("");
                if (row == null || row is string || row.GetType().IsPrimitive) { lines.Add(Convert.ToString(row, CultureInfo.CurrentCulture)); continue; }
                var names = fields.Count > 0 ? fields : TypeDescriptor.GetProperties(row).Cast<PropertyDescriptor>().Where(p => IsSimple(p.PropertyType)).Select(p => p.Name);
                foreach (var name in names)
                    lines.Add(name + ": " + Convert.ToString(XtraGrid.Views.Grid.GridView.Value(row, name), CultureInfo.CurrentCulture));
            }
            return lines;
        }

        /// <summary>
        /// The report header with the first row, the detail band and the detail reports (over the
        /// row's DataMember) for each row, the report footer with the last row. A label prints its
        /// bound "[Field.Path]" or "sumSum([Field])" (over all rows) through its TextFormatString,
        /// or else its Text; a table prints a line per row with its cells side by side.
        /// </summary>
        static void Render(List<Band> bands, List<object> rows, List<string> lines)
        {
            // Only report header, detail, detail report and report footer bands print in this
            // stub, unlike DevExpress, which also prints page, group and other bands.
            foreach (var band in bands.OfType<ReportHeaderBand>()) RenderBand(band, rows.FirstOrDefault(), rows, lines);
            foreach (var row in rows)
            {
                foreach (var band in bands.OfType<DetailBand>()) RenderBand(band, row, rows, lines);
                foreach (var detailReport in bands.OfType<DetailReportBand>())
                    Render(detailReport.Bands, (XtraGrid.Views.Grid.GridView.Value(row, detailReport.DataMember) as IEnumerable)?.Cast<object>().ToList() ?? new List<object>(), lines);
            }
            foreach (var band in bands.OfType<ReportFooterBand>()) RenderBand(band, rows.LastOrDefault(), rows, lines);
        }

        static IEnumerable<XRControl> Controls(IEnumerable<Band> bands) =>
            bands.SelectMany(b => b is DetailReportBand detailReport ? Controls(detailReport.Bands) : b.Controls.SelectMany(Controls));

        static IEnumerable<XRControl> Controls(XRControl control) =>
            new[] { control }.Concat(control.Controls.SelectMany(Controls)).Concat((control as XRTable)?.Rows.SelectMany(r => r.Cells) ?? Enumerable.Empty<XRControl>());

        static void RenderBand(Band band, object row, List<object> rows, List<string> lines)
        {
            foreach (var control in band.Controls)
                if (control is XRTable table)
                    lines.AddRange(table.Rows.Select(r => string.Join("  ", r.Cells.Select(c => ControlText(c, row, rows)))));
                else
                    lines.AddRange((ControlText(control, row, rows) ?? "").Split('\n'));
        }

        static string ControlText(XRControl control, object row, List<object> rows)
        {
            var binding = control.ExpressionBindings.FirstOrDefault(b => b.PropertyName == "Text");
            if (binding == null) return control.Text;
            var expression = binding.Expression.Trim();
            object value = null;
            // An expression other than a lone "[Field]" or "sumSum([Field])" leaves the text empty
            // in this stub, unlike DevExpress, which evaluates its whole expression language.
            if (expression.StartsWith("sumSum([") && expression.EndsWith("])"))
                value = rows.Sum(r => Convert.ToDecimal(XtraGrid.Views.Grid.GridView.Value(r, expression.Substring(8, expression.Length - 10)) ?? 0m));
            else if (expression.StartsWith("[") && expression.EndsWith("]"))
                value = XtraGrid.Views.Grid.GridView.Value(row, expression.Substring(1, expression.Length - 2));
            return value == null ? "" : string.Format(CultureInfo.CurrentCulture, control.TextFormatString ?? "{0}", value);
        }

        static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid);
        }

        /// <summary>
        /// This layout keeps no bands, controls, styles or scripts, unlike a DevExpress layout, so
        /// a report loaded back has only what its class builds in code.
        /// </summary>
        public void SaveLayout(Stream stream)
        {
            var inv = CultureInfo.InvariantCulture;
            var root = new XElement("XtraReport", new XAttribute("Type", GetType().AssemblyQualifiedName));
            if (DisplayName != null) root.Add(new XAttribute("DisplayName", DisplayName));
            if (DataMember != null) root.Add(new XAttribute("DataMember", DataMember));
            foreach (var p in Parameters)
                root.Add(new XElement("Parameter", new XAttribute("Name", p.Name ?? ""), new XAttribute("Type", p.Type.FullName),
                    p.Description == null ? null : new XAttribute("Description", p.Description),
                    p.Value == null ? null : new XAttribute("Value", Convert.ToString(p.Value, inv))));
            if (DataSource is ObjectDataSource objectDataSource)
            {
                var type = objectDataSource.DataSource as Type;
                root.Add(new XElement("ObjectDataSource", new XAttribute("DataSource", objectDataSource.DataSource?.ToString() ?? ""),
                    type == null ? null : new XAttribute("Type", type.AssemblyQualifiedName)));
            }
            if (DataSource is SqlDataSource sql)
            {
                // User name and password are not saved; ReportDefinitionBL.ForceCredentials sets them.
                var cp = sql.ConnectionParameters as MsSqlConnectionParameters;
                root.Add(new XElement("SqlDataSource", new XAttribute("Name", sql.Name ?? ""), new XAttribute("ConnectionName", sql.ConnectionName ?? ""),
                    cp == null ? null : new XElement("MsSql", new XAttribute("ServerName", cp.ServerName ?? ""), new XAttribute("DatabaseName", cp.DatabaseName ?? ""), new XAttribute("AuthorizationType", cp.AuthorizationType)),
                    sql.Queries.OfType<CustomSqlQuery>().Select(q => new XElement("CustomSqlQuery", new XAttribute("Name", q.Name ?? ""), new XAttribute("Sql", q.Sql ?? "")))));
            }
            root.Save(stream);
        }

        /// <summary>
        /// Creates the saved report class (a plain report when it cannot be found or the stream
        /// holds no layout of this kind) and puts back its parameters and data source.
        /// </summary>
        public static XtraReport FromStream(Stream stream, bool loadState)
        {
            XElement root;
            try { root = XElement.Load(stream); }
            catch (XmlException) { return new XtraReport(); }
            if (root.Name != "XtraReport") return new XtraReport();
            var reportType = Type.GetType((string)root.Attribute("Type") ?? "", false);
            var report = reportType != null && typeof(XtraReport).IsAssignableFrom(reportType) ? (XtraReport)Activator.CreateInstance(reportType) : new XtraReport();
            report.DisplayName = (string)root.Attribute("DisplayName") ?? report.DisplayName;
            report.DataMember = (string)root.Attribute("DataMember") ?? report.DataMember;
            var inv = CultureInfo.InvariantCulture;
            foreach (var element in root.Elements("Parameter"))
            {
                var name = (string)element.Attribute("Name");
                var parameter = report.Parameters.FirstOrDefault(p => p.Name == name);
                if (parameter == null) report.Parameters.Add(parameter = new Parameter { Name = name });
                parameter.Type = Type.GetType((string)element.Attribute("Type")) ?? typeof(string);
                parameter.Description = (string)element.Attribute("Description") ?? parameter.Description;
                var value = (string)element.Attribute("Value");
                if (value != null) parameter.Value = TypeDescriptor.GetConverter(parameter.Type).ConvertFromInvariantString(value);
            }
            var objectElement = root.Element("ObjectDataSource");
            if (objectElement != null)
                report.DataSource = new ObjectDataSource { DataSource = Type.GetType((string)objectElement.Attribute("Type") ?? "", false) ?? (object)(string)objectElement.Attribute("DataSource") };
            var sqlElement = root.Element("SqlDataSource");
            if (sqlElement != null)
            {
                var sql = new SqlDataSource { Name = (string)sqlElement.Attribute("Name"), ConnectionName = (string)sqlElement.Attribute("ConnectionName") };
                var ms = sqlElement.Element("MsSql");
                if (ms != null)
                    sql.ConnectionParameters = new MsSqlConnectionParameters
                    {
                        ServerName = (string)ms.Attribute("ServerName"),
                        DatabaseName = (string)ms.Attribute("DatabaseName"),
                        AuthorizationType = (MsSqlAuthorizationType)Enum.Parse(typeof(MsSqlAuthorizationType), (string)ms.Attribute("AuthorizationType")),
                    };
                foreach (var q in sqlElement.Elements("CustomSqlQuery"))
                    sql.Queries.Add(new CustomSqlQuery { Name = (string)q.Attribute("Name"), Sql = (string)q.Attribute("Sql") });
                report.DataSource = sql;
            }
            return report;
        }
    }

    public class ReportPrintTool
    {
        public ReportPrintTool(XtraReport report)
        {
            PreviewRibbonForm = new PrintPreviewRibbonFormExBase(report.DisplayName ?? report.GetType().Name, report.DocumentLines);
        }

        public PrintPreviewRibbonFormExBase PreviewRibbonForm { get; }

        public void ShowRibbonPreviewDialog() => PreviewRibbonForm.ShowDialog();

        public void ShowRibbonPreview() => PreviewRibbonForm.Show();
    }
}
