/*
 * Creates, validates and soft-deletes journals. Delete never removes the row: it sets DeleteCOID
 * to the Deleted state and saves through the given context, so the journal must be tracked by that
 * context for the change to be stored. Create starts numbering documents at 1 and can link the
 * journal to the book year with the latest FromDate.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System.Linq;

namespace DraviNix.BL
{
    public class JournalBL
    {
        public static void Delete(Journal currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }

        public static ActionResult Validate(Journal currentEntity)
        {
            ActionResult res = new ActionResult() { IsSucces = true };

            if (string.IsNullOrEmpty(currentEntity.Description))
                res.SetError(nameof(Journal.Description), "Omschrijving mag niet leeg zijn.");

            return res;
        }
        public static Journal Create(bool UseCurrentBookYear = true)
        {
            Journal r = new Journal() { Description = "Nieuw journaal", DeleteCOID = (int)DeleteStates.Active, NextDocumentNo = 1};
            if (UseCurrentBookYear)
            {
                // A separate context is opened only to read the book years, so the returned
                // journal is not tracked by any context.
                DraviNixMasterContext context = new DraviNixMasterContext();
                // First throws when no book year exists, so creating with UseCurrentBookYear set
                // needs at least one BookYear row.
                BookYear bookYear = context.BookYears.OrderByDescending(by => by.FromDate).First();
                r.BookYearId = bookYear.BookYearId;
            }
            return r;
        }
    }
}
