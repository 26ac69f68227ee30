using System;
using System.Collections.Generic;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System.Data.Entity;

namespace DraviNix.BL
{
    public class LanmetoContractBL
    {
        // If you need to create an empty enity and initialize some values in it, use a CreateEntity method.
        // This method is automatically suggested by the generator, but must be implemented here.

        private DraviNixMasterContext draviNixMasterContext; 
        
        public LanmetoContractBL(DraviNixMasterContext Context)
        {
            draviNixMasterContext = Context; 
        }

        public static void Delete(LanmetoContract currentEntity, DraviNixMasterContext masterContext)
        {
            masterContext.SaveChanges();
        }

        public static ActionResult Validate(LanmetoContract currentEntity)
        {
            ActionResult result = new ActionResult() { IsSucces = true };
            // Add code here which validates the data in the object and return an customer friendly error message when it is invalid.
            if (currentEntity.InvoicingFrequency < 1)
                result.SetError(nameof(currentEntity.InvoicingFrequency), "Facturatie frequentie invullen aub");

            if (currentEntity.InvoicingFrequency > 12)
                result.SetError(nameof(currentEntity.InvoicingFrequency), "Facturatie frequentie mag niet meer dan 12 maand zijn");

            foreach (var item in currentEntity.LanmetoContractProducts)
            {
                // An id of 0 means no machine has been chosen for this line.
                if (item.ProductSerialNumberId == 0)
                    result.SetError("", "Voor alle machinelijnen een machine specifiëren aub.");

                // A line with its own dates is billed separately, so it needs its own fee.
                if ((item.ValidFrom.HasValue || item.ValidTo.HasValue) && !item.FeeMachine.HasValue)
                    result.SetError("", "Een machine met een afwijkende contractperiode moet een eigen machineprijs hebben.");
            }


            return result;
        }

        public static LanmetoContract Create()
        {
            // New contracts start today, are invoiced monthly, and run for five years.
            return new LanmetoContract() { ContractDate = DateTime.Today, LanmetoContractProducts = new List<LanmetoContractProduct>(), InvoicingFrequency = 1, ValidFrom = DateTime.Today, ValidTo = DateTime.Today.AddYears(5) };
        }

