/*
 * Entity Framework entity for a shop's catering table, holding its number, zone, floor-plan shape,
 * scale and position, the POS that locked it, and the sales lines booked on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class CateringTable : BaseEntity, ISyncable
    {
        [Key]
        public int CateringTableId { get; set; }
        /// <summary>
        /// ShopId and CateringTableNumber form one unique index, so a table number may repeat
        /// across shops but not within one shop.
        /// </summary>
        [Index("IX_CateringTableNumber", 1, IsUnique = true)]
        [ForeignKey("Shop")]
        public int ShopId { get; set; }
        public virtual Warehouse Shop { get; set; }
        [Index("IX_CateringTableNumber", 2, IsUnique = true)]
        public int CateringTableNumber { get; set; }
        [MaxLength(50)]
        [Required]
        public string Description { get; set; }
        [MaxLength(50)]
        public string Zone { get; set; }
        public int? TableShape { get; set; }
        public decimal? HorizontalScale { get; set; }
        public decimal? VerticalScale { get; set; }
        public decimal? XPosition { get; set; }
        public decimal? YPosition { get; set; }
        public Guid? TableLockedByPosGuid { get; set; }
        /// <summary>
        /// EF checks this row version on update and delete, so a competing edit surfaces as a
        /// concurrency error.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }

        public virtual List<CateringTableSalesTransactionDetail> CateringTableSalesTransactionDetails { get; set; }

    }
}
