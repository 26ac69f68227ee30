/*
 * Cost-type rules: a factory for an active record with a default description, a validator that
 * requires a description, and a soft delete that sets the flag and saves.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL
{
    public class CostTypeBL
    {
        /// <summary>
        /// The entity must already be tracked by masterContext, since nothing is attached here; an
        /// untracked entity's flag change would not be saved.
        /// </summary>
        public static void Delete(CostType currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }

        public static ActionResult Validate(CostType currentEntity)
        {
            ActionResult res = new ActionResult() { IsSucces = true };
            if (string.IsNullOrEmpty(currentEntity.Description))
                res.SetError("Description", "Omschrijving mag niet leeg zijn.");
            return res;
        }

        public static CostType Create()
        {
            CostType res = new CostType() { Description = "Nieuw kosten type" };
            res.DeleteCOID = (int)DeleteStates.Active;
            return res;
        }
    }
}
