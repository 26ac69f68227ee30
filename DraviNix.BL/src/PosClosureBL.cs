/*
 * Creates, validates, changes the state of and deletes cash-register closures through the master
 * context held in the Context property, which must be set before any of these calls. Validate
 * checks for duplicates against the PosClosures list, so callers fill that list beforehand. Which
 * amounts are required, and which date a new closure gets by default, come from ParameterBL
 * settings.
 */
using DraviNix.MasterData;
using DraviNix.GenericData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraviNix.BL
{
    public class PosClosureBL
    {
        public void Delete(PosClosure currentEntity, DraviNixMasterContext masterContext)
        {
            // The entity is removed from the Context property and saved at once.
            Context.PosClosures.Remove(currentEntity);
            Context.SaveChanges();
        }

        public List<PosClosure> PosClosures { get; set; }

        public DraviNixMasterContext Context { get; set; }

        public ActionResult Validate(PosClosure currentEntity)
        {
            ActionResult maxModel = new ActionResult() { IsSucces = true };
            if (currentEntity.WarehouseId == 0) maxModel.SetError("WarehouseId", "Winkel invullen aub");
            // Matching on the same date and warehouse but a different id keeps an existing closure
            // from being flagged as a duplicate of itself.
            if (PosClosures.Any(pc => pc.DateTime == currentEntity.DateTime && pc.WarehouseId == currentEntity.WarehouseId && pc.PosClosureId != currentEntity.PosClosureId))
                maxModel.SetError("DateTime", "Er is al een kas afsluiting voor deze datum/winkel");
            // Each amount is required only when its matching parameter switch is on.
            if (!currentEntity.AmountStart.HasValue && ParameterBL.PosClosureAmountStart)
                maxModel.SetError("AmountStart", "Dit bedrag is verplicht");
            if (!currentEntity.AmountCashDeposit.HasValue && ParameterBL.PosClosureCashDepositIsRequired)
                maxModel.SetError("AmountCashDeposit", "Dit bedrag is verplicht");
            if (!currentEntity.AmountCashTotalCounted.HasValue && ParameterBL.PosClosureCashTotalCountedIsRequired)
                maxModel.SetError("AmountCashTotalCounted", "Dit bedrag is verplicht");
            if (!currentEntity.AmountEnd.HasValue && ParameterBL.PosClosureAmountEndIsRequired)
                maxModel.SetError("AmountEnd", "Dit bedrag is verplicht");
            // The balance check runs only when all three amounts are present. For example, counted
            // 500 with deposit 300 and end 200 passes, while end 150 fails and the message shows
            // 450.
            if(currentEntity.AmountCashTotalCounted.HasValue && 
                currentEntity.AmountCashDeposit.HasValue && 
                currentEntity.AmountEnd.HasValue &&
                currentEntity.AmountCashTotalCounted.Value != currentEntity.AmountCashDeposit.Value + currentEntity.AmountEnd)
                maxModel.SetError("AmountEnd", String.Format("'Totaal geteld' ({0}) is niet gelijk aan 'Naar bank' + 'Start bedrag einde dag' ({1})", currentEntity.AmountCashTotalCounted, currentEntity.AmountCashDeposit+currentEntity.AmountEnd));
            return maxModel;
        }

        public PosClosure Create()
        {
            // First throws if Codes has no row whose id is the Open state.
            var defaultClosureState = Context.Codes.First(c => c.CodeId == (int)ClosureStates.Open);
            PosClosure model = new PosClosure { ClosedByUserId = ParameterBL.CurrentUserId, ClosureState = ClosureStates.Open, ClosureStateCode = defaultClosureState };
            switch (ParameterBL.PosSalesClosingDefaultDate)
            {
                case PosSalesClosingDefaultDates.Auto:
                    // Before 18:00 the closure is assumed to cover the previous day's sales. At
                    // 09:30 it gets yesterday's date, and at 19:00 it gets today's date.
                    if (DateTime.Now.Hour < 18) model.DateTime = DateTime.Today.AddDays(-1); else model.DateTime = DateTime.Today;
                    break;
                case PosSalesClosingDefaultDates.Today:
                    model.DateTime = DateTime.Today;
                    break;
                case PosSalesClosingDefaultDates.Yesterday:
                    model.DateTime = DateTime.Today.AddDays(-1);
                    break;
                // Any other setting leaves DateTime at its default value.
                default:
                    break;
            }
            return model;
        }

        public ActionResult ChangeState(PosClosure currentEntity, ClosureStates newClosureState)
        {
            ActionResult maxModel = new ActionResult();

            // Only accepting a closure that is already accepted is refused. Every other transition
            // is saved, including setting the state it already has.
            if (newClosureState == ClosureStates.Accepted && currentEntity.ClosureState == newClosureState)
            {
                maxModel.SetError("", "De afsluiting is al geaccepteerd");
            }
            if (!maxModel.HasErrors)
            {
                currentEntity.ClosureState = newClosureState;
                // SaveChanges stores every pending change tracked by Context, not only this
                // closure.
                Context.SaveChanges();
            }
            return maxModel;
        }
    }
}
