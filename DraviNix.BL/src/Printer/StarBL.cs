/*
 * Adds nothing to StandardPrinterBL; the constructor only passes the DraviNixContext to the base
 * class.
 */
using DraviNix.Data;

namespace DraviNix.BL.Printer
{
    public class StarBL : StandardPrinterBL
    {
        public StarBL(DraviNixContext context) : base(context) { }
    }
}
