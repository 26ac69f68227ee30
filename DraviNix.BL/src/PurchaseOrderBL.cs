/*
 * Drives the purchase order lifecycle against one shared DraviNixMasterContext: creating and
 * validating orders, saving them with numbering and document history, and the Order, Receive,
 * Close and Cancel transitions. Order, Close and Cancel check the current PurchaseOrderStateCOID,
 * set the new state, run StockBL.Process and then save through the context. Save and the
 * transitions raise BusyChanged(true) at the start and, once a run completes, BusyChanged(false)
 * and PurchaseStateChanged so a UI can react. Receive builds a Reception for the quantities still
 * outstanding and saves it through ReceptionBL. CreateFromSalesOrder splits a sales order into one
 * saved purchase order per supplier.
 */
using log4net;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using DevExpress.XtraReports.UI;
using DraviNix.GUI.Report;

namespace DraviNix.BL
{
    public class PurchaseOrderBL
    {
        /// <summary>
        /// Implicit numbering gives Order = 0, Receive = 1, Close = 2 and Cancel = 3.
        /// </summary>
        public enum PurchaseOrderTransitions : int
        {
            Order = 0,
            Receive,
            Close,
            Cancel
        }

        /// <summary>
        /// Every load, state check and save in the instance methods goes through this context, so
        /// entities passed in should be tracked by it.
        /// </summary>
        public DraviNixMasterContext MasterContext { get; set; }

        public PurchaseOrderBL(DraviNixMasterContext MasterContext)
        {
            this.MasterContext = MasterContext;
        }

        /// <summary>
        /// Raised at the end of Save, Order, Close, Cancel and Delete, and by Receive only when a
        /// reception was made. It is not raised on the early returns for a wrong state.
        /// </summary>
        public event Action PurchaseStateChanged;

        public event BusyDelegate BusyChanged;

        /// <summary>
        /// Returns an error for any state other than Open. For an Open order it returns a fresh
        /// ActionResult with no error set.
        /// </summary>
        public ActionResult Modifying(PurchaseOrder purchaseOrder)
        {
            ActionResult result = new ActionResult();
            if (purchaseOrder.PurchaseOrderStateCOID != (int)PurchaseOrderStates.Open)
            {
                result.SetError("", TextBL.GetText(TextBL.TextNames.OnlyOpenPurchaseOrderCanBeModified));
            }
            return result;
        }

