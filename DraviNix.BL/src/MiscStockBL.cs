/*
 * Handles stock correction documents through their states. Create starts them Open, and Validate
 * checks the header and the active detail lines. CheckStateChange decides whether a move to
 * Cancelled or Accepted is allowed, and Accept or Delete then set the new state. Accept passes the
 * document to StockBL.Process before saving, so the stock update and the state change are
 * committed by the same SaveChanges call. Deletion cancels the document instead of setting
 * DeleteCOID.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraviNix.BL
{
    public class MiscStockBL
    {
        /// <summary>
        /// Cancels rather than deletes, then reloads the state navigation so it matches the new
        /// state id.
        /// </summary>
        public static void Delete(MiscStock currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.MiscStockStateCOID = (int)MiscStockStates.Cancelled;
            masterContext.SaveChanges();
            masterContext.Entry(currentEntity).Reference(nameof(currentEntity.MiscStockState)).Load();
        }

        /// <summary>
        /// Detail lines whose DeleteCOID is not Active are ignored. Each detail error is set once
        /// with an empty key, however many lines fail that check.
        /// </summary>
        public static ActionResult Validate(MiscStock currentEntity)
        {
            ActionResult ar = new ActionResult() { IsSucces = true };

            if (currentEntity.WarehouseId == 0) ar.SetError(nameof(currentEntity.WarehouseId), $"Gelieve het magazijn te specifiëren.");
            if (currentEntity.MiscStockDetails.Any(msd => msd.DeleteCOID == (int)DeleteStates.Active && msd.ProductId == 0)) ar.SetError("", "Er zijn detail lijnen zonder artikel");
            if (currentEntity.MiscStockDetails.Any(msd => msd.DeleteCOID == (int)DeleteStates.Active && msd.MiscStockTypeId == 0)) ar.SetError("", "Er zijn detail lijnen zonder type correctie");
            if (currentEntity.MiscStockDetails.Any(msd => msd.DeleteCOID == (int)DeleteStates.Active && msd.Quantity == 0)) ar.SetError("", "Er zijn detail lijnen zonder aantal");

            return ar;
        }

        /// <summary>
        /// Returns an unsaved, open document stamped with the current time and user. Empty detail
        /// and history lists let callers add to them without null checks.
        /// </summary>
        public static MiscStock Create(int WarehouseId = 0)
        {
            MiscStock result = new MiscStock()
            {
                CreationDate = DateTime.Now,
                CreationUserId = ParameterBL.CurrentUserId,
                DeleteCOID = (int)DeleteStates.Active,
                MiscStockStateCOID = (int)MiscStockStates.Open,
                MiscStockDetails = new List<MiscStockDetail>(),
                ProductStockHistories = new List<ProductStockHistory>(),
                WarehouseId = WarehouseId
            };

            return result;
        }

        /// <summary>
        /// Loads AcceptUser and MiscStockState so these navigation properties match the ids just
        /// set, before StockBL.Process runs.
        /// </summary>
        public static void Accept(MiscStock currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.MiscStockStateCOID = (int)MiscStockStates.Accepted;
            currentEntity.AcceptedDate = DateTime.Now;
            currentEntity.AcceptUserId = ParameterBL.CurrentUserId;

            masterContext.Entry(currentEntity).Reference(nameof(currentEntity.AcceptUser)).Load();
            masterContext.Entry(currentEntity).Reference(nameof(currentEntity.MiscStockState)).Load();

            StockBL.Process(currentEntity, masterContext);

            // Saves the state change together with whatever StockBL.Process changed on the
            // context.
            masterContext.SaveChanges();
        }

        /// <summary>
        /// Only Cancelled and Accepted are checked; any other target state returns with no error
        /// set. Cancelling is refused once the document is cancelled or accepted. Accepting is
        /// refused once it is cancelled or accepted, or when there are no detail lines, and this
        /// count includes deleted lines.
        /// </summary>
        public static ActionResult CheckStateChange(MiscStock currentEntity, MiscStockStates NewMiscStockState)
        {
            ActionResult result = new ActionResult();

            if ((int)NewMiscStockState == (int)MiscStockStates.Cancelled)
            {
                if (currentEntity.MiscStockStateCOID == (int)MiscStockStates.Cancelled)
                {
                    result.SetError("", "Reeds geannuleerd");
                }
                else if (currentEntity.MiscStockStateCOID == (int)MiscStockStates.Accepted)
                {
                    result.SetError("", "Kan niet meer geannuleerd worden, reeds geaccepteerd");
                }
            }
            else if ((int)NewMiscStockState == (int)MiscStockStates.Accepted)
            {
                if (currentEntity.MiscStockStateCOID == (int)MiscStockStates.Cancelled)
                {
                    result.SetError("", "Is geannuleerd, kan dus niet geaccepteerd worden.");
                }
                else if (currentEntity.MiscStockStateCOID == (int)MiscStockStates.Accepted)
                {
                    result.SetError("", "Is reeds geaccepteerd.");
                }
                else if (currentEntity.MiscStockDetails.Count == 0)
                {
                    result.SetError("", "Er zijn geen detail lijnen");
                }
            }

            return result;
        }

        /// <summary>
        /// Without a product or quantity the line gets ProductId 0 or Quantity 0, which Validate
        /// rejects until they are filled in.
        /// </summary>
        public static MiscStockDetail CreateDetail(Product product = null, decimal? Quantity = default)
        {
            MiscStockDetail result = new MiscStockDetail();
            result.DeleteCOID = (int)DeleteStates.Active;
            result.ProductId = product?.ProductId ?? 0;
            result.Quantity = Quantity ?? 0;

            return result;
        }
    }
}
