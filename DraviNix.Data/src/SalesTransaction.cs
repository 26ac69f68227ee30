/*
 * Represents one sales ticket. Its header fields map to columns, while the many NotMapped totals,
 * VAT details and modes live only in memory. The state is an integer code that
 * SalesTransactionStateText turns into a Dutch label. The loyalty card state is exposed both as a
 * code id and as an enum over the same field. TotalRoundingOnPayment and TotalDebt are computed
 * from other totals, so those totals must be filled in first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.CompilerServices;
using DraviNix.GenericData;

namespace DraviNix.Data
{
    public class SalesTransaction : GenericData.ITransferable, GenericData.ISalesTransaction
    {
        [Key]
		public int SalesTransactionId { get; set; }

		public DateTime TransactionDateTime { get; set; }
		
        public DateTime TransactionStartedDateTime { get; set; }
		
        public int? TicketClosingUserId { get; set; }

		[ForeignKey("TicketClosingUserId")]
		public User ClosingUser { get; set; }
		
        public int SalesTransactionStateCOID { get; set; }
		
        public List<SalesTransactionDetail> SalesTransactionDetails { get; set; }

        public DateTime? Processed { get; set; }
		
        public int SalesTicketNumber { get; set; }
		
        public string PosVersionNumber { get; set; }
		
        public int? SalesInvoiceId { get; set; }
		
        public bool IsTicketEmpty()
        {
            // SalesTransactionDetails must be set before this is called. An empty list means an
            // empty ticket.
            return SalesTransactionDetails.Count == 0;
        }


        public bool HasMixedSigns()
        {
            // With no entries there are no signs to compare, and Max or Min would throw on an
            // empty sequence.
            if (this.VatDetails.Count < 1) return false;

            // Compares the highest and lowest sign of the net amounts. Amounts 10, 0 and -4 give
            // signs 1 and -1, so the result is true. Amounts 10 and 0 give false, because zero
            // counts as neither sign.
            int sh = this.VatDetails.Max(vd => Math.Sign(vd.AmountNet));
            int sl = this.VatDetails.Min(vd => Math.Sign(vd.AmountNet));

			if (sh == +1 && sl == -1)
			{
				return true;
			}
			return false;
		}
		

		
		// Totalen

		public decimal GlobalDiscountRate { get; set; }
		
        public decimal GlobalDiscountAmount { get; set; }
		
        public int? CustomerId { get; set; }


		// Marker voor backoffice om eventueel te factureren

		public bool NeedsInvoicing { get; set; }


		public string SalesTransactionStateText
		{
			get
			{
				switch (this.SalesTransactionStateCOID)
				{
                    case (int)SalesTransactionStates.Normal: return "Normaal";
                    case (int)SalesTransactionStates.Parked: return "Geparkeerd";
                    case (int)SalesTransactionStates.Deleted: return "Deleted";
                    case (int)SalesTransactionStates.CounterBookingForInvoicing: return "Tegenboeking";
                    case (int)SalesTransactionStates.CounterBookedForInvoicing: return "Tegengeboekt";
                    default: return "?";
                }
			}
		}




		// Stamgegevens met betrekking tot spaarkaarten


		[ForeignKey("LoyaltyCardStateCode")]
		public int LoyaltyCardStateCOID { get; set; }
		[NotSynced]
		public Code LoyaltyCardStateCode { get; set; }

		[NotMapped]
		public LoyaltyCardStates LoyaltyCardState
		{
			// The cast does not check the value, so a COID with no matching LoyaltyCardStates
			// member still converts.
			get { return (LoyaltyCardStates)this.LoyaltyCardStateCOID; }
			set { this.LoyaltyCardStateCOID = (int)value; }
		}
		
        public DateTime? LoyaltyCardCollectDate { get; set; }
		
        public int? LoyaltyCardPoints { get; set; }
		
        public int? LoyaltyCardCollectSalesTransactionId { get; set; }




		
		// Variabelen voor winkelbon editor

		[NotMapped]
		public int TotalLines { get; set; }
		
		[NotMapped]
		public decimal TotalPieces { get; set; }

		[NotMapped]
		public decimal TotalAmount { get; set; }

		[NotMapped]
		public decimal TotalDiscount { get; set; }

		[NotMapped]
        public decimal TotalAmountNet { get; set; }
		
        [NotMapped]
        public decimal TotalAmountNetRounded { get; set; }

        [NotMapped]
		public decimal TotalPayed { get; set; }
		
        [NotMapped]
        public decimal TotalPayedRefundable { get; set; }
		
        /// <summary>
        /// For example, a net total of 12.03 rounded to 12.05 gives 0.02. Rounding down gives a
        /// negative value.
        /// </summary>
        [NotMapped]
        public decimal TotalRoundingOnPayment =>
            this.TotalAmountNetRounded - this.TotalAmountNet;

        [NotMapped]
		public decimal TotalRefund { get; set; }
		
        /// <summary>
        /// Only in Debt mode: net 50, paid 30, refund 0 and rounding 0 give a debt of 20. Every
        /// other mode gives 0.
        /// </summary>
        [NotMapped]
        public decimal TotalDebt => this.RefundMode == RefundModes.Debt ?
                         this.TotalAmountNet - this.TotalPayed + this.TotalRefund
                         + this.TotalRoundingOnPayment
                                : 0;

        [NotMapped]
        public string RefundText { get; set; }

		[NotMapped]
        public decimal TotalBalance { get; set; }
        [NotMapped]
        public List<VatDetail> VatDetails { get; set; }

		/// <summary>
		/// A negative net total marks a refund; zero does not.
		/// </summary>
		[NotMapped]
		public bool IsRefund => this.TotalAmountNet < 0;

        [NotMapped]
		public DiscountModes LineDiscountMode { get; set; }

        [NotMapped]
		public DiscountModes GlobalDiscountMode { get; set; }




		// Nieuwe Ticket properties

		[NotMapped]
		public CateringTable CurrentCateringTable { get; set; }

        [NotMapped]
        public FDM.Client.PosEventSignResult PosEventSignResult { get; set; }

        [NotMapped]
        public RefundModes RefundMode { get; set; }

        /// <summary>
        /// Declared as a field rather than a property, starting as null.
        /// </summary>
        [NotMapped]
        public decimal? LoyaltyCardGlobalDiscountRate = null;

        [NotMapped]
        public decimal? LoyaltyCardGlobalDiscountAmount { get; set; }

        [NotMapped]
        public int? PosNumber { get; set; }

        [NotMapped]
        public int TicketLanguageId { get; set; }

    }



}
