/*
 * Business rules for commercial actions. Create builds a proposal that is valid only for today,
 * triggers automatically, does not apply to net prices and has StopProcessing set. Validate
 * requires a description and a nonzero action type. Delete soft-deletes through DeleteCOID and
 * saves with the context given to the constructor. CommercialActionPrice pairs an optional price
 * with a sales detail type that defaults to Normal.
 */
using DraviNix.MasterData;
using DraviNix.GenericData;
using System;
using System.ComponentModel;

namespace DraviNix.BL
{
    public class CommercialActionBL
    {
        /// <summary>
        /// Only Delete uses this context; Validate, Create and CreateDetail are static and touch no
        /// database.
        /// </summary>
        private DraviNixMasterContext masterContext { get; set; }

        public CommercialActionBL(DraviNixMasterContext MasterContext)
        {
            this.masterContext = MasterContext;
        }

        public void Delete(CommercialAction currentEntity)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }
        public static ActionResult Validate(CommercialAction currentEntity)
        {
            var result = new ActionResult()
            {
                IsSucces = true
            };
            // Each check adds its own error, so one call reports both a missing description and a
            // missing type together.
            if (string.IsNullOrEmpty(currentEntity.Description)) { result.SetError(nameof(currentEntity.Description), "Omschrijving mag niet leeg zijn."); }
            // A CommercialActionTypeCOID of 0 means no type was chosen, since real code values
            // come from the enum values stored in Code.
            if (currentEntity.CommercialActionTypeCOID == 0) { result.SetError(nameof(currentEntity.CommercialActionTypeCOID), "Type actie is verplicht"); }
            return result;
        }
        public static CommercialAction Create()
        {
            // ValidFrom and ValidTo are both today, so a new action covers a single day until the
            // user widens the range.
            CommercialAction commercialAction = new CommercialAction()
            {
                Description = "Nieuwe commerciële actie",
                DeleteCOID = (int)DeleteStates.Active,
                ValidFrom = DateTime.Today,
                ValidTo = DateTime.Today,
                ApplyOnNetPrices = false,
                CommercialActionStateCOID = (int)CommercialActionStates.Proposal,
                StopProcessing = true,//Standaard 'stop met andere acties'
                TriggerModeCOID = (int)CommercialActionTriggerModes.Automatic
            };
            return commercialAction;
        }
        /// <summary>
        /// Returns a product line with only its delete state set; linking it to an action and a
        /// product is left to the caller.
        /// </summary>
        public static CommercialActionProduct CreateDetail()
        {
            return new CommercialActionProduct()
            {
                DeleteCOID = (int)DeleteStates.Active
            };
        }
    }
    public class CommercialActionPrice
    {
        public CommercialActionPrice()
        {
            this.SalesDetailType = SalesDetailTypes.Normal;
        }
        public decimal? Price { get; set; }
        public SalesDetailTypes SalesDetailType { get; set; }
    }

}
