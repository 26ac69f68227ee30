/*
 * Stores one product line used in a work execution, with quantity, price excluding VAT and an
 * optional sales detail type code that a NotMapped enum property wraps.
 */
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    /// <summary>
    /// A part or other line used during a work execution.
    /// </summary>
    public class LanmetoWorkExecutionDetail
    {
        public int LanmetoWorkExecutionDetailId { get; set; }

        public int LanmetoWorkExecutionId { get; set; }
        public LanmetoWorkExecution LanmetoWorkExecution { get; set; }

        public int ProductId { get; set; }
        public Product Product { get; set; }

        [ForeignKey("SalesDetailTypeCode")]
        public int? SalesDetailTypeCOID { get; set; }
        public Code SalesDetailTypeCode { get; set; }

        /// <summary>
        /// A null COID reads as (SalesDetailTypes)0, and the setter always writes a value, so this
        /// property can never set the column back to null.
        /// </summary>
        [NotMapped]
        public SalesDetailTypes SalesDetailType { get => (SalesDetailTypes)SalesDetailTypeCOID.GetValueOrDefault(); set => SalesDetailTypeCOID = (int)value; }

        public string Description { get; set; }

        public decimal Quantity { get; set; }

        public decimal PriceExVat { get; set; }
    }
}
