/*
 * Business rules for a Collection. Create returns an active entity with a default description from
 * TextBL.GetText. Validate records an error on Description when it is null or empty. Delete sets
 * DeleteCOID to Deleted and saves through the given context, so the row stays in the database and
 * is only marked as deleted.
 */
using DraviNix.MasterData;
using DraviNix.GenericData;

namespace DraviNix.BL
{
    public class CollectionBL
    {
        public static void Delete(Collection currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }
        public static ActionResult Validate(Collection currentEntity)
        {
            var result = new ActionResult()
            {
                IsSucces = true
            };
            if (string.IsNullOrEmpty(currentEntity.Description)) { result.SetError(nameof(currentEntity.Description), TextBL.GetText("Description cannot be empty", "Omschrijving mag niet leeg zijn.")); }


            return result;
        }
        public static Collection Create()
        {
            Collection collection = new Collection()
            {
                Description = TextBL.GetText("New collection", "Nieuwe collectie"),
                DeleteCOID = (int)DeleteStates.Active
            };
            return collection;
        }
    }
}
