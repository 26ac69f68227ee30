/*
 * Cash register closing for one warehouse at a moment. It records who closed it, who accepted it
 * if anyone, its state as a code row, and the start, end, deposit and counted cash amounts.
 */
namespace DraviNix.MasterData
{
	using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using GenericData;

    public partial class PosClosure
	{
		public int PosClosureId { get; set; }


        public int WarehouseId { get; set; }
		public Warehouse Warehouse { get; set; }

		public DateTime DateTime { get; set; }


        [ForeignKey("ClosedByUser")]
        public int ClosedByUserId { get; set; }
		public User ClosedByUser { get; set; }


        /// <summary>
        /// Nullable unlike ClosedByUserId, so a closure can exist before anyone accepts it.
        /// </summary>
        [ForeignKey("AcceptedByUser")]
        public int? AcceptedByUserId { get; set; }
		public User AcceptedByUser { get; set; }


        [ForeignKey("ClosureStateCode")]
        public int ClosureStateCOID { get; set; }
        public Code ClosureStateCode { get; set; }


        /// <summary>
        /// Not stored. It casts ClosureStateCOID, so setting it changes the mapped column, and each
        /// enum value is read as a Code id.
        /// </summary>
        [NotMapped]
        public ClosureStates ClosureState
        {
            get { return (ClosureStates)ClosureStateCOID; }
            set { ClosureStateCOID = (int)value; }
        }

        /// <summary>
        /// All amounts are nullable, so a missing count stays distinct from zero.
        /// </summary>
        public decimal? AmountStart { get; set; }

        public decimal? AmountEnd { get; set; }

        public decimal? AmountCashDeposit { get; set; }

        public decimal? AmountCashTotalCounted { get; set; }

        public string Comment { get; set; }
	}
}
