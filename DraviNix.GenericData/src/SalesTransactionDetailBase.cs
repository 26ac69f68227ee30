/*
 * Models one line of a sales transaction whose kind is not stored but inferred from which nullable
 * fields are set, and derives the line amounts from price, quantity and three discount fields. The
 * amounts form a chain: gross, minus a per-unit discount, minus a percentage, minus an assigned
 * discount. Each step works on the unrounded value of the one before, and rounded versions use two
 * decimals with midpoints away from zero. Missing values count as 0 in these amounts, and the
 * Display properties choose what to show per line kind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace DraviNix.GenericData
{
    public class SalesTransactionDetailBase
    {
        #region PROPERTIES

        public int? ProductId { get; set; }

        public int? PaymentMethodId { get; set; }

        public decimal? Quantity { get; set; }

        public decimal? Price { get; set; }

        public decimal? DiscountRate { get; set; }

        public decimal? DiscountAmount { get; set; }

        public decimal? DiscountAmountAssigned { get; set; }

        [MaxLength(50)]
        public string Description { get; set; }

        public decimal? AmountPayed { get; set; }

        #endregion

        #region NOT MAPPED PROPERTIES

        /// <summary>
        /// AMOUNT = *PRICE * QUANTITY
        /// </summary>
        public decimal LineTotalGrossUnRounded
        {
            get
            {
                return Price.GetValueOrDefault() * Quantity.GetValueOrDefault();
            }
        }

        /// <summary>
        /// AMOUNT = *PRICE * QUANTITY
        /// </summary>
        public decimal LineTotalGross
        {
            get
            {
                return Math.Round(LineTotalGrossUnRounded, 2, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// PRICE * QUANTITY - DISCOUNT AMOUNT * QUANTITy
        /// </summary>
        public decimal LineSubTotal2
        {
            get
            {
                return LineTotalGrossUnRounded - DiscountAmount.GetValueOrDefault() * Quantity.GetValueOrDefault();
            }
        }

        /// <summary>
        /// AMOUNT  = (PRICE * QUANTITY - DISCOUNT *QUANTITY)*(1-DISCOUNT_RATE)
        /// </summary>
        public decimal LineTotalNetUnRounded
        {
            get
            {
                // DiscountRate is a percentage. With price 10, quantity 3, DiscountAmount 1 and
                // DiscountRate 10, gross is 30, LineSubTotal2 is 27 and this is 24.3; a
                // DiscountAmountAssigned of 2 then makes the net-net 22.3.
                return LineSubTotal2 * (1 - (DiscountRate.GetValueOrDefault() / 100));
            }
        }

        /// <summary>
        /// AMOUNT  = (PRICE * QUANTITY - DISCOUNT * QUANTITY)*(1-DISCOUNT_RATE) - DISCOUNT_ASSIGNED
        /// </summary>
        public decimal LineTotalNetNetUnRounded
        {
            get
            {
                // The assigned discount is a whole-line amount, subtracted once after the rate has
                // been applied.
                return LineTotalNetUnRounded - DiscountAmountAssigned.GetValueOrDefault();
            }
        }


        public decimal LineTotalNet
        {
            get
            {
                // Rounds the unrounded net at the end instead of adding rounded parts, so 24.345
                // becomes 24.35.
                return Math.Round(LineTotalNetUnRounded, 2, MidpointRounding.AwayFromZero);
            }
        }

        public decimal LineTotalNetNet
        {
            get
            {
                return Math.Round(LineTotalNetNetUnRounded, 2, MidpointRounding.AwayFromZero);
            }
        }

        public decimal LineDiscount
        {
            get
            {
                // Gives DiscountAmount per unit times Quantity (taken once when Quantity is unset) plus
                // the DiscountRate share of LineSubTotal2; a missing DiscountAmount makes the sum null.
                decimal? intermediateResult = DiscountAmount * (Quantity ?? 1) + LineSubTotal2 * (DiscountRate.GetValueOrDefault() / 100);
                // Without DiscountAmount the sum above is null, so the result is
                // DiscountAmountAssigned or 0 and the rate share is not counted; with the earlier
                // example it is 3 + 2.7 = 5.70.
                return Math.Round(intermediateResult ?? DiscountAmountAssigned ?? 0, 2, MidpointRounding.AwayFromZero); 
            }
        }

        public int? VoucherId { get; set; }

        public int? VoucherTransactionTypeCOID { get; set; }
        /// <summary>
        /// NotMapped keeps this computed property out of the persisted model;
        /// VoucherTransactionTypeCOID holds the stored code.
        /// </summary>
        [NotMapped]
        public VoucherTransactionTypes VoucherTransactionType
        {
            get
            {
                // Reads .Value, so it throws InvalidOperationException when
                // VoucherTransactionTypeCOID is null; the cast does not check that the code is a
                // defined member.
                return (VoucherTransactionTypes)VoucherTransactionTypeCOID.Value;
            }
        }
        /// <summary>
        /// The difference in Euro introduced while rounding the payment
        /// </summary>
        public decimal? PaymentRoundingDifference { get; set; }

        public string Comment { get; set; }



        [NotMapped]
        public decimal? ActualAmountPayed
        {
            get
            {
                return _actualAmountPayed;
            }
            set
            {
                // Setting this also overwrites AmountPayed, while setting AmountPayed directly
                // leaves this backing field unchanged.
                _actualAmountPayed = value;
                AmountPayed = value;
            }
        }

        private decimal? _actualAmountPayed;

        /// <summary>
        /// Helper function to display the appropriate description either the description or the comment for comment lines
        /// </summary>
        public string DisplayDescription
        {
            get
            {
                return string.IsNullOrEmpty(Comment) ? Description : Comment;
            }
        }

        /// <summary>
        /// Helper function to display the quantity
        /// </summary>
        public decimal? DisplayQuantity
        {
            get
            {
                return Quantity;
            }
        }

        /// <summary>
        /// Helper function to display the price
        /// </summary>
        public decimal? DisplayPrice
        {
            get
            {
                return Price;
            }
        }

        [NotMapped]
        public SalesTransactionDetailTypes SalesTransactionDetailType
        {
            get
            {
                // The checks run in this order and the first match wins, so a line with both
                // ProductId and DiscountRate counts as Product, and a comment line is recognised
                // only when none of the five fields checked before it is set.
                if (ProductId.HasValue)
                    return SalesTransactionDetailTypes.Product;
                if (PaymentMethodId.HasValue)
                    return SalesTransactionDetailTypes.Payment;
                if (DiscountRate.HasValue)
                    return SalesTransactionDetailTypes.GlobalDiscountRate;
                if (DiscountAmount.HasValue)
                    return SalesTransactionDetailTypes.GlobalDiscountAmount;
                if (VoucherId.HasValue)
                    return SalesTransactionDetailTypes.Voucher;
                if (!string.IsNullOrEmpty(Comment))
                    return SalesTransactionDetailTypes.CommentLine;
                return SalesTransactionDetailTypes.Undefined;
            }
        }

        public decimal? DisplaySubTotal
        {
            get
            {
                // Product lines show the unrounded gross, payment and voucher lines the amount
                // paid; discount, comment and undefined lines show nothing.
                switch (SalesTransactionDetailType)
                {
                    case SalesTransactionDetailTypes.Product:
                        return LineTotalGrossUnRounded;
                    case SalesTransactionDetailTypes.Payment:
                        return AmountPayed;
                    case SalesTransactionDetailTypes.Voucher:
                        return AmountPayed;
                    default:
                        return null;
                }
            }
        }

        #endregion
    }
}