        public List<SalesInvoice> GenerateSalesInvoices(DateTime InvoicingDate)
        {
            var salesInvoices = new List<SalesInvoice>();

            SalesInvoice salesInvoice = null;
            SalesInvoiceBL salesInvoiceBL = new SalesInvoiceBL(draviNixMasterContext);
            bool firstLine = true;

            List<LanmetoContract> lanmetoContracts = draviNixMasterContext.LanmetoContracts.Include("LanmetoContractProducts.LanmetoContractInvoices")
                .Include("LanmetoContractProducts.ProductSerialNumber.LanmetoCounters")
                .Include("LanmetoContractInvoices")
                .Include("Customer.DefaultPaymentCondition")
                .OrderBy(ec => ec.CustomerId).ToList();

            foreach (var lanmetoContract in lanmetoContracts)
            {
                int contractsMonthCount = 0;

                // The consumption period runs from december of the previous year
                // up to the last day of the month before the invoicing date
                DateTime consumptionInvoicePeroideFrom = new DateTime(InvoicingDate.Year - 1, 12, 1);
                // This is the last day of the month before InvoicingDate. Example: an invoicing
                // date of 15 March gives 28 or 29 February.
                DateTime consumptionInvoicePeroideTo = new DateTime(InvoicingDate.Year, InvoicingDate.Month, 1).AddDays(-1);

                // Determine if the invoice period of this contract is to be invoiced second next month (not in next invoicing run)
                if(!IsInvoiceNeeded(lanmetoContract, InvoicingDate)) 
                    continue; // skip this contract

                // Get the periode months to invoice at december contracts per year
                bool isDecembermonth = InvoicingDate.Month == 12;
                var lastDayMonthBeforeInvoiceDate = new DateTime(InvoicingDate.Year, InvoicingDate.Month, 1).AddDays(-1);

                // Contracts are ordered by CustomerId, so consecutive contracts of one customer
                // share a single invoice. Without that ordering, one customer could get several
                // invoices.
                if (salesInvoice == null || salesInvoice.CustomerId != lanmetoContract.CustomerId)
                {
                    // Create new sales invoice with header data
                    var salesInvoiceResult = salesInvoiceBL.Create(draviNixMasterContext.Warehouses.Find(ParameterBL.DefaultWarehouseId));
                    salesInvoice = (SalesInvoice)salesInvoiceResult.AdditionalInfo;
                    salesInvoice.CustomerId = lanmetoContract.CustomerId;
                    salesInvoice.WarehouseId = ParameterBL.DefaultWarehouseId;
                    if(lanmetoContract.Customer.DefaultPaymentCondition != null)
                        salesInvoice.InvoiceDueDate = salesInvoiceBL.CalculateDueDate(salesInvoice.InvoiceDate, lanmetoContract.Customer.DefaultPaymentCondition);
                    salesInvoices.Add(salesInvoice);
                    firstLine = true;
                }

                // Crate new contract invoice for cutoff
                var newLanmetoContractInvoice = new LanmetoContractInvoice();
                // Ensure the invoice period does not exceed the contractdate
                newLanmetoContractInvoice.InvoicedPeriodeFrom = (lanmetoContract.ValidFrom <= lanmetoContract.MachineInvoicePeriodeFrom ? lanmetoContract.MachineInvoicePeriodeFrom : lanmetoContract.ValidFrom);
                // The contract invoice is clipped to the contract's ValidFrom/ValidTo within the
                // machine period. It is added to the contract before the "last invoice" lookup
                // below, so that lookup can return this new invoice.
                newLanmetoContractInvoice.InvoicedPeriodeTo = (lanmetoContract.ValidTo > lanmetoContract.MachineInvoicePeriodeTo ? lanmetoContract.MachineInvoicePeriodeTo : lanmetoContract.ValidTo);
                lanmetoContract.LanmetoContractInvoices.Add(newLanmetoContractInvoice);
                salesInvoice.LanmetoContractInvoices.Add(newLanmetoContractInvoice);

                // Calculate new index correction factor if applicable
                LanmetoContractInvoice lastLanmetoContractInvoice = lanmetoContract.LanmetoContractInvoices.OrderBy(eci => eci.InvoicedPeriodeFrom).LastOrDefault(); // LastOrDefault(): no last = contractstart, we calculate from contractstart to cutoff date 

                // Recalculate index, bug fix: also when one or more of the invoices has been deleted, it is very unclear what the most recent index
                // is simply based on the entity. So we recalculate the index for the last invoice period using the date range across the last invoice that did take place
                decimal indexForMostRecentInvoiceInstallment = lastLanmetoContractInvoice != null ?
                    PriceIndexBL.GetPriceIndex(lastLanmetoContractInvoice.InvoicedPeriodeFrom, PriceIndexBL.PriceIndexModes.MostRecent) : lanmetoContract.CurrentIndex;

                // The "(geïndexeerd)" footnote appears only when the recalculated index differs
                // from CurrentIndex.
                string priceIndexFootnote = lanmetoContract.CurrentIndex == indexForMostRecentInvoiceInstallment ? "" : "(geïndexeerd)";

                // Start to fill the detail lines for the contract
                decimal lanmetoContractFeeMachine = lanmetoContract.FeeMachine;

                // Month span by month number only, wrapping across a year end. Example: November
                // to January gives 1-11+1 = -9, then +12 = 3. Periods of 12 months or more cannot
                // be told apart from shorter ones by this count.
                contractsMonthCount = newLanmetoContractInvoice.InvoicedPeriodeTo.Month - newLanmetoContractInvoice.InvoicedPeriodeFrom.Month + 1;
                if (contractsMonthCount < 1)
                    contractsMonthCount += 12;

                int totalCopyCountBw = 0;
                int totalCopyCountColor = 0;

                foreach (var lanmetoContractProduct in lanmetoContract.LanmetoContractProducts)
                {
                    // The product specific LanmetoContractInvoice do not have index specs and always follow the master lanmetoContractInvoice

                    // manage the newly added contract periode per contract line
                    LanmetoContractInvoice newProductLanmetoContractInvoice = new LanmetoContractInvoice();

                    // only in case contract start date and contract line startdates is null, the master contract startdate is applied
                    DateTime contractLineContractStartDate = lanmetoContractProduct.ValidFrom ?? lanmetoContract.ValidFrom;
                    DateTime contractLineContractEndDate = lanmetoContractProduct.ValidTo ?? lanmetoContract.ValidTo;

                    // if contract line start date is less than contract invoicing start date, we also apply the contract start date for invoicing.
                    newProductLanmetoContractInvoice.InvoicedPeriodeFrom = contractLineContractStartDate < lanmetoContract.MachineInvoicePeriodeFrom ? lanmetoContract.MachineInvoicePeriodeFrom : contractLineContractStartDate;
                    newProductLanmetoContractInvoice.InvoicedPeriodeTo = contractLineContractEndDate > lanmetoContract.MachineInvoicePeriodeTo ? lanmetoContract.MachineInvoicePeriodeTo : contractLineContractEndDate;

                    // add the product data
                    newProductLanmetoContractInvoice.LanmetoContractProductId = lanmetoContractProduct.LanmetoContractProductId;

                    // Determine if the invoice period of this contract product is to be invoiced. If not skip it in invoice details.
                    // That means that the product has ended before invoicing starts, or has not yet started
                    //The contract line is prcessed if the start or end date po the product contract line is within the selected invoicing period
                    if ((newProductLanmetoContractInvoice.InvoicedPeriodeTo < lanmetoContract.MachineInvoicePeriodeFrom) ||
                        (newProductLanmetoContractInvoice.InvoicedPeriodeFrom > lanmetoContract.MachineInvoicePeriodeTo))
                    {
                        // A skipped line keeps whatever IndividualMonthCount and
                        // NewAddedLanmetoContractInvoice it held from an earlier contract or run.
                        // The later loops still read those values.
                        continue;
                    }

                    salesInvoice.LanmetoContractInvoices.Add(newProductLanmetoContractInvoice);
                    lanmetoContractProduct.NewAddedLanmetoContractInvoice = newProductLanmetoContractInvoice;

                    //get the invoicing period, in months, specific for this contract line
                    lanmetoContractProduct.IndividualMonthCount = newProductLanmetoContractInvoice.InvoicedPeriodeTo.Month - newProductLanmetoContractInvoice.InvoicedPeriodeFrom.Month + 1;

                    if (lanmetoContractProduct.IndividualMonthCount < 1)
                        lanmetoContractProduct.IndividualMonthCount += 12;

                    // A line that covers the full contract period is folded into the combined
                    // machine fee. Other lines get their own rental line further down.
                    if (lanmetoContractProduct.IndividualMonthCount == contractsMonthCount)
                    {
                        lanmetoContractFeeMachine += lanmetoContractProduct.FeeMachine ?? 0;
                    }

                    //calcualte to beginning-, and end of year conterscores of each product
                    lanmetoContractProduct.LanmetoCounterBeginOfYear = lanmetoContractProduct.ProductSerialNumber.LanmetoCounters.Where(ec => ec.DateTime <= consumptionInvoicePeroideFrom).OrderBy(ec => ec.DateTime).LastOrDefault();
                    lanmetoContractProduct.LanmetoCounterEndOfThisPeriode = lanmetoContractProduct.ProductSerialNumber.LanmetoCounters.Where(ec => ec.DateTime <= consumptionInvoicePeroideTo).OrderBy(ec => ec.DateTime).LastOrDefault();

                    // The copies made in the consumption period count towards the contract's volumes.
                    if (lanmetoContractProduct.LanmetoCounterEndOfThisPeriode != null)
                    {
                        totalCopyCountBw += lanmetoContractProduct.LanmetoCounterEndOfThisPeriode.BlackCounter - (lanmetoContractProduct.LanmetoCounterBeginOfYear?.BlackCounter ?? 0);
                        totalCopyCountColor += lanmetoContractProduct.LanmetoCounterEndOfThisPeriode.ColorCounter - (lanmetoContractProduct.LanmetoCounterBeginOfYear?.ColorCounter ?? 0);
                    }
                }

                // Add an empty line between contracts on the same invoice
                if (!firstLine)
                { 
                    // A blank separator is added only when another contract already wrote lines on
                    // the same invoice. firstLine is reset on each new invoice.
                    AddSalesInvoiceDetail(salesInvoice, "");
                }

                AddSalesInvoiceDetail(
                        salesInvoice,
                        $"Contract {lanmetoContract.LanmetoContractId}"
                    );

                AddSalesInvoiceDetail(
                        salesInvoice,
                        $"Periode {newLanmetoContractInvoice.InvoicedPeriodeFrom:d} - {newLanmetoContractInvoice.InvoicedPeriodeTo:d}"
                    );

                AddSalesInvoiceDetail(
                        salesInvoice,
                        $"Contractuele volumes - Zwart/Wit: {lanmetoContract.CopyCountBW}   Kleur: {lanmetoContract.CopyCountColor}"
                    );

                //Add the product lines
                foreach (var lanmetoContractProduct in lanmetoContract.LanmetoContractProducts)
                {
                    string cutOffDateDescription = "";
                    if (lanmetoContractProduct.NewAddedLanmetoContractInvoice != null)
                        cutOffDateDescription = lanmetoContractProduct.NewAddedLanmetoContractInvoice.CounterCutOffDate == null ? "" : $"(Telleropname {lanmetoContractProduct.NewAddedLanmetoContractInvoice.CounterCutOffDate:d})";

                    AddSalesInvoiceDetail(
                        salesInvoice,
                        $"     {lanmetoContractProduct.ProductSerialNumber.SerialNumber} {lanmetoContractProduct.ProductSerialNumber.ProductDescription}{cutOffDateDescription}"
                        );
                }

                // Add contract amounts

                // Add machine fee
                if (lanmetoContractFeeMachine != 0M)
                    AddSalesInvoiceDetail(
                        salesInvoice,
                        $"Huur machines{priceIndexFootnote}",
                        contractsMonthCount,
                            (lanmetoContractFeeMachine +
                            lanmetoContract.FeeBWContractPer100 * lanmetoContract.CopyCountBW / 100M +
                            lanmetoContract.FeeColorContractPer100 * lanmetoContract.CopyCountColor / 100M)
                            * lanmetoContract.IndexCorrection

                    );
                else if (lanmetoContract.FeeBWContractPer100 != 0M || lanmetoContract.FeeColorContractPer100 != 0M)
                    AddSalesInvoiceDetail(
                        salesInvoice,
                        $"Copies inbegrepen{priceIndexFootnote}",
                        contractsMonthCount,
                            (lanmetoContract.FeeBWContractPer100 * lanmetoContract.CopyCountBW / 100M +
                            lanmetoContract.FeeColorContractPer100 * lanmetoContract.CopyCountColor / 100M)
                            * lanmetoContract.IndexCorrection

                    );

                // Add product fees where necessary
                foreach (var lanmetoContractProduct in lanmetoContract.LanmetoContractProducts.Where(ecp => ecp.IndividualMonthCount != contractsMonthCount))
                {
                    // Lines whose month count differs from the contract's are billed separately
                    // for their own months at their own fee. Validate requires a FeeMachine on
                    // lines that have their own dates.
                    AddSalesInvoiceDetail(
                        salesInvoice,
                        $"Huur machine {lanmetoContractProduct.ProductSerialNumber.SerialNumber}",
                        lanmetoContractProduct.IndividualMonthCount,
                        lanmetoContractProduct.FeeMachine ?? 0M
                    );
                }

                // Calculate extra copies
                var bwSupplementCopyCount =
                    totalCopyCountBw > lanmetoContract.CopyCountBW * contractsMonthCount ?
                    totalCopyCountBw - lanmetoContract.CopyCountBW * contractsMonthCount : 0;
                var colorSupplementCopyCount =
                    totalCopyCountColor > lanmetoContract.CopyCountColor * contractsMonthCount ?
                    totalCopyCountColor - lanmetoContract.CopyCountColor * contractsMonthCount : 0;

                if (bwSupplementCopyCount > 0)
                    AddSalesInvoiceDetail(
                        salesInvoice,
                        "Copies Zwart/Wit supplement (per 100)",
                        bwSupplementCopyCount / 100,
                        lanmetoContract.FeeBWExtraPer100 * lanmetoContract.IndexCorrection
                    );

                if (colorSupplementCopyCount > 0)
                    AddSalesInvoiceDetail(
                        salesInvoice,
                        "Copies kleur supplement (per 100)",
                        colorSupplementCopyCount / 100,
                        lanmetoContract.FeeColorExtraPer100 * lanmetoContract.IndexCorrection
                    );

                // Calculate extra copies per product
                foreach (var lanmetoContractProduct in lanmetoContract.LanmetoContractProducts.Where(ecp => ecp.IndividualMonthCount != contractsMonthCount))
                { 
                // Only products with an end-of-period counter reading continue to the supplement
                // calculation below.
                if (lanmetoContractProduct.LanmetoCounterEndOfThisPeriode == null)
                        continue;

                    if (lanmetoContractProduct.CopyCountBW != null)
                    {
                        int machinebwsupplementCopyCount = 0;
                        var machinebwsupplementCopyCount2 =
                            machinebwsupplementCopyCount > lanmetoContractProduct.CopyCountBW * lanmetoContractProduct.IndividualMonthCount ?
                            machinebwsupplementCopyCount - lanmetoContractProduct.CopyCountBW.Value * lanmetoContractProduct.IndividualMonthCount : 0;

                        if (machinebwsupplementCopyCount2 > 0)
                            AddSalesInvoiceDetail(
                                salesInvoice,
                                $"Copies Zwart/Wit supplement (per 100) {lanmetoContractProduct.ProductSerialNumber.SerialNumber}",
                                machinebwsupplementCopyCount2 / 100,
                                lanmetoContractProduct.FeeBWExtraPer100 * lanmetoContract.IndexCorrection
                        );
                    }

                    if (lanmetoContractProduct.CopyCountColor != null)
                    {
                        int machinecolorsupplementCopyCount = 0;
                        var machinecolorsupplementCopyCount2 =
                            machinecolorsupplementCopyCount > lanmetoContractProduct.CopyCountColor * lanmetoContractProduct.IndividualMonthCount ?
                            machinecolorsupplementCopyCount - lanmetoContractProduct.CopyCountColor.Value * lanmetoContractProduct.IndividualMonthCount : 0;

                        if (machinecolorsupplementCopyCount2 > 0)
                            AddSalesInvoiceDetail(
                                salesInvoice,
                                $"Copies kleur supplement (per 100) {lanmetoContractProduct.ProductSerialNumber.SerialNumber}",
                                machinecolorsupplementCopyCount2 / 100,
                                lanmetoContractProduct.FeeColorExtraPer100 * lanmetoContract.IndexCorrection
                            );
                    }
                }

                // This is set after the first contract's lines are written, so the next contract
                // on the same invoice gets a separator line.
                firstLine = false;
            } // end of scanning contracts
              
            return salesInvoices;
        }


