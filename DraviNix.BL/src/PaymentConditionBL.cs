/*
 * Handles payment conditions: soft deletion, a check that the description is filled, and creation
 * of an active condition with default values.
 */
using DraviNix.MasterData;
using DraviNix.GenericData;

namespace DraviNix.BL
{
    public class PaymentConditionBL
    {
        /// <summary>
        /// Soft delete: the record stays and only its state changes; SaveChanges commits every
        /// pending change in the given context, not just this one.
        /// </summary>
        public static void Delete(PaymentCondition currentEntity, DraviNixMasterContext masterContext)
        {
            // Delete deactivates the entity
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }

        public static ActionResult Validate(PaymentCondition currentEntity)
        {
            // Starts as a success and records an error only for an empty or null description.
            ActionResult result = new ActionResult { IsSucces = true };

            if (string.IsNullOrEmpty(currentEntity.Description))
                result.SetError(nameof(currentEntity.Description), "Omschrijving mag niet leeg zijn.");

            return result;
        }

        public static PaymentCondition New()
        {
            var newEntity = new PaymentCondition { Description = "Nieuwe betalingsconditie" };
            // New entity is AVAILABLE...
            newEntity.DeleteCOID = (int)DeleteStates.Active;
            // Both flags start as false on a new condition.
            newEntity.IsDomiciliation = false;
            newEntity.ForceEndOfMonth = false;
            return newEntity;
        }
    }
}
