/*
 * Represents one line of a sales transaction: a product sale, a payment, a global discount, a
 * voucher movement, money in or out, or a comment. The kind of line follows from which fields are
 * filled. Stored columns hold ids and amounts, while the [NotMapped] members compute line totals,
 * discounts, display values and bill-of-material flags in memory. The totals form a chain: gross,
 * then per-unit discount, then percentage discount, then assigned discount, then an ex-VAT amount.
 * CopyFrom converts a catering table line into this type, Clone makes a copy without key or
 * transaction link, and IsUpdateAllowed tells callers whether the line's state permits edits.
 */
using DraviNix.GenericData;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    public class SalesTransactionDetail : ITransferable, ISalesTransactionDetail
    {
        [Key]
        public int SalesTransactionDetailId { get; set; }
        public int SalesTransactionDetailStateCOID { get; set; }

        public int SalesTransactionId { get; set; }
        public SalesTransaction SalesTransaction { get; set; }

        public int LineNumber { get; set; }
        [MaxLength(50)]
        public string Description { get; set; }

        public int? ProductId { get; set; }
        public Product Product { get; set; }
        public int? ProductCategoryId { get; set; }
        public virtual ProductCategory ProductCategory { get; set; }

        public decimal? Quantity { get; set; }
        public decimal? Price { get; set; }
        public decimal? DiscountRate { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountAmountAssigned { get; set; }

        public int? PaymentMethodId { get; set; }
        public PaymentMethod PaymentMethod { get; set; }

        public decimal? AmountPayed { get; set; }

        [MaxLength(50)]
        public string PaymentTransactionId { get; set; }
        [MaxLength(30)]
        public string PaymentBarcode { get; set; }

        public int? VoucherId { get; set; }
        public Voucher Voucher { get; set; }
        public int? VoucherTransactionTypeCOID { get; set; }

        [NotMapped]
        public VoucherTransactionTypes VoucherTransactionType
        {
            // Casts VoucherTransactionTypeCOID with .Value, so reading this while the column is
            // null throws InvalidOperationException. ToString and DisplaySubTotal read it only for
            // voucher lines.
            get { return (VoucherTransactionTypes)VoucherTransactionTypeCOID.Value; }
        }

        public int? VatId { get; set; }
        public Vat Vat { get; set; }

        public decimal? PaymentRoundingDifference { get; set; }

        public string Comment { get; set; }
        public decimal? MoneyInOutAmount { get; set; }

        /// <summary>
        /// Takes values from a catering table line, including the Product and PaymentMethod
        /// references. DiscountAmountAssigned and the key and transaction ids keep their current
        /// values.
        /// </summary>
        public void CopyFrom(CateringTableSalesTransactionDetail DetailToCopyFrom)
        {
            this.SalesTransactionDetailStateCOID = DetailToCopyFrom.SalesTransactionDetailStateCOID;

            this.LineNumber = DetailToCopyFrom.LineNumber;
            this.Description = DetailToCopyFrom.Description;

            this.ProductId = DetailToCopyFrom.ProductId;
            this.Product = DetailToCopyFrom.Product;
            this.Quantity = DetailToCopyFrom.Quantity;
            this.Price = DetailToCopyFrom.Price;
            this.DiscountRate = DetailToCopyFrom.DiscountRate;
            this.DiscountAmount = DetailToCopyFrom.DiscountAmount;

            this.PaymentMethodId = DetailToCopyFrom.PaymentMethodId;
            this.PaymentMethod = DetailToCopyFrom.PaymentMethod;
            this.AmountPayed = DetailToCopyFrom.AmountPayed;
            this.PaymentTransactionId = DetailToCopyFrom.PaymentTransactionId;
            this.PaymentBarcode = DetailToCopyFrom.PaymentBarcode;
            // Goes through the ActualAmountPayed setter, which stores the value in the backing
            // field and writes it back to AmountPayed, so both hold the copied amount. It must
            // come after the AmountPayed assignment so that it reads the copied value.
            this.ActualAmountPayed = this.AmountPayed;

            this.VatId = DetailToCopyFrom.VatId;
            this.Vat = DetailToCopyFrom.Vat;

            this.Comment = DetailToCopyFrom.Comment;
        }

        /// <summary>
        /// Shallow copy: references such as Product, Vat and Voucher are shared. The key,
        /// SalesTransactionId, LineNumber, Comment, MoneyInOutAmount, PaymentRoundingDifference and
        /// the bill-of-material fields keep their defaults. _actualAmountPayed is set directly, so
        /// the ActualAmountPayed setter does not run and AmountPayed keeps its own copied value.
        /// </summary>
        public SalesTransactionDetail Clone()
        {
            var c = new SalesTransactionDetail()
            {
                Description = this.Description,

                ProductId = this.ProductId,
                Product = this.Product,
                Quantity = this.Quantity,
                Price = this.Price,
                PriceDefault = this.PriceDefault,
                PriceEnteredManually = this.PriceEnteredManually,
                DiscountRate = this.DiscountRate,
                DiscountAmount = this.DiscountAmount,

                PaymentMethodId = this.PaymentMethodId,
                AmountPayed = this.AmountPayed,
                _actualAmountPayed = this._actualAmountPayed,
                PaymentTransactionId = this.PaymentTransactionId,
                PaymentBarcode = this.PaymentBarcode,
                SalesTransactionDetailStateCOID = this.SalesTransactionDetailStateCOID,

                VatId = this.VatId,
                Vat = this.Vat,
                Voucher = this.Voucher,
                VoucherId = this.VoucherId,
                VoucherTransactionTypeCOID = this.VoucherTransactionTypeCOID
            };
            return c;
        }

        /// <summary>
        /// A line in the corrected, deleted, correction or undeleteable state is locked. Any other
        /// state returns Succes with an empty message.
        /// </summary>
        public Tuple<ErrorCodes, string> IsUpdateAllowed()
        {
            // Corrected and Deleted lines share one error code and message; the messages are Dutch
            // text meant for the user.
            if (this.SalesTransactionDetailStateCOID == (int)SalesTransactionDetailStates.Corrected || this.SalesTransactionDetailStateCOID == (int)SalesTransactionDetailStates.Deleted)
                return new Tuple<ErrorCodes, string>(ErrorCodes.CannotUpdateDeletedLine, "Deze lijn werd geschrapt en kan niet gewijzigd worden");

            else if (this.SalesTransactionDetailStateCOID == (int)SalesTransactionDetailStates.Correction)
                return new Tuple<ErrorCodes, string>(ErrorCodes.CannotUpdateCorrectionLine, "Dit is een correctielijn en kan niet gewijzigd worden");
            else if (this.SalesTransactionDetailStateCOID == (int)SalesTransactionDetailStates.NormalUndeleteable)
                return new Tuple<ErrorCodes, string>(ErrorCodes.CannotUpdateThisLine, "Kan deze lijn niet wijzigen of verwijderen");
            else
                return new Tuple<ErrorCodes, string>(ErrorCodes.Succes, "");
        }

        [NotMapped]
        public bool IsBomParent { get; set; }
        [NotMapped]
        public Guid? BomIdentifier { get; set; }
        /// <summary>
        /// A line with a BomIdentifier and IsBomParent false is a child; a line without an
        /// identifier is never a child, whatever IsBomParent says.
        /// </summary>
        [NotMapped]
        public bool IsBomChild
        {
            get { return (this.BomIdentifier != null) && !this.IsBomParent; }
        }
        [NotMapped]
        public decimal? BomChildQuantity { get; set; }
        [NotMapped]
        public bool BomPrintThisLineOnReceipt { get; set; }

        /// <summary>
        /// Cached ticket data.
        /// Data die enkel op tickets gedrukt wordt: orderprinters, keukens, bbq, etc.
        /// </summary>
        [NotMapped]
        public string TicketData { get; set; }
        /// <summary>
        /// A missing Vat reference gives rate 0, so the ex-VAT amounts then equal the amounts
        /// including VAT.
        /// </summary>
        [NotMapped]
        public decimal VatRate => Vat?.VatRate ?? 0;
        [NotMapped]
        public decimal PriceDefault { get; set; }
        [NotMapped]
        public decimal? PriceEnteredManually { get; set; }
        /// <summary>
        /// VatRate is a percentage: Price 12.10 at rate 21 gives 12.10 / 1.21 = 10.00, and a null
        /// Price gives 0.
        /// </summary>
        [NotMapped]
        public decimal? PriceExVat => Price == null ? 0 : Price / (1M + VatRate / 100M);

        /// <summary>
        /// The first filled field in this order decides the kind, so a line with both ProductId and
        /// DiscountRate is a Product line. A MoneyInOutAmount of 0 or less counts as MoneyOUT. The
        /// setter throws, so the kind changes only when these fields change.
        /// </summary>
        [NotMapped]
        public SalesTransactionDetailTypes SalesTransactionDetailType
        {
            get
            {
                if (this.ProductId != null)
                    return SalesTransactionDetailTypes.Product;
                else if (this.PaymentMethodId != null)
                    return SalesTransactionDetailTypes.Payment;
                else if (this.DiscountRate != null)
                    return SalesTransactionDetailTypes.GlobalDiscountRate;
                else if (this.DiscountAmount != null)
                    return SalesTransactionDetailTypes.GlobalDiscountAmount;
                else if (this.VoucherId != null)
                    return SalesTransactionDetailTypes.Voucher;
                else if (this.MoneyInOutAmount != null)
                    return this.MoneyInOutAmount > 0 ? SalesTransactionDetailTypes.MoneyIN : SalesTransactionDetailTypes.MoneyOUT;
                else if (!string.IsNullOrEmpty(this.Comment))
                    return SalesTransactionDetailTypes.CommentLine;
                else
                    return SalesTransactionDetailTypes.Undefined;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        [NotMapped]
        private decimal? _actualAmountPayed;
        /// <summary>
        /// Writing this also overwrites AmountPayed, but writing AmountPayed alone leaves this
        /// value unchanged.
        /// </summary>
        [NotMapped]
        public decimal? ActualAmountPayed
        {
            get
            {
                return _actualAmountPayed;
            }
            set
            {
                _actualAmountPayed = value;
                this.AmountPayed = value;
            }
        }
        /// <summary>
        /// Example of the totals chain, with missing values counted as zero. Price 10 and Quantity
        /// 3 give gross 30. A DiscountAmount of 1 per unit gives subtotal 27. DiscountRate 10 gives
        /// net 24.30. DiscountAmountAssigned 0.30 gives net-net 24.00. At VAT 21 the ex-VAT total
        /// is 24 / 1.21 = 19.8347, rounded to 19.83.
        /// </summary>
        [NotMapped]
        public decimal LineTotalGross => (this.Price ?? 0) * (this.Quantity ?? 0);

        [NotMapped]
        public decimal LineSubTotal2 => LineTotalGross - ((this.DiscountAmount ?? 0) * (this.Quantity ?? 0));

        [NotMapped]
        public decimal LineTotalNetUnRounded => (LineSubTotal2) * (1M - ((this.DiscountRate ?? 0) / 100M));

        /// <summary>
        /// Rounds to cents with midpoints away from zero, so 2.345 becomes 2.35 and -2.345 becomes
        /// -2.35.
        /// </summary>
        [NotMapped]
        public decimal LineTotalNet => Math.Round(this.LineTotalNetUnRounded, 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Subtracts the assigned discount from the unrounded net total, so rounding happens only
        /// once, in LineTotalNetNet.
        /// </summary>
        [NotMapped]
        public decimal LineTotalNetNetUnRounded => this.LineTotalNetUnRounded - (this.DiscountAmountAssigned ?? 0);

        [NotMapped]
        public decimal LineTotalNetNet => Math.Round(this.LineTotalNetNetUnRounded, 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Divides the unrounded net-net amount, not the rounded one, and rounds only the result.
        /// </summary>
        [NotMapped]
        public decimal LineTotalExVat => Math.Round(this.LineTotalNetNetUnRounded / (1M + this.VatRate / 100M), 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Covers only the per-unit and percentage discounts, not DiscountAmountAssigned: in the
        /// example above, 30 - 24.30 = 5.70.
        /// </summary>
        [NotMapped]
        public decimal LineDiscount => LineTotalGross - LineTotalNet;
        [NotMapped]
        public decimal GlobalDiscountAmount { get; set; }
        [NotMapped]
        private decimal _discountAmountAssignedFromDiscountAmount;
        /// <summary>
        /// Both setters recompute DiscountAmountAssigned as the sum of the two parts: 0.20 from an
        /// amount and 0.10 from a rate give 0.30. Setting DiscountAmountAssigned directly changes
        /// neither part.
        /// </summary>
        [NotMapped]
        public decimal DiscountAmountAssignedFromDiscountAmount
        {
            get
            {
                return _discountAmountAssignedFromDiscountAmount;
            }
            set
            {
                _discountAmountAssignedFromDiscountAmount = value;
                this.DiscountAmountAssigned = (_discountAmountAssignedFromDiscountAmount + _discountAmountAssignedFromDiscountRate);
            }
        }
        [NotMapped]
        private decimal _discountAmountAssignedFromDiscountRate;
        [NotMapped]
        public decimal DiscountAmountAssignedFromDiscountRate
        {
            get
            {
                return _discountAmountAssignedFromDiscountRate;
            }
            set
            {
                _discountAmountAssignedFromDiscountRate = value;
                this.DiscountAmountAssigned = (_discountAmountAssignedFromDiscountAmount + _discountAmountAssignedFromDiscountRate);
            }
        }

        [NotMapped]
        public string BloxWorkOrderPayed { get; set; }

        /// <summary>
        /// Uses the derived line kind, and lines of any other kind return an empty string. Voucher
        /// lines show AmountPayed for an incoming voucher and Price for any other voucher
        /// transaction type.
        /// </summary>
        public override string ToString()
        {
            switch (this.SalesTransactionDetailType)
            {
                case SalesTransactionDetailTypes.Product:
                    return $"{this.Description} x {this.Quantity} x {this.Price}";
                case SalesTransactionDetailTypes.Payment:
                    return $"{this.Description}: {this.AmountPayed}";
                case SalesTransactionDetailTypes.Voucher:
                    if (this.VoucherTransactionType == VoucherTransactionTypes.In)
                        return $"Bon In: {this.AmountPayed}";
                    else
                        return $"Bon uit: {this.Price}";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Null when the Product reference is not loaded, even if ProductId is set.
        /// </summary>
        [NotMapped]
        public string DisplayReference => this.Product == null ? null : this.Product.ProductCode;

        [NotMapped]
        public string DisplayDescription
        {
            get
            {
                return string.IsNullOrEmpty(this.Comment) ? this.Description : this.Comment;     //If there is a comment ont he detail, we use it instead of description. That way we can add text when using a double click wich does not have its own line.
            }
        }

        [NotMapped]
        public decimal? DisplayQuantity => this.Quantity;
        [NotMapped]
        public decimal? DisplayPrice => this.Price;
        /// <summary>
        /// Signed amount for the line display. Payments and incoming vouchers are negated, both
        /// global discount kinds show GlobalDiscountAmount, and money in/out, comment and undefined
        /// lines give null.
        /// </summary>
        [NotMapped]
        public decimal? DisplaySubTotal
        {
            get
            {
                switch (this.SalesTransactionDetailType)
                {
                    case SalesTransactionDetailTypes.Product:
                        return this.LineTotalNet;
                    case SalesTransactionDetailTypes.Payment:
                        return -ActualAmountPayed;
                    case SalesTransactionDetailTypes.GlobalDiscountAmount:
                        return this.GlobalDiscountAmount;
                    case SalesTransactionDetailTypes.GlobalDiscountRate:
                        return this.GlobalDiscountAmount;
                    case SalesTransactionDetailTypes.Voucher:
                        if (this.VoucherTransactionType == VoucherTransactionTypes.In)
                            return -this.AmountPayed;
                        else
                            return this.Price;
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// The first match wins. A nonzero rate shows as, for example, -10%. Next, a nonzero
        /// per-unit amount shows with a euro sign. Last, when Price differs from a nonzero
        /// PriceDefault, the default price is shown: Price 8 with PriceDefault 10 shows 10.
        /// </summary>
        [NotMapped]
        public string DisplayDiscount
        {
            get
            {
                if ((DiscountRate ?? 0) != 0)
                {
                    return $"-{this.DiscountRate}%";
                }
                if ((DiscountAmount ?? 0) != 0)
                {
                    return $"-{this.DiscountAmount}€";
                }
                if (Price != PriceDefault && PriceDefault != 0)
                {
                    return $"{this.PriceDefault}";
                }
                return "";
            }
        }
    }
}
