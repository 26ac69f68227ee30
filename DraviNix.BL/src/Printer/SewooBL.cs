/*
 * Opens the cash drawer by writing the same fixed five bytes as the FEC printer class, sent as a
 * raw print job under the configured printer name.
 */
using RawPrint;
using DraviNix.Data;
using System.IO;

namespace DraviNix.BL.Printer
{
    public class SewooBL : StandardPrinterBL
    {
        public SewooBL(DraviNixContext context) : base(context) { }

        public override void OpenDrawer()
        {//3871 Open drawer
            IPrinter printer = new RawPrint.Printer();
            byte[] bytes = new byte[] { 27, 112, 0, 50, 250 };
            printer.PrintRawStream(PrinterName, new System.IO.MemoryStream(bytes), "Open drawer", false);
        }

    }
}
