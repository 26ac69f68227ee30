/*
 * Holds a sales order header as an entity that covers both quotes and orders, told apart by
 * SalesOrderTypeCOID. It links customer, delivery address, warehouse, price list, delivery and
 * payment conditions, sales contact and its lines, and keeps document and stock history lists. A
 * few read-only properties build display text, and Comment lives inside the inherited JSON data
 * rather than in its own column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Claims;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class SalesOrder : BaseEntity
    {
        public int SalesOrderId { get; set; }

        public int SalesOrderNumber { get; set; }
        [ForeignKey("SalesOrderType")]
        public int SalesOrderTypeCOID { get; set; }
        public Code SalesOrderType { get; set; }

        [ForeignKey("SalesOrderState")]
        public int SalesOrderStateCOID { get; set; }
        public Code SalesOrderState { get; set; }

        public DateTime OrderDate { get; set; }
        public DateTime? RequestedDeliveryDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        [ForeignKey("Customer")]
        public int CustomerId { get; set; }
        public Company Customer { get; set; }

        [ForeignKey("DeliveryAddress")]
        public int? DeliveryAddressId { get; set; } // CompanyAddress
        public CompanyAddress DeliveryAddress { get; set; }

        // Don't merge Code into CompanyAddress, No possibility for comparison
        public int WarehouseId { get; set; }
        public Warehouse Warehouse { get; set; }

        public bool AllowPartialDelivery { get; set; }

        /// <summary>
        /// Self-reference to another SalesOrder row. It is nullable, so orders without a source
        /// have none.
        /// </summary>
        [ForeignKey("SalesOrdersSourceQuote")]
        public int? SalesOrdersSourceQuoteId { get; set; }
        public SalesOrder SalesOrdersSourceQuote { get; set; }

        public int PriceListId { get; set; }
        public PriceList PriceList { get; set; }

        [MaxLength(50)]
        public string CustomersReference { get; set; }

        public List<SalesOrderDetail> SalesOrderDetail { get; set; }

        /// <summary>
        /// Combined with SalesOrderNumber for display: number 1042 with version 3 shows as
        /// "1042-3".
        /// </summary>
        public int VersionNumber { get; set; }

        public int DeliveryConditionId { get; set; }
        public DeliveryCondition DeliveryCondition { get; set; }

        public int PaymentConditionId { get; set; }
        public PaymentCondition PaymentCondition { get; set; }

        public decimal? GlobalDiscount { get; set; }

        public List<DocumentHistory> DocumentHistories { get; set; }
        public List<ProductStockHistory> ProductStockHistories { get; set; }
        /// <summary>
        /// Only the Quote type shows "Offerte". Every other type code, including unknown ones,
        /// shows "Bestelling".
        /// </summary>
        public string SalesOrderTypeText => SalesOrderTypeCOID == (int)SalesOrderTypes.Quote
            ? "Offerte"
            : "Bestelling";
        public string SalesOrderNumberText => $"{SalesOrderNumber}-{VersionNumber}";

        [ForeignKey("User")]
        public int? SalesContactId { get; set; }
        public User User { get; set; }


        /// <summary>
        /// Not a column: reads and writes the Comment member of JSONDataAsDynamic, so the value is
        /// persisted only as part of that JSON data.
        /// </summary>
        [NotMapped]
        public string Comment { get => JSONDataAsDynamic.Comment; set => JSONDataAsDynamic.Comment = value; }
    }
}
