/*
 * Builds, checks, saves and moves sales orders and quotes through their states, and renders them
 * as reports and PDFs. New and NewDetail fill new entities with defaults from ParameterBL,
 * Validate checks required fields, and Save is the single write path: it numbers new documents,
 * adds a DocumentHistory entry with a PDF snapshot when something changed, runs StockBL.Process
 * and commits or rolls back one transaction. Order, Cancel, ReOpen and Close each check the
 * current state, set a new state and call Save, while Deliver builds a Delivery in its own
 * context. ReCalculate sets each line's effective discount before an order is saved or delivered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using DraviNix.GUI.Report;
using DraviNix.MasterData;
using DraviNix.GenericData;
using DevExpress.XtraReports.UI;
using System.Diagnostics;
using System.IO;
using System.Data;

namespace DraviNix.BL
{
    public abstract class AbstractSalesOrderBL
    {
        public AbstractSalesOrderBL()
        {

        }
        /// <summary>
        /// Creates an unsaved order or quote with default expiry, warehouse, conditions and sales
        /// contact taken from ParameterBL, for example an expiry 30 days after now if the parameter
        /// is 30. The lists start empty rather than null, so Validate, Save and Order can count and
        /// add to them without loading first; VersionNumber starts at 1 and Save raises it on each
        /// plain update.
        /// </summary>
        public static SalesOrder New(SalesOrderTypes SalesOrderType)
        {
            SalesOrder salesOrder = new SalesOrder();
            salesOrder.DeleteCOID = (int)DeleteStates.Active;
            salesOrder.OrderDate = DateTime.Now;
            salesOrder.ExpiryDate = DateTime.Now.AddDays(ParameterBL.DefaultSalesOrderExpiryDays);
            salesOrder.SalesOrderStateCOID = (int)SalesOrderStates.Open;
            salesOrder.SalesOrderTypeCOID = (int)SalesOrderType;
            salesOrder.WarehouseId = ParameterBL.DefaultWarehouseId;
            salesOrder.SalesOrderDetail = new List<SalesOrderDetail>();
            salesOrder.AllowPartialDelivery = ParameterBL.DefaultSalesOrderAllowPartialDelivery;
            salesOrder.DeliveryConditionId = ParameterBL.DefaultSalesOrderDeliveryConditionId;
            salesOrder.PaymentConditionId = ParameterBL.DefaultSalesOrderPaymentConditionId;
            salesOrder.DocumentHistories = new List<DocumentHistory>();
            salesOrder.VersionNumber = 1;
            salesOrder.SalesContactId = ParameterBL.CurrentUserId;
            salesOrder.ProductStockHistories = new List<ProductStockHistory>();
            return salesOrder;
        }

        /// <summary>
        /// Creates an active Normal line with an empty DeliveryDetails list; because the list is
        /// not null, LoadSalesOrderDetail skips it unless ForceLoad is set.
        /// </summary>
        public static SalesOrderDetail NewDetail()
        {
            SalesOrderDetail newDetail = new SalesOrderDetail();
            newDetail.DeleteCOID = (int)DeleteStates.Active;
            newDetail.SalesDetailTypeCOID = (int)SalesDetailTypes.Normal;
            newDetail.DeliveryDetails = new List<DeliveryDetail>();
            return newDetail;
        }
        /// <summary>
        /// Soft delete: only the flag changes, and the context is saved at once, outside any
        /// transaction Save would open and without the state checks the other actions make.
        /// </summary>
        public static void Delete(SalesOrder currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }

        /// <summary>
        /// Collects every failed check instead of stopping at the first, so the caller gets all
        /// field errors together. A zero id means the field is unset.
        /// </summary>
        public static ActionResult Validate(SalesOrder currentEntity)
        {
            ActionResult result = new ActionResult() { IsSucces = true };
            
            if (currentEntity.CustomerId == 0)
                result.SetError("CustomerId", "Klant invullen aub");

            if (currentEntity.DeliveryConditionId == 0)
                result.SetError("DeliveryConditionId", "Leverings condities invullen aub");

            if (currentEntity.PaymentConditionId == 0)
                result.SetError("PaymentConditionId", "Betalings condities invullen aub");

            if (currentEntity.PriceListId == 0)
                result.SetError("PriceListId", "Prijslijst invullen aub");

            if (currentEntity.WarehouseId == 0)
                result.SetError("WarehouseId", "Magazijn invullen aub");
            
            if (currentEntity.SalesOrderDetail.Count== 0)
                result.SetError("", "Document heeft geen detaillijnen");

            // Checks every line, deleted or not, for a 'to deliver' quantity above what can still
            // be delivered; one such line is enough for the error.
            SalesOrderDetail undeliverable = currentEntity.SalesOrderDetail.FirstOrDefault(sod => sod.QuantityToDeliver > sod.QuantityDeliverable);
            if (undeliverable != null)
                result.SetError("","'Te leveren' mag niet groter zijn dan 'Besteld' - 'Reeds geleverd'");

            return result;
        }
        /// <summary>
        /// Wraps numbering, history, stock processing and the save in one database transaction,
        /// which is committed or rolled back from the SaveChangesExtended result.
        /// </summary>
        public ActionResult Save(SalesOrder SalesOrder,DraviNixMasterContext masterContext)
        { 
            ActionResult result = new ActionResult();

            // The price list is needed by GetReport, which ToPdf calls below, to pick the incl. or
            // excl. VAT layout.
            if (SalesOrder.PriceList == null)
                SalesOrder.PriceList = masterContext.PriceLists.First(x => x.PriceListId == SalesOrder.PriceListId);

            masterContext.Database.BeginTransaction();

            // The state is read before the order is added, so the Detached test further down still
            // marks a new document after Add has changed its tracked state to Added.
            EntityState State = masterContext.Entry<SalesOrder>(SalesOrder).State;

            if (State == EntityState.Detached)
            {
                // Orders and quotes draw numbers from separate sequences, each with its own
                // reference parameter.
                if (SalesOrder.SalesOrderTypeCOID == (int)SalesOrderTypes.Order)
                    SalesOrder.SalesOrderNumber = NextNumberBL.GetNextNumber(masterContext, "SalesOrder", ParameterBL.NextNumberReferenceSalesOrder, 1);
                else
                    SalesOrder.SalesOrderNumber = NextNumberBL.GetNextNumber(masterContext, "SalesQuote", ParameterBL.NextNumberReferenceSalesQuote, 1);
                masterContext.SalesOrders.Add(SalesOrder);
            }


            // A newly added order is never Unchanged, so it always gets a Create history entry.
            if (HasChanged(SalesOrder, masterContext))
            {
                DocumentHistory documentHistory = DocumentHistoryBL.New();
                documentHistory.SalesOrderId = SalesOrder.SalesOrderId;
                // The warehouse is loaded here because GetReport passes it to
                // WarehouseBL.GetCompanyInfo when the PDF is rendered.
                if (SalesOrder.Warehouse == null)
                    SalesOrder.Warehouse = masterContext.Warehouses.FirstOrDefault(x => x.WarehouseId == SalesOrder.WarehouseId);

                if (State == EntityState.Detached) // nieuw order
                {
                    documentHistory.DocumentActionCOID = (int)DocumentActions.Create; 
                    documentHistory.PDF = ToPdf(SalesOrder).ToArray();
                    documentHistory.UserId = SalesOrder.SalesContactId.Value;
                }
                else
                {
                    // A state change is found by comparing with the value the context loaded; when
                    // it differs, the history records the transition only, without a PDF or
                    // version bump.
                    if (SalesOrder.SalesOrderStateCOID != masterContext.Entry<SalesOrder>(SalesOrder).OriginalValues.GetValue<int>("SalesOrderStateCOID"))
                    {
                        switch ((SalesOrderStates)SalesOrder.SalesOrderStateCOID)
                        {
                            case SalesOrderStates.Open:
                                documentHistory.DocumentActionCOID = (int)DocumentActions.ReOpen;
                                break;
                            case SalesOrderStates.Ordered:
                                documentHistory.DocumentActionCOID = (int)DocumentActions.Order;
                                break;
                            case SalesOrderStates.Cancelled:
                                documentHistory.DocumentActionCOID = (int)DocumentActions.Cancel;
                                break;
                            // Both full and partial delivery are logged as a delivery being
                            // created.
                            case SalesOrderStates.Delivered:
                            case SalesOrderStates.PartialDelivery:
                                documentHistory.DocumentActionCOID = (int)DocumentActions.DeliveryCreate;
                                break;
                            case SalesOrderStates.Closed:
                                documentHistory.DocumentActionCOID = (int)DocumentActions.Close;
                                break;
                        }
                    }
                    else
                    {
                        // The version is raised before rendering so the PDF snapshot shows the new
                        // version number.
                        documentHistory.DocumentActionCOID = (int)DocumentActions.Update;
                        SalesOrder.VersionNumber = SalesOrder.VersionNumber + 1;
                        documentHistory.PDF = ToPdf(SalesOrder).ToArray();
                    }
                    
                }

                // A saved order read without its histories gets them loaded first.
                if (SalesOrder.DocumentHistories == null) masterContext.Entry(SalesOrder).Collection(x => x.DocumentHistories).Load();
                SalesOrder.DocumentHistories.Add(documentHistory);

            }
            // Stock processing runs on every save, changed or not, and inside the transaction, so
            // its writes are committed or rolled back with the order.
            StockBL.Process(SalesOrder,masterContext);


            ActionResult saveResult = masterContext.SaveChangesExtended(SalesOrder);
            if (saveResult.HasErrors)
            {
                result.SetError("", saveResult.Message);
                masterContext.Database.CurrentTransaction.Rollback();
            }
            else
            {
                masterContext.Database.CurrentTransaction.Commit();
                result.IsSucces = true;
            }

            return result;
        }

        /// <summary>
        /// Only Open and PartialDelivery orders may be edited; every other state returns an error.
        /// </summary>
        public ActionResult AllowModify(SalesOrder SalesOrder)
        {
            ActionResult result = new ActionResult();

            if (SalesOrder.SalesOrderStateCOID != (int)SalesOrderStates.Open && SalesOrder.SalesOrderStateCOID != (int)SalesOrderStates.PartialDelivery)
                result.SetError("", "Wijzigen is niet meer toegestaan");

            

            return result;
        }

        /// <summary>
        /// An order counts as changed when it or any of its lines is tracked as anything but
        /// Unchanged, so an added, modified or deleted line alone is enough.
        /// </summary>
        public bool HasChanged(SalesOrder SalesOrder, DraviNixMasterContext masterContext)
        {
            if (masterContext.Entry<SalesOrder>(SalesOrder).State != EntityState.Unchanged)
                return true;
            
            return SalesOrder.SalesOrderDetail.Any(sod => masterContext.Entry<SalesOrderDetail>(sod).State != EntityState.Unchanged);
            
        }
        /// <summary>
        /// Sets DiscountRateActual on each live line: null for net prices or an empty quantity,
        /// otherwise the line's own rate, falling back to the order's global discount. Example:
        /// IsPriceNet false, quantity 5, DiscountRate null, GlobalDiscount 10 gives 10; with
        /// GlobalDiscount also null it gives 0.
        /// </summary>
        public void ReCalculate(SalesOrder salesOrder)
        {
            foreach (var detail in salesOrder.SalesOrderDetail.Where(x=> x.IsDeleted== false))
            {
                Debug.WriteLine($"Net:{detail.IsPriceNet} Quantity: {detail.QuantityOrdered} DetailDiscount: {detail.DiscountRate} GlobalDiscount: {salesOrder.GlobalDiscount}");
                detail.DiscountRateActual = (detail.IsPriceNet || detail.QuantityOrdered == null) ? null : detail.DiscountRate == null ? salesOrder.GlobalDiscount.GetValueOrDefault() : detail.DiscountRate;
            }
        }

        /// <summary>
        /// Turns an open quote into a new order that copies its header fields and live lines, then
        /// saves the order. The new order is always returned in AdditionalInfo, even when the save
        /// fails.
        /// </summary>
        public ActionResult Order(SalesOrder Quote, DraviNixMasterContext masterContext)
        {
            ActionResult result = new ActionResult();
            if (Quote.SalesOrderTypeCOID != (int)SalesOrderTypes.Quote)
            {
                result.SetError("", "Enkel offertes kunnen omgezet worden in een bestelling.");
                return result;
            }
            if (Quote.SalesOrderStateCOID != (int)SalesOrderStates.Open)
            {
                result.SetError("", "Enkel openstaande offertes kunnen omgezet worden in een bestelling.");
                return result;
            }
            // New supplies defaults such as dates, state, version and sales contact; the fields
            // copied next replace the rest with the quote's values.
            SalesOrder newOrder = New(SalesOrderTypes.Order);

            newOrder.AllowPartialDelivery = Quote.AllowPartialDelivery;
            newOrder.Customer = Quote.Customer;
            newOrder.CustomerId = Quote.CustomerId;
            newOrder.DeliveryAddress = Quote.DeliveryAddress;
            newOrder.DeliveryAddressId = Quote.DeliveryAddressId;
            newOrder.RequestedDeliveryDate = Quote.RequestedDeliveryDate;
            newOrder.Warehouse = Quote.Warehouse;
            newOrder.WarehouseId = Quote.WarehouseId;
            // Links the order back to the quote it came from.
            newOrder.SalesOrdersSourceQuoteId = Quote.SalesOrderId;
            newOrder.CustomersReference = Quote.CustomersReference;
            newOrder.DeliveryConditionId = Quote.DeliveryConditionId;
            newOrder.GlobalDiscount = Quote.GlobalDiscount;
            newOrder.PaymentConditionId = Quote.PaymentConditionId;
            newOrder.PriceListId = Quote.PriceListId;

            foreach (var quoteDetail in Quote.SalesOrderDetail.Where(x=> x.IsDeleted == false))
            {
                var orderDetail = NewDetail();

                orderDetail.Product = quoteDetail.Product;
                orderDetail.ProductId = quoteDetail.ProductId;
                orderDetail.QuantityOrdered = quoteDetail.QuantityOrdered;
                orderDetail.Comment = quoteDetail.Comment;
                orderDetail.Description = quoteDetail.Description;
                orderDetail.DiscountRate = quoteDetail.DiscountRate;
                orderDetail.IsPriceNet = quoteDetail.IsPriceNet;
                orderDetail.PriceExVat = quoteDetail.PriceExVat;
                orderDetail.PriceIncVat = quoteDetail.PriceIncVat;
                orderDetail.VatId = quoteDetail.VatId;
                orderDetail.UnitCOID = quoteDetail.UnitCOID;

                newOrder.SalesOrderDetail.Add(orderDetail);
            }
            result.AdditionalInfo = newOrder;

            // The quote's state changes only when at least one line was copied. The quote is
            // saved in the same SaveChanges as the new order, so a failed save leaves it Open.
            if (newOrder.SalesOrderDetail.Count > 0)
            {
                Quote.SalesOrderStateCOID = (int)SalesOrderStates.Ordered;
                // Discounts are worked out before Save, so the PDF snapshot and saved lines carry
                // DiscountRateActual.
                ReCalculate(newOrder);

                var saveResult = Save(newOrder, masterContext);
                if (saveResult.HasErrors)
                {
                    // Restores the in-memory quote state the save did not keep.
                    Quote.SalesOrderStateCOID = (int)SalesOrderStates.Open;
                    result.Combine(saveResult);
                }
                else
                    result.IsSucces = true;
            }
            else
            {
                result.SetError( "Offerte heeft geen detail");
            }
            return result;

        }

        /// <summary>
        /// Creates a delivery note for an order, either for everything still deliverable or for the
        /// 'to deliver' quantities on the caller's lines. The work happens in a fresh context on a
        /// reloaded copy, so the caller's SalesOrder object keeps its old state and quantities.
        /// </summary>
        public ActionResult Deliver(SalesOrder SalesOrder,  bool FullDelivery = true, bool StockCheck = false)
        {
            ActionResult result = new ActionResult();
            if (SalesOrder.SalesOrderTypeCOID == (int)SalesOrderTypes.Quote)
            {
                result.SetError("", TextBL.GetText(TextBL.TextNames.CannotDeliverSalesQuote));
                return result;
            }

            // A Delivered order that still has a live line with something deliverable is let
            // through; otherwise only Open and PartialDelivery orders may be delivered.
            if (SalesOrder.SalesOrderStateCOID == (int)SalesOrderStates.Delivered && SalesOrder.SalesOrderDetail.Any(x => x.IsDeleted == false && x.QuantityDeliverable > 0))
            {
            }
            else if (SalesOrder.SalesOrderStateCOID != (int)SalesOrderStates.Open && SalesOrder.SalesOrderStateCOID != (int)SalesOrderStates.PartialDelivery)
            {
                result.SetError("", "Enkel van open of gedeeltelijk geleverde bestellingen kan een zendnota getrokken worden.");
                return result;
            }

            using (DraviNixMasterContext context = new DraviNixMasterContext())
            {
                // The include path loads lines with their delivery details and deliveries, which
                // the deliverable quantities and the full-delivery test below are worked out from.
                SalesOrder reloadedSalesOrder = context.SalesOrders.Include("SalesOrderDetail.DeliveryDetails.Delivery").First(x => x.SalesOrderId == SalesOrder.SalesOrderId);
                // The discount a line delivers with is worked out again on the reloaded order.
                ReCalculate(reloadedSalesOrder);
                Warehouse warehouse = context.Warehouses.First(x => x.WarehouseId == reloadedSalesOrder.WarehouseId);
                DeliveryTypes deliveryType = DeliveryTypes.Delivery;

                // Without a requested delivery date the delivery is dated today.
                Delivery delivery = DeliveryBL.New(deliveryType,reloadedSalesOrder.RequestedDeliveryDate ?? DateTime.Today,warehouse);
                delivery.CustomersReference = reloadedSalesOrder.CustomersReference;
                delivery.DeliveryConditionId = reloadedSalesOrder.DeliveryConditionId;
                delivery.DeliveryStateCOID = (int)DeliveryStates.Open;    
                delivery.PaymentConditionId = reloadedSalesOrder.PaymentConditionId;

                
                context.Deliveries.Add(delivery);

                delivery.CustomerId = reloadedSalesOrder.CustomerId;
                delivery.DeliveryAddressId = reloadedSalesOrder.DeliveryAddressId;



                DeliveryBL deliveryBL = new DeliveryBL(context, delivery);
                bool HasAddedDetails = false;

                foreach (var sod in reloadedSalesOrder.SalesOrderDetail.Where(x=> x.IsDeleted == false))
                {
                    decimal QuantityToDeliver;
                    decimal Deliverable = sod.QuantityDeliverable;

                    // Example for a partial delivery: 8 still deliverable and 10 entered on the
                    // caller's line gives 8; a line the caller does not hold gives 0 and is
                    // skipped.
                    if (FullDelivery)
                        QuantityToDeliver = Deliverable;
                    else
                        // The quantity to deliver is not stored: it is the caller's line's.
                        QuantityToDeliver = Math.Min(SalesOrder.SalesOrderDetail.FirstOrDefault(x => x.SalesOrderDetailId == sod.SalesOrderDetailId)?.QuantityToDeliver ?? 0, Deliverable);
                    if (QuantityToDeliver > 0)
                    {
                        DeliveryDetail deliveryDetail = deliveryBL.AddDetail(sod, QuantityToDeliver);
                        deliveryDetail.ProductId = sod.ProductId;
                        deliveryDetail.Product = null;
                        deliveryDetail.Delivery = delivery;
                        HasAddedDetails = true;
                    }
                    // Every processed line has its 'to deliver' quantity cleared, whether or not
                    // it was delivered now.
                    sod.QuantityToDeliver = 0;
                }

                if (HasAddedDetails)
                {
                    // The test runs over all lines of the reloaded order, including deleted ones,
                    // and sets the state before deliveryBL.Save is called on the same context.
                    if (reloadedSalesOrder.SalesOrderDetail.All(sod => sod.IsFullDelivered))
                        reloadedSalesOrder.SalesOrderStateCOID = (int)SalesOrderStates.Delivered;
                    else
                        reloadedSalesOrder.SalesOrderStateCOID = (int)SalesOrderStates.PartialDelivery;

                    ActionResult deliveryResult = deliveryBL.Save();
                    if (deliveryResult.IsSucces)
                        result.AdditionalInfo = delivery;
                    else
                        result.Combine(deliveryResult);
                }
                else
                {
                    // When no line had anything to deliver, the delivery is not saved and an error
                    // is returned.
                    result.SetError("Niets te leveren");
                }
            }
            return result;
        }

        /// <summary>
        /// Cancelling is refused for cancelled, (partly) delivered and converted (Ordered)
        /// documents; any other state becomes Cancelled and is saved, which logs a Cancel history
        /// entry.
        /// </summary>
        public ActionResult Cancel(SalesOrder SalesOrder, DraviNixMasterContext masterContext)
        {
            ActionResult result = new ActionResult();
            if (SalesOrder.SalesOrderStateCOID == (int)SalesOrderStates.Cancelled)
            {
                result.SetError("", "Order is reeds geannuleerd");
                return result;
            }

            if (SalesOrder.SalesOrderStateCOID == (int)SalesOrderStates.PartialDelivery || SalesOrder.SalesOrderStateCOID == (int)SalesOrderStates.Delivered)
            {
                result.SetError("", "Een (gedeeltelijk) geleverd order kan niet geannuleerd worden.");
                return result;
            }
            if (SalesOrder.SalesOrderStateCOID == (int)SalesOrderStates.Ordered)
            {
                result.SetError("", "Deze offerte werd omgezet in een bestelling en kan daarom niet meer geannuleerd worden. Annuleer de bestelling in de plaats.");
                return result;
            }

            SalesOrder.SalesOrderStateCOID = (int)SalesOrderStates.Cancelled;
            return Save(SalesOrder,masterContext);
        }
        /// <summary>
        /// Hook for subclasses, called with a newly created line; does nothing here.
        /// </summary>
        public virtual void SalesOrderDetailCreated(SalesOrder currentEntity, SalesOrderDetail salesOrderDetail)
        {
        }
        /// <summary>
        /// Hook for subclasses when a customer is chosen; succeeds without checks here.
        /// </summary>
        public virtual ActionResult CustomerSelected(Company customer)
        {
            ActionResult result = new ActionResult();
            result.IsSucces = true;
            return result;
        }

        /// <summary>
        /// Cancelled and Closed documents can go back to Open; Save logs this as ReOpen.
        /// </summary>
        public ActionResult ReOpen(SalesOrder SalesOrder, DraviNixMasterContext masterContext)
        {
            ActionResult result = new ActionResult();
            if (SalesOrder.SalesOrderStateCOID != (int)SalesOrderStates.Cancelled && SalesOrder.SalesOrderStateCOID != (int)SalesOrderStates.Closed)
            {
                result.SetError("", "Enkel een geannuleerd order kan heropend worden.");
                return result;
            }

            SalesOrder.SalesOrderStateCOID = (int)SalesOrderStates.Open;
            return Save(SalesOrder,masterContext);
        }
        /// <summary>
        /// Only PartialDelivery orders may be closed; Save logs this as Close.
        /// </summary>
        public ActionResult Close(SalesOrder SalesOrder, DraviNixMasterContext masterContext)
        {
            ActionResult result = new ActionResult();
            if (SalesOrder.SalesOrderStateCOID != (int)SalesOrderStates.PartialDelivery)
            {
                result.SetError("", "Enkel gedeeltelijk geleverde orders kunnen afgesloten worden. Annuleer het order in de plaats.");
                return result;
            }

            SalesOrder.SalesOrderStateCOID = (int)SalesOrderStates.Closed;
            return Save(SalesOrder,masterContext);
        }

        /// <summary>
        /// Loads a line's delivery details and each detail's Delivery when the list is still null,
        /// or always with ForceLoad, so quantities based on past deliveries can be read.
        /// </summary>
        public static void LoadSalesOrderDetail(SalesOrderDetail SelectedSalesOrderDetail, DraviNixMasterContext MasterContext, bool ForceLoad = false)
        {
            if (ForceLoad || SelectedSalesOrderDetail.DeliveryDetails == null)
            {
                MasterContext.Entry(SelectedSalesOrderDetail).Collection(sod => sod.DeliveryDetails).Load();
                SelectedSalesOrderDetail.DeliveryDetails.ForEach(dd => { MasterContext.Entry(dd).Reference("Delivery").Load(); });
            }
        }


        /// <summary>
        /// Fills the lines from the database when they are null, taking only active ones, and then
        /// loads delivery data for every line it holds.
        /// </summary>
        public static void LoadSalesOrderDetail(SalesOrder SelectedSalesOrder, DraviNixMasterContext MasterContext)
        {
            if (SelectedSalesOrder.SalesOrderDetail == null)
            {
                SelectedSalesOrder.SalesOrderDetail = MasterContext.SalesOrderDetails.Where(sod => sod.SalesOrderId == SelectedSalesOrder.SalesOrderId && sod.DeleteCOID == (int)DeleteStates.Active).ToList();
            }
            LoadSalesOrderDetail(SelectedSalesOrder.SalesOrderDetail, MasterContext);
        }
        public static void LoadSalesOrderDetail(List<SalesOrderDetail> SalesOrderDetails, DraviNixMasterContext MasterContext)
        {
            foreach (SalesOrderDetail item in SalesOrderDetails)
            {
                LoadSalesOrderDetail(item, MasterContext, false);
            }
        }
        /// <summary>
        /// Uses the report configured for quotes or orders when its id is not zero and the stored
        /// report is a BaseDocumentReport; otherwise falls back to a built-in layout chosen by
        /// whether the price list includes VAT. Needs PriceList and Warehouse loaded on the order.
        /// </summary>
        public static XtraReport GetReport(SalesOrder SalesOrder)
        {
            BaseDocumentReport Report = null;
            if (SalesOrder.SalesOrderTypeCOID == (int)SalesOrderTypes.Quote)
            {
                if (ParameterBL.ReportDefinitionIdSalesQuote != 0)
                    Report = ReportDefinitionBL.GetById(ParameterBL.ReportDefinitionIdSalesQuote) as BaseDocumentReport;
            }
            else
            {
                if (ParameterBL.ReportDefinitionIdSalesOrder != 0)
                    Report = ReportDefinitionBL.GetById(ParameterBL.ReportDefinitionIdSalesOrder) as BaseDocumentReport;
            }

            if (Report == null)
            {
                if (SalesOrder.PriceList.IsVatIncluded)
                    Report = new SalesOrderReportInclVat();
                else
                    Report = new SalesOrderReportExVat();
            }

            // Only live lines are printed.
            Report.DataSource = SalesOrder.SalesOrderDetail.Where(x => x.IsDeleted == false);
            Report.CompanyInfo = WarehouseBL.GetCompanyInfo(SalesOrder.Warehouse);
            return Report;
        }
        /// <summary>
        /// Renders the order's report to PDF in memory; the stream is rewound so a caller reading
        /// it starts at the first byte.
        /// </summary>
        public static MemoryStream ToPdf(SalesOrder SalesOrder)
        {
            XtraReport report = GetReport(SalesOrder);
            MemoryStream reportStream = new MemoryStream();
            report.ExportToPdf(reportStream);
            reportStream.Seek(0, SeekOrigin.Begin);
            return reportStream;
        }
    }
}
