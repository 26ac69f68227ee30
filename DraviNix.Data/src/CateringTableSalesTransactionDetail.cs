/*
 * Holds one sales transaction line that belongs to a catering table, with its own key plus the ids
 * of the table and of a SalesTransactionDetail. CopyFrom fills the line's state, product, amounts,
 * payment and VAT values from a SalesTransactionDetail, and SalesTransactionDetail.CopyFrom copies
 * in the other direction, so a line can be carried between the two types. The
 * ISalesTransactionDetail members that have no stored counterpart here throw NotSupportedException
 * on every get and set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    public class CateringTableSalesTransactionDetail : ISalesTransactionDetail
    {
        public int CateringTableSalesTransactionDetailId { get; set; }

        public int CateringTableId { get; set; }
        public int SalesTransactionDetailId { get; set; }

        //kopie van SalesTransactionDetail
        public int SalesTransactionDetailStateCOID { get; set; }

        public int SalesTransactionId { get; set; }

        public int LineNumber { get; set; }
        [MaxLength(50)]
        public string Description { get; set; }

        public int? ProductId { get; set; }
        public virtual Product Product { get; set; }

        public decimal? Quantity { get; set; }
        public decimal? Price { get; set; }
        public decimal? DiscountRate { get; set; }

        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountAmountAssigned { get; set; }

        public int? PaymentMethodId { get; set; }
        public virtual PaymentMethod PaymentMethod { get; set; }

        public decimal? AmountPayed { get; set; }
        [MaxLength(30)]
        public string PaymentTransactionId { get; set; }

        [MaxLength(50)]
        public string PaymentBarcode { get; set; }

        public int? VatId { get; set; }
        public Vat Vat { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Copies the foreign key ids and scalar values, and the Vat reference itself. The Product
        /// and PaymentMethod navigation properties stay as they are. SalesTransactionDetailId,
        /// SalesTransactionId, CateringTableId and DiscountAmountAssigned are not touched.
        /// </summary>
        public void CopyFrom(SalesTransactionDetail DetailToCopyFrom)
        {
            this.SalesTransactionDetailStateCOID = DetailToCopyFrom.SalesTransactionDetailStateCOID;

            this.LineNumber = DetailToCopyFrom.LineNumber;
            this.Description = DetailToCopyFrom.Description;
            this.ProductId = DetailToCopyFrom.ProductId;
            this.Quantity = DetailToCopyFrom.Quantity;
            this.Price = DetailToCopyFrom.Price;
            this.DiscountRate = DetailToCopyFrom.DiscountRate;
            this.DiscountAmount = DetailToCopyFrom.DiscountAmount;

            this.PaymentMethodId = DetailToCopyFrom.PaymentMethodId;
            this.AmountPayed = DetailToCopyFrom.AmountPayed;
            this.PaymentTransactionId = DetailToCopyFrom.PaymentTransactionId;
            this.PaymentBarcode = DetailToCopyFrom.PaymentBarcode;

            this.VatId = DetailToCopyFrom.VatId;
            this.Vat = DetailToCopyFrom.Vat;

            this.Comment = DetailToCopyFrom.Comment;
        }

        /// <summary>
        /// Unit price times quantity, with a missing value counted as zero: Quantity 3 and Price
        /// null give 0. It is computed in memory and not stored in a column.
        /// </summary>
        [NotMapped]
        public decimal SubTotal
        {
            get
            {
                return (this.Quantity ?? 0) * (this.Price ?? 0);
            }
        }

        #region Interface ISalesTransactionDetail
        /// <summary>
        /// Each of these interface members throws NotSupportedException when read or written, so
        /// code that handles lines through ISalesTransactionDetail must not touch them for this
        /// type.
        /// </summary>
        [NotMapped]
        public SalesTransactionDetailTypes SalesTransactionDetailType { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        [NotMapped]
        public decimal? ActualAmountPayed { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        [NotMapped]
        public int? VoucherId { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        [NotMapped]
        public decimal? PaymentRoundingDifference { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        [NotMapped]
        public VoucherTransactionTypes VoucherTransactionType => throw new NotSupportedException(); 
        #endregion
    }
}
