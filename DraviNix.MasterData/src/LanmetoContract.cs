using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    /// <summary>
    /// Rental contract of a customer for one or more machines (LanmetoContractProducts); the fees
    /// here apply to every machine that doesn't set its own.
    /// </summary>
    public class LanmetoContract
    {
        public int LanmetoContractId { get; set; }

        [ForeignKey("Customer")]
        public int CustomerId { get; set; }
        public Company Customer { get; set; }

        public DateTime ContractDate { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }

        public int InvoicingFrequency { get; set; }
        public int InvoicingMonthCorrection { get; set; }
        public DateTime? FirstPriceIndexCorrection { get; set; }

        public decimal FeeMachine { get; set; }
        public decimal FeeBWContractPer100 { get; set; }
        public decimal FeeBWExtraPer100 { get; set; }
        public int CopyCountBW { get; set; }
        public decimal FeeColorContractPer100 { get; set; }
        public decimal FeeColorExtraPer100 { get; set; }
        public int CopyCountColor { get; set; }

        public List<LanmetoContractProduct> LanmetoContractProducts { get; set; }
        public List<LanmetoContractInvoice> LanmetoContractInvoices { get; set; }

        /// <summary>
        /// The machine period being invoiced, set by the invoicing run.
        /// </summary>
        [NotMapped]
        public DateTime MachineInvoicePeriodeFrom { get; set; }
        [NotMapped]
        public DateTime MachineInvoicePeriodeTo { get; set; }

        /// <summary>
        /// Price index at the start of the contract and now, and the correction factor between them.
        /// </summary>
        [NotMapped]
        public decimal IndexAtContractStart { get; set; }
        [NotMapped]
        public decimal CurrentIndex { get; set; }
        [NotMapped]
        public decimal IndexCorrection { get; set; } = 1;

        [NotMapped]
        public int NumberOfMonthsFromStart => (DateTime.Today.Year - ValidFrom.Year) * 12 + DateTime.Today.Month - ValidFrom.Month;

        public override string ToString()
        {
            return $"Contract #{LanmetoContractId}";
        }
    }
}
