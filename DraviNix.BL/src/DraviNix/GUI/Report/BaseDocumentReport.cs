using DevExpress.XtraReports.UI;
using DraviNix.GenericData;
using System.Linq;

namespace DraviNix.GUI.Report
{
    /// <summary>
    /// Base of the document reports (orders, deliveries, invoices) that print the company header.
    /// </summary>
    public class BaseDocumentReport : XtraReport
    {
        private CompanyInfo companyInfo;
        private readonly XRLabel companyLabel = new XRLabel { Multiline = true };

        /// <summary>
        /// The company's name and address print at the top of the document.
        /// </summary>
        public CompanyInfo CompanyInfo
        {
            get => companyInfo;
            set
            {
                companyInfo = value;
                companyLabel.Text = value == null ? "" : $"{value.Name}\n{value.Address}\n{value.Zip} {value.City}\n{value.VatNumber}";
            }
        }

        protected static XRLabel Text(string text) => new XRLabel { Text = text };

        /// <summary>
        /// A label printing the field (a dotted path from the row), e.g. Bound("[InvoiceDate]", "{0:dd-MM-yyyy}").
        /// </summary>
        protected static XRTableCell Bound(string expression, string format = null)
        {
            var cell = new XRTableCell { TextFormatString = format };
            cell.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", expression));
            return cell;
        }

        protected static XRTable Row(params XRLabel[] cells)
        {
            var row = new XRTableRow();
            row.Cells.AddRange(cells.Select(c => c as XRTableCell ?? new XRTableCell { Text = c.Text }));
            var table = new XRTable();
            table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// The plainest document: the company, the title and number, the date, the customer, the
        /// lines under their headings and the totals. Without linesMember the report's rows are
        /// the lines and the header reads the first of them; with it the rows are the documents
        /// and each prints its lines (the row's linesMember) and then the totals.
        /// </summary>
        protected void Layout(XRLabel title, string number, string date, string customer, string linesMember, (string Heading, string Field, string Format)[] columns, params (string Label, string Expression)[] totals)
        {
            var header = new XRControl[] { companyLabel, Text(""), Row(title, Bound(number)), Row(Text("Datum"), Bound(date, "{0:dd-MM-yyyy}")), Row(Text("Klant"), Bound(customer)), Text(""),
                Row(columns.Select(c => Text(c.Heading)).ToArray()) };
            var lines = new DetailBand();
            lines.Controls.Add(Row(columns.Select(c => (XRLabel)Bound(c.Field, c.Format)).ToArray()));
            var footer = new ReportFooterBand();
            footer.Controls.Add(Text(""));
            footer.Controls.AddRange(totals.Select(t => Row(Text(t.Label), Bound(t.Expression, "{0:n2}"))));

            var top = linesMember == null ? (Band)new ReportHeaderBand() : new DetailBand();
            top.Controls.AddRange(header);
            if (linesMember == null)
                Bands.AddRange(new Band[] { top, lines, footer });
            else
            {
                var detailReport = new DetailReportBand { DataMember = linesMember };
                detailReport.Bands.AddRange(new Band[] { lines, footer });
                Bands.AddRange(new Band[] { top, detailReport });
            }
        }
    }
}
