/*
 * Stores one work execution on a work order: its location, type and result as Code foreign keys, a
 * from/to time, minutes and km of travel, the user and an invoicing state with an optional
 * invoice. Work and travel each carry their own sales detail type, and the parts used hang below
 * as detail lines. The NotMapped enum properties only cast the stored COID ints both ways, so each
 * enum member must equal an existing Code id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    /// <summary>
    /// One visit or piece of work on a work order, invoiced with its travel and its parts.
    /// </summary>
    public class LanmetoWorkExecution
    {
        public int LanmetoWorkExecutionId { get; set; }

        public int LanmetoWorkOrderId { get; set; }
        public LanmetoWorkOrder LanmetoWorkOrder { get; set; }

        /// <summary>
        /// The location COID is a non-nullable int, so every execution needs a location code, while
        /// type and result may stay null.
        /// </summary>
        [ForeignKey("LanmetoWorkExecutionLocationCode")]
        public int LanmetoWorkExecutionLocationCOID { get; set; }
        public Code LanmetoWorkExecutionLocationCode { get; set; }

        [ForeignKey("LanmetoWorkExecutionTypeCode")]
        public int? LanmetoWorkExecutionTypeCOID { get; set; }
        public Code LanmetoWorkExecutionTypeCode { get; set; }

        [ForeignKey("LanmetoWorkExecutionResultCode")]
        public int? LanmetoWorkExecutionResultCOID { get; set; }
        public Code LanmetoWorkExecutionResultCode { get; set; }

        public DateTime DatetTimeFrom { get; set; }
        public DateTime DatetTimeTo { get; set; }

        [ForeignKey("WorkSalesDetailTypeCode")]
        public int WorkSalesDetailTypeCOID { get; set; }
        public Code WorkSalesDetailTypeCode { get; set; }

        /// <summary>
        /// An int with no matching SalesDetailTypes member casts without error to an unnamed enum
        /// value.
        /// </summary>
        [NotMapped]
        public SalesDetailTypes WorkSalesDetailType { get => (SalesDetailTypes)WorkSalesDetailTypeCOID; set => WorkSalesDetailTypeCOID = (int)value; }

        /// <summary>
        /// Travel has its own sales detail type, separate from the work, but no enum wrapper, so it
        /// is set through the COID.
        /// </summary>
        [ForeignKey("TravelSalesDetailTypeCode")]
        public int TravelSalesDetailTypeCOID { get; set; }
        public Code TravelSalesDetailTypeCode { get; set; }

        /// <summary>
        /// Travel time in minutes.
        /// </summary>
        public int TravelTime { get; set; }

        /// <summary>
        /// Travel distance in km.
        /// </summary>
        public int TravelDistance { get; set; }

        public int UserId { get; set; }
        public User User { get; set; }

        [ForeignKey("InvoicingStateCode")]
        public int InvoicingStateCOID { get; set; }
        public Code InvoicingStateCode { get; set; }

        [NotMapped]
        public InvoicingStates InvoicingState { get => (InvoicingStates)InvoicingStateCOID; set => InvoicingStateCOID = (int)value; }

        /// <summary>
        /// Nullable, so an execution can exist without a linked sales invoice.
        /// </summary>
        public int? SalesInvoiceId { get; set; }
        public SalesInvoice SalesInvoice { get; set; }

        public List<LanmetoWorkExecutionDetail> LanmetoWorkExecutionDetails { get; set; }
    }
}
