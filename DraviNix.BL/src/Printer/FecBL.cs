/*
 * Opens the cash drawer by sending a fixed five-byte sequence to the printer as a raw print job.
 */
using RawPrint;
using DraviNix.Data;

namespace DraviNix.BL.Printer
{
    public class FecBL : StandardPrinterBL
    {
        public FecBL(DraviNixContext context) : base(context) { }

        public override void OpenDrawer()
        {
            //3871 Open drawer
            IPrinter printer = new RawPrint.Printer();

            byte[] bytes = new byte[] { 27, 112, 0, 50, 250 };
            printer.PrintRawStream(PrinterName, new System.IO.MemoryStream(bytes), "Open drawer", false);
        }

    }
}