        /// <summary>
        /// Decides whether this contract's billing period starts in the month of InvoicingDate
        /// shifted by InvoicingMonthCorrection. It also sets MachineInvoicePeriodeFrom/To on the
        /// contract, and GenerateSalesInvoices reads them afterwards. So it must run before any use
        /// of those fields, even when it returns false. Index fields are filled only when it
        /// returns true.
        /// </summary>
        public static bool IsInvoiceNeeded(LanmetoContract lanmetoContract, DateTime InvoicingDate)
        {
            //not yet invoiced
            lanmetoContract.MachineInvoicePeriodeFrom = (new DateTime(InvoicingDate.Year, InvoicingDate.Month, 1)).AddMonths(lanmetoContract.InvoicingMonthCorrection);
            lanmetoContract.MachineInvoicePeriodeTo = lanmetoContract.MachineInvoicePeriodeFrom.AddMonths(lanmetoContract.InvoicingFrequency).AddDays(-1);

            // Periods align to calendar months 1, 1+f, 1+2f, and so on. Example: with frequency 3,
            // only periods starting in January, April, July or October pass, because (4-1) % 3 ==
            // 0. Validate keeps the frequency between 1 and 12, so the modulo never divides by
            // zero for validated data.
            if (((lanmetoContract.MachineInvoicePeriodeFrom.Month - 1) % lanmetoContract.InvoicingFrequency) != 0)
                return false;

            //not yet into effect
            if (lanmetoContract.ValidFrom > lanmetoContract.MachineInvoicePeriodeFrom)
                return false;

            //already invoiced
            if (lanmetoContract.LanmetoContractInvoices.Any(eci => eci.InvoicedPeriodeTo >= lanmetoContract.MachineInvoicePeriodeTo))
                return false;

            // A contract ending inside this period is skipped once an earlier invoice already
            // reaches its ValidTo. This stops a final short period from being billed again.
            if (lanmetoContract.ValidTo <= lanmetoContract.MachineInvoicePeriodeTo && lanmetoContract.LanmetoContractInvoices.Any(eci => eci.InvoicedPeriodeTo >= lanmetoContract.ValidTo))
                return false;

            FillInIndexes(lanmetoContract, InvoicingDate);

            return true;
        }

