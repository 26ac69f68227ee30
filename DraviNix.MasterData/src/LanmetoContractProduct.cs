/*
 * Rental device line whose Calculated members resolve each fee and copy count from the line or its
 * parent contract, then scale it by the contract's index. Reading members look at the device's
 * meter history through ProductSerialNumber. The computed members are not stored and read
 * navigation properties directly. LanmetoContract, and for the copy counts
 * ProductSerialNumber.LanmetoCounters, must be loaded before they are read. The unmapped counter,
 * month-count and new-invoice properties hold values for one run and are not saved.
 */
namespace DraviNix.MasterData
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    using GenericData;


    /// <summary>
    /// One device placed under an rental contract. Each fee, copy count and period left null here
    /// falls back to the value on the parent LanmetoContract.
    /// </summary>
    public class LanmetoContractProduct
    {
        public LanmetoContractProduct()
        {
        }


        public int LanmetoContractProductId { get; set; }

        public int LanmetoContractId { get; set; }
        public LanmetoContract LanmetoContract { get; set; }

        public int ProductSerialNumberId { get; set; }
        public ProductSerialNumber ProductSerialNumber { get; set; }

        public DateTime? ValidFrom { get; set; }
        public DateTime? ValidTo { get; set; }

        public decimal? FeeMachine { get; set; }

        public decimal? FeeBWContractPer100 { get; set; }
        public decimal? FeeBWExtraPer100 { get; set; }
        public int? CopyCountBW { get; set; }

        public decimal? FeeColorContractPer100 { get; set; }
        public decimal? FeeColorExtraPer100 { get; set; }
        public int? CopyCountColor { get; set; }

        /// <summary>
        /// Invoices already raised for this device line.
        /// </summary>
        public List<LanmetoContractInvoice> LanmetoContractInvoices { get; set; }


        /// <summary>
        /// Not stored; holds the invoice created in the current run.
        /// </summary>
        [NotMapped]
        public LanmetoContractInvoice NewAddedLanmetoContractInvoice { get; set; }

        /// <summary>
        /// Not stored; a month count for this line alone, kept apart from the contract's.
        /// </summary>
        [NotMapped]
        public int IndividualMonthCount { get; set; }

        /// <summary>
        /// Not stored; the meter reading taken as the start of the year.
        /// </summary>
        [NotMapped]
        public LanmetoCounter LanmetoCounterBeginOfYear { get; set; }

        /// <summary>
        /// Not stored; the meter reading at the end of the period being processed.
        /// </summary>
        [NotMapped]
        public LanmetoCounter LanmetoCounterEndOfThisPeriode { get; set; }

        /// <summary>
        /// Fee per machine, corrected by the contract's index. Example: a fee of 50 with
        /// IndexCorrection 1.02 gives 51. LanmetoContract must be loaded, or every Calculated member
        /// fails.
        /// </summary>
        [NotMapped]
        public decimal CalculatedFeeMachine
        {
            get
            {
                return
                (this.FeeMachine ?? this.LanmetoContract.FeeMachine) *
                this.LanmetoContract.IndexCorrection
                ;
            }
        }


        /// <summary>
        /// Same fallback and index as CalculatedFeeMachine. The price is per 100 black-and-white
        /// copies within the contract volume.
        /// </summary>
        [NotMapped]
        public decimal CalculatedFeeBWContractPer100
        {
            get
            {
                return
                (this.FeeBWContractPer100 ?? this.LanmetoContract.FeeBWContractPer100) *
                this.LanmetoContract.IndexCorrection
                ;
            }
        }

        /// <summary>
        /// Same fallback and index, for black-and-white copies beyond the contract volume.
        /// </summary>
        [NotMapped]
        public decimal CalculatedFeeBWExtraPer100
        {
            get
            {
                return
                (this.FeeBWExtraPer100 ?? this.LanmetoContract.FeeBWExtraPer100) *
                this.LanmetoContract.IndexCorrection
                ;
            }
        }

        /// <summary>
        /// Same fallback and index, for colour copies within the contract volume.
        /// </summary>
        [NotMapped]
        public decimal CalculatedFeeColorContractPer100
        {
            get
            {
                return
                (this.FeeColorContractPer100 ?? this.LanmetoContract.FeeColorContractPer100) *
                this.LanmetoContract.IndexCorrection
                ;
            }
        }

        /// <summary>
        /// Same fallback and index, for colour copies beyond the contract volume.
        /// </summary>
        [NotMapped]
        public decimal CalculatedFeeColorExtraPer100
        {
            get
            {
                return
                (this.FeeColorExtraPer100 ?? this.LanmetoContract.FeeColorExtraPer100) *
                this.LanmetoContract.IndexCorrection
                ;
            }
        }

        /// <summary>
        /// Machine fee plus the contract volumes priced per 100. The extra-copy fees are not part
        /// of this sum. Example with index 1: fee 50, 1000 BW copies at 2 per 100 is 20, and 200
        /// colour copies at 10 per 100 is 20, giving 90.
        /// </summary>
        [NotMapped]
        public decimal CalculatedTotalAmount
        {
            get
            {
                return
                this.CalculatedFeeMachine +
                ((this.CopyCountBW ?? this.LanmetoContract.CopyCountBW) * this.CalculatedFeeBWContractPer100 / 100) +
                ((this.CopyCountColor ?? this.LanmetoContract.CopyCountColor) * this.CalculatedFeeColorContractPer100 / 100);
            }
        }


        /// <summary>
        /// Takes the highest meter reading, not the newest by date, and gives null when there are
        /// no readings. ProductSerialNumber.LanmetoCounters must be loaded.
        /// </summary>
        [NotMapped]
        public int? LatestCopyCountBW
        {
            get
            {
                return
                this.ProductSerialNumber.LanmetoCounters.Count > 0 ?
                this.ProductSerialNumber.LanmetoCounters.Max(x => x.BlackCounter) :
                (int?)null;
            }
        }

        /// <summary>
        /// Same rule as LatestCopyCountBW, on the colour meter.
        /// </summary>
        [NotMapped]
        public int? LatestCopyCountColor
        {
            get
            {
                return
                this.ProductSerialNumber.LanmetoCounters.Count > 0 ?
                this.ProductSerialNumber.LanmetoCounters.Max(x => x.ColorCounter) :
                (int?)null;
            }
        }

        /// <summary>
        /// Divides the whole meter reading, not its growth since contract start, by the contract's
        /// months since start, using integer division. 1000 over 3 months gives 333. It is null
        /// when the month count is 0, which avoids dividing by zero, and also when there are no
        /// readings.
        /// </summary>
        [NotMapped]
        public int? AverageCopyCountBWPerMonth
        {
            get
            {
                return
                this.LanmetoContract.NumberOfMonthsFromStart == 0 ?
                (int?)null :
                this.LatestCopyCountBW / this.LanmetoContract.NumberOfMonthsFromStart;
            }
        }

        /// <summary>
        /// Same as AverageCopyCountBWPerMonth, on the colour meter.
        /// </summary>
        [NotMapped]
        public int? AverageCopyCountColorPerMonth
        {
            get
            {
                return
                this.LanmetoContract.NumberOfMonthsFromStart == 0 ?
                (int?)null :
                this.LatestCopyCountColor / this.LanmetoContract.NumberOfMonthsFromStart;
            }
        }
    }
}
