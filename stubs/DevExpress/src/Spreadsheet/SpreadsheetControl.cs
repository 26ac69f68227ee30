// Stand-in for DevExpress Spreadsheet (not served by any registry): a workbook held by ClosedXML,
// with DevExpress's zero-based cell addressing. A component rather than a control, as the business
// layer uses it without a window to import and export .xlsx files.
using ClosedXML.Excel;
using System;
using System.ComponentModel;
using System.Globalization;

namespace DevExpress.Spreadsheet
{
    public class Worksheet
    {
        internal Worksheet(IXLWorksheet sheet) { Cells = new CellCollection(sheet); }
        public CellCollection Cells { get; }
    }

    public class CellCollection
    {
        readonly IXLWorksheet sheet;
        internal CellCollection(IXLWorksheet sheet) { this.sheet = sheet; }

        /// <summary>
        /// Row and column count from 0 (cell A1 is [0, 0]).
        /// </summary>
        public Cell this[int rowIndex, int columnIndex] => new Cell(sheet.Cell(rowIndex + 1, columnIndex + 1));
    }

    public class Cell
    {
        readonly IXLCell cell;
        internal Cell(IXLCell cell) { this.cell = cell; }

        public CellValue Value => new CellValue(cell.Value);

        /// <summary>
        /// Numbers, dates and booleans keep their type; null empties the cell; anything else is
        /// written as text.
        /// </summary>
        public void SetValue(object value)
        {
            switch (value)
            {
                case null: cell.Value = Blank.Value; break;
                case bool b: cell.Value = b; break;
                case DateTime d: cell.Value = d; break;
                case TimeSpan t: cell.Value = t; break;
                case string s: cell.Value = s; break;
                case Enum e: cell.Value = e.ToString(); break;
                case IConvertible c when value is byte || value is short || value is int || value is long || value is float || value is double || value is decimal:
                    cell.Value = c.ToDouble(CultureInfo.InvariantCulture);
                    break;
                default: cell.Value = value.ToString(); break;
            }
        }
    }

    public class CellValue
    {
        readonly XLCellValue value;
        internal CellValue(XLCellValue value) { this.value = value; }

        public bool IsNumeric => value.IsNumber;
        public double NumericValue => value.IsNumber ? value.GetNumber() : 0;

        /// <summary>
        /// An empty cell gives an empty string.
        /// </summary>
        public override string ToString() => value.ToString(CultureInfo.CurrentCulture);
    }
}

namespace DevExpress.XtraSpreadsheet
{
    public class SpreadsheetControl : Component
    {
        XLWorkbook workbook;
        string fileName;

        public SpreadsheetControl()
        {
            workbook = new XLWorkbook();
            workbook.AddWorksheet("Blad1");
        }

        public Spreadsheet.Worksheet ActiveWorksheet => new Spreadsheet.Worksheet(workbook.Worksheet(1));

        public void LoadDocument(string fileName)
        {
            var loaded = new XLWorkbook(fileName);
            workbook.Dispose();
            workbook = loaded;
            this.fileName = fileName;
        }

        public void SaveDocument(string fileName)
        {
            workbook.SaveAs(fileName);
            this.fileName = fileName;
        }

        /// <summary>
        /// Saves to the file last loaded or saved.
        /// </summary>
        public void SaveDocument()
        {
            if (fileName == null) throw new InvalidOperationException("The document has no file name yet.");
            workbook.SaveAs(fileName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) workbook.Dispose();
            base.Dispose(disposing);
        }
    }
}
