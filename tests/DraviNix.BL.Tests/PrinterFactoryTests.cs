/*
 * Checks that PrinterFactory.GetPrinter builds the printer class matching the local
 * TicketPrinterType parameter, with one case per InlineData row. "Epson" is not one of the named
 * types and is expected to get StandardPrinterBL.
 */
using System;
using DraviNix.BL.Printer;
using DraviNix.Data;
using DraviNix.GenericData;
using Xunit;

namespace DraviNix.BL.Tests
{
    [Collection(TillFixture.Collection)]
    public class PrinterFactoryTests
    {
        [Theory]
        [InlineData("Star", typeof(StarBL))]
        [InlineData("FEC", typeof(FecBL))]
        [InlineData("sewoo", typeof(SewooBL))]
        [InlineData("Custom", typeof(CustomPrinterBL))]
        [InlineData("Epson", typeof(StandardPrinterBL))]
        public void TheTicketPrinterTypeChoosesThePrinter(string ticketPrinterType, Type printer)
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
            // The parameter is static, so its value is kept here and put back in finally whatever
            // the assertion does.
            var saved = ParameterBL.TicketPrinterType;
            ParameterBL.TicketPrinterType = ticketPrinterType;
            try
            {
                using (var context = new DraviNixContext())
                    Assert.IsType(printer, PrinterFactory.GetPrinter(context));
            }
            finally
            {
                ParameterBL.TicketPrinterType = saved;
            }
        }
    }
}