        /// <summary>
        /// Assigns a number to new orders, refreshes the Supplier navigation, records a
        /// DocumentHistory entry if anything changed and runs stock processing. It then saves
        /// inside a transaction, which is committed or rolled back depending on the save result.
        /// </summary>
        public ActionResult Save(PurchaseOrder PurchaseOrder)
        {
            RaiseBusyEvent(true);
            ActionResult result = new ActionResult();
            MasterContext.Database.BeginTransaction();
            EntityState state = MasterContext.Entry(PurchaseOrder).State;
            // A new order the caller has not added to the context is added and numbered here too.
            if (state == EntityState.Detached) state = EntityState.Added;
            if (state == EntityState.Added)
            {
                // Only new orders get a number; existing orders keep theirs.
                PurchaseOrder.PurchaseOrderNumber = NextNumberBL.GetNextNumber(MasterContext, "PurchaseOrder", ParameterBL.NextNumberReferencePurchaseOrder);
                MasterContext.PurchaseOrders.Add(PurchaseOrder);
            }
            // Reloads Supplier when it is missing or points at a different company than
            // SupplierId. For example, if SupplierId was changed from 4 to 7 while Supplier still
            // holds company 4, company 7 is loaded. A null Supplier compares as 0, so an order
            // with SupplierId 0 and no Supplier skips the lookup.
            if ((PurchaseOrder.Supplier?.CompanyId ?? 0) != PurchaseOrder.SupplierId)
            {
                PurchaseOrder.Supplier = MasterContext.Companies.FirstOrDefault(c => c.CompanyId == PurchaseOrder.SupplierId);
            }

            DocumentHistory dh = null;

            // HasChanged runs after Add, so a new order is in the Added state rather than
            // Unchanged and always gets a Create history entry.
            if (this.HasChanged(PurchaseOrder))
            {
                dh = DocumentHistoryBL.New();
                dh.PurchaseOrderId = PurchaseOrder.PurchaseOrderId;
                if (state == EntityState.Added)
                {
                    dh.DocumentActionCOID = (Int32)DocumentActions.Create;
                    // The PDF snapshot is rendered before saving, from the non-deleted detail
                    // lines as they are in memory.
                    dh.PDF = ToPdf(PurchaseOrder).ToArray();
                }
                else
                {
                    // Compares the in-memory state with the value loaded from the database. The
                    // same state means an edit, which bumps VersionNumber and stores a new PDF. A
                    // different state records the matching transition action without a PDF.
                    if (PurchaseOrder.PurchaseOrderStateCOID == MasterContext.Entry(PurchaseOrder).OriginalValues.GetValue<int>("PurchaseOrderStateCOID"))
                    {
                        dh.DocumentActionCOID = (int)DocumentActions.Update;
                        // Incremented before rendering, so the PDF is built from the new version
                        // number (for example, 2 becomes 3).
                        PurchaseOrder.VersionNumber++;
                        dh.PDF = ToPdf(PurchaseOrder).ToArray();
                    }
                    else
                        switch ((PurchaseOrderStates)PurchaseOrder.PurchaseOrderStateCOID)
                        {
                            case PurchaseOrderStates.Cancelled:
                                dh.DocumentActionCOID = (int)DocumentActions.Cancel;
                                break;
                            case PurchaseOrderStates.Closed:
                                dh.DocumentActionCOID = (int)DocumentActions.Close;
                                break;
                            case PurchaseOrderStates.Open:
                                dh.DocumentActionCOID = (int)DocumentActions.ReOpen;
                                break;
                            case PurchaseOrderStates.Ordered:
                                dh.DocumentActionCOID = (int)DocumentActions.Order;
                                break;
                            case PurchaseOrderStates.PartialReception:
                            // Both partial and full reception are logged as ReceptionCreate.
                            case PurchaseOrderStates.Received:
                                dh.DocumentActionCOID = (int)DocumentActions.ReceptionCreate;
                                break;
                        }
                }
                PurchaseOrder.DocumentHistories.Add(dh);
            }

            // Stock processing runs before the save, so any context changes it makes are written
            // within the same transaction.
            StockBL.Process(PurchaseOrder, MasterContext); 

            ActionResult saveResult = MasterContext.SaveChangesExtended(PurchaseOrder);

            if (saveResult.HasErrors)
            {
                result.SetError("", saveResult.Message);
                // Rolling back the database transaction does not undo changes tracked in the
                // context; they stay pending on the entities.
                MasterContext.Database.CurrentTransaction.Rollback();
            }
            else
            {
                MasterContext.Database.CurrentTransaction.Commit();
                result.IsSucces = true;
                // Explicitly loads the DocumentAction navigation, so callers can show the new
                // history entry's action without another query.
                if (dh != null)
                    MasterContext.Entry(dh).Reference(x => x.DocumentAction).Load();
            }

            // Raised whether the save succeeded or failed.
            RaisePurchaseStateChangedEvent();
            RaiseBusyEvent(false);
            return result;
        }

        private void RaisePurchaseStateChangedEvent()
        {
            if (PurchaseStateChanged != null) PurchaseStateChanged();
        }

        private void RaiseBusyEvent(Boolean IsBusy)
        {
            if (BusyChanged != null) BusyChanged(IsBusy);
        }

