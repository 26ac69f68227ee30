/*
 * Handles payment methods: soft deletion through DeleteCOID, a check that the description is
 * filled, and creation of an active method with rounding mode Round.
 */
using DraviNix.MasterData;
using DraviNix.GenericData;

namespace DraviNix.BL
{
	public class PaymentMethodBL
	{
		/// <summary>
		/// The record is kept with a deleted state; SaveChanges commits every pending change in the
		/// given context.
		/// </summary>
		public static void Delete(PaymentMethod currentEntity, DraviNixMasterContext masterContext)
		{
			// Delete deactivates the entity
			currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
			masterContext.SaveChanges();

		}

		public static ActionResult Validate(PaymentMethod currentEntity)
		{
			ActionResult result = new ActionResult { IsSucces = true };

			if (string.IsNullOrEmpty(currentEntity.Description))
				result.SetError(nameof(currentEntity.Description), "Omschrijving mag niet leeg zijn.");

			return result;
		}

		public static PaymentMethod Create()
		{
			var newEntity = new PaymentMethod { Description = "Nieuwe betaalwijze" };
			// New entity is AVAILABLE...
			newEntity.DeleteCOID = (int)DeleteStates.Active;
			newEntity.RoundingMode = RoundingModes.Round;
			return newEntity;
		}
	}
}
