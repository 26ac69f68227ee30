/*
 * Opens the cash drawer by sending the printer a raw byte sequence taken from a parameter, not a
 * fixed one.
 */
using RawPrint;
using DraviNix.Data;
using DraviNix.MasterData;
using System;
using System.Linq;

namespace DraviNix.BL.Printer
{
    public class CustomPrinterBL : StandardPrinterBL
    {
        public CustomPrinterBL(DraviNixContext context) : base(context) { }

        public override void OpenDrawer()
        {
            //3871 Open drawer
            IPrinter printer = new RawPrint.Printer();

            // The parameter holds comma-separated decimal numbers, and each entry must be an
            // integer from 0 to 255 or Convert throws.
            byte[] bytes = ParameterBL.PosPrinterOpenDrawerEscapeSequence.Split(',').Select(x => Convert.ToByte(Convert.ToInt32(x))).ToArray();

            printer.PrintRawStream(PrinterName, new System.IO.MemoryStream(bytes), "Open drawer", false);


        }
    }
}
