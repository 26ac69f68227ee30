/*
 * Holds a point-of-sale ticket as an entity, with the ticket's local and POS-side identifiers,
 * timing, closing user, lines, customer, warehouse, invoicing flag and loyalty-card data. The many
 * NotMapped totals are plain settable fields that other code fills in. IsRefund and
 * TotalAmountDebt only combine those stored totals. The calculated Sales period properties split
 * TransactionDateTime into year, month, week and quarter for grouping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class SalesTransaction : ITransferable, ISalesTransaction
    {

        [Key]
        public int SalesTransactionId { get; set; }
        public int PosSalesTransactionId { get; set; }
        public Guid PosGuid { get; set; }
        public DateTime TransactionDateTime { get; set; }
        public DateTime TransactionStartedDateTime { get; set; }
        public int? TicketClosingUserId { get; set; }

        [ForeignKey("TicketClosingUserId")]
        public User ClosingUser { get; set; }
        public int SalesTransactionStateCOID { get; set; }
        public List<SalesTransactionDetail> SalesTransactionDetails { get; set; }
        public int SalesTicketNumber { get; set; }
        public int? SalesInvoiceId { get; set; }
        public string PosVersionNumber { get; set; }
        public List<ProductStockHistory> ProductStockHistories { get; set; }
        public List<CompanyHistory> CompanyHistories { get; set; }
        [ForeignKey("Customer")]
        public int? CustomerId { get; set; }
        public Company Customer { get; set; }
        /// <summary>
        /// is put true at closing ticket, so can be invoices a moment later
        /// </summary>
        public bool NeedsInvoicing { get; set; }


        public int WareHouseId { get; set; }
        public Warehouse Warehouse { get; set; }

        #region LoyaltyCardProperties
        #region DatabaseProperties
        [ForeignKey("LoyaltyCardStateCode")]
        public int LoyaltyCardStateCOID { get; set; }
        #endregion
        #region NavigationProperties
        public Code LoyaltyCardStateCode { get; set; }
        #endregion
        #region NotMappedProperties
        /// <summary>
        /// Casts between the stored code id and the enum in both directions. The LoyaltyCardStates
        /// values must therefore match the Code ids used in LoyaltyCardStateCOID.
        /// </summary>
        [NotMapped]
        public LoyaltyCardStates LoyaltyCardState
        {
            get => (LoyaltyCardStates)LoyaltyCardStateCOID;
            set => LoyaltyCardStateCOID = (int)value;
        }
        #endregion
        public DateTime? LoyaltyCardCollectDate { get; set; }
        public int? LoyaltyCardPoints { get; set; }
        public int? LoyaltyCardCollectSalesTransactionId { get; set; }


        #endregion
        #region NotMapped
        // From SubClass
        [NotMapped]
        public decimal GlobalDiscountRate { get; set; }
        [NotMapped]
        public decimal GlobalDiscountAmount { get; set; }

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
        public decimal TotalAmountNetNet { get; set; }
        [NotMapped]
        public decimal TotalPayed { get; set; }
        [NotMapped]
        public decimal TotalRefund { get; set; }
        [NotMapped]
        public decimal TotalBalance { get; set; }
        [NotMapped]
        public List<VatDetail> VatDetails { get; set; }
        /// <summary>
        /// Only a negative net total counts as a refund. A total of exactly zero does not.
        /// </summary>
        [NotMapped]
        public bool IsRefund => TotalAmountNet < 0M;
        [NotMapped]
        public DiscountModes LineDiscountMode { get; set; }
        [NotMapped]
        public DiscountModes GlobalDiscountMode { get; set; }
        [NotMapped]
        public decimal TotalAmountToPay { get; set; }
        /// <summary>
        /// Worked example: to pay 50, paid 40, rounding difference 0.02, vouchers out 5 and
        /// vouchers in 10 give 50 − 40 − 0.02 + 5 − 10 = 4.98.
        /// </summary>
        [NotMapped]
        public decimal TotalAmountDebt =>
            TotalAmountToPay - TotalPayed - TotalRoundingDifference + TotalAmountVouchersOut - TotalAmountVouchersIn;
        [NotMapped]
        public decimal TotalAmountVouchersOut { get; set; }
        [NotMapped]
        public decimal TotalAmountVouchersIn { get; set; }
        [NotMapped]
        public decimal TotalRoundingDifference { get; set; }

        /// <summary>
        /// Not stored; used only as an in-memory selection flag.
        /// </summary>
        [NotMapped]
        public bool IsSelected { get; set; }
        #endregion
        #region Calculated Fields

        public int SalesYear => TransactionDateTime.Year;
        public int SalesMonth => TransactionDateTime.Month;
        public int SalesWeek => Week.GetWeek(TransactionDateTime);
        /// <summary>
        /// Integer division maps months to quarters: May (5) gives 4 / 3 + 1 = 2, and December (12)
        /// gives 11 / 3 + 1 = 4.
        /// </summary>
        public int SalesQuarter => (TransactionDateTime.Month - 1) / 3 + 1;

        #endregion

        /// <summary>
        /// Shows the local id and POS id, then the transaction time as day-month-year with a
        /// 24-hour hour and minute.
        /// </summary>
        public override string ToString()
        {
            return $"{SalesTransactionId}/{PosSalesTransactionId} - {TransactionDateTime:dd-MM-yyyy HH:mm}";
        }
    }

}
