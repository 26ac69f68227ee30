/*
 * Maps a restaurant table to the CateringTables table, with its floor-plan placement, its
 * discounts and a running total built from its detail lines.
 */
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Collections.Generic;

namespace DraviNix.Data
{
    [Table("CateringTables")]
    public class CateringTable : BaseEntity, ISyncable
    {
        /// <summary>
        /// The database does not generate this key, so the caller must set a unique CateringTableId
        /// before inserting; a repeated value fails on save.
        /// </summary>
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int CateringTableId { get; set; }
        public int CateringTableNumber { get; set; }
        [MaxLength(50)]
        public string Description { get; set; }
        [MaxLength(50)]
        public string Zone { get; set; }
        public int? TableShape { get; set; }
        public decimal? HorizontalScale { get; set; }
        public decimal? VerticalScale { get; set; }
        public decimal? XPosition { get; set; }
        public decimal? YPosition { get; set; }
        [MaxLength(8)]
        public byte[] RowVersion { get; set; }
        public virtual List<CateringTableSalesTransactionDetail> CateringTableSalesTransactionDetails { get; set; }
        public override string ToString()
        {
            // For Zone "Terrace", Description "T4" and id 12 this gives "Terrace T4 (#12)"; a null
            // Zone leaves a leading space.
            return $"{Zone} {Description} (#{CateringTableId})";
        }
        public decimal GlobalDiscountRate { get; set; }
        public decimal GlobalDiscountAmount { get; set; }

        /// <summary>
        /// Not stored: it sums SubTotal over the loaded detail lines, giving 0 for an empty list
        /// and throwing if the list is null.
        /// </summary>
        [NotMapped]
        public decimal TotalAmount { get { return CateringTableSalesTransactionDetails.Sum(cstd => cstd.SubTotal); } }

    }
}
