/*
 * Keeps per-warehouse product stock counters in step with changes to business documents by turning
 * each change into ProductStockHistory records. Each Process overload reads the entity's current
 * values. For entries that are not newly added, it also reads the original values held by the
 * Entity Framework change tracker, so it has to run while the changes are still pending, before
 * SaveChanges. Both sides go through a state-dependent quantity function, and the overload books
 * either the difference or a reversal of the old values plus a new booking. Every booking is built
 * by New, applied to the matching ProductStock counter by AddProductStockHistory, and then
 * attached to its source document or to the context. GetStocksituation later sums the physical
 * transaction types back into one stock figure per product.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;

namespace DraviNix.BL
{
    /// <summary>
    /// All members are static, and the same Process name is overloaded per document type, so the
    /// argument's type selects the bookkeeping rules. The only state is the context passed in and
    /// the static arrays that classify transaction types.
    /// </summary>
    public class StockBL
    {

        #region Sales orders
        /// <summary>
        /// Books the SalesOrder counter for each stock-managed line of an order-type sales order.
        /// It compares what the line counted before the edit, taken from the original state and
        /// quantity, with what it counts now, and books only the change.
        /// </summary>
        public static void Process(SalesOrder SalesOrder, DraviNixMasterContext MasterContext)
        {
            // Sales orders of any other SalesOrderTypeCOID book nothing at all.
            if (SalesOrder.SalesOrderTypeCOID == (int)SalesOrderTypes.Order)
            {

                // A newly added order has no original values, so the defaults Open and warehouse 0
                // stand in. Because of warehouse 0, the comparison below treats every line as
                // moved unless WarehouseId is also 0.
                SalesOrderStates OriginalSalesOrderState = SalesOrderStates.Open;
                int OriginalWarehouseId = 0;
                // OriginalValues reflect the last loaded or saved values. After SaveChanges they
                // equal the current values and no difference would be seen.
                if (MasterContext.Entry(SalesOrder).State != System.Data.Entity.EntityState.Added)
                {
                    OriginalSalesOrderState = (SalesOrderStates)MasterContext.Entry(SalesOrder).OriginalValues["SalesOrderStateCOID"];
                    OriginalWarehouseId = (int)MasterContext.Entry(SalesOrder).OriginalValues["WarehouseId"];
                }


                foreach (SalesOrderDetail SalesOrderDetail in SalesOrder.SalesOrderDetail)
                {


                    // Lines without a product, or whose product is not stock managed, book
                    // nothing. The Product navigation must be loaded here, since it is
                    // dereferenced whenever ProductId is set.
                    if (SalesOrderDetail.ProductId == null || !SalesOrderDetail.Product.IsStockManaged)
                        continue;

                    SalesOrderStates CurrentSalesOrderStates = (SalesOrderStates)SalesOrder.SalesOrderStateCOID;
                    decimal? OriginalSalesOrderQuantity = null;
                    int? OriginalProductId = null;

                    // For an added line, OriginalProductId stays null, which differs from the
                    // non-null current ProductId. New lines therefore take the move branch and
                    // only book their new quantity.
                    if (MasterContext.Entry(SalesOrderDetail).State != System.Data.Entity.EntityState.Added)
                    {
                        OriginalSalesOrderQuantity = (decimal?)MasterContext.Entry(SalesOrderDetail).OriginalValues["QuantityOrdered"];

                        OriginalProductId = (int?)MasterContext.Entry(SalesOrderDetail).OriginalValues["ProductId"];

                    }
                    // A change of warehouse or product reverses the line's old contribution at the
                    // old warehouse and product, then books the full new contribution at the new
                    // place. The current QuantityDelivered feeds both sides.
                    if (SalesOrder.WarehouseId != OriginalWarehouseId || SalesOrderDetail.ProductId != OriginalProductId)
                    {
                        if (OriginalProductId != null)
                        {
                            ProductStockHistory NegativeCurrentProductStockHistory = New(OriginalWarehouseId, OriginalProductId.Value, StockTransactionTypes.SalesOrder);
                            // Example: a line of 5 in Ordered state moved from warehouse 1 to 2
                            // books -5 at warehouse 1 and +5 at warehouse 2.
                            NegativeCurrentProductStockHistory.Quantity = -GetSalesOrderStockQuantity(OriginalSalesOrderState, OriginalSalesOrderQuantity, SalesOrderDetail.QuantityDelivered);
                            AddProductStockHistory(NegativeCurrentProductStockHistory, MasterContext);
                            SalesOrder.ProductStockHistories.Add(NegativeCurrentProductStockHistory);
                        }
                        if (SalesOrderDetail.ProductId != null)
                        {
                            ProductStockHistory CurrentProductStockHistory = New(SalesOrder.WarehouseId, SalesOrderDetail.ProductId.Value, StockTransactionTypes.SalesOrder);
                            CurrentProductStockHistory.Quantity = GetSalesOrderStockQuantity(CurrentSalesOrderStates, SalesOrderDetail.QuantityOrdered, SalesOrderDetail.QuantityDelivered);
                            AddProductStockHistory(CurrentProductStockHistory, MasterContext);
                            SalesOrder.ProductStockHistories.Add(CurrentProductStockHistory);
                        }
                    }
                    else
                    {
                        // With warehouse and product unchanged, only the net difference is booked.
                        // Example: Ordered with 5 ordered, edited to 8, gives 8 - 5 = +3. Moving
                        // to Cancelled gives 0 - 8 = -8.
                        decimal QuantityDelta = 0;
                        if (SalesOrderDetail.ProductId != null)
                            QuantityDelta = GetSalesOrderStockQuantity(CurrentSalesOrderStates, SalesOrderDetail.QuantityOrdered, SalesOrderDetail.QuantityDelivered);
                        if (OriginalProductId != null)
                            QuantityDelta -= GetSalesOrderStockQuantity(OriginalSalesOrderState, OriginalSalesOrderQuantity, SalesOrderDetail.QuantityDelivered);

                        // A zero difference books nothing, so saving an order whose relevant
                        // values did not change adds no history.
                        if (QuantityDelta != decimal.Zero)
                        {
                            ProductStockHistory CurrentProductStockHistory = New(SalesOrder.WarehouseId, SalesOrderDetail.ProductId.Value, StockTransactionTypes.SalesOrder);
                            CurrentProductStockHistory.Quantity = QuantityDelta;
                            AddProductStockHistory(CurrentProductStockHistory, MasterContext);
                            SalesOrder.ProductStockHistories.Add(CurrentProductStockHistory);
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Returns how much of a sales order line currently weighs on the SalesOrder counter. Open,
        /// Ordered, Prepared and Removed count the ordered quantity. Delivered counts the delivered
        /// quantity. PartialDelivery, Cancelled and any other state count zero. Example: going from
        /// Ordered with 5 ordered to Delivered with 4 delivered gives a difference of 4 - 5 = -1.
        /// Null quantities count as zero.
        /// </summary>
        private static decimal GetSalesOrderStockQuantity(SalesOrderStates SalesOrderState, decimal? Quantity, decimal? QuantityDelivered)
        {
            switch (SalesOrderState)
            {

                case SalesOrderStates.Open:
                case SalesOrderStates.Ordered:
                case SalesOrderStates.Prepared:
                case SalesOrderStates.Removed:
                    return Quantity.GetValueOrDefault();


                case SalesOrderStates.PartialDelivery:
                    return 0;

                case SalesOrderStates.Delivered:
                    return QuantityDelivered.GetValueOrDefault();

                case SalesOrderStates.Cancelled:
                    return 0;

                default:
                    return 0;
            }
        }

        #endregion

        #region Deliveries

        /// <summary>
        /// Delivery-state counterpart used only for delivery lines without a SalesOrderDetailId,
        /// whose value is booked as a SalesOrder transaction. Open counts QuantityToDeliver.
        /// ReadyToSend, PartiallyDelivered and Sent count QuantityDelivered. Invoiced, the
        /// cancelled and returning states and anything else count zero.
        /// </summary>
        private static decimal GetSalesOrderStockQuantity(DeliveryStates DeliveryState, decimal? QuantityToDeliver, decimal? QuantityDelivered)
        {
            switch (DeliveryState)
            {

                case DeliveryStates.Open:
                    return QuantityToDeliver.GetValueOrDefault();

                case DeliveryStates.ReadyToSend:
                case DeliveryStates.PartiallyDelivered:
                case DeliveryStates.Sent:
                    return QuantityDelivered.GetValueOrDefault();

                case DeliveryStates.Invoiced:
                    break;
                case DeliveryStates.Cancelled:
                    break;
                case DeliveryStates.CancelledWithReason:
                    break;
                case DeliveryStates.ReturningStock:
                    break;
                case DeliveryStates.StockReturned:
                    break;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Keeps three counters per stock-managed delivery line: SalesOrder (only for lines not
        /// linked to a sales order detail), PutOnDeliveryNote and Delivery. The first time a
        /// delivery enters Sent or PartiallyDelivered, only the delivered quantity is booked.
        /// Otherwise the original and current contributions are compared per counter, either as
        /// reversal plus rebooking on a warehouse or product change, or as a difference.
        /// </summary>
        internal static void Process(Delivery Delivery, DraviNixMasterContext MasterContext)
        {
            DeliveryStates CurrentDeliveryState = (DeliveryStates)Delivery.DeliveryStateCOID;

            int CurrentWarehouseId = Delivery.WarehouseId;

            // True for Sent and PartiallyDelivered. Comparing this flag before and after the edit
            // detects the moment a delivery becomes delivered.
            bool CurrentIsFullyOfPartiallyDelivered = CurrentDeliveryState == DeliveryStates.Sent || CurrentDeliveryState == DeliveryStates.PartiallyDelivered;

            // The defaults copy the current values, so an added delivery never looks like a
            // transition into delivered and its warehouse compares as unchanged.
            DeliveryStates OriginalDeliveryState = CurrentDeliveryState;
            int OriginalWarehouseId = CurrentWarehouseId;
            bool OriginalIsFullyOfPartiallyDelivered = CurrentIsFullyOfPartiallyDelivered;

            if (MasterContext.Entry(Delivery).State != System.Data.Entity.EntityState.Added)
            {
                OriginalDeliveryState = (DeliveryStates)MasterContext.Entry(Delivery).OriginalValues[nameof(Delivery.DeliveryStateCOID)];
                OriginalWarehouseId = (int)MasterContext.Entry(Delivery).OriginalValues[nameof(Delivery.WarehouseId)];
                OriginalIsFullyOfPartiallyDelivered = OriginalDeliveryState == DeliveryStates.Sent || OriginalDeliveryState == DeliveryStates.PartiallyDelivered;
            }


            foreach (DeliveryDetail DeliveryDetail in Delivery.DeliveryDetails)
            {
                // Unlike the sales order path, a null Product navigation skips the line instead of
                // being dereferenced.
                if (DeliveryDetail.Product == null || !DeliveryDetail.Product.IsStockManaged)
                    continue;

                int? CurrentProductId = DeliveryDetail.ProductId;

                decimal CurrentSalesOrderStockQuantity = 0;
                // Lines linked to a sales order detail leave this at zero, so their SalesOrder
                // counter is moved only by the sales order's own Process and not a second time
                // here.
                if (DeliveryDetail.SalesOrderDetailId == null)
                    CurrentSalesOrderStockQuantity = GetSalesOrderStockQuantity(CurrentDeliveryState, DeliveryDetail.QuantityToDeliver, DeliveryDetail.QuantityDelivered);


                decimal CurrentDeliveryQuantityOnDeliveryNote = GetDeliveryQuantityOnDeliveryNote(CurrentDeliveryState, DeliveryDetail.QuantityToDeliver, DeliveryDetail.QuantityDelivered);
                decimal CurrentDeliveryQuantityDelivered = GetDeliveryQuantityDelivered(CurrentDeliveryState, DeliveryDetail.QuantityDelivered);



                // For an added line, the originals stay zero and the product compares equal, so
                // the difference branch books the full current values.
                int? OriginalProductId = CurrentProductId;
                decimal OriginalSalesOrderQuantity = 0;
                decimal OriginalDeliveryQuantityOnDeliveryNote = 0;
                decimal OriginalDeliveryQuantityDelivered = 0;



                // Original product and quantities come from the change tracker and are mapped
                // through the same state functions with the original delivery state.
                if (MasterContext.Entry(DeliveryDetail).State != System.Data.Entity.EntityState.Added)
                {
                    OriginalProductId = (int?)MasterContext.Entry(DeliveryDetail).OriginalValues[nameof(DeliveryDetail.ProductId)];
                    decimal? OriginalDeliveryDetailQuantityToDeliver = (decimal?)MasterContext.Entry(DeliveryDetail).OriginalValues[nameof(DeliveryDetail.QuantityToDeliver)];
                    decimal? OriginalDeliveryDetailQuantityDelivered = (decimal?)MasterContext.Entry(DeliveryDetail).OriginalValues[nameof(DeliveryDetail.QuantityDelivered)];

                    if (DeliveryDetail.SalesOrderDetailId == null)
                        OriginalSalesOrderQuantity = GetSalesOrderStockQuantity(OriginalDeliveryState, OriginalDeliveryDetailQuantityToDeliver, OriginalDeliveryDetailQuantityDelivered);

                    OriginalDeliveryQuantityOnDeliveryNote = GetDeliveryQuantityOnDeliveryNote(OriginalDeliveryState, OriginalDeliveryDetailQuantityToDeliver, OriginalDeliveryQuantityOnDeliveryNote);
                    OriginalDeliveryQuantityDelivered = GetDeliveryQuantityDelivered(OriginalDeliveryState, OriginalDeliveryQuantityDelivered);
                }
                // Transition into Sent or PartiallyDelivered from any other state books the line's
                // raw QuantityDelivered once as a Delivery transaction at the current warehouse.
                // In this branch no SalesOrder or PutOnDeliveryNote booking is made and no
                // original value is compared. Example: ReadyToSend to Sent with 6 delivered books
                // Delivery +6.
                if (CurrentIsFullyOfPartiallyDelivered && !OriginalIsFullyOfPartiallyDelivered)
                {
                    //Nieuw afgeleverd ==> verminder stock

                    if (DeliveryDetail.ProductId != null && DeliveryDetail.QuantityDelivered != null)
                    {
                        ProductStockHistory CurrentProductStockHistory = New(Delivery.WarehouseId, DeliveryDetail.ProductId.Value, StockTransactionTypes.Delivery);
                        CurrentProductStockHistory.Quantity = DeliveryDetail.QuantityDelivered.Value;
                        AddProductStockHistory(CurrentProductStockHistory, MasterContext);
                        Delivery.ProductStockHistories.Add(CurrentProductStockHistory);
                    }
                }
                else
                {
                    // A moved warehouse or changed product reverses each non-zero original counter
                    // at the original warehouse and product, then books each non-zero current
                    // counter at the current place. Zero amounts are skipped on both sides.
                    if (CurrentWarehouseId != OriginalWarehouseId || CurrentProductId != OriginalProductId)
                    {
                        if (OriginalProductId != null)
                        {
                            if (OriginalSalesOrderQuantity != decimal.Zero)
                            {
                                ProductStockHistory NegativeProductStockHistory = New(OriginalWarehouseId, OriginalProductId.Value, StockTransactionTypes.SalesOrder);
                                NegativeProductStockHistory.Quantity = -OriginalSalesOrderQuantity;
                                AddProductStockHistory(NegativeProductStockHistory, MasterContext);
                                Delivery.ProductStockHistories.Add(NegativeProductStockHistory);
                            }
                            if (OriginalDeliveryQuantityOnDeliveryNote != decimal.Zero)
                            {
                                ProductStockHistory NegativeProductStockHistory = New(OriginalWarehouseId, OriginalProductId.Value, StockTransactionTypes.PutOnDeliveryNote);
                                NegativeProductStockHistory.Quantity = -OriginalDeliveryQuantityOnDeliveryNote;
                                AddProductStockHistory(NegativeProductStockHistory, MasterContext);
                                Delivery.ProductStockHistories.Add(NegativeProductStockHistory);
                            }
                            if (OriginalDeliveryQuantityDelivered != decimal.Zero)
                            {
                                ProductStockHistory NegativeProductStockHistory = New(OriginalWarehouseId, OriginalProductId.Value, StockTransactionTypes.Delivery);
                                NegativeProductStockHistory.Quantity = -OriginalDeliveryQuantityDelivered;
                                AddProductStockHistory(NegativeProductStockHistory, MasterContext);
                                Delivery.ProductStockHistories.Add(NegativeProductStockHistory);
                            }
                        }
                        if (CurrentProductId != null)
                        {
                            if (CurrentSalesOrderStockQuantity != decimal.Zero)
                            {
                                ProductStockHistory ProductStockHistory = New(Delivery.WarehouseId, DeliveryDetail.ProductId.Value, StockTransactionTypes.SalesOrder);
                                ProductStockHistory.Quantity = CurrentSalesOrderStockQuantity;
                                AddProductStockHistory(ProductStockHistory, MasterContext);
                                Delivery.ProductStockHistories.Add(ProductStockHistory);
                            }
                            if (CurrentDeliveryQuantityOnDeliveryNote != decimal.Zero)
                            {
                                ProductStockHistory ProductStockHistory = New(CurrentWarehouseId, CurrentProductId.Value, StockTransactionTypes.PutOnDeliveryNote);
                                ProductStockHistory.Quantity = CurrentDeliveryQuantityOnDeliveryNote;
                                AddProductStockHistory(ProductStockHistory, MasterContext);
                                Delivery.ProductStockHistories.Add(ProductStockHistory);
                            }
                            if (CurrentDeliveryQuantityDelivered != decimal.Zero)
                            {
                                ProductStockHistory ProductStockHistory = New(CurrentWarehouseId, CurrentProductId.Value, StockTransactionTypes.Delivery);
                                ProductStockHistory.Quantity = CurrentDeliveryQuantityDelivered;
                                AddProductStockHistory(ProductStockHistory, MasterContext);
                                Delivery.ProductStockHistories.Add(ProductStockHistory);
                            }
                        }
                    }
                    else
                    {
                        if (CurrentProductId != null)
                        {
                            // Same warehouse and product: each of the three counters gets its own
                            // difference, and zero differences are skipped. Example: an unlinked
                            // Open line whose QuantityToDeliver goes from 5 to 7 books SalesOrder
                            // +2 and PutOnDeliveryNote +2, with Delivery unchanged at 0.
                            decimal Delta = CurrentSalesOrderStockQuantity - OriginalSalesOrderQuantity;
                            if (Delta != decimal.Zero)
                            {
                                ProductStockHistory ProductStockHistory = New(Delivery.WarehouseId, CurrentProductId.Value, StockTransactionTypes.SalesOrder);
                                ProductStockHistory.Quantity = Delta;
                                AddProductStockHistory(ProductStockHistory, MasterContext);
                                Delivery.ProductStockHistories.Add(ProductStockHistory);
                            }
                            Delta = CurrentDeliveryQuantityOnDeliveryNote - OriginalDeliveryQuantityOnDeliveryNote;
                            if (Delta != decimal.Zero)
                            {
                                ProductStockHistory ProductStockHistory = New(CurrentWarehouseId, CurrentProductId.Value, StockTransactionTypes.PutOnDeliveryNote);
                                ProductStockHistory.Quantity = Delta;
                                AddProductStockHistory(ProductStockHistory, MasterContext);
                                Delivery.ProductStockHistories.Add(ProductStockHistory);
                            }
                            Delta = CurrentDeliveryQuantityDelivered - OriginalDeliveryQuantityDelivered;
                            if (Delta != decimal.Zero)
                            {
                                ProductStockHistory ProductStockHistory = New(CurrentWarehouseId, CurrentProductId.Value, StockTransactionTypes.Delivery);
                                ProductStockHistory.Quantity = Delta;
                                AddProductStockHistory(ProductStockHistory, MasterContext);
                                Delivery.ProductStockHistories.Add(ProductStockHistory);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the OnDeliveryNote quantity in function of the delivery state.
        /// </summary>
        /// <param name="DeliveryState">Delivery state</param>
        /// <param name="QuantityToBeDelivered">Delivery quantity to deliver</param>
        /// <param name="QuantityDelivered">Delivery quantity delivered</param>
        /// <returns>The OnDeliveryNote quantity</returns>
        private static decimal GetDeliveryQuantityOnDeliveryNote(DeliveryStates DeliveryState, decimal? QuantityToBeDelivered, decimal? QuantityDelivered)
        {
            // ReadyToSend already counts the delivered quantity on the delivery note, while the
            // Delivery counter starts counting only from PartiallyDelivered or Sent.
            switch (DeliveryState)
            {

                case DeliveryStates.Open:
                    return QuantityToBeDelivered.GetValueOrDefault();

                case DeliveryStates.ReadyToSend:
                case DeliveryStates.PartiallyDelivered:
                case DeliveryStates.Sent:
                    return QuantityDelivered.GetValueOrDefault();

                case DeliveryStates.Invoiced:
                    break;
                case DeliveryStates.Cancelled:
                    break;
                case DeliveryStates.CancelledWithReason:
                    break;
                case DeliveryStates.ReturningStock:
                    break;
                case DeliveryStates.StockReturned:
                    break;
                default:
                    break;
            }
            return decimal.Zero;
        }

        /// <summary>
        /// Returns the delivered quantity in function of the delivery state.
        /// </summary>
        /// <param name="DeliveryState">Delivery state</param>
        /// <param name="QuantityDelivered">Delivery quantity delivered</param>
        /// <returns>The delivered quantity</returns>
        private static decimal GetDeliveryQuantityDelivered(DeliveryStates DeliveryState, decimal? QuantityDelivered)
        {
            // Only PartiallyDelivered and Sent contribute, so a delivery that is ReadyToSend or
            // Open adds nothing to the Delivery counter.
            switch (DeliveryState)
            {

                case DeliveryStates.PartiallyDelivered:
                case DeliveryStates.Sent:
                    return QuantityDelivered.GetValueOrDefault();

                case DeliveryStates.Open:
                    break;
                case DeliveryStates.ReadyToSend:
                    break;
                case DeliveryStates.Invoiced:
                    break;
                case DeliveryStates.Cancelled:
                    break;
                case DeliveryStates.CancelledWithReason:
                    break;
                case DeliveryStates.ReturningStock:
                    break;
                case DeliveryStates.StockReturned:
                    break;
                default:
                    break;
            }
            return decimal.Zero;
        }

        #endregion

        #region SalesInvoice

        internal static void Process(SalesInvoice SalesInvoice, DraviNixMasterContext MasterContext)
        {

        }

        #endregion 



        #region PurchaseOrder
        /// <summary>
        /// Books the PurchaseOrder counter for each stock-managed line. Deletion of the line or of
        /// the whole order is treated as part of the line's identity: a change in deletion, product
        /// or warehouse reverses the old booking and rebooks, while otherwise only the quantity
        /// difference is booked.
        /// </summary>
        internal static void Process(PurchaseOrder PurchaseOrder, DraviNixMasterContext MasterContext)
        {
            PurchaseOrderStates CurrentPurchaseOrderState = (PurchaseOrderStates)PurchaseOrder.PurchaseOrderStateCOID;
            int CurrentWarehouseId = PurchaseOrder.WarehouseId;

            PurchaseOrderStates OriginalPurchaseOrderState = CurrentPurchaseOrderState;
            int OriginalWarehouseId = CurrentWarehouseId;

            if (MasterContext.Entry(PurchaseOrder).State != System.Data.Entity.EntityState.Added)
            {
                OriginalPurchaseOrderState = (PurchaseOrderStates)MasterContext.Entry(PurchaseOrder).OriginalValues["PurchaseOrderStateCOID"];
                OriginalWarehouseId = (int)MasterContext.Entry(PurchaseOrder).OriginalValues["WarehouseId"];
            }


            foreach (PurchaseOrderDetail PurchaseOrderDetail in PurchaseOrder.PurchaseOrderDetail)
            {
                // When the Product navigation is not loaded, Find fetches the product, first from
                // the context's tracked entities and otherwise from the database, before
                // IsStockManaged is read.
                if (PurchaseOrderDetail.ProductId == null || !(PurchaseOrderDetail.Product ?? MasterContext.Products.Find(PurchaseOrderDetail.ProductId)).IsStockManaged)
                    continue;

                decimal PurchasedQuantity = GetPurchasedQuantity(CurrentPurchaseOrderState, PurchaseOrderDetail.QuantityOrdered, PurchaseOrderDetail.QuantityReceived);

                int? CurrentProductID = PurchaseOrderDetail.ProductId;
                // A deleted order counts as deleted lines.
                bool CurrentIsDeleted = PurchaseOrderDetail.IsDeleted || PurchaseOrder.IsDeleted;
                decimal OriginalPurchasedQuantity = 0;
                int? OriginalProductID = CurrentProductID;
                // An added line starts as not deleted, with zero quantity and the same product, so
                // it reaches the difference branch and books its full current quantity unless it
                // is already deleted.
                bool OriginalIsDeleted = false;


                if (MasterContext.Entry(PurchaseOrderDetail).State != System.Data.Entity.EntityState.Added)
                {
                    decimal? OriginalQuantityOrdered = (decimal?)MasterContext.Entry(PurchaseOrderDetail).OriginalValues["QuantityOrdered"];
                    decimal? OriginalQuantityReceived = PurchaseOrderDetail.QuantityReceived;
                    OriginalPurchasedQuantity = GetPurchasedQuantity(OriginalPurchaseOrderState, OriginalQuantityOrdered, OriginalQuantityReceived);

                    OriginalProductID = (int?)MasterContext.Entry(PurchaseOrderDetail).OriginalValues["ProductId"];
                    // The line counts as originally deleted if either the detail's or the order's
                    // original DeleteCOID was Deleted, matching how CurrentIsDeleted combines
                    // both.
                    OriginalIsDeleted = (int)MasterContext.Entry(PurchaseOrderDetail).OriginalValues["DeleteCOID"] == (int)DeleteStates.Deleted
                        || (int)MasterContext.Entry(PurchaseOrder).OriginalValues["DeleteCOID"] == (int)DeleteStates.Deleted;

                }
                // Example: a line in Ordered state with 10 ordered, saved as Received with 8
                // received, gives 8 - 10 = -2 on the PurchaseOrder counter.
                if (CurrentProductID == OriginalProductID && CurrentWarehouseId == OriginalWarehouseId && CurrentIsDeleted == OriginalIsDeleted)
                {
                    if (CurrentProductID != null)
                    {
                        decimal QuantityDelta = PurchasedQuantity - OriginalPurchasedQuantity;
                        // Since the deletion flags are equal in this branch, a line that was
                        // deleted before and is still deleted books nothing.
                        if (QuantityDelta != decimal.Zero && !OriginalIsDeleted)
                        {
                            ProductStockHistory ProductStockHistory = New(CurrentWarehouseId, CurrentProductID.Value, StockTransactionTypes.PurchaseOrder);
                            ProductStockHistory.Quantity = QuantityDelta;
                            AddProductStockHistory(ProductStockHistory, MasterContext);
                            PurchaseOrder.ProductStockHistories.Add(ProductStockHistory);
                        }
                    }
                }
                else
                {
                    // Example: deleting an order whose line counted 10 books -10 and nothing new,
                    // because the current side is deleted. Restoring it later books +10 and no
                    // reversal, because the original side was deleted.
                    if (OriginalProductID != null && OriginalPurchasedQuantity != 0)
                    {
                        if (!OriginalIsDeleted)
                        {
                            ProductStockHistory PreviousProductStockHistory = New(OriginalWarehouseId, OriginalProductID.Value, StockTransactionTypes.PurchaseOrder);
                            PreviousProductStockHistory.Quantity = -OriginalPurchasedQuantity;

                            AddProductStockHistory(PreviousProductStockHistory, MasterContext);

                            PurchaseOrder.ProductStockHistories.Add(PreviousProductStockHistory);
                        }
                    }
                    if (CurrentProductID != null && PurchasedQuantity != 0)
                    {
                        if (!CurrentIsDeleted)
                        {
                            ProductStockHistory NewProductStockHistory = New(CurrentWarehouseId, CurrentProductID.Value, StockTransactionTypes.PurchaseOrder);
                            NewProductStockHistory.Quantity = PurchasedQuantity;
                            AddProductStockHistory(NewProductStockHistory, MasterContext);
                            PurchaseOrder.ProductStockHistories.Add(NewProductStockHistory);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Open and Confirmed orders count the ordered quantity; received and closed orders count the
        /// received quantity; Cancelled and any other state count zero.
        /// </summary>
        private static decimal GetPurchasedQuantity(PurchaseOrderStates SelectedPurchaseOrderState, decimal? quantityOrdered, decimal? quantityReceived)
        {
            switch (SelectedPurchaseOrderState)
            {

                case PurchaseOrderStates.Open:
                case PurchaseOrderStates.Ordered:
                    return quantityOrdered.GetValueOrDefault();

                case PurchaseOrderStates.Received:
                case PurchaseOrderStates.PartialReception:
                case PurchaseOrderStates.Closed:
                    return quantityReceived.GetValueOrDefault();

                case PurchaseOrderStates.Cancelled:
                    break;
            }
            return decimal.Zero;
        }

        #endregion PurchaseOrder

        #region Reception

        /// <summary>
        /// Process a reception
        /// </summary>
        /// <param name="Reception"></param>
        /// <param name="MasterContext"></param>
        /// <param name="ForceTransactionDateToReceiveDate">True to force the transaction datetime to the Reception.ReceivedDate property, otherwise false</param>
        public static void Process(Reception Reception, DraviNixMasterContext MasterContext, bool ForceTransactionDateToReceiveDate = false)
        {
            // A deleted reception books nothing, as a cancelled one.
            ReceptionStates CurrentReceptionState = Reception.IsDeleted ? ReceptionStates.Cancelled : (ReceptionStates)Reception.ReceptionStateCOID;
            int CurrentWarehouseId = Reception.WarehouseId;

            // Originals default to the current values, so an added reception compares as unchanged
            // in warehouse and its lines book their full current quantities as differences.
            ReceptionStates OriginalReceiptionState = CurrentReceptionState;
            int OriginalWarehouseId = CurrentWarehouseId;

            if (MasterContext.Entry(Reception).State != System.Data.Entity.EntityState.Added)
            {
                // An originally deleted reception is mapped to Cancelled, mirroring the current
                // side, so deleting or restoring behaves like cancelling or reopening.
                OriginalReceiptionState = (int)MasterContext.Entry(Reception).OriginalValues["DeleteCOID"] == (int)DeleteStates.Deleted ? ReceptionStates.Cancelled : (ReceptionStates)MasterContext.Entry(Reception).OriginalValues["ReceptionStateCOID"];
                OriginalWarehouseId = (int)MasterContext.Entry(Reception).OriginalValues["WarehouseId"];
            }


            // When forced, every history of this call is dated with ReceivedDate. Otherwise null
            // is passed and New stamps the current time.
            DateTime? OriginalReceptionDate = ForceTransactionDateToReceiveDate ? (DateTime?)Reception.ReceivedDate: null;


            foreach (ReceptionDetail ReceptionDetail in Reception.ReceptionDetails)
            {
                //Stock managed ?
                if (!(ReceptionDetail.Product ?? MasterContext.Products.Find(ReceptionDetail.ProductId)).IsStockManaged)
                    continue;

                // Lines whose Product navigation is null are looked up with Find before
                // IsStockManaged is read.
                decimal CurrentReceptionQuantity = GetReceptionQuantity(CurrentReceptionState, ReceptionDetail.QuantityToReceive, ReceptionDetail.QuantityReceived);

                int? CurrentProductID = ReceptionDetail.ProductId;
                decimal OriginalReceptionQuantity = 0;
                int? OriginalProductID = CurrentProductID;

                decimal CurrentPurchasedQuantity = 0;
                // A line without a PurchaseOrderDetailId also books its reception quantity on the
                // PurchaseOrder counter with the same sign. Example: an unlinked Accepted line
                // with 4 received books PurchaseOrder +4 and Reception +4. Linked lines move only
                // the Reception counter here.
                if (ReceptionDetail.PurchaseOrderDetailId == null)
                    CurrentPurchasedQuantity = CurrentReceptionQuantity;

                decimal OriginalPurchasedQuantity = 0;

                // For an added line, the original quantity stays zero and the product stays equal,
                // so the difference branch books the full current quantity.
                if (MasterContext.Entry(ReceptionDetail).State != System.Data.Entity.EntityState.Added)
                {
                    decimal? OriginalQuantityToReceive = (decimal?)MasterContext.Entry(ReceptionDetail).OriginalValues["QuantityToReceive"];
                    decimal? OriginalQuantityReceived = (decimal?)MasterContext.Entry(ReceptionDetail).OriginalValues["QuantityReceived"];
                    OriginalReceptionQuantity = GetReceptionQuantity(OriginalReceiptionState, OriginalQuantityToReceive, OriginalQuantityReceived);

                    OriginalProductID = (int?)MasterContext.Entry(ReceptionDetail).OriginalValues["ProductId"];



                }

                // The link check uses the line's current PurchaseOrderDetailId for the original
                // side as well, so both sides mirror the purchase quantity under the same rule.
                if (ReceptionDetail.PurchaseOrderDetailId == null)
                    OriginalPurchasedQuantity = OriginalReceptionQuantity;


                // After a product or warehouse change, the original PurchaseOrder and Reception
                // amounts are reversed at the original place before the current amounts are
                // booked, and zero amounts are skipped.
                if (CurrentProductID != OriginalProductID || CurrentWarehouseId != OriginalWarehouseId)
                {
                    if (OriginalProductID != null && OriginalPurchasedQuantity != decimal.Zero)
                    {
                        ProductStockHistory OriginalProductStockHistory = New(OriginalWarehouseId, OriginalProductID.Value, StockTransactionTypes.PurchaseOrder, OriginalReceptionDate);
                        OriginalProductStockHistory.Quantity = -OriginalPurchasedQuantity;
                        AddProductStockHistory(OriginalProductStockHistory, MasterContext);
                        Reception.ProductStockHistories.Add(OriginalProductStockHistory);
                    }

                    if (OriginalProductID != null && OriginalReceptionQuantity != decimal.Zero)
                    {
                        ProductStockHistory OriginalProductStockHistory = New(OriginalWarehouseId, OriginalProductID.Value, StockTransactionTypes.Reception, OriginalReceptionDate);
                        OriginalProductStockHistory.Quantity = -OriginalReceptionQuantity;
                        AddProductStockHistory(OriginalProductStockHistory, MasterContext);
                        Reception.ProductStockHistories.Add(OriginalProductStockHistory);
                    }

                    if (CurrentProductID != null && CurrentPurchasedQuantity != decimal.Zero)
                    {
                        ProductStockHistory CurrentProductStockHistory = New(CurrentWarehouseId, CurrentProductID.Value, StockTransactionTypes.PurchaseOrder, OriginalReceptionDate);
                        CurrentProductStockHistory.Quantity = CurrentPurchasedQuantity;
                        AddProductStockHistory(CurrentProductStockHistory, MasterContext);
                        Reception.ProductStockHistories.Add(CurrentProductStockHistory);
                    }
                    if (CurrentProductID != null && CurrentReceptionQuantity != decimal.Zero)
                    {
                        ProductStockHistory CurrentProductStockHistory = New(CurrentWarehouseId, CurrentProductID.Value, StockTransactionTypes.Reception, OriginalReceptionDate);
                        CurrentProductStockHistory.Quantity = CurrentReceptionQuantity;
                        AddProductStockHistory(CurrentProductStockHistory, MasterContext);
                        Reception.ProductStockHistories.Add(CurrentProductStockHistory);
                    }
                }
                else
                {
                    if (CurrentProductID != null)
                    {
                        // Example: an unlinked line that was Open with 10 to receive, now Accepted
                        // with 9 received, books PurchaseOrder -1 and Reception -1.
                        if (CurrentPurchasedQuantity != OriginalPurchasedQuantity)
                        {
                            ProductStockHistory CurrentProductStockHistory = New(CurrentWarehouseId, CurrentProductID.Value, StockTransactionTypes.PurchaseOrder, OriginalReceptionDate);
                            CurrentProductStockHistory.Quantity = CurrentPurchasedQuantity - OriginalPurchasedQuantity;
                            AddProductStockHistory(CurrentProductStockHistory, MasterContext);
                            Reception.ProductStockHistories.Add(CurrentProductStockHistory);
                        }
                        if (CurrentProductID != null && CurrentReceptionQuantity != OriginalReceptionQuantity)
                        {
                            ProductStockHistory CurrentProductStockHistory = New(CurrentWarehouseId, CurrentProductID.Value, StockTransactionTypes.Reception, OriginalReceptionDate);
                            CurrentProductStockHistory.Quantity = CurrentReceptionQuantity - OriginalReceptionQuantity;
                            AddProductStockHistory(CurrentProductStockHistory, MasterContext);
                            Reception.ProductStockHistories.Add(CurrentProductStockHistory);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calculate the quantity ot put on stock from reception quantities based on the reception state
        /// </summary>
        /// <param name="currentReceptionState"></param>
        /// <param name="quantityToReceive"></param>
        /// <param name="quantityReceived"></param>
        /// <returns></returns>
        private static decimal GetReceptionQuantity(ReceptionStates currentReceptionState, decimal? quantityToReceive, decimal? quantityReceived)
        {
            // Cancelled also covers deleted receptions, because Process maps deletion to Cancelled
            // before calling here.
            switch (currentReceptionState)
            {

                case ReceptionStates.Open:
                    return quantityToReceive.GetValueOrDefault();

                case ReceptionStates.Accepted:
                    return quantityReceived.GetValueOrDefault();

                case ReceptionStates.Cancelled:
                    break;
            }
            return decimal.Zero;
        }

        #endregion Reception

        #region Misc stock

        /// <summary>
        /// Books stock adjustments of a miscellaneous stock document. Each line's sign picks
        /// MiscStockIn or MiscStockOut, and only Accepted documents count. The sign is part of the
        /// line's identity, so flipping it reverses the old booking under the old type before
        /// booking the new one.
        /// </summary>
        public static void Process(MiscStock MiscStock, DraviNixMasterContext MasterContext)
        {
            MiscStockStates CurrentMiscStockState = (MiscStockStates)MiscStock.MiscStockStateCOID;
            int CurrentWarehouseId = MiscStock.WarehouseId;

            MiscStockStates OriginalMiscStockState = CurrentMiscStockState;
            int OriginalWarehouseId = CurrentWarehouseId;

            if (MasterContext.Entry(MiscStock).State != System.Data.Entity.EntityState.Added)
            {
                OriginalMiscStockState = (MiscStockStates)MasterContext.Entry(MiscStock).OriginalValues["MiscStockStateCOID"];
                OriginalWarehouseId = (int)MasterContext.Entry(MiscStock).OriginalValues["WarehouseId"];
            }


            // A null Product navigation is not skipped: the ?? true on the check below treats such
            // a line as stock managed.
            foreach (MiscStockDetail MiscStockDetail in MiscStock.MiscStockDetails)
            {
                //Stock managed?
                if (!(MiscStockDetail.Product?.IsStockManaged ?? true))
                    continue;

                decimal CurrentMiscStockQuantity = GetMiscStockQuantity(CurrentMiscStockState, MiscStockDetail.Quantity);
                int? CurrentProductID = MiscStockDetail.ProductId;
                // Negative quantities are booked as MiscStockOut and zero or positive ones as
                // MiscStockIn. The quantity keeps its sign in both cases.
                StockTransactionTypes CurrentStockTransactionType = CurrentMiscStockQuantity < decimal.Zero ? StockTransactionTypes.MiscStockOut : StockTransactionTypes.MiscStockIn;



                decimal OriginalMiscStockQuantity = decimal.Zero;
                int? OriginalProductID = CurrentProductID;
                StockTransactionTypes OriginalStockTransactionType = CurrentStockTransactionType;

                if (MasterContext.Entry(MiscStockDetail).State != System.Data.Entity.EntityState.Added)
                {
                    // The original Quantity is cast as a non-nullable decimal, unlike the nullable
                    // quantities read in the other overloads.
                    decimal OriginalQuantity = (decimal)MasterContext.Entry(MiscStockDetail).OriginalValues["Quantity"];
                    OriginalMiscStockQuantity = GetMiscStockQuantity(OriginalMiscStockState, OriginalQuantity);

                    OriginalProductID = (int?)MasterContext.Entry(MiscStockDetail).OriginalValues["ProductId"];

                    OriginalStockTransactionType = OriginalMiscStockQuantity < decimal.Zero ? StockTransactionTypes.MiscStockOut : StockTransactionTypes.MiscStockIn;

                }


                // Example: an accepted line at -3 changed to +2 switches from MiscStockOut to
                // MiscStockIn. This books MiscStockOut +3 to undo the old -3, then MiscStockIn +2.
                if (CurrentProductID == OriginalProductID && CurrentWarehouseId == OriginalWarehouseId && CurrentStockTransactionType == OriginalStockTransactionType)
                {
                    if (CurrentProductID != null && CurrentMiscStockQuantity != OriginalMiscStockQuantity)
                    {
                        ProductStockHistory NewProductStockHistory = New(CurrentWarehouseId, CurrentProductID.Value, CurrentStockTransactionType);
                        NewProductStockHistory.Quantity = CurrentMiscStockQuantity - OriginalMiscStockQuantity;
                        AddProductStockHistory(NewProductStockHistory, MasterContext);
                        MiscStock.ProductStockHistories.Add(NewProductStockHistory);
                    }
                }
                else
                {
                    if (OriginalProductID != null && OriginalMiscStockQuantity != decimal.Zero)
                    {
                        ProductStockHistory ProductStockHistory = New(OriginalWarehouseId, OriginalProductID.Value, OriginalStockTransactionType);
                        ProductStockHistory.Quantity = -OriginalMiscStockQuantity;
                        AddProductStockHistory(ProductStockHistory, MasterContext);
                        MiscStock.ProductStockHistories.Add(ProductStockHistory);
                    }
                    if (CurrentProductID != null && CurrentMiscStockQuantity != decimal.Zero)
                    {
                        ProductStockHistory ProductStockHistory = New(CurrentWarehouseId, CurrentProductID.Value, CurrentStockTransactionType);
                        ProductStockHistory.Quantity = CurrentMiscStockQuantity;
                        AddProductStockHistory(ProductStockHistory, MasterContext);
                        MiscStock.ProductStockHistories.Add(ProductStockHistory);
                    }
                }
            }
        }

        /// <summary>
        /// Only Accepted counts, so nothing moves while the document is Open. Cancelling an
        /// accepted -3 line turns it into 0, which is treated as MiscStockIn; the type therefore
        /// differs and only the reversal MiscStockOut +3 is booked.
        /// </summary>
        private static decimal GetMiscStockQuantity(MiscStockStates MiscStockState, decimal Quantity)
        {
            switch (MiscStockState)
            {
                case MiscStockStates.Accepted:
                    return Quantity;

                case MiscStockStates.Open:
                    break;
                case MiscStockStates.Cancelled:
                    break;
            }
            return decimal.Zero;
        }

        #endregion Misc stock

        #region Transfer

        /// <summary>
        /// Books each stock-managed transfer line twice: a TransferOut side on the from-warehouse
        /// and a TransferIn side on the to-warehouse. Each side is compared separately through
        /// TransferUpdateStock, so a change of either warehouse only reverses and rebooks that
        /// side.
        /// </summary>
        internal static void Process(Transfer Transfer, DraviNixMasterContext MasterContext)
        {
            TransferStates CurrentTransferState = (TransferStates)Transfer.TransferStateCOID;
            int CurrentFromWarehouseId = Transfer.FromWarehouseId;
            int CurrentToWarehouseId = Transfer.ToWarehouseId;


            TransferStates OriginalTransferState = CurrentTransferState;
            int OriginalFromWarehouseId = CurrentFromWarehouseId;
            int OriginalToWarehouseId = CurrentToWarehouseId;

            if (MasterContext.Entry(Transfer).State != System.Data.Entity.EntityState.Added)
            {
                OriginalTransferState = (TransferStates)MasterContext.Entry(Transfer).OriginalValues["TransferStateCOID"];
                OriginalFromWarehouseId = (int)MasterContext.Entry(Transfer).OriginalValues["FromWarehouseId"];
                OriginalToWarehouseId = (int)MasterContext.Entry(Transfer).OriginalValues["ToWarehouseId"];
            }


            // TransferDetail.Product is dereferenced for every line, so the navigation must be
            // loaded before Process runs.
            foreach (TransferDetail TransferDetail in Transfer.TransferDetails)
            {
                //Stock managed ?
                if (!TransferDetail.Product.IsStockManaged)
                    continue;

                // Despite the Original prefix, this and the next value are computed from the
                // line's current state and quantities. A deleted line counts zero.
                decimal OriginalFromTransferQuantity = TransferDetail.IsDeleted ? 0 : GetTransferOutQuantity(CurrentTransferState, TransferDetail.Quantity, TransferDetail.QuantitySent);
                // The incoming side treats QuantitySent as what was shipped and falls back to
                // Quantity when nothing was recorded as sent.
                decimal OriginalToTransferQuantity = TransferDetail.IsDeleted ? 0 : GetTransferInQuantity(CurrentTransferState, TransferDetail.QuantitySent ?? TransferDetail.Quantity, TransferDetail.QuantityReceived, TransferDetail.QuantityDamaged);

                int CurrentProductID = TransferDetail.ProductId;
                decimal CurrentFromTransferQuantity = 0;
                decimal CurrentToTransferQuantity = 0;
                int OriginalProductID = CurrentProductID;

                if (MasterContext.Entry(TransferDetail).State != System.Data.Entity.EntityState.Added)
                {
                    bool OriginalIsDeleted = (int)MasterContext.Entry(TransferDetail).OriginalValues["DeleteCOID"] == (int)DeleteStates.Deleted;

                    // Despite the Current prefix, these hold the values computed from the change
                    // tracker's original values. For an added line they stay zero.
                    CurrentFromTransferQuantity = OriginalIsDeleted ? 0 : GetTransferOutQuantity(OriginalTransferState, (decimal)MasterContext.Entry(TransferDetail).OriginalValues["Quantity"], (decimal?)MasterContext.Entry(TransferDetail).OriginalValues["QuantitySent"]);
                    CurrentToTransferQuantity = OriginalIsDeleted ? 0 : GetTransferInQuantity(OriginalTransferState, (decimal?)MasterContext.Entry(TransferDetail).OriginalValues["QuantitySent"] ?? (decimal)MasterContext.Entry(TransferDetail).OriginalValues["Quantity"],
                               (decimal?)MasterContext.Entry(TransferDetail).OriginalValues["QuantityReceived"],
                               (decimal?)MasterContext.Entry(TransferDetail).OriginalValues["QuantityDamaged"]);


                    OriginalProductID = (int)MasterContext.Entry(TransferDetail).OriginalValues["ProductId"];
                }

                // TransferUpdateStock takes the current quantity before the original one, so
                // passing the Original-named value first and the Current-named value second pairs
                // them correctly. Example: an Open line of 10 saved as Accepted with 8 sent books
                // TransferOut -2 at the source.
                Transfer.ProductStockHistories.AddRange(TransferUpdateStock(
                    StockTransactionTypes.TransferOut,
                    CurrentProductID,
                    OriginalProductID,
                    CurrentFromWarehouseId,
                    OriginalFromWarehouseId,
                    OriginalFromTransferQuantity,
                    CurrentFromTransferQuantity,
                    MasterContext));

                // Example: that line later Received with 7 received books TransferIn +7 at the
                // destination. The TransferOut side stays at 8 and books nothing.
                Transfer.ProductStockHistories.AddRange(
                    TransferUpdateStock(
                        StockTransactionTypes.TransferIn,
                        CurrentProductID,
                        OriginalProductID,
                        CurrentToWarehouseId,
                        OriginalToWarehouseId,
                        OriginalToTransferQuantity,
                        CurrentToTransferQuantity,
                        MasterContext
                    )
                );




            }
        }

        /// <summary>
        /// Builds the histories for one side of one transfer line, applies them to the counters and
        /// returns them for the caller to attach. It either reverses and rebooks when the product
        /// or warehouse changed, or books the difference, and it returns an empty list when nothing
        /// changed.
        /// </summary>
        private static List<ProductStockHistory> TransferUpdateStock(
            StockTransactionTypes StockTransactionType,
            int currentProductId, int originalProductId,
            int currentWarehouseId, int originalWarehouseId,
            decimal currentTransferQuantity, decimal originalTransferQuantity, DraviNixMasterContext MasterContext)
        {
            List<ProductStockHistory> result = new List<ProductStockHistory>();

            if (currentProductId != originalProductId || currentWarehouseId != originalWarehouseId)
            {
                if (originalTransferQuantity != decimal.Zero)
                {
                    ProductStockHistory ProductStockHistory = New(originalWarehouseId, originalProductId, StockTransactionType);
                    ProductStockHistory.Quantity = -originalTransferQuantity;
                    AddProductStockHistory(ProductStockHistory, MasterContext);
                    result.Add(ProductStockHistory);
                }
                if (currentTransferQuantity != decimal.Zero)
                {
                    ProductStockHistory ProductStockHistory = New(currentWarehouseId, currentProductId, StockTransactionType);
                    ProductStockHistory.Quantity = currentTransferQuantity;
                    AddProductStockHistory(ProductStockHistory, MasterContext);
                    result.Add(ProductStockHistory);
                }
            }
            else
            {
                if (currentTransferQuantity != originalTransferQuantity)
                {
                    ProductStockHistory ProductStockHistory = New(currentWarehouseId, currentProductId, StockTransactionType);
                    ProductStockHistory.Quantity = currentTransferQuantity - originalTransferQuantity;
                    AddProductStockHistory(ProductStockHistory, MasterContext);
                    result.Add(ProductStockHistory);
                }
            }

            return result;

        }

        /// <summary>
        /// Nothing arrives before Received. Example: sent 10, received 9, damaged 2: Received
        /// counts 9 and Processed counts 9 - 2 = 7. With no received quantity, the sent quantity is
        /// used.
        /// </summary>
        private static decimal GetTransferInQuantity(TransferStates TransferState, decimal QuantitySent, decimal? QuantityReceived, decimal? QuantityDamaged)
        {
            switch (TransferState)
            {
                case TransferStates.Received:
                    return QuantityReceived ?? QuantitySent;

                case TransferStates.Processed:
                    return (QuantityReceived ?? QuantitySent) - QuantityDamaged.GetValueOrDefault();

                case TransferStates.Open:
                    break;
                case TransferStates.Accepted:
                    break;
                case TransferStates.Sent:
                    break;
                case TransferStates.Deleted:
                    break;
            }
            return decimal.Zero;
        }

        /// <summary>
        /// Open already counts the planned Quantity as leaving. Because TransferOut is a negative
        /// physical type, GetStocksituation lowers the source warehouse from Open on, while the
        /// destination gains only from Received.
        /// </summary>
        private static decimal GetTransferOutQuantity(TransferStates TransferState, decimal Quantity, decimal? QuantitySent)
        {
            switch (TransferState)
            {

                case TransferStates.Open:
                    return Quantity;

                case TransferStates.Accepted:
                case TransferStates.Sent:
                case TransferStates.Received:
                case TransferStates.Processed:
                    return QuantitySent ?? Quantity;

                case TransferStates.Deleted:
                    break;
                default:
                    break;
            }
            return decimal.Zero;
        }

        #endregion Transfer

        #region SalesTransaction


        /// <summary>
        /// Process the Stock mutations of a salestransaction
        /// </summary>
        /// <param name="salesTransaction"></param>
        /// <param name="MasterContext"></param>
        /// <param name="ForceTransactionDateToSalesDate">True to force the transaction datetime to the salestransaction.TransactionDateTime, otherwise false</param>
        internal static void Process(SalesTransaction salesTransaction, IDraviNixMasterContext MasterContext, bool ForceTransactionDateToSalesDate = false)
        {
            // The point of sale is found by the transaction's PosGuid. If it is missing and
            // exactly one warehouse exists, a new Pos for that warehouse is added to the context.
            // With zero or several warehouses, an Exception naming the PosGuid is thrown and
            // nothing is booked.
            Pos Pos = MasterContext.Pos.Where(x => x.PosGuid == salesTransaction.PosGuid).FirstOrDefault();
            if (Pos == null)
            {
                if (MasterContext.Warehouses.Count() == 1)
                {
                    Pos = PosBL.Create();
                    Pos.PosGuid = salesTransaction.PosGuid;
                    Pos.ShopId = MasterContext.Warehouses.First().WarehouseId;
                    MasterContext.Pos.Add(Pos);
                }
                else
                    throw new Exception(string.Format(
                        "De kassa met id {0} bestaat niet in de master database. Gelieve deze kassa manueel aan te maken.",
                        salesTransaction.PosGuid));
            }


            // The point of sale's ShopId is used as the warehouse id for every line.
            int WarehouseId = Pos.ShopId;

            // No original values are read here, so each call books every stock-managed line's full
            // quantity again as a PosSale.
            foreach (SalesTransactionDetail SalesTransactionDetail in salesTransaction.SalesTransactionDetails)
            {
                if (SalesTransactionDetail.ProductId == null || !SalesTransactionDetail.Product.IsStockManaged)
                    continue;

                DateTime? transactionDateTime = ForceTransactionDateToSalesDate ? (DateTime?)salesTransaction.TransactionDateTime : null;

                ProductStockHistory ProductStockHistory = New(WarehouseId, SalesTransactionDetail.ProductId.Value, StockTransactionTypes.PosSale, transactionDateTime);
                // A null Quantity books zero. PosSale is a negative physical type, so a positive
                // sold quantity lowers the stock in GetStocksituation, and AddProductStockHistory
                // adds it to three counters.
                ProductStockHistory.Quantity = SalesTransactionDetail.Quantity.GetValueOrDefault();
                AddProductStockHistory(ProductStockHistory, MasterContext);
                salesTransaction.ProductStockHistories.Add(ProductStockHistory);
            }
        }

        #endregion SalesTransaction

        #region calculation 

        /// <summary>
        /// Calculate the stock situation of a warehouse
        /// </summary>
        /// <param name="WarehouseId">Warehouse id</param>
        /// <param name="FromDate">Optional from date</param>
        /// <param name="ToDate">Optional until date</param>
        /// <param name="ExcludeTransactionsFromInventoryCountings">True to exclude the transactions from inventory</param>
        /// <returns>Enumerable IEnumerable of tuple ProductId - Stock</returns>
        public static IEnumerable<Tuple<int, decimal>> GetStocksituation(int WarehouseId, DateTime? FromDate = null, DateTime? ToDate = null, bool ExcludeTransactionsFromInventoryCountings = false)
        {
            // Uses its own context, disposed at the end of the block, so only saved histories are
            // seen and none still pending in a caller's context.
            using (DraviNixMasterContext MContext = new DraviNixMasterContext())
            {
                // Missing bounds become DateTime.MinValue and MaxValue, and both bounds are
                // inclusive.
                DateTime fromDate = FromDate ?? DateTime.MinValue;
                DateTime toDate = ToDate ?? DateTime.MaxValue;

                // The first part runs in the database: histories of active products in this
                // warehouse and date range with a physical type, summed per product and type.
                // After ToList, the sums are signed by GetStockDelta and added per product in
                // memory. Example: Reception 10, Delivery 3 and MiscStockOut -2 give 10 - 3 + (-2)
                // = 5.
                var query = MContext.ProductStockHistories.Where(x => x.Product.DeleteCOID == (int)DeleteStates.Active && x.DateTime >= fromDate && x.DateTime <= toDate && x.WarehouseId == WarehouseId)
                    .Where(IsPhysicalStockTransaction)
                    .GroupBy(grp => new { grp.ProductId, grp.StockTransactionTypeCOID })
                    .Select(grp => new
                    {
                        grp.Key.ProductId,
                        grp.Key.StockTransactionTypeCOID,
                        Quantity = grp.Sum(z => z.Quantity)
                    }).ToList()
                    .GroupBy(grp => grp.ProductId)
                    .Select(v => new Tuple<int, decimal>(v.Key, v.Sum(z => GetStockDelta(z.StockTransactionTypeCOID, z.Quantity))));
                // The result is lazy. Because the database part was materialized before the
                // context is disposed, enumerating it later only runs the in-memory grouping, and
                // it does so again on each enumeration.
                return query;


            }
        }
        /// <summary>
        /// MiscStockOut is in the positive set because its quantities are stored negative, so
        /// adding them keeps their sign. Types in neither array, such as SalesOrder, PurchaseOrder
        /// and PutOnDeliveryNote, are filtered out of the stock figure.
        /// </summary>
        private static int[] physicalStockPositiveTransactions = new int[] { (int)StockTransactionTypes.MiscStockIn, (int)StockTransactionTypes.Reception, (int)StockTransactionTypes.TransferIn, (int)StockTransactionTypes.MiscStockOut };
        /// <summary>
        /// Quantities of these types are stored positive and are subtracted by GetStockDelta.
        /// </summary>
        private static int[] physicalStockNegativeTransactions = new int[] { (int)StockTransactionTypes.Delivery, (int)StockTransactionTypes.PosSale, (int)StockTransactionTypes.TransferOut };

        /// <summary>
        /// Expression to check the physical path
        /// </summary>
        private static Expression<Func<ProductStockHistory, bool>> IsPhysicalStockTransaction =
            p => physicalStockPositiveTransactions.Contains(p.StockTransactionTypeCOID) ||
            physicalStockNegativeTransactions.Contains(p.StockTransactionTypeCOID);

        /// <summary>
        /// Expression to check whether the transaction is not from inventory
        /// </summary>
        private static Expression<Func<ProductStockHistory, bool>> IsNotTransactionFromInventory =
            p => (p.StockTransactionTypeCOID != (int)StockTransactionTypes.MiscStockIn && p.StockTransactionTypeCOID != (int)StockTransactionTypes.MiscStockOut || p.MiscStockId != null);

        /// <summary>
        /// Return Quantity delta based on the stock transaction type and quantity
        /// </summary>
        private static Func<int, decimal, decimal> GetStockDelta =
            (StockTransactionTypeCOID, StockTransactionQuantity) => physicalStockPositiveTransactions.Contains(StockTransactionTypeCOID) ? StockTransactionQuantity : physicalStockNegativeTransactions.Contains(StockTransactionTypeCOID) ? -StockTransactionQuantity : decimal.Zero;


        /// <summary>
        /// Reset all stocks to zero
        /// </summary>
        public static void SetAllStocksToZero()
        {
            // Builds one MiscStock document per warehouse holding a line that negates each
            // non-zero physical stock of an active product, then saves everything at once.
            // Example: 5 in warehouse A and -2 in warehouse B give a line of -5 in A's document
            // and +2 in B's.
            using (DraviNixMasterContext MasterContext = new DraviNixMasterContext())
            {
                // ProductStocks are included so the stock rows load with the products in a single
                // query instead of per product.
                List<Product> Products = MasterContext.Products.Include("ProductStocks").Where(x => x.DeleteCOID == (int)DeleteStates.Active).ToList();

                List<MiscStock> MiscStocks = new List<MiscStock>();

                foreach (Product Product in Products.Where(x => x.ProductStocks.Any(y => y.PhysicalStockQuantity != decimal.Zero)))
                {
                    foreach (ProductStock ProductStock in Product.ProductStocks.Where(x => x.PhysicalStockQuantity != decimal.Zero))
                    {
                        // Documents are reused per warehouse, so all products of one warehouse end
                        // up as lines of a single document.
                        MiscStock MiscStock = MiscStocks.FirstOrDefault(x => x.WarehouseId == ProductStock.WarehouseId);
                        if (MiscStock == null)
                        {
                            MiscStock = MiscStockBL.Create(ProductStock.WarehouseId);
                            MiscStock.Comment = "Volledig op nul zetten van de voorraad van alle artikels";
                            MiscStocks.Add(MiscStock);
                            MasterContext.MiscStocks.Add(MiscStock);
                        }

                        MiscStockDetail MiscStockDetail = MiscStockBL.CreateDetail(Product, -ProductStock.PhysicalStockQuantity);
                        MiscStockDetail.MiscStockTypeId = ParameterBL.MiscStockTypeForAllResetToZero;
                        MiscStock.MiscStockDetails.Add(MiscStockDetail);

                    }
                }

                // A single SaveChanges, which Entity Framework 6 runs in one transaction, persists
                // all documents and lines together.
                MasterContext.SaveChanges();
            }
        }

        #endregion calculation

        #region Physical stock by inventory
        /// <summary>
        /// Turns the unprocessed counted lines of an inventory into MiscStockIn or MiscStockOut
        /// adjustments. The first count of a product sets the stock to the counted value; a later
        /// normal count of the same product adds to it. Histories go straight into the context and
        /// each line is stamped as processed.
        /// </summary>
        internal static void Process(Inventory inventory, DraviNixMasterContext context)
        {

            // Products already processed earlier in this inventory, so further NormalCounting
            // lines for them are treated as additional counts.
            List<int> ProcessedProducts = inventory.InventoryProducts.Where(ip => ip.ProcessedDateTime != null).Select(ip => ip.ProductId).Distinct().ToList();
           
            foreach (InventoryProduct inventoryProduct in inventory.InventoryProducts.Where(ip => ip.ProcessedDateTime == null))
            {
                if (!inventoryProduct.Product.IsStockManaged)
                    continue;

                // Example: the stock is 12 and the first count is 10, giving -2 as MiscStockOut. A
                // second NormalCounting line of 3 for the same product gives +3 as MiscStockIn.
                // Other line types always compare against the stored stock.
                bool isAlreadyCounted = (int)inventoryProduct.InventoryProductType ==  
                    (int)InventoryProductTypes.NormalCounting && ProcessedProducts.Contains(inventoryProduct.ProductId);

                // The stock is read from the stored ProductStock row. A missing row counts as zero
                // stock below.
                ProductStock DBProductStock = context.ProductStocks.FirstOrDefault(
                    ps => ps.WarehouseId == inventory.WarehouseId && 
                          ps.ProductId == inventoryProduct.ProductId && 
                          ps.DeleteCOID == (int)DeleteStates.Active);

                decimal AdjustmentQuantity = 0;

                if (isAlreadyCounted)
                    AdjustmentQuantity = inventoryProduct.Quantity;
                else
                    AdjustmentQuantity = inventoryProduct.Quantity - (DBProductStock?.PhysicalStockQuantity ?? 0);


                if (AdjustmentQuantity != decimal.Zero)
                {
                    // The adjustment keeps its sign, so MiscStockOut quantities are negative,
                    // matching how GetStocksituation and the MiscOut counter treat them.
                    StockTransactionTypes stockTransactionType = AdjustmentQuantity > 0 ? StockTransactionTypes.MiscStockIn : StockTransactionTypes.MiscStockOut;

                    ProductStockHistory productStockHistory = New(inventory.WarehouseId, inventoryProduct.ProductId, stockTransactionType);
                    productStockHistory.Quantity = AdjustmentQuantity;
                    AddProductStockHistory(productStockHistory, context);

                    // No source document owns this history, so it is added to the context
                    // directly.
                    context.ProductStockHistories.Add(productStockHistory);
                }

                // Processed lines are excluded on the next call, so running Process again does not
                // book them twice.
                inventoryProduct.ProcessedDateTime = DateTime.Now;

                // Later NormalCounting lines of this product in the same run then add their
                // quantity instead of replacing the stock.
                ProcessedProducts.Add(inventoryProduct.ProductId);
            }

        }

        #endregion


        /// <summary>
        /// Applies one history's quantity to the matching counter of the product's stock row in
        /// that warehouse, creating the row when none exists. It must be called exactly once per
        /// history, because counters are incremented, not recomputed. The history itself is not
        /// added to the context here.
        /// </summary>
        private static void AddProductStockHistory(ProductStockHistory productStockHistory, IDraviNixMasterContext MasterContext)
        {
            // The query finds a stored row. Entity Framework returns the already tracked instance
            // for it, so earlier increments in the same unit of work accumulate on the same
            // object.
            ProductStock ProductStock = MasterContext.ProductStocks.FirstOrDefault(ps => ps.ProductId == productStockHistory.ProductId && ps.WarehouseId == productStockHistory.WarehouseId);

            // Local holds rows added earlier in this unit of work and not yet saved, which the
            // database query cannot return. Without this check, a second history for a new product
            // and warehouse pair would create a duplicate row.
            if (ProductStock == null)
                ProductStock = MasterContext.ProductStocks.Local.FirstOrDefault(ps => ps.ProductId == productStockHistory.ProductId && ps.WarehouseId == productStockHistory.WarehouseId);

            if (ProductStock == null)
            {
                // New rows start with null counters, which the ?? 0 in each case below treats as
                // zero.
                ProductStock = new ProductStock() { DeleteCOID = (int)DeleteStates.Active, WarehouseId = productStockHistory.WarehouseId, ProductId = productStockHistory.ProductId };
                MasterContext.ProductStocks.Add(ProductStock);
            }

            switch ((StockTransactionTypes)productStockHistory.StockTransactionTypeCOID)
            {
                case StockTransactionTypes.PurchaseOrder:
                    ProductStock.PurchaseOrderQuantity = (ProductStock.PurchaseOrderQuantity ?? 0) + productStockHistory.Quantity;
                    break;
                case StockTransactionTypes.Reception:
                    ProductStock.ReceivedQuantity = (ProductStock.ReceivedQuantity ?? 0) + productStockHistory.Quantity;
                    break;
                case StockTransactionTypes.MiscStockIn:
                    ProductStock.MiscInQuantity = (ProductStock.MiscInQuantity ?? 0) + productStockHistory.Quantity;
                    break;
                // MiscStockOut quantities are negative, so subtracting makes this counter grow
                // positive. Example: -3 turns 0 into 3, and a reversal of +3 takes it back to 0.
                case StockTransactionTypes.MiscStockOut:
                    ProductStock.MiscOutQuantity = (ProductStock.MiscOutQuantity ?? 0) - productStockHistory.Quantity;
                    break;
                case StockTransactionTypes.TransferIn:
                    ProductStock.TransferInQuantity = (ProductStock.TransferInQuantity ?? 0) + productStockHistory.Quantity;
                    break;
                case StockTransactionTypes.TransferOut:
                    ProductStock.TransferOutQuantity = (ProductStock.TransferOutQuantity ?? 0) + productStockHistory.Quantity;
                    break;
                case StockTransactionTypes.SalesOrder:
                    ProductStock.SalesOrderQuantity = (ProductStock.SalesOrderQuantity ?? 0) + productStockHistory.Quantity;
                    break;
                case StockTransactionTypes.Delivery:
                    ProductStock.SentQuantity = (ProductStock.SentQuantity ?? 0) + productStockHistory.Quantity;
                    break;
                case StockTransactionTypes.PutOnDeliveryNote:
                    ProductStock.QuantityOnDeliveryNote = (ProductStock.QuantityOnDeliveryNote ?? 0) + productStockHistory.Quantity;
                    break;
                // A point-of-sale sale counts as ordered, sent and on a delivery note at once, so
                // all three counters grow by the same quantity.
                case StockTransactionTypes.PosSale:
                    ProductStock.SalesOrderQuantity = (ProductStock.SalesOrderQuantity ?? 0) + productStockHistory.Quantity;
                    ProductStock.SentQuantity = (ProductStock.SentQuantity ?? 0) + productStockHistory.Quantity;
                    ProductStock.QuantityOnDeliveryNote = (ProductStock.QuantityOnDeliveryNote ?? 0) + productStockHistory.Quantity;
                    break;

                // Unmapped types change no counter, but the history is still attached by the
                // caller.
                default:
                    break;
            }
        }
        /// <summary>
        /// The quantity is left for the caller to set. Without an explicit date the local current
        /// time is used, which is what GetStocksituation filters on.
        /// </summary>
        private static ProductStockHistory New(int WarehouseId, int ProductId, StockTransactionTypes StockTransactionType, DateTime? ExplicitTransactionDateTime = null)
        {

            return new ProductStockHistory()
            {
                DateTime = ExplicitTransactionDateTime ?? DateTime.Now,
                WarehouseId = WarehouseId,
                ProductId = ProductId,

                StockTransactionTypeCOID = (int)StockTransactionType
            };


        }
    }

    
}
