/*
 * Holds one POS ticket line that can represent a product sale, a payment or a voucher, selected by
 * SalesTransactionDetailType. Most amount and discount fields come from
 * SalesTransactionDetailBase. This class adds keys, the parent link, line number, payment and VAT
 * references and a VAT amount. ISalesTransactionDetail is implemented explicitly, with each member
 * forwarding to the inherited property, so both views read and write the same state. Clone copies
 * a line's content for reuse without its identity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class SalesTransactionDetail
        : SalesTransactionDetailBase, ITransferable, ISalesTransactionDetail
    {
        [Key]
        public int SalesTransactionDetailId { get; set; }

        public int PosSalesTransactionDetailId { get; set; }
        public int SalesTransactionDetailStateCOID { get; set; }
        public int SalesTransactionId { get; set; }
        public SalesTransaction SalesTransaction { get; set; }

        public int LineNumber { get; set; }
        public Product Product { get; set; }

        public PaymentMethod PaymentMethod { get; set; }

        [MaxLength(50)]
        public string PaymentTransactionId { get; set; }

        [MaxLength(30)]
        public string PaymentBarcode { get; set; }

        /// <summary>
        /// Product lines show "description x quantity x price", and payment lines show
        /// "description: amount paid". Voucher lines and any other type return an empty string.
        /// </summary>
        public override string ToString()
        {
            switch (SalesTransactionDetailType)
            {
                case SalesTransactionDetailTypes.Product:
                    return $"{Description} x {Quantity} x {Price}";
                case SalesTransactionDetailTypes.Payment:
                    return $"{Description}: {AmountPayed}";
                case SalesTransactionDetailTypes.Voucher:
                    break;
                default:
                    break;
            }
            return "";
        }
        public int? VatId { get; set; }
        public Vat Vat { get; set; }

        public Voucher Voucher { get; set; }
        public decimal? PurchaseValue { get; set; }
        public decimal? MoneyInOutAmount { get; set; }


        #region NotMapped Properties

        /// <summary>
        /// Null when Product is not loaded or has no code.
        /// </summary>
        [NotMapped]
        public string DisplayReference => Product?.ProductCode;
        #endregion
        #region Calculated Fields

        /// <summary>
        /// Treats LineTotalNetNet as VAT-inclusive and extracts the VAT part: 121 at a rate of 21
        /// gives 121 × 21 / 121 = 21.00, rounded to two decimals away from zero. Vat must be
        /// loaded, because it is dereferenced.
        /// </summary>
        public decimal LineTotalVatAmount => decimal.Round(LineTotalNetNet * Vat.VatRate / (100m + Vat.VatRate), 2, System.MidpointRounding.AwayFromZero);
        #endregion
        /// <summary>
        /// Copies only the listed content fields. Both ids, SalesTransactionId, SalesTransaction,
        /// LineNumber, the PaymentMethod navigation, PurchaseValue, MoneyInOutAmount and
        /// ActualAmountPayed keep their default values. Product, Vat and Voucher are the same
        /// object references as in the source line.
        /// </summary>
        public SalesTransactionDetail Clone()
        {
            var clone = new SalesTransactionDetail
            {
                Description = Description,
                ProductId = ProductId,
                Product = Product,
                Quantity = Quantity,
                Price = Price,
                DiscountRate = DiscountRate,
                DiscountAmount = DiscountAmount,
                DiscountAmountAssigned = DiscountAmountAssigned,
                PaymentMethodId = PaymentMethodId,
                AmountPayed = AmountPayed,
                PaymentTransactionId = PaymentTransactionId,
                PaymentBarcode = PaymentBarcode,
                SalesTransactionDetailStateCOID = SalesTransactionDetailStateCOID,
                VatId = VatId,
                Vat = Vat,
                Voucher = Voucher,
                VoucherId = VoucherId
            };
            return clone;
        }

        #region Interface Implementation

        /// <summary>
        /// Explicit members are reachable only through an ISalesTransactionDetail reference. The
        /// two type members are read-only, while the others forward both get and set to the
        /// inherited properties.
        /// </summary>
        SalesTransactionDetailTypes ISalesTransactionDetail.SalesTransactionDetailType => SalesTransactionDetailType;

        string ISalesTransactionDetail.Description { get => Description; set => Description = value; }
        int? ISalesTransactionDetail.ProductId { get => ProductId; set => ProductId = value; }
        decimal? ISalesTransactionDetail.Quantity { get => Quantity; set => Quantity = value; }
        decimal? ISalesTransactionDetail.Price { get => Price; set => Price = value; }
        decimal? ISalesTransactionDetail.DiscountRate { get => DiscountRate; set => DiscountRate = value; }
        decimal? ISalesTransactionDetail.DiscountAmount { get => DiscountAmount; set => DiscountAmount = value; }
        decimal? ISalesTransactionDetail.DiscountAmountAssigned { get => DiscountAmountAssigned; set => DiscountAmountAssigned = value; }
        int? ISalesTransactionDetail.PaymentMethodId { get => PaymentMethodId; set => PaymentMethodId = value; }
        decimal? ISalesTransactionDetail.ActualAmountPayed { get => ActualAmountPayed; set => ActualAmountPayed = value; }
        decimal? ISalesTransactionDetail.AmountPayed { get => AmountPayed; set => AmountPayed = value; }
        int? ISalesTransactionDetail.VoucherId { get => VoucherId; set => VoucherId = value; }
        decimal? ISalesTransactionDetail.PaymentRoundingDifference { get => PaymentRoundingDifference; set => PaymentRoundingDifference = value; }
        VoucherTransactionTypes ISalesTransactionDetail.VoucherTransactionType => VoucherTransactionType;

        #endregion
    }

}
