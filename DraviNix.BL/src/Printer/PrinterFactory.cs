/*
 * Picks the printer class for a printer type name and builds it through reflection, passing the
 * database context to its constructor. The second overload takes the type name from a parameter.
 */
using DraviNix.Data;
using System;

namespace DraviNix.BL.Printer
{
    public class PrinterFactory
    {
        public static AbstractPrinterBL GetPrinter(String PrinterType, DraviNixContext draviNixContext = null)
        {
            Type printerType;
            // Matching ignores case, so "STAR" and "Star" both give StarBL, and any unknown name
            // falls back to StandardPrinterBL. A null name throws before any match.
            switch (PrinterType.ToLower())
            {
                case "star":
                    printerType = typeof(StarBL);
                    break;
                case "fec":
                    printerType = typeof(FecBL);
                    break;
                case "sewoo":
                    printerType = typeof(SewooBL);
                    break;
                    case "custom":
                    printerType = typeof(CustomPrinterBL);
                    break;
                default:
                    printerType = typeof(StandardPrinterBL);
                    break;
            }

            // Every listed type needs a constructor that takes a DraviNixContext. A null context
            // still matches that constructor.
            return (AbstractPrinterBL)Activator.CreateInstance(printerType, draviNixContext);
        }

        public static AbstractPrinterBL GetPrinter(DraviNixContext Context)
        {
            return GetPrinter(ParameterBL.TicketPrinterType, Context);
        }

    }
}
