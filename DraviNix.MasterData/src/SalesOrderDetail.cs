/*
 * Holds one sales order line with ordered quantity, unit prices, discount, VAT and the delivery
 * lines raised against it. Delivery progress is computed rather than stored. QuantityDelivered
 * walks DeliveryDetails and counts quantities by each delivery's state. QuantityDeliverable and
 * IsFullDelivered are built on that result. SubTotal relies on DiscountRateActual, which is not
 * stored and must be set by the caller before use.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.AccessControl;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class SalesOrderDetail : BaseEntity
    {
        public int SalesOrderDetailId { get; set; }
        public int SalesOrderId { get; set; }
        public SalesOrder SalesOrder { get; set; }

        public int? ProductId { get; set; }  // Product
        public Product Product { get; set; }   // Product
        [MaxLength(50)]
        public string Description { get; set; }  // Product
        public string Comment { get; set; }  // Product
        public decimal? QuantityOrdered { get; set; }

        [ForeignKey("Unit")]
        public int? UnitCOID { get; set; }
        public virtual Code Unit { get; set; }
        public decimal? PriceExVat { get; set; }  //Is Net if there are discounts, unit net price of product
        public decimal? PriceIncVat { get; set; }  //Is Net if there are discounts, unit net price of product
        public decimal? DiscountRate { get; set; }

        public bool IsPriceNet { get; set; }

        [ForeignKey("SalesDetailType")]
        public int SalesDetailTypeCOID { get; set; }
        public Code SalesDetailType { get; set; }

        public List<DeliveryDetail> DeliveryDetails { get; set; }

        public int? VatId { get; set; }
        public Vat Vat { get; set; }

        #region Not Mapped

        [NotMapped]
        public decimal? QuantityDelivered
        {
            get
            {

                var qty = 0M;
                // Needs DeliveryDetails and each detail's Delivery loaded. Open deliveries count
                // their planned QuantityToDeliver. Sent, confirmed and invoiced deliveries count
                // the actual QuantityDelivered. ReadyToSend, PartiallyDelivered and any other
                // state add nothing.
                foreach (var deliveryDetail in DeliveryDetails)
                    switch ((DeliveryStates)deliveryDetail.Delivery.DeliveryStateCOID)
                    {
                        case DeliveryStates.Open:
                            qty += deliveryDetail.QuantityToDeliver.GetValueOrDefault();
                            break;
                        case DeliveryStates.Sent:
                        case DeliveryStates.DeliveryConfirmed:
                        case DeliveryStates.Invoiced:
                            qty += deliveryDetail.QuantityDelivered.GetValueOrDefault();
                            break;
                        case DeliveryStates.ReadyToSend:
                            break;
                        case DeliveryStates.PartiallyDelivered:
                            break;
                    }
                return qty;
            }
        }
        /// <summary>
        /// Ordered 10 with 4 counted as delivered gives 6. The result turns negative if more was
        /// counted than ordered.
        /// </summary>
        public decimal QuantityDeliverable =>
                    (QuantityOrdered.GetValueOrDefault() - QuantityDelivered.GetValueOrDefault());


        /// <summary>
        /// Tijdelijk aantal met te verwerken items
        /// </summary>
        [NotMapped]
        public decimal? QuantityToDeliver { get; set; }

        /// <summary>
        /// Null for deleted lines, lines without a quantity and lines with neither price. The two
        /// prices are added, with a missing one counting as zero. Quantity 4, PriceExVat 5 and
        /// DiscountRateActual 10 give 4 × 5 × 0.9 = 18.
        /// </summary>
        public decimal? SubTotal => !IsDeleted && QuantityOrdered != null &&
                                    (PriceExVat != null || PriceIncVat != null)
            ? QuantityOrdered.Value * (PriceExVat.GetValueOrDefault() + PriceIncVat.GetValueOrDefault()) *
              (1 - DiscountRateActual.GetValueOrDefault() / 100)
            : default(decimal?);
        /// <summary>
        /// A null value counts as no discount in SubTotal.
        /// </summary>
        [NotMapped]
        public decimal? DiscountRateActual { get; set; }

        /// <summary>
        /// Exact equality: over-delivery gives false, and a line with nothing ordered and nothing
        /// delivered gives true.
        /// </summary>
        public bool IsFullDelivered => QuantityDelivered.GetValueOrDefault() ==
                                       QuantityOrdered.GetValueOrDefault();
        #endregion
    }
}
