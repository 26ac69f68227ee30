/*
 * Manages book years: it creates a default year for the current calendar year, checks its
 * description, lists active years, soft-deletes one, and finds an active year whose date range
 * overlaps another.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraviNix.BL
{
    public class BookYearBL
    {
        public static void Delete(BookYear currentEntity)
        {
            using (DraviNixMasterContext context = new DraviNixMasterContext()) // all changes in current context would be saved
            {
                // Deleting only sets DeleteCOID. The passed entity and the row found in a separate
                // context get the same value, and only that row is saved.
                currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
                context.BookYears.Find(currentEntity.BookYearId).DeleteCOID = currentEntity.DeleteCOID;
                context.SaveChanges();
            }
        }

        public static ActionResult Validate(BookYear currentEntity)
        {
            ActionResult result = new ActionResult() {IsSucces = true };
            if (String.IsNullOrEmpty(currentEntity.Description))
                result.SetError("Description", "Omschrijving mag niet leeg zijn.");
            return result;
        }

        public static BookYear Create()
        {
            // Defaults cover the current calendar year from its first to its last day, with the
            // year number as description.
            BookYear newBookYear = new BookYear { Description = DateTime.Now.Year.ToString(), DeleteCOID = (int)DeleteStates.Active };
            newBookYear.FromDate = new DateTime(DateTime.Now.Year, 1, 1);
            newBookYear.ToDate = new DateTime(DateTime.Now.Year, 12, 31);
            return newBookYear;
        }

        public static List<BookYear> Get(DraviNixMasterContext masterContext)
        {
            return masterContext.BookYears
                .Where(by => by.DeleteCOID == (int)DeleteStates.Active)
                .ToList<BookYear>();
        }

        public static BookYear IsBookYearOverlapped(BookYear currentEntity)
        {
            using (DraviNixMasterContext context = new DraviNixMasterContext()) // all changes in current context would be saved
            {
               // Returns the first other active book year that overlaps, or null. The three cases
               // cover starting before and running into the other year, running over its end, and
               // lying inside it, and ranges that share one day count as overlapping. A range from
               // July to the next June overlaps a January–December year through the second case.
               return context.BookYears
               .Where(by =>
                        by.BookYearId != currentEntity.BookYearId &&
                        by.DeleteCOID == (int)DeleteStates.Active  &&
                        ((currentEntity.FromDate < by.FromDate && currentEntity.ToDate >= by.FromDate) ||
                        ( currentEntity.FromDate <= by.ToDate && currentEntity.ToDate >= by.ToDate) ||
                        ( currentEntity.FromDate >= by.FromDate && currentEntity.ToDate <= by.ToDate)
                        ))
               .FirstOrDefault<BookYear>();

            }

        }
    }
}
