/*
 * Serves as the base for receipt printers. The constructor loads the sales-ticket logo configured
 * in the parameters from the database. Printing tickets, opening the drawer and sending raw ticket
 * data are left to subclasses. Printer health comes from the local print server's queue named by
 * ParameterBL.PrinterName, which is fetched again on each status call and kept in a shared field.
 */
using FDM.Client;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.IO;
using System.Linq;
using System.Printing;

namespace DraviNix.BL
{
    public abstract class AbstractPrinterBL
    {
        protected System.Drawing.Image logoForSalesTicket;

        protected Company _selectedCustomer;
        PrintQueue queue;
        public AbstractPrinterBL(DraviNixContext context)
        {
            var logoForSalesTicketId = ParameterBL.LogoForSalesTicket;
            // If no picture has the configured id, the logo stays null, so subclasses must cope
            // with printing without it.
            var picture = context.Pictures.FirstOrDefault(p => p.PictureId == logoForSalesTicketId);
            if (picture != null)
                logoForSalesTicket = System.Drawing.Image.FromStream(new MemoryStream(picture.PictureData));
        }
        
        public abstract ActionResult PrintTicket(DraviNix.Data.SalesTransaction SelectedSalesTransaction, bool OpenDrawerFirst = false, bool SaveToDiskWhenErro = true, PosEventSignResult PosEventSignResult = null, bool IsTrainingMode = false, bool IsProForma = false, Company SelectedCustomer = null);
        public abstract void OpenDrawer();
        public abstract void PrintTicketData(string TicketData);
        LocalPrintServer server = new LocalPrintServer();
        public virtual ActionResult GetPrinterState(bool QueueMustBeEmpty = false)
        {
            ActionResult model = new ActionResult();
            try
            {
                // If the queue cannot be opened, for example because no printer has that name, a
                // single error is returned before any status flag is read.
                queue = server.GetPrintQueue(ParameterBL.PrinterName);
            }
            catch (Exception)
            {
                model.SetError("Kan de printer niet openen");
                return model;
            }

            // Each fault flag adds its own error instead of returning, so a printer that is both
            // offline and out of paper reports both problems.
            if (queue.IsDoorOpened) model.SetError("Printer", "Printer is open");
            if (queue.IsInError) model.SetError("Printer", "Er is een probleem met de printer");
            if (queue.IsNotAvailable) model.SetError("Printer", "Printer is niet beschikbaar");
            if (queue.IsOffline) model.SetError("Printer", "Printer is off-line");
            if (queue.IsOutOfMemory) model.SetError("Printer", "Printer geheugen is vol");
            if (queue.IsOutOfPaper) model.SetError("Printer", "Printer papier is op");
            if (queue.IsPaperJammed) model.SetError("Printer", "Printer papier zit vast");
            // Pending jobs count as a fault only when the caller asks for an empty queue.
            if (QueueMustBeEmpty && queue.NumberOfJobs > 0) model.SetError("Printer", "Printer wachtrij is niet leeg");
            if (!model.HasErrors) model.IsSucces = true;
            return model;
        }

        public virtual bool IsPrintQueueEmpty()
        {
            // Unlike GetPrinterState, this lets an exception from GetPrintQueue reach the caller.
            queue = server.GetPrintQueue(ParameterBL.PrinterName);
            return queue.NumberOfJobs == 0;
        }
    }
}
