/*
 * Records one stock movement of a product in a warehouse. The movement is typed by a
 * transaction-type code and linked by nullable ids to the document that caused it. Quantity is
 * stored positive, so the read-only properties route it into per-type columns or give it a sign by
 * type. Callers can then sum purchased, received, sold, sent or physical change across rows, since
 * each per-type column is null for rows of other types.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public partial class ProductStockHistory
    {
        #region Properties

        public int ProductStockHistoryId { get; set; }
        public DateTime DateTime { get; set; }
        public int ProductId { get; set; }
        public Product Product { get; set; }
        public int WarehouseId { get; set; }
        public Warehouse Warehouse { get; set; }
        [ForeignKey(nameof(StockTransactionType))]
        public int StockTransactionTypeCOID { get; set; }
        public Code StockTransactionType { get; set; }

        /// <summary>
        /// In de huidige document voorraad lay-out wordt het aantal altijd positief bewaard!!!
        /// </summary>
        public decimal Quantity { get; set; }

        public int? PurchaseOrderId { get; set; }
        public int? ReceptionId { get; set; }
        public int? SalesOrderId { get; set; }
        public SalesOrder SalesOrder { get; set; }
        public int? MiscStockId { get; set; }
        public int? TransferId { get; set; }
        public int? DeliveryId { get; set; }
        public Delivery Delivery { get; set; }
        [ForeignKey(nameof(SalesTransaction))]
        public int? SalesTransactionId { get; set; }
        public SalesTransaction SalesTransaction { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }
        #endregion

        #region Properties READ ONLY

        /// <summary>
        /// Each of these columns returns Quantity for its matching type and null otherwise, so
        /// summing a column over history rows adds only that type.
        /// </summary>
        public decimal? QuantityPurchased => StockTransactionTypeCOID == (int)StockTransactionTypes.PurchaseOrder ? Quantity : (decimal?)null;

        public decimal? QuantityReceived => StockTransactionTypeCOID == (int)StockTransactionTypes.Reception ? Quantity : (decimal?)null;

        /// <summary>
        /// Point-of-sale rows count as sold here and also as sent in QuantitySent, so one POS row
        /// appears in both columns.
        /// </summary>
        public decimal? QuantitySold => StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder || StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale ? Quantity : (decimal?)null;

        public decimal? QuantityMisc => StockTransactionTypeCOID == (int)StockTransactionTypes.MiscStockIn || StockTransactionTypeCOID == (int)StockTransactionTypes.MiscStockOut ? Quantity : (decimal?)null;

        /// <summary>
        /// This is the only per-type column that carries a sign: TransferIn gives +Quantity and
        /// TransferOut gives -Quantity, so 5 transferred out shows as -5.
        /// </summary>
        public decimal? QuantityTransferred => StockTransactionTypeCOID == (int)StockTransactionTypes.TransferIn ? Quantity : StockTransactionTypeCOID == (int)StockTransactionTypes.TransferOut ? -Quantity : (decimal?)null;

        public decimal? QuantityOnDeliveryNote => StockTransactionTypeCOID == (int)StockTransactionTypes.PutOnDeliveryNote ? Quantity : (decimal?)null;

        public decimal? QuantitySent => StockTransactionTypeCOID == (int)StockTransactionTypes.Delivery || StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale ? Quantity : (decimal?)null;

        /// <summary>
        /// Returns the first non-null document id in this fixed order, or 0 if none is set. For
        /// example, SalesOrderId 12 together with DeliveryId 40 yields 12.
        /// </summary>
        public int TransactionId => PurchaseOrderId ?? ReceptionId ?? SalesOrderId ?? MiscStockId ?? TransferId ?? SalesTransactionId ?? DeliveryId ?? 0;

        /// <summary>
        /// A misc-in or misc-out row that carries no MiscStockId counts as an inventory correction.
        /// </summary>
        public bool IsInventoryCorrection => MiscStockId == null && (StockTransactionTypeCOID == (int)StockTransactionTypes.MiscStockIn || StockTransactionTypeCOID == (int)StockTransactionTypes.MiscStockOut);

        /// <summary>
        /// Delta van de fysieke voorraad met aantal t.o.v. het productstockhistory totaal (Quantity staat altijd positief, dus + en - moeten op basis van het transactietype bepaald worden) 
        /// </summary>
        public decimal QuantityPhysicalDelta =>
            StockTransactionTypesRaiseThePhysicalStock.Contains((DraviNix.GenericData.StockTransactionTypes)StockTransactionTypeCOID) ? Quantity :
            StockTransactionTypesLowerThePhysicalStock.Contains((DraviNix.GenericData.StockTransactionTypes)StockTransactionTypeCOID) ? -Quantity : 0;

        #endregion Properties READ ONLY
    }
}
