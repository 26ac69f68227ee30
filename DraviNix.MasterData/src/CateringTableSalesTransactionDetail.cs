/*
 * Entity for a sales line kept against a catering table, carrying the product, quantity, price,
 * discount and payment fields of ISalesTransactionDetail. Properties marked NotMapped get no
 * database column and keep their values only in memory.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class CateringTableSalesTransactionDetail : ISalesTransactionDetail
    {
        public int CateringTableSalesTransactionDetailId { get; set; }
        /// <summary>
        /// By EF naming convention this is the foreign key to CateringTable, matching that class's
        /// CateringTableSalesTransactionDetails list.
        /// </summary>
        public int CateringTableId { get; set; }

        public int SalesTransactionDetailId { get; set; }
        public int SalesTransactionDetailStateCOID { get; set; }
        public int SalesTransactionId { get; set; }
        public int LineNumber { get; set; }
        /// <summary>
        /// MaxLength sets the column size and is validated on save, so longer text raises a
        /// validation error that SaveChangesExtended reports per failure.
        /// </summary>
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
        public decimal? AmountPayed {get; set;}
        [MaxLength(30)]
        public string PaymentTransactionId { get; set; }
        [MaxLength(50)]
        public string PaymentBarcode { get; set; }
        /// <summary>
        /// The NotMapped values below are never written to or read back from the database; a
        /// reloaded line has them at their defaults.
        /// </summary>
        [NotMapped]
        public SalesTransactionDetailTypes SalesTransactionDetailType {get; set;}
        [NotMapped]
        public decimal? ActualAmountPayed {get; set;}
        [NotMapped]
        public int? VoucherId {get; set;}
        [NotMapped]
        public decimal? PaymentRoundingDifference {get; set;}
        [NotMapped]
        public VoucherTransactionTypes VoucherTransactionType { get; }

    }
}
