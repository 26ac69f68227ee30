/*
 * Holds one company (customer, supplier or both) as an Entity Framework entity, with its address,
 * VAT, contact, default sales terms and navigation collections. Several values are not stored in
 * columns; they live in the base class's dynamic JSON data and pass straight through its getters
 * and setters. Other read-only properties derive display text, a normalized VAT number and the
 * remaining debt allowance. Loyalty-card totals come from one private method that runs on the
 * first read of any of four properties and keeps its results in fields for the life of the
 * instance.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations.Schema;
using System;
using System.Linq;
using System.Data.Entity;
using System.Text;

namespace DraviNix.MasterData
{
    // Master data
    // --------------------------------------------------------------------------
    public class Company : BaseEntity, ISyncable, ICustomer
    {
        [Key]
        public Int32 CompanyId { get; set; }

        [Required]
        [MaxLength(50)]
        public String Name { get; set; }

        [MaxLength(50)]
        public String Name2 { get; set; }

        [MaxLength(50)]
        public String Address { get; set; }

        [MaxLength(50)]
        public String Address2 { get; set; }

        [MaxLength(15)]
        public String Zip { get; set; }

        [MaxLength(50)]
        public String City { get; set; }

        public Int32? CountryId { get; set; }

        public Country Country { get; set; }

        [MaxLength(50)]
        public String Phone { get; set; }

        [MaxLength(50)]
        public String Fax { get; set; }

        [MaxLength(50)]
        public String Email { get; set; }

        [MaxLength(50)]
        public String EmailInvoicing { get; set; }

        [MaxLength(20)]
        public String VatNumber { get; set; }

        /// <summary>
        /// Uppercases the VAT number and drops punctuation and whitespace, so "be 0123.456.789"
        /// becomes "BE0123456789"; null or empty gives "". The split properties below recompute
        /// this on each read.
        /// </summary>
        public String VatNumberNormalized
        {
            get
            {
                return string.IsNullOrEmpty(VatNumber) ? "" : new string(
                    VatNumber.ToUpper().Where(c => !char.IsPunctuation(c) && !char.IsWhiteSpace(c)).ToArray());
            }
        }

        public String VatNumberCountryPart
        {
            // Takes the first two characters only when at least two remain after normalization,
            // e.g. "BE" from "BE0123456789"; a single character gives "".
            get { return VatNumberNormalized.Length > 1 ? VatNumberNormalized.Substring(0, 2) : ""; }
        }

        public String VatNumberNumberPart
        {
            // Everything from index 2 on, e.g. "0123456789"; a normalized value of two characters
            // or fewer gives "".
            get { return VatNumberNormalized.Length > 2 ? VatNumberNormalized.Substring(2) : ""; }
        }

        [MaxLength(50)]
        public String WebSite { get; set; }

        [MaxLength(50)]
        public String ContactName { get; set; }

        [MaxLength(20)]
        public String CompanyIdExternal { get; set; }

        /// <summary>
        /// The key name refers to the CompanyId column on CompanyAddress, linking each address row
        /// to this company.
        /// </summary>
        [ForeignKey("CompanyId")]
        public List<CompanyAddress> CompanyAddresses { get; set; }

        public List<EntityAttribute> CompanyAttributes { get; set; }
        public List<CompanyHistory> CompanyHistories { get; set; }

        public Decimal? CostElement1DefaultValue { get; set; }
        public Decimal? CostElement2DefaultValue { get; set; }
        public Decimal? CostElement3DefaultValue { get; set; }
        public Decimal? CostElement4DefaultValue { get; set; }
        public Decimal? CostElement5DefaultValue { get; set; }
        public Decimal? CostElement6DefaultValue { get; set; }

        public Int32? CurrencyId { get; set; }
        public Currency Currency { get; set; }

        public Int32? LanguageId { get; set; }
        public Language Language { get; set; }

        public String Comment { get; set; }
        public Boolean IsSupplier { get; set; }
        public Boolean IsCustomer { get; set; }
        public Boolean AllowDropShipment { get; set; }

        public Decimal? DefaultSalesDiscount { get; set; }
        public Boolean DefaultAllowPartialDelivery { get; set; }

        [ForeignKey("DefaultDeliveryCondition")]
        public Int32? DefaultDeliveryConditionId { get; set; }

        public virtual DeliveryCondition DefaultDeliveryCondition { get; set; }

        [ForeignKey("DefaultPaymentCondition")]
        public Int32? DefaultPaymentConditionId { get; set; }

        public virtual PaymentCondition DefaultPaymentCondition { get; set; }

        /// <summary>
        /// The attribute names the DefaultPriceList navigation, so this key backs it even though
        /// the names differ.
        /// </summary>
        [ForeignKey("DefaultPriceList")]
        public Int32? PriceListId { get; set; }

        public PriceList DefaultPriceList { get; set; }

        public Int32? VatRegimeId { get; set; }
        public VatRegime VatRegime { get; set; }

        /// <summary>
        /// New companies start active and get empty attribute, invoice and transaction lists.
        /// CompanyAddresses, CompanyHistories and SalesOrders stay null until set or loaded.
        /// </summary>
        public Company()
        {
            DeleteCOID = (int)DeleteStates.Active;
            CompanyAttributes = new List<EntityAttribute>();
            SalesInvoices = new List<SalesInvoice>();
            SalesTransactions = new List<SalesTransaction>();
        }

        /// <summary>
        /// These seed values enter the loyalty totals only while the company has no collector
        /// transaction.
        /// </summary>
        public Int32? LoyaltyInitialSalesCount { get; set; }
        public Decimal? LoyaltyInitialSalesAmount { get; set; }

        public virtual List<SalesInvoice> SalesInvoices { get; set; }
        public virtual List<SalesTransaction> SalesTransactions { get; set; }
        public virtual List<SalesOrder> SalesOrders { get; set; }

        public Boolean AllowDebtSales { get; set; }

        /// <summary>
        /// Entity Framework compares this row version on update and raises a concurrency error if
        /// the row changed since it was read.
        /// </summary>
        [Timestamp]
        public Byte[] RowVersion { get; set; }

        public String DisplayName
        {
            // Null parts concatenate as empty strings, so Name "X", no Address and City "Y" give
            // "X  - Y".
            get { return Name + " " + Address + " - " + City; }
        }

        public override String ToString()
        {
            return DisplayName;
        }

        public String CountryName
        {
            // Returns "" when the Country navigation is null or not loaded.
            get { return Country?.Name ?? ""; }
        }

        public String Attributes
        {
            get
            {
                // Needs CompanyAttributes non-null and each CustomAttribute loaded. The separator
                // is set only after the first item, so the result has no leading comma, and an
                // empty list gives "".
                StringBuilder sb = new StringBuilder();
                String sep = "";
                this.CompanyAttributes.ForEach(ea =>
                {
                    sb.Append(sep + ea.CustomAttribute.Description);
                    sep = ", ";
                });
                return sb.ToString();
            }
        }

        internal override void SerializeAdditionalJSON()
        {
            // Adds nothing of its own and defers to the base implementation.
            base.SerializeAdditionalJSON();
        }

        #region fields outside scope of each document, but all pointing to the same data
        [ForeignKey("LogoPicture")]
        public Int32? LogoPictureId { get; set; }
        public Picture LogoPicture { get; set; }

        #endregion

        #region JSON mapped fields
        [NotMapped]
        public decimal? DebtLimit
        {
            get { return JSONDataAsDynamic.DebtLimit; }
            set { JSONDataAsDynamic.DebtLimit = value; }
        }

        [NotMapped]
        public Boolean MakeCollectSalesInvoice
        {
            // A flag missing from the JSON data reads as false.
            get { return JSONDataAsDynamic.MakeCollectSalesInvoice ?? false; }
            set { JSONDataAsDynamic.MakeCollectSalesInvoice = value; }
        }
        #endregion

        [NotMapped]
        public decimal OutstandingDebtAmount
        {
            get
            {
                decimal noNegatives = 0;
                // DebtLimit (0 if null) plus the sum of history balances, floored at zero. A limit
                // of 500 with balances -200 and -100 gives 200; balances totalling -700 give -200,
                // returned as 0. If CompanyHistories is null, the sum and the addition become
                // null, and the result is 0 whatever the limit.
                return Math.Max(noNegatives, (this.DebtLimit.GetValueOrDefault() + this.CompanyHistories?.Sum(x => x.Balance)).GetValueOrDefault());
            }
        }

        #region House number fields for address
        [NotMapped]
        public String HouseNumber
        {
            get { return JSONDataAsDynamic.HouseNumber; }
            set { JSONDataAsDynamic.HouseNumber = value; }
        }

        [NotMapped]
        public String HouseNumberExtension
        {
            get { return JSONDataAsDynamic.HouseNumberExtension; }
            set { JSONDataAsDynamic.HouseNumberExtension = value; }
        }

        [NotMapped]
        public String AddressFull
        {
            // Trim only strips outer spaces, so with no house number but extension "B" the result
            // is "Main  B". A missing number and extension just leave "Main".
            get { return (this.Address + " " + this.HouseNumber + " " + this.HouseNumberExtension).Trim(); }
        }
        #endregion

        [NotMapped]
        public Int32? SalesJournalId
        {
            get { return JSONDataAsDynamic.SalesJournalId; }
            set { JSONDataAsDynamic.SalesJournalId = value; }
        }
        [NotMapped]
        public Int32? SalesInvoiceReportDefinitionId
        {
            get { return JSONDataAsDynamic.SalesInvoiceReportDefinitionId; }
            set { JSONDataAsDynamic.SalesInvoiceReportDefinitionId = value; }
        }

        // Points and promotions

        private List<SalesTransaction> _salesTransactionsOpenForLoyaltyCard = null;

        [NotMapped]
        public List<SalesTransaction> SalesTransactionsOpenForLoyaltyCard
        {
            // Each of these four getters triggers the same one-time computation. After it runs,
            // later changes to SalesTransactions on this instance are not reflected.
            get { getSalesTransactionsOpenForLoyaltyCard(); return _salesTransactionsOpenForLoyaltyCard; }
        }

        [NotMapped]
        public Decimal TotalAmountOpenForLoyaltyCard
        {
            get { getSalesTransactionsOpenForLoyaltyCard(); return _totalAmountOpenForLoyaltyCard; }
        }

        [NotMapped]
        public Int32 OpenTranscationCountForLoyaltyCard
        {
            get { getSalesTransactionsOpenForLoyaltyCard(); return _openTransactionCountForLoyaltyCard; }
        }

        [NotMapped]
        public Int32 TotalPointsOpenForLoyaltyCard
        {
            get { getSalesTransactionsOpenForLoyaltyCard(); return _totalPointsOpenForLoyaltyCard; }
        }

        /// <summary>
        /// The date of the latest collector transaction, filled in during the loyalty computation.
        /// </summary>
        private DateTime lastCollectDateTime;
        private Decimal _totalAmountOpenForLoyaltyCard = 0;
        private Int32 _openTransactionCountForLoyaltyCard = 0;
        private Int32 _totalPointsOpenForLoyaltyCard = 0;

        private void getSalesTransactionsOpenForLoyaltyCard()
        {
            // The null list marks "not yet computed"; once filled, the method returns at once on
            // every later call.
            if (_salesTransactionsOpenForLoyaltyCard == null)
            {
                var lastCollectSt = SalesTransactions.Where(x => x.LoyaltyCardState == LoyaltyCardStates.Collector);
                // default(DateTime) stands for "never collected", which lets every open
                // transaction pass the filter below and selects the initial-sales branch further
                // down.
                this.lastCollectDateTime = lastCollectSt.Count() == 0 ? default(DateTime) : lastCollectSt.Max(x => x.TransactionDateTime);
                // Only open transactions strictly later than the last collection count. One at
                // exactly the collection time is excluded.
                _salesTransactionsOpenForLoyaltyCard = SalesTransactions.Where(x => x.TransactionDateTime > lastCollectDateTime && x.LoyaltyCardStateCOID == (int)LoyaltyCardStates.Open).ToList();

                this._totalAmountOpenForLoyaltyCard = 0;
                // Needs SalesTransactionDetails loaded on each open transaction; the amount is the
                // sum of every detail line's LineTotalNetNet.
                this._salesTransactionsOpenForLoyaltyCard.ForEach(st => st.SalesTransactionDetails.ForEach(std =>
                {
                    this._totalAmountOpenForLoyaltyCard += std.LineTotalNetNet;
                }));
                this._openTransactionCountForLoyaltyCard = _salesTransactionsOpenForLoyaltyCard.Count();
                // Transactions without points count as 0.
                this._totalPointsOpenForLoyaltyCard = this._salesTransactionsOpenForLoyaltyCard.Sum(x => x.LoyaltyCardPoints.GetValueOrDefault());

                //Kijken of het bedrag van de loyalty initial sales nog meegenomen moet worden.
                if(this.lastCollectDateTime == default(DateTime))
                {
                    // The initial amount is added both as amount and as points. Convert.ToInt32
                    // rounds half to even, so 12.5 adds 12 points and 13.5 adds 14.
                    this._totalAmountOpenForLoyaltyCard = this._totalAmountOpenForLoyaltyCard + this.LoyaltyInitialSalesAmount.GetValueOrDefault();
                    this._totalPointsOpenForLoyaltyCard = this._totalPointsOpenForLoyaltyCard + Convert.ToInt32(this.LoyaltyInitialSalesAmount.GetValueOrDefault());
                    this._openTransactionCountForLoyaltyCard = this._openTransactionCountForLoyaltyCard + this.LoyaltyInitialSalesCount.GetValueOrDefault();
                }
            }
        }

        // define static cache so that static data is maintained between contexes

        public static CachedEntity<Company> Cache = new CachedEntity<Company>();
    }
}
