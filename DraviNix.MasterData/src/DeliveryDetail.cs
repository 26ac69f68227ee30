/*
 * One line of a delivery, optionally tied to a sales order line and a product, holding quantities,
 * prices, VAT, unit and back-order handling. QuantityActual picks the quantity from the parent
 * delivery's state, and Volume and Weight build on it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class DeliveryDetail
    {
        public int DeliveryDetailId
        { get; set; }

        [ForeignKey("Delivery")]
        public int DeliveryId
        { get; set; }
        public Delivery Delivery
        { get; set; }

        public int? SalesOrderDetailId
        { get; set; }
        public SalesOrderDetail SalesOrderDetail
        { get; set; }

        public int? ProductId
        { get; set; }
        public Product Product
        { get; set; }


        [MaxLength(50)]
        public string Description
        { get; set; }

        public string Comment
        { get; set; }

        public decimal? QuantityToDeliver
        { get; set; }

        public decimal? QuantityDelivered
        { get; set; }

        /// <summary>
        /// An open delivery uses the planned quantity; any other state uses the delivered one, and
        /// Delivery must be loaded. For example, with 4 to deliver and 3 delivered, the result is 4
        /// while the delivery is open and 3 after it leaves that state.
        /// </summary>
        public decimal? QuantityActual => Delivery.DeliveryStateCOID == (int)DeliveryStates.Open ? QuantityToDeliver : QuantityDelivered;


        public decimal? PriceExVat
        { get; set; }

        public decimal? PriceIncVat
        { get; set; }

        public decimal? DiscountRate
        { get; set; }

        public bool IsPriceNet
        { get; set; }


        [ForeignKey("SalesDetailType")]
        public int SalesDetailTypeCOID { get; set; }
        public Code SalesDetailType
        { get; set; }



        [ForeignKey("Unit")]
        public int? UnitCOID { get; set; }
        public virtual Code Unit
        { get; set; }


        public int? VatId
        { get; set; }
        public Vat Vat
        { get; set; }






        [ForeignKey("BackOrderStateCode")]
        public int BackOrderStateCOID { get; set; }
        public Code BackOrderStateCode
        { get; set; }


        /// <summary>
        /// Not mapped; the enum value is the stored code key itself.
        /// </summary>
        [NotMapped]
        public BackOrderStates BackOrderState
        {
            get { return (BackOrderStates)BackOrderStateCOID; }
            set { BackOrderStateCOID = (int)value; }
        }


        public bool? PutBackInStock
        { get; set; }

        public bool? MakeCreditNote
        { get; set; }





        /// <summary>
        /// A missing product or quantity counts as zero. For example, product weight 2.5 and an
        /// actual quantity of 4 give Weight 10; Volume works the same way.
        /// </summary>
        public decimal Volume => (Product?.Volume ?? 0) * QuantityActual.GetValueOrDefault();
        public decimal Weight => (Product?.Weight ?? 0) * QuantityActual.GetValueOrDefault();
    }
}