        private static MemoryStream ToPdf(PurchaseOrder purchaseOrder)
        {
            XtraReport xr = GetReport(purchaseOrder);
            MemoryStream ms = new MemoryStream();
            xr.ExportToPdf(ms);
            // Rewinds the stream so a reader starts at the beginning. ToArray returns the whole
            // buffer regardless of position.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        /// <summary>
        /// Allowed from Open or Cancelled, so a cancelled order can be ordered again. Unlike Save,
        /// this opens no transaction and stores no PDF with the history entry.
        /// </summary>
        public ActionResult Order(PurchaseOrder purchaseOrder)
        {
            RaiseBusyEvent(true);
            ActionResult result = new ActionResult();
            if (purchaseOrder.PurchaseOrderStateCOID != (int)PurchaseOrderStates.Open 
                && purchaseOrder.PurchaseOrderStateCOID != (int)PurchaseOrderStates.Cancelled)
            {
                result.SetError("", TextBL.GetText(TextBL.TextNames.CanOnlyOrderOpenOrCancelledPurchaseOrders));
                return result;
            }


            // The state is set before StockBL.Process, so stock processing sees the order as
            // Ordered.
            purchaseOrder.PurchaseOrderStateCOID = (int)PurchaseOrderStates.Ordered;
            StockBL.Process(purchaseOrder, MasterContext);  
            DocumentHistory dh = DocumentHistoryBL.New();
            dh.DocumentActionCOID = (int)DocumentActions.Order;

            purchaseOrder.DocumentHistories.Add(dh);


            // The save result replaces the earlier result, so any save errors reach the caller.
            result = MasterContext.SaveChangesExtended(purchaseOrder);

            RaisePurchaseStateChangedEvent();
            RaiseBusyEvent(false);
            return result;
        }

        /// <summary>
        /// Uses the built-in PurchaseOrderBase layout unless
        /// ParameterBL.ReportDefinitionIdPurchaseOrder is non-zero. In that case the stored
        /// definition is loaded and cast to BaseDocumentReport; a definition of another type makes
        /// the cast throw. Deleted detail lines are excluded from the data source.
        /// </summary>
        public static XtraReport GetReport(PurchaseOrder currentEntity)
        {
            BaseDocumentReport report = new PurchaseOrderBase(); // provide default
            int docid = ParameterBL.ReportDefinitionIdPurchaseOrder;
            if (docid != 0)
            {
                report = (BaseDocumentReport)ReportDefinitionBL.GetById(docid);
            }
            report.CompanyInfo = ParameterBL.CompanyInfo;
            report.DataSource = currentEntity.PurchaseOrderDetail.Where(pod => !pod.IsDeleted);

            return report;
        }

        /// <summary>
        /// Allowed from Open, Ordered or PartialReception. Builds one Reception with a line for
        /// each non-deleted detail line that still has quantity outstanding.
        /// </summary>
        public ActionResult Receive(PurchaseOrder purchaseOrder)
        {
            RaiseBusyEvent(true);
            ActionResult result = new ActionResult();
            if (purchaseOrder.PurchaseOrderStateCOID != (int)PurchaseOrderStates.Open
                && purchaseOrder.PurchaseOrderStateCOID != (int)PurchaseOrderStates.Ordered
                && purchaseOrder.PurchaseOrderStateCOID != (int)PurchaseOrderStates.PartialReception)
            {
                result.SetError("", TextBL.GetText(TextBL.TextNames.CannotReceivePurchaseOrder));
                return result;
            }
            Reception reception = ReceptionBL.Create();
            // ETA is the requested delivery date if it is already in the past, otherwise today; a
            // missing date yields today. For example, a date three days ago is kept, while a date
            // next week becomes today.
            reception.ETA = (purchaseOrder.RequestedDeliveryDate ?? DateTime.Today) < DateTime.Today ? purchaseOrder.RequestedDeliveryDate : DateTime.Today;
            reception.SupplierId = purchaseOrder.SupplierId;
            reception.WarehouseId = purchaseOrder.WarehouseId;
            foreach (PurchaseOrderDetail pod in purchaseOrder.PurchaseOrderDetail.Where(x=>x.IsDeleted==false))
            {
                // calc quantity to receive
                decimal Quantity = pod.QuantityOrdered ?? 0;
                // Outstanding quantity is ordered, minus QuantityToReceive on Open receptions,
                // minus QuantityReceived on Accepted receptions; receptions in other states are
                // ignored. For example, ordering 10, with an open reception for 3 and an accepted
                // one receiving 4, leaves 10 - 3 - 4 = 3. A null QuantityOrdered counts as 0.
                Quantity = Quantity - pod.ReceptionDetails.Where(x=> x.Reception.ReceptionStateCOID == (int) ReceptionStates.Open).Sum(x => x.QuantityToReceive ?? 0);
                Quantity = Quantity - pod.ReceptionDetails.Where(x=> x.Reception.ReceptionStateCOID == (int) ReceptionStates.Accepted).Sum(x => x.QuantityReceived ?? 0);
                // Lines that are fully covered or over-received, giving zero or a negative value,
                // get no reception line.
                if (Quantity > 0)
                {
                    ReceptionDetail recpd = ReceptionBL.CreateDetail(reception);
                    recpd.PurchaseOrderDetailId = pod.PurchaseOrderDetailId;
                    recpd.Description = pod.Description;
                    recpd.QuantityToReceive = Quantity;
                    // QuantityReceived is prefilled with the outstanding amount, so the reception
                    // can be accepted as is.
                    recpd.QuantityReceived = Quantity;
                    recpd.ProductId = pod.ProductId;
                    recpd.UnitCOID = pod.UnitCOID;
                }
            }
            if (!result.HasErrors)
            {
                // This test counts all order detail lines, deleted ones included, not the
                // reception lines just created.
                if (purchaseOrder.PurchaseOrderDetail.Count > 0)
                {
                    ReceptionBL rbl = new ReceptionBL(this.MasterContext);
                    result = rbl.Save(reception, false);
                    // AdditionalInfo carries the new reception back to the caller, replacing
                    // whatever the reception save put there.
                    result.AdditionalInfo = reception;
                    DocumentHistory dh = DocumentHistoryBL.New();
                    dh.DocumentActionCOID = (int)DocumentActions.ReceptionCreate;
                    dh.Comment = string.Format("Ontvangst #{0}", reception.ReceptionNumber);
                    purchaseOrder.DocumentHistories.Add(dh);
                    // The history entry is written with a plain SaveChanges, after and apart from
                    // the reception save.
                    MasterContext.SaveChanges();
                    RaisePurchaseStateChangedEvent();
                }
                else
                {
                    result.SetError("", TextBL.GetText("Nothing left to receive", "Er is niets meer te ontvangen voor dit order"));
                }
            }

            RaiseBusyEvent(false);
            return result;
        }

        /// <summary>
        /// Adds the new line to the order itself and returns it for filling in. The empty
        /// ReceptionDetails list lets Receive sum over it without null checks.
        /// </summary>
        public static PurchaseOrderDetail CreateDetail(PurchaseOrder currentEntity)
        {
            PurchaseOrderDetail purchaseOrderDetail =
                new PurchaseOrderDetail();
            purchaseOrderDetail.DeleteCOID = (int)DeleteStates.Active;
            purchaseOrderDetail.ReceptionDetails = new List<ReceptionDetail>();
            currentEntity.PurchaseOrderDetail.Add(purchaseOrderDetail);
            return purchaseOrderDetail;
        }

        /// <summary>
        /// Refused for Cancelled orders and for Open orders with nothing received; other states,
        /// such as Ordered or PartialReception, can be closed. Unlike Order and Cancel, no history
        /// entry is added here.
        /// </summary>
        public ActionResult Close(PurchaseOrder purchaseOrder)
        {
            RaiseBusyEvent(true);
            ActionResult result = new ActionResult();
            if (purchaseOrder.PurchaseOrderStateCOID == (int)PurchaseOrderStates.Cancelled || (purchaseOrder.PurchaseOrderStateCOID == (int)PurchaseOrderStates.Open && !purchaseOrder.IsPartiallyReceived))
            {
                result.SetError("", TextBL.GetText(TextBL.TextNames.CanOnlyClosePartiallyReceivedPurchaseOrder));
                return result;
            }
            purchaseOrder.PurchaseOrderStateCOID = (int)PurchaseOrderStates.Closed;
            StockBL.Process(purchaseOrder, MasterContext);
            result = MasterContext.SaveChangesExtended(purchaseOrder);

            RaisePurchaseStateChangedEvent();
            RaiseBusyEvent(false);
            return result;
        }

        /// <summary>
        /// Partial reception blocks cancelling first, whatever the state. After that, only Open or
        /// Ordered orders can be cancelled.
        /// </summary>
        public ActionResult Cancel(PurchaseOrder purchaseOrder)
        {
            RaiseBusyEvent(true);
            ActionResult result = new ActionResult();
            if (purchaseOrder.IsPartiallyReceived)
            {
                result.SetError("", TextBL.GetText(TextBL.TextNames.CannotCancelPartiallyReceivedPurchaseOrder));
                return result;
            }
            if (purchaseOrder.PurchaseOrderStateCOID != (int)PurchaseOrderStates.Open 
                && purchaseOrder.PurchaseOrderStateCOID != (int)PurchaseOrderStates.Ordered)
            {
                result.SetError("", TextBL.GetText(TextBL.TextNames.CannotCancelReceivedPurchaseOrderThatAreNotOpen));
                return result;
            }
            purchaseOrder.PurchaseOrderStateCOID = (int)PurchaseOrderStates.Cancelled;
            StockBL.Process(purchaseOrder, MasterContext);
            DocumentHistory dh = DocumentHistoryBL.New();
            dh.DocumentActionCOID = (int)DocumentActions.Cancel;

            purchaseOrder.DocumentHistories.Add(dh);
            result = MasterContext.SaveChangesExtended(purchaseOrder);

            RaisePurchaseStateChangedEvent();
            RaiseBusyEvent(false);
            return result;
        }

        /// <summary>
        /// Groups the active sales lines that have a product by that product's SupplierId, then
        /// creates and saves one purchase order per supplier. All outcomes are reported as warnings
        /// on a single ActionResult.
        /// </summary>
        public ActionResult CreateFromSalesOrder(SalesOrder currentEntity)
        {
            RaiseBusyEvent(true);
            ActionResult result = new ActionResult();
            // Distinct can yield null at most once. Its lines are each warned about and skipped,
            // with no purchase order created for them.
            foreach (Int32? supplierId in currentEntity.SalesOrderDetail.Where(p => !p.IsDeleted && p.ProductId != null).Select(p => p.Product.SupplierId).Distinct())
            {
                if (supplierId == null)
                {
                    foreach (var salesOrderDetail in currentEntity.SalesOrderDetail.Where(sod => !sod.IsDeleted && sod.ProductId != null && sod.Product.SupplierId == null))
                    {
                        result.SetWarning("", $"Artikel {salesOrderDetail.Product} heeft geen leverancier en werd overgeslagen");
                    }
                    continue;
                }
                // Each new order starts Open through Create and goes to the default warehouse.
                PurchaseOrder po = PurchaseOrderBL.Create();
                po.CommentInternal = string.Format("Order automatisch aangemaakt vanuit verkooporder #{0}", currentEntity.SalesOrderNumber);
                po.SupplierId = supplierId.Value;
                po.Supplier = MasterContext.Companies.FirstOrDefault(c => c.CompanyId == supplierId.Value);
                po.WarehouseId = ParameterBL.DefaultWarehouseId;
                foreach (SalesOrderDetail sod in currentEntity.SalesOrderDetail.Where(sod => !sod.IsDeleted && sod.ProductId != null && sod.Product.SupplierId == supplierId))
                {
                    PurchaseOrderDetail pod = CreateDetail(po);
                    pod.ProductId = sod.ProductId;
                    pod.Description = sod.Product.Description;
                    pod.Comment = sod.Product.CommentInternal;
                    pod.UnitCOID = sod.Product.UnitCOID;
                    pod.QuantityOrdered = sod.QuantityOrdered;
                    // Price and discount come from the supplier's best quantity tier for the
                    // ordered amount. Without a matching tier, the line keeps its default price
                    // and discount.
                    var bestSupplier = GetBestPrice(sod.Product, supplierId.Value, sod.QuantityOrdered ?? 0);
                    if (bestSupplier != null)
                    {
                        pod.PriceExVat = bestSupplier.Price1;
                        pod.Discount = bestSupplier.Discount1;
                    }
                }
                // Save assigns PurchaseOrderNumber, which the summary warning then reports.
                this.Save(po);
                result.SetWarning("", $"#{po.PurchaseOrderNumber} voor {po.Supplier.Name} - {po.PurchaseOrderDetail.Count} artikels");
            }
            // Counts every line without a product, deleted or not.
            int numberOfLinesWithoutProduct = currentEntity.SalesOrderDetail.Where(sod => sod.ProductId == null).Count();
            if (numberOfLinesWithoutProduct > 0) result.SetWarning("", $"{numberOfLinesWithoutProduct} lijnen zonder artikelnummer werden overgeslagen");

            RaiseBusyEvent(false);
            return result;
        }

        /// <summary>
        /// Soft delete: stock is reprocessed with the deleted flag set, and then the context is
        /// saved.
        /// </summary>
        public void Delete(PurchaseOrder currentEntity)
        {
            RaiseBusyEvent(true);
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            StockBL.Process(currentEntity, MasterContext);
            MasterContext.SaveChanges();
            RaisePurchaseStateChangedEvent();
            RaiseBusyEvent(false);
        }

        /// <summary>
        /// Validate changes the order: empty detail lines are removed before the checks. As a
        /// result, an order whose lines are all empty fails the no-detail check.
        /// </summary>
        public static ActionResult Validate(PurchaseOrder currentEntity)
        {
            currentEntity.PurchaseOrderDetail.RemoveAll(pod => pod.IsEmpty);

            ActionResult result = new ActionResult() { IsSucces = true };
            if (currentEntity.SupplierId == 0)
                result.SetError("SupplierId", TextBL.GetText("Fillin supplier", "Leverancier invullen aub."));
            if (currentEntity.WarehouseId == 0)
                result.SetError("WarehouseId", TextBL.GetText("Fillin warehouse", "Warehouse invullen aub."));
            if (currentEntity.PurchaseOrderDetail.Count == 0)
                result.SetError("", TextBL.GetText("Order does not have detail", "Bestelling heeft geen detail"));
            return result;
        }

        /// <summary>
        /// VersionNumber starts at 1, and Save increments it on each edit that keeps the same
        /// state.
        /// </summary>
        public static PurchaseOrder Create()
        {
            PurchaseOrder result = new PurchaseOrder()
            {
                BuyerId = ParameterBL.CurrentUserId,
                OrderDate = DateTime.Today,
                PurchaseOrderStateCOID = (int)PurchaseOrderStates.Open
            };
            result.DeleteCOID = (int)DeleteStates.Active;
            result.VersionNumber = 1;
            result.AllowPartialDelivery = ParameterBL.DefaultAllowPartialDeliveryForPurchaseOrders;
            result.DocumentHistories = new List<DocumentHistory>();
            result.ProductStockHistories = new List<ProductStockHistory>();
            return result;
        }

        /// <summary>
        /// Refreshes the cached PurchaseOrderState navigation when it is null or out of step with
        /// PurchaseOrderStateCOID. For example, a transition may set the COID to Ordered while the
        /// navigation still holds Open. Returns null if no Code matches.
        /// </summary>
        public Code GetPurchaseOrderState(PurchaseOrder currentEntity)
        {
            if (currentEntity.PurchaseOrderState == null || currentEntity.PurchaseOrderStateCOID != currentEntity.PurchaseOrderState.CodeId)
                currentEntity.PurchaseOrderState = MasterContext.Codes.FirstOrDefault(x => x.CodeId == currentEntity.PurchaseOrderStateCOID);
            return currentEntity.PurchaseOrderState;
        }

        /// <summary>
        /// True when the order or any of its detail lines, deleted or not, is in a state other than
        /// Unchanged in the context. A detached detail line also counts as changed.
        /// </summary>
        public bool HasChanged(PurchaseOrder PurchaseOrder)
        {
            // check porder
            if (MasterContext.Entry(PurchaseOrder).State != EntityState.Unchanged) return true;
            // check pod's
            return PurchaseOrder.PurchaseOrderDetail.Any(sod => (MasterContext.Entry(sod).State != EntityState.Unchanged));
        }

        /// <summary>
        /// Picks the non-deleted price row for this supplier with the largest Quantity1 tier not
        /// above Quantity; a null Quantity1 counts as 0. For example, tiers 0, 10 and 50 with
        /// Quantity 25 give the tier-10 row. Returns null for a null product or when no row
        /// matches.
        /// </summary>
        public static ProductSupplier GetBestPrice(Product Product, Int32 SupplierId, decimal Quantity)
        {
            if (Product == null) return null;
            return Product.ProductSuppliers
                .Where(ps => !ps.IsDeleted && ps.SupplierId == SupplierId && (ps.Quantity1 ?? 0) <= Quantity)
                        .OrderByDescending(ps => ps.Quantity1 ?? 0).FirstOrDefault();
        }


    }
}
