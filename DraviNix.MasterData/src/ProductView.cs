/*
 * Read model over the ProductView table, sharing its key with Product. It gives summed purchase,
 * receipt, sales, shipment, miscellaneous and transfer quantities plus pricing and attribute text.
 * The derived stock figures treat every null sum as zero, so a product with no movements yields 0
 * rather than null.
 */
namespace DraviNix.MasterData
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("ProductView")]
    public class ProductView
    {
        /// <summary>
        /// The key is also the foreign key to Product, giving one view row per product.
        /// </summary>
        [ForeignKey("Product")]
        public int ProductViewId { get; set; }
        public decimal? PurchaseOrderQuantity { get; set; }
        public decimal? ReceivedQuantity { get; set; }
        public decimal? SalesOrderQuantity { get; set; }

        public decimal? MiscInQuantity { get; set; }
        public decimal? MiscOutQuantity { get; set; }
        /// <summary>
        /// Net miscellaneous movement. In 10 and out null gives 10.
        /// </summary>
        public decimal QuantityMisc { get { return this.MiscInQuantity.GetValueOrDefault() - this.MiscOutQuantity.GetValueOrDefault(); } }

        public decimal? TransferInQuantity { get; set; }
        public decimal? TransferOutQuantity { get; set; }
        /// <summary>
        /// Net transfer movement, with null counted as 0.
        /// </summary>
        public decimal QuantityTransfer { get { return (this.TransferInQuantity ?? 0) - (this.TransferOutQuantity ?? 0); } }

        /// <summary>
        /// Stock based on orders rather than movements. Example: purchase 100, misc in 5 and out 2,
        /// transfer in 0 and out 10, sales 40 gives 100 + 3 - 10 - 40 = 53.
        /// </summary>
        public decimal QuantityCommercialStock
        {
            get
            {
                return
                this.PurchaseOrderQuantity.GetValueOrDefault() +
                this.QuantityMisc +
                this.QuantityTransfer -
                this.SalesOrderQuantity.GetValueOrDefault()
                ;
            }
        }

        /// <summary>
        /// Stock based on goods received and sent. With the same misc and transfer, received 80 and
        /// sent 30 gives 80 + 3 - 10 - 30 = 43. QuantityOnDeliveryNote is not used here.
        /// </summary>
        public decimal QuantityPhysicalStock { get { return this.ReceivedQuantity.GetValueOrDefault() + this.QuantityMisc + this.QuantityTransfer - this.SentQuantity.GetValueOrDefault(); } }

        /// <summary>
        /// Ordered from suppliers but not yet received. Purchase 100 and received 80 gives 20.
        /// </summary>
        public decimal QuantityToBeReceived { get { return this.PurchaseOrderQuantity.GetValueOrDefault() - this.ReceivedQuantity.GetValueOrDefault(); } }
        public decimal? QuantityOnDeliveryNote { get; set; }
        public decimal? SentQuantity { get; set; }

        /// <summary>
        /// Ordered by customers but not yet sent. Sales 40 and sent 30 gives 10.
        /// </summary>
        public decimal QuantityToBeDelivered { get { return this.SalesOrderQuantity.GetValueOrDefault() - this.SentQuantity.GetValueOrDefault(); } }

        public string Collections { get; set; }


        public string Barcode { get; set; }
        public decimal? VatRate { get; set; }
        public string VatCode { get; set; }
        public decimal? Price { get; set; }
        public decimal? PurchasePrice { get; set; }
        public decimal? PurchaseDiscount { get; set; }
        public string PurchaseCurrencyCode { get; set; }
        public string SuppliersReference { get; set; }

        public string Color { get; set; }
        public string Size { get; set; }
        public string Attribute1Value { get; set; }
        public string Attribute2Value { get; set; }
        public string Attribute3Value { get; set; }
        public string Attribute4Value { get; set; }
        public string Attribute5Value { get; set; }


        public virtual Product Product { get; set; }


        /// <summary>
        /// Null without a purchase price. Otherwise the discount is taken as a percentage and the
        /// result is rounded to 2 decimals, halves away from zero. Price 19.99 with discount 12.5
        /// gives 17.49125, which becomes 17.49.
        /// </summary>
        [NotMapped]
        public decimal? PurchasePriceNet
        {
            get
            {
                return this.PurchasePrice == null ? (decimal?)null :
                    Math.Round(
                    this.PurchasePrice.Value * (1 - this.PurchaseDiscount.GetValueOrDefault() / 100),
                    2, MidpointRounding.AwayFromZero);
            }
        }
    }
}
