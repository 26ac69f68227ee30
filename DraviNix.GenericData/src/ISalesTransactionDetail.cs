/*
 * Describes one line of a sale, which can hold product, quantity, price, discount, payment or
 * voucher data; most fields are nullable, so a line can leave the fields it does not use empty.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace DraviNix.GenericData
{
    public interface ISalesTransactionDetail
    {
        int SalesTransactionDetailId { get; set; }
        int SalesTransactionDetailStateCOID { get; set; }
        /// <summary>
        /// This line type has no setter, and neither does VoucherTransactionType below, so
        /// implementing classes supply both and callers of the interface cannot set them.
        /// </summary>
        SalesTransactionDetailTypes SalesTransactionDetailType { get; }
        int SalesTransactionId { get; set; }
        int LineNumber { get; set; }
        string Description { get; set; }
        int? ProductId { get; set; }
        decimal? Quantity { get; set; }
        decimal? Price { get; set; }
        decimal? DiscountRate { get; set; }
        decimal? DiscountAmount { get; set; }
        decimal? DiscountAmountAssigned { get; set; }
        int? PaymentMethodId { get; set; }
        /// <summary>
        /// The actual and nominal paid amounts are kept as separate values next to a rounding
        /// difference, and this interface does not define how they relate.
        /// </summary>
        decimal? ActualAmountPayed { get; set; }
        decimal? AmountPayed { get; set; }
        string PaymentTransactionId { get; set; }
        string PaymentBarcode { get; set; }
        int? VoucherId { get; set; }
        decimal? PaymentRoundingDifference { get; set; }

        VoucherTransactionTypes VoucherTransactionType { get; }
    }
}
