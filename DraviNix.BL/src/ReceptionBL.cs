/*
 * Handles goods receptions: it creates receptions and detail lines, validates them, saves them,
 * deletes them and changes their state, all through the shared MasterContext passed to the
 * constructor. Save gives new receptions a number, runs stock processing and saves inside one
 * database transaction. It raises BusyChanged with true before this work and with false after it,
 * and raises ReceptionStateChanged once the save has been committed or rolled back. Create and
 * CreateDetail are static and only build objects in memory. Save does not call Validate, so
 * callers run Validate first.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Linq;

namespace DraviNix.BL
{
    public class ReceptionBL
    {
        public DraviNixMasterContext MasterContext { get; set; }
        public event System.Action ReceptionStateChanged;
        public event BusyDelegate BusyChanged;

        public ReceptionBL(DraviNixMasterContext MasterContext)
        {
            this.MasterContext = MasterContext;
        }

        /// <summary>
        /// A reception is treated as new when the context does not track it yet.
        /// ForceTransactionDateToReceiveDate is passed on unchanged to StockBL.Process. When
        /// SaveChangesExtended reports errors, its message is copied into the result under an empty
        /// field name and the transaction is rolled back; otherwise the transaction is committed.
        /// </summary>
        public ActionResult Save(Reception Reception, bool ForceTransactionDateToReceiveDate = false)
        {
            RaiseBusyEvent(true);
            ActionResult result = new ActionResult();
            // The transaction is begun before any save, so SaveChangesExtended runs inside it and
            // the Commit or Rollback below can reach it through CurrentTransaction.
            MasterContext.Database.BeginTransaction();

            var entityState = MasterContext.Entry(Reception).State;

            // Receptions the context already tracks keep their existing ReceptionNumber; only
            // detached ones get a number and are added.
            if (entityState == System.Data.Entity.EntityState.Detached)
            {
                Reception.ReceptionNumber = NextNumberBL.GetNextNumber(MasterContext, "Reception", ParameterBL.NextNumberReferenceReception);
                MasterContext.Receptions.Add(Reception);
            }

            StockBL.Process(Reception, MasterContext, ForceTransactionDateToReceiveDate);

            ActionResult result2 = MasterContext.SaveChangesExtended(Reception);

            if (result2.HasErrors)
            {
                result.SetError("", result2.Message);
                MasterContext.Database.CurrentTransaction.Rollback();
            }
            else
            {
                MasterContext.Database.CurrentTransaction.Commit();
                result.IsSucces = true;
            }

            // Both events are raised after a rollback as well as after a commit.
            RaiseReceptionStateChangedEvent();
            RaiseBusyEvent(false);

            return result;
        }

        /// <summary>
        /// With no handler attached, the null check means nothing is invoked.
        /// </summary>
        private void RaiseBusyEvent(bool IsBusy)
        {
            if (BusyChanged != null)
                BusyChanged.Invoke(IsBusy);
        }

        private void RaiseReceptionStateChangedEvent()
        {
            if (ReceptionStateChanged != null)
                ReceptionStateChanged.Invoke();
        }

        public void Delete(Reception currentEntity)
        {
            // Deletion sets DeleteCOID to 2002, takes the reception's quantities off the stock and
            // saves; the row is kept and no transaction is used here.
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            StockBL.Process(currentEntity, MasterContext);
            MasterContext.SaveChanges();
        }

        /// <summary>
        /// The result starts as successful and each failed check adds one error. Detail-level
        /// checks use an empty field name because they do not belong to a single input field.
        /// Message texts come from TextBL, with the Dutch string as the fallback.
        /// </summary>
        public ActionResult Validate(Reception currentEntity)
        {
            ActionResult actionResult = new ActionResult() { IsSucces = true };

            if (currentEntity.SupplierId == 0)
                actionResult.SetError("SupplierId", TextBL.GetText("SupplierMissing", "Gelieve de leverancier in te vullen"));

            if (currentEntity.WarehouseId == 0)
                actionResult.SetError("WarehouseId", TextBL.GetText("WarehouseMissing", "Gelieve het magazijn/de winkel in te vullen"));

            if (currentEntity.ReceptionDetails.Count == 0)
                actionResult.SetError("", TextBL.GetText("ReceptionHasNoDetail", "Gelieve minstens 1 detaillijn in te geven"));

            // This catches detail lines whose ProductId is null, including lines added through
            // CreateDetail and never filled in.
            if (currentEntity.ReceptionDetails.Any(x => x.ProductId.HasValue == false))
                actionResult.SetError("", TextBL.GetText("DetailsWithoutProductId", "Vul van alle detaillijnen het artikel in"));

            return actionResult;
        }

        /// <summary>
        /// The reception is not attached to any context, so the first Save sees it as Detached,
        /// numbers it and adds it.
        /// </summary>
        public static Reception Create()
        {
            Reception reception = new Reception()
            {
                ReceptionStateCOID = (int)ReceptionStates.Open,
                ReceivedDate = DateTime.Today,
            };

            reception.DeleteCOID = (int)DeleteStates.Active;
            reception.ProductStockHistories = new System.Collections.Generic.List<ProductStockHistory>();

            return reception;
        }

        /// <summary>
        /// When a reception is given, the new line is also added to its ReceptionDetails, which
        /// then counts for Validate.
        /// </summary>
        public static ReceptionDetail CreateDetail(Reception currentEntity = null)
        {
            ReceptionDetail receptionDetail = new ReceptionDetail() { DeleteCOID = (int)DeleteStates.Active };
            if (currentEntity != null)
                currentEntity.ReceptionDetails.Add(receptionDetail);
            return receptionDetail;
        }

        /// <summary>
        /// A detached reception gets its ReceptionState navigation loaded from Codes by the new id;
        /// First throws when no code has that id. A tracked reception only needs DetectChanges so
        /// the context sees the changed COID.
        /// </summary>
        public void SetState(Reception reception, ReceptionStates receptionState)
        {
            reception.ReceptionStateCOID = (int)receptionState;
            if (MasterContext.Entry(reception).State == System.Data.Entity.EntityState.Detached)
                reception.ReceptionState = MasterContext.Codes.First(c => c.CodeId == reception.ReceptionStateCOID);
            else
                this.MasterContext.ChangeTracker.DetectChanges();
        }
    }
}
