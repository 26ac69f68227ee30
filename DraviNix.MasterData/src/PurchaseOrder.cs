/*
 * Models a purchase order to one supplier, for delivery to a warehouse or, when one is set, to a
 * drop-shipment company. The order carries its lines, comments, buyer, and document and stock
 * histories. The read-only Delivery properties choose the address source in one place, and
 * IsPartiallyReceived checks the lines.
 */
using DraviNix.GenericData;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace DraviNix.MasterData
{
    public class PurchaseOrder : BaseEntity
    {
        public PurchaseOrder()
        {
            // Starts the detail list and the document history list empty, so lines and history
            // entries can be added to a new order straight away.
            this.PurchaseOrderDetail = new List<PurchaseOrderDetail>();
            DocumentHistories = new List<DocumentHistory>();
        }

        #region Properties

        public int PurchaseOrderId { get; set; }

        public int PurchaseOrderNumber { get; set; }

        #region PurchaseOrderState

        [ForeignKey(nameof(PurchaseOrderState))]
        public int PurchaseOrderStateCOID { get; set; }

        public Code PurchaseOrderState { get; set; }

        #endregion PurchaseOrderState

        public DateTime OrderDate { get; set; }

        public DateTime? RequestedDeliveryDate { get; set; }

        #region Supplier

        [ForeignKey(nameof(Supplier))]
        public int SupplierId { get; set; }

        public Company Supplier { get; set; }

        #endregion Supplier

        #region Warehouse

        public int WarehouseId { get; set; }

        public Warehouse Warehouse { get; set; }

        #endregion Warehouse

        #region DropShipmentCompany

        /// <summary>
        /// The Delivery properties check the DropShipmentCompany navigation rather than this id, so
        /// the company must be loaded for its address to be used.
        /// </summary>
        [ForeignKey(nameof(DropShipmentCompany))]
        public int? DropShipmentCompanyId { get; set; }

        public Company DropShipmentCompany { get; set; }

        #endregion DropShipmentCompany

        public bool AllowPartialDelivery { get; set; }

        #region Reference

        [MaxLength(50)]
        public string OurReference { get; set; }

        #endregion Reference

        public List<PurchaseOrderDetail> PurchaseOrderDetail { get; set; }

        #region CommentInternal

        public string CommentInternal { get; set; }

        #endregion CommentInternal

        #region CommentExternal

        public string CommentExternal { get; set; }

        #endregion CommentExternal

        public int VersionNumber { get; set; }

        #region DocumentHistories

        public virtual List<DocumentHistory> DocumentHistories { get; set; }

        #endregion DocumentHistories

        #region ProductStockHistories

        public virtual List<ProductStockHistory> ProductStockHistories { get; set; }

        #endregion ProductStockHistories

        #region Buyer

        [ForeignKey(nameof(Buyer))]
        public int? BuyerId { get; set; }
        public User Buyer { get; set; }

        #endregion Buyer

        #endregion

        #region Read Only

        /// <summary>
        /// Each Delivery value comes from the drop-shipment company when one is loaded and
        /// otherwise from Warehouse, which must then be loaded.
        /// </summary>
        public string DeliveryName => DropShipmentCompany != null ? DropShipmentCompany.Name : this.Warehouse.Name;
        public string DeliveryName2 => DropShipmentCompany != null ? DropShipmentCompany.Name2 : this.Warehouse.Name2;
        public string DeliveryAddress => DropShipmentCompany != null ? DropShipmentCompany.Address : this.Warehouse.Address;
        public string DeliveryAddress2 => DropShipmentCompany != null ? DropShipmentCompany.Address2 : this.Warehouse.Address2;
        public string DeliveryZip => DropShipmentCompany != null ? DropShipmentCompany.Zip : this.Warehouse.Zip;
        public string DeliveryCity => DropShipmentCompany != null ? DropShipmentCompany.City : this.Warehouse.City;
        /// <summary>
        /// Only the country falls back further: a warehouse without a Country gives an empty
        /// string.
        /// </summary>
        public string DeliveryCountry => DropShipmentCompany != null ? DropShipmentCompany.CountryName : this.Warehouse.Country?.Name ?? "";
        public string DeliveryContactName => DropShipmentCompany != null ? DropShipmentCompany.ContactName : this.Warehouse.ContactName;

        #endregion
        #region IsPartiallyReceived READ ONLY

        /// <summary>
        /// True once any line that is not deleted has a received quantity above zero. An order with
        /// no lines, or with only deleted lines, gives false.
        /// </summary>
        public bool IsPartiallyReceived => PurchaseOrderDetail.Any(pod => !pod.IsDeleted && pod.QuantityReceived > 0);

        #endregion IsPartiallyReceived READ ONLY

    }
}
