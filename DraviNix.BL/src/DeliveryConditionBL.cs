/*
 * Handles delivery conditions in the same way as the other master-data classes: Create returns an
 * active condition with a placeholder description, Validate rejects an empty description, and
 * Delete only flags the row as deleted before saving the passed context.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL
{
    public class DeliveryConditionBL
    {
        public static void Delete(DeliveryCondition currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }
        public static ActionResult Validate(DeliveryCondition currentEntity)
        {
            var result = new ActionResult { IsSucces = true };
            if (string.IsNullOrEmpty(currentEntity.Description)) result.SetError("Description", "Omschrijving mag niet leeg zijn.");
            return result;
        }
        public static DeliveryCondition Create()
        {
            var DeliveryCondition = new DeliveryCondition
            {
                Description = "Nieuw DeliveryCondition"
            };
            DeliveryCondition.DeleteCOID = (int)DeleteStates.Active;
            return DeliveryCondition;
        }
    }
}
