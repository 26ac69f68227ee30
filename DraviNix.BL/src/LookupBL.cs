/*
 * Keeps the list of allowed lookup groups and creates, checks and soft-deletes lookups. It also
 * supplies one marker lookup for stock moved from V6 to V7, creating that lookup on first use.
 */
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL
{
    public class LookupBL
    {
        /// <summary>
        /// The allowed groups. Create uses the first entry, and Validate rejects any group not
        /// listed here.
        /// </summary>
        public static string[] LookupGroups = new string[] { "MiscStockDetailType" };

        public static Lookup GetStockSyncV6Lookup(DraviNixMasterContext draviNixMasterContext)
        {
            string idInComment = "<StockMigrationV6>"; // Do not change this or database will add a duplicate lookup.
            // The lookup is found by the marker text inside Comment rather than by id.
            var stockSyncV6Lookup = draviNixMasterContext.Lookups.FirstOrDefault(x => x.Comment.Contains(idInComment));

            // When no lookup is found, one is added and saved at once, so later calls find it and
            // return the same row.
            if (stockSyncV6Lookup == null)
            {
                stockSyncV6Lookup = new Lookup()
                {
                    Description = "Stockcorrectie bij overzet van de voorraad van V6 naar V7",
                    LookupGroup = "MiscStockDetailType",
                    DeleteCOID = (int)DeleteStates.Active,
                    Comment = idInComment,
                };

                draviNixMasterContext.Lookups.Add(stockSyncV6Lookup);
                draviNixMasterContext.SaveChanges();
            }

            return stockSyncV6Lookup;
        }

        /// <summary>
        /// Soft delete. SaveChanges also commits any other pending changes on the context.
        /// </summary>
        public static void Delete(Lookup currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }

        public static Lookup Create()
        {
            Lookup result = new Lookup() { Description = "Nieuw", LookupGroup = LookupGroups[0] };
            result.DeleteCOID = (int)DeleteStates.Active;
            return result;
        }

        public static ActionResult Validate(Lookup currentLookup)
        {
            ActionResult result = new ActionResult();
            if (string.IsNullOrEmpty(currentLookup.Description)) { result.SetError("Description", "Omschrijving mag niet leeg zijn"); }
            // A null or empty group is not in the list either, so it fails with the same error.
            if (!LookupGroups.Contains(currentLookup.LookupGroup)) { result.SetError("LookupGroup", "Groep mag niet leeg zijn of is niet geldig"); }
            return result;
        }
    }
}