        /// <summary>
        /// IndexCorrection is the ratio of the current index to the index at contract start.
        /// Example: 110 / 100 gives 1.1. If IndexAtContractStart is 0, the decimal division throws.
        /// </summary>
        public static void FillInIndexes(LanmetoContract lanmetoContract, DateTime ReferenceDate)
        {
            lanmetoContract.IndexAtContractStart = PriceIndexBL.GetPriceIndex(lanmetoContract.ValidFrom, PriceIndexBL.PriceIndexModes.MostRecent);
            lanmetoContract.CurrentIndex = PriceIndexBL.GetPriceIndex(ReferenceDate, PriceIndexBL.PriceIndexModes.MostRecent);
            lanmetoContract.IndexCorrection = lanmetoContract.CurrentIndex / lanmetoContract.IndexAtContractStart;
        }

        public static void CalculateAmounts(LanmetoContract lanmetoContract, DateTime ReferenceDate)
        {
            // Fill in the index if it was deleted by the user
            FillInIndexes(lanmetoContract, ReferenceDate);
        }


        public static LanmetoContractProduct CreateDetail()
        {
            return new LanmetoContractProduct();
        }

        /// <summary>
        /// A line without a quantity is a text-only line. It gets no price or VAT, and its unit is
        /// cleared. A line with a quantity uses the default VAT.
        /// </summary>
        private void AddSalesInvoiceDetail(SalesInvoice salesInvoice, string Description, int? Quantity = null, decimal? PriceExVat = null)
        {
            var salesInvoiceDetail = SalesInvoiceBL.CreateDetail();

            salesInvoiceDetail.Description = Description;

            if (Quantity != null)
            {
                salesInvoiceDetail.Description = Description;
                salesInvoiceDetail.Quantity = Quantity;
                salesInvoiceDetail.PriceExVat = PriceExVat;
                salesInvoiceDetail.VatId = ParameterBL.DefaultVatId;
            }
            else
            {
                salesInvoiceDetail.UnitCOID = null;
            }

            salesInvoiceDetail.SalesInvoice = salesInvoice;
            salesInvoice.SalesInvoiceDetails.Add(salesInvoiceDetail);
        }
    }
}
