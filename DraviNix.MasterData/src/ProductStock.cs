/*
 * Keeps running stock totals for one product in one warehouse, one nullable total for each kind of
 * movement. Available, commercial and physical stock are derived from these totals, and each
 * derivation treats a null total as 0.
 */
using Newtonsoft.Json;
using DraviNix.GenericData;
using System;
using System.ComponentModel.DataAnnotations;

namespace DraviNix.MasterData
{
    public class ProductStock : BaseEntity, ISyncable
    {
        #region Properties

        public int ProductStockId { get; set; }

        public int ProductId { get; set; }
        public Product Product { get; set; }

        public int WarehouseId { get; set; }
        public Warehouse Warehouse { get; set; }

        public decimal? PurchaseOrderQuantity { get; set; }

        public decimal? ReceivedQuantity { get; set; }

        /// <summary>
        /// Alleen orders ivm commercieel totaal aantal
        /// </summary>
        public decimal? SalesOrderQuantity { get; set; }

        public decimal? MiscInQuantity { get; set; }

        public decimal? MiscOutQuantity { get; set; }

        public decimal? TransferInQuantity { get; set; }

        public decimal? TransferOutQuantity { get; set; }

        [Timestamp]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Aantal op afleveringen.
        /// </summary>
        public decimal? QuantityOnDeliveryNote { get; set; }

        /// <summary>
        /// Verstuurd aantal.
        /// </summary>
        public decimal? SentQuantity { get; set; }

        #endregion

        #region Properties READ ONLY

        /// <summary>
        /// Received plus misc in, minus misc out, plus transfer in, minus transfer out, minus what
        /// is on delivery notes. For example, 100 + 5 - 2 + 10 - 3 - 20 = 90.
        /// </summary>
        public decimal QuantityAvailableForDelivery => ReceivedQuantity.GetValueOrDefault() + MiscInQuantity.GetValueOrDefault() - MiscOutQuantity.GetValueOrDefault() + TransferInQuantity.GetValueOrDefault() - TransferOutQuantity.GetValueOrDefault() - QuantityOnDeliveryNote.GetValueOrDefault();

        public decimal CommercialStockQuantity => GetCommercialStockQuantity(this);

        public decimal PhysicalStockQuantity => GetPhysicalStockQuantity(this);

        /// <summary>
        /// Commercial stock starts from the ordered quantity rather than the received quantity and
        /// subtracts sales orders. For example, ordered 120, misc +5/-2, transfers +10/-3 and sold
        /// 30 give 100. This delegate is an instance field, so each object can have it replaced.
        /// </summary>
        public Func<ProductStock, decimal> GetCommercialStockQuantity = ps => ps.PurchaseOrderQuantity.GetValueOrDefault() + ps.MiscInQuantity.GetValueOrDefault() - ps.MiscOutQuantity.GetValueOrDefault() + ps.TransferInQuantity.GetValueOrDefault() - ps.TransferOutQuantity.GetValueOrDefault() - ps.SalesOrderQuantity.GetValueOrDefault();

        /// <summary>
        /// Physical stock uses the received quantity and subtracts what was sent. This delegate is
        /// static, so replacing it changes the result for every ProductStock.
        /// </summary>
        public static Func<ProductStock, decimal> GetPhysicalStockQuantity = ps => ps.ReceivedQuantity.GetValueOrDefault() + ps.MiscInQuantity.GetValueOrDefault() - ps.MiscOutQuantity.GetValueOrDefault() + ps.TransferInQuantity.GetValueOrDefault() - ps.TransferOutQuantity.GetValueOrDefault() - ps.SentQuantity.GetValueOrDefault();

        #endregion Properties READ ONLY
    }
}
