/*
 * Models a sales invoice with its header links, its lines and a set of unmapped totals that are
 * computed on demand. CalculateTotals or CalculateTotalsForPeppol must run before
 * TotalAmountExVat, TotalVat, TotalAmount, VatSummaries or AccountSummaries are read, because none
 * of these is stored and the totals start at 0. Both methods read only the lines not marked
 * deleted and group them by VAT into VatSummaries. When given a default cost type, they also group
 * the lines by ledger accounts into AccountSummaries. The report definition and the structured
 * payment comment are derived from the loaded warehouse, the loaded customer and a parameter
 * prefix.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;
using System.Linq;
using System;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class SalesInvoice : BaseEntity
    {  
        #region PK

        [Key]
        public int SalesInvoiceId { get; set; }

        #endregion

        [ForeignKey("SalesInvoiceType")]
        public int SalesInvoiceTypeCOID { get; set; }
        public Code SalesInvoiceType { get; set; }
        public int JournalId { get; set; }
        public int InvoiceNo { get; set; }
        public virtual Journal Journal { get; set; }

        public int WarehouseId { get; set; }
        [XmlIgnore]
        public Warehouse Warehouse { get; set; }

        public int? PriceListId { get; set; }
        [XmlIgnore]
        public PriceList PriceList { get; set; }
        [ForeignKey("Customer")]
        public int CustomerId { get; set; }
        [XmlIgnore]
        public virtual Company Customer { get; set; }
        [ForeignKey("PostalCompanyAddress")]
        public int? PostalCompanyAddressId { get; set; }
        [XmlIgnore]
        public CompanyAddress PostalCompanyAddress { get; set; }
        [ForeignKey("InvoiceCompanyAddress")]
        public int? InvoiceCompanyAddressId { get; set; }
        [XmlIgnore]
        public CompanyAddress InvoiceCompanyAddress { get; set; }
        [ForeignKey("DeliveryCompanyAddress")]
        public int? DeliveryCompanyAddressId { get; set; }
        [XmlIgnore]
        public CompanyAddress DeliveryCompanyAddress { get; set; }
        [StringLength(50)]
        public string CustomersReference { get; set; }
        public int CurrencyId { get; set; }
        [XmlIgnore]
        public virtual Currency Currency { get; set; }
        public DateTime InvoiceDate { get; set; }
        public DateTime? InvoiceDueDate { get; set; }
        public DateTime InvoiceEntryDate { get; set; }
        public string Comment { get; set; }
        public decimal? GlobalDiscountRate { get; set; }
        public decimal? GlobalDiscountAmount { get; set; }
        public int? PaymentConditionId { get; set; }
        public virtual PaymentCondition PaymentCondition { get; set; }
        [StringLength(50)]
        public string AdditionalInfo1 { get; set; }
        [StringLength(50)]
        public string AdditionalInfo2 { get; set; }
        [StringLength(50)]
        public string AdditionalInfo3 { get; set; }
        public int ExportJobNumber { get; set; }
        public int? SourceSalesInvoiceId { get; set; }

        public virtual List<SalesInvoiceDetail> SalesInvoiceDetails { get; set; }
        public virtual List<VatSummary> VatSummaries { get; set; }
        [XmlIgnore]
        public List<AccountSummary> AccountSummaries { get; set; }
        public bool IsPayed { get; set; }
        [MaxLength(250)]
        public string PaymentInfo { get; set; }
        [XmlIgnore]
        public virtual List<DocumentHistory> DocumentHistories { get; set; }
        [XmlIgnore]
        public virtual List<LanmetoContractInvoice> LanmetoContractInvoices { get; set; }

        [NotMapped]
        [XmlIgnore]
        public List<SalesInvoiceDetail> ActiveSalesInvoiceDetails
        {
            get
            {
                // Throws when SalesInvoiceDetails is not loaded, and builds a fresh list on each
                // read, so the total methods filter the lines several times.
                return SalesInvoiceDetails.Where(sid => !sid.IsDeleted).ToList();
            }
        }

        [NotMapped]
        public bool IsSelected { get; set; }
        [NotMapped]
        public byte[] Pdf { get; set; }

        public int? ReportDefinitionIdToUse
        {
            get
            {

                // Lookup order: the warehouse's report definition wins, then the customer's own,
                // then the first customer attribute whose JSON data carries a ReportDefinitionId.
                // The result is null when none of these applies or when the navigation properties
                // are not loaded.
                if (Warehouse != null && Warehouse.SalesInvoiceReportDefinitionId.HasValue)
                    return Warehouse.SalesInvoiceReportDefinitionId;

                if (Customer != null && Customer.SalesInvoiceReportDefinitionId.HasValue)
                    return Customer.SalesInvoiceReportDefinitionId;

                // The cast to int? is resolved at run time on the dynamic JSON data, and the same
                // member is read again on the match to produce the return value.
                var r = Customer?.CompanyAttributes?.FirstOrDefault(x => (int?)x.CustomAttributeValue?.JSONDataAsDynamic?.ReportDefinitionId != null);
                if (r != null)
                    return r.CustomAttributeValue.JSONDataAsDynamic.ReportDefinitionId;
                return null;
            }
        }

        public void CalculateTotals(CostType DefaultCostType = null)
        {
            // Credit notes are negated and every other type keeps the sign of its lines, so the
            // two types come out with opposite signs.
            var factor = (SalesInvoiceTypeCOID == (int)InvoiceTypes.CreditNote ? -1 : 1);
            // Every active line counts here, including lines without Quantity or VatId, which the
            // VAT summaries below leave out, so the VAT summaries need not add up to this total.
            TotalAmountExVat = ActiveSalesInvoiceDetails.Sum(sid => sid.AmountExVat * factor);

            // The query is lazy: it runs once to fill VatSummaries and again for TotalVat, and
            // each run groups the current active lines by their Vat.
            var tpvs = ActiveSalesInvoiceDetails
            .Where(detail => detail.Quantity.HasValue && detail.VatId.HasValue)
            .GroupBy(detail => detail.Vat)
            .Select(grp => new VatSummary
            {
                Vat = grp.Key,
                AmountExVat = grp.Sum(sid => sid.AmountExVat * factor),
                AmountVat = grp.Sum(sid => sid.AmountVat * factor)
            });

            //this is neccessary to reinitialize the VatSummaries
            // options were 
            // - remove the VatSummaries from modelstate : still had exceptions which could not lead back to the reason
            // - do normal binding localy and copy the values over : very ineficient and still a security risk as we allow to bind entities somewhat deeper
            VatSummaries = new List<VatSummary>();
            tpvs.ToList().ForEach(vs => VatSummaries.Add(vs));

            TotalVat = tpvs.Sum(tpv => tpv.AmountVat);
            // Without a default cost type, AccountSummaries keeps whatever it held before.
            if (DefaultCostType != null)
            {
                // A line with no ProfitType falls back to the default cost type's sales accounts;
                // TotalBase and TotalVatInc are summed without the credit-note factor, so they
                // keep the sign of the lines.
                AccountSummaries =
                ActiveSalesInvoiceDetails
                .GroupBy(salesInvoiceDetail =>
                new
                {
                    AccountNumber = salesInvoiceDetail.ProfitType?.AccountNoSales ?? DefaultCostType.AccountNoSales,
                    AccountNumberVat = salesInvoiceDetail.ProfitType?.AccountNoVatSales ?? DefaultCostType.AccountNoVatSales,
                    VatRate = salesInvoiceDetail.Vat?.VatRate ?? 0
                })
                .Select(accountNumber => new AccountSummary
                {
                    AccountNumber = accountNumber.Key.AccountNumber,
                    AccountNumberVat = accountNumber.Key.AccountNumberVat,
                    VatRate = accountNumber.Key.VatRate,
                    TotalBase = accountNumber.Sum(s => s.AmountExVat),
                    TotalVatInc = accountNumber.Sum(an => an.AmountIncVat),
                })
                .ToList();
            }
        }

        /// <summary>
        /// Follows the same flow as CalculateTotals but builds on AmountExVatRounded6; each line's
        /// VAT is computed here from that amount and its VatRate and passed through Afronden(6) one
        /// line at a time, instead of being taken from AmountVat.
        /// </summary>
        public void CalculateTotalsForPeppol(CostType DefaultCostType = null)
        {
            var factor = (SalesInvoiceTypeCOID == (int)InvoiceTypes.CreditNote ? -1 : 1);
            TotalAmountExVat = ActiveSalesInvoiceDetails.Sum(sid => sid.AmountExVatRounded6 * factor);

            // Reads sid.Vat.VatRate directly, so every line that has a VatId needs its Vat loaded.
            var tpvs = ActiveSalesInvoiceDetails
            .Where(detail => detail.Quantity.HasValue && detail.VatId.HasValue)
            .GroupBy(detail => detail.Vat)
            .Select(grp => new VatSummary
            {
                Vat = grp.Key,
                AmountExVat = grp.Sum(sid => sid.AmountExVatRounded6 * factor),
                AmountVat = grp.Sum(sid => (sid.AmountExVatRounded6 * sid.Vat.VatRate / 100 * factor)
                                                                                .Afronden(6))
            });

            //this is neccessary to reinitialize the VatSummaries
            // options were 
            // - remove the VatSummaries from modelstate : still had exceptions which could not lead back to the reason
            // - do normal binding localy and copy the values over : very ineficient and still a security risk as we allow to bind entities somewhat deeper
            VatSummaries = new List<VatSummary>();
            tpvs.ToList().ForEach(vs => VatSummaries.Add(vs));

            TotalVat = tpvs.Sum(tpv => tpv.AmountVat);
            // In TotalVatInc, Afronden(6) applies to the factor (1 + rate / 100), not to its
            // product with the amount; for example, 100 at a rate of 21 gives 100 * 1.21 = 121.
            if (DefaultCostType != null)
            {
                // A line without a Vat counts with a VAT rate of 0 in the total including VAT.
                AccountSummaries =
                ActiveSalesInvoiceDetails
                .GroupBy(salesInvoiceDetail =>
                new
                {
                    AccountNumber = salesInvoiceDetail.ProfitType?.AccountNoSales ?? DefaultCostType.AccountNoSales,
                    AccountNumberVat = salesInvoiceDetail.ProfitType?.AccountNoVatSales ?? DefaultCostType.AccountNoVatSales,
                    VatRate = salesInvoiceDetail.Vat?.VatRate ?? 0
                })
                .Select(accountNumber => new AccountSummary
                {
                    AccountNumber = accountNumber.Key.AccountNumber,
                    AccountNumberVat = accountNumber.Key.AccountNumberVat,
                    VatRate = accountNumber.Key.VatRate,
                    TotalBase = accountNumber.Sum(s => s.AmountExVatRounded6),
                    TotalVatInc = accountNumber.Sum(an => an.AmountExVatRounded6 * (1 + (an.Vat?.VatRate ?? 0) / 100).Afronden(6))
                })
                .ToList();
            }
        }

        /// <summary>
        /// One VAT group of the invoice; its amounts already carry the credit-note sign, and
        /// TotalAmount adds the two of them.
        /// </summary>
        [NotMapped]
        public class VatSummary
        {
            public Vat Vat { get; set; }
            public decimal AmountExVat { get; set; }
            public decimal AmountVat { get; set; }
            public decimal TotalAmount { get => AmountExVat + AmountVat; }
        }

        /// <summary>
        /// One ledger group of the invoice; its setters are internal, so only code in this assembly
        /// fills it, as the total methods do.
        /// </summary>
        [NotMapped]
        public class AccountSummary
        {
            public decimal TotalBase { get; internal set; }
            public decimal TotalVatInc { get; internal set; }
            public string AccountNumber { get; internal set; }
            public string AccountNumberVat { get; internal set; }
            public decimal VatRate { get; internal set; }
        }

        /// <summary>
        /// Not stored; stays 0 until one of the total methods runs.
        /// </summary>
        [NotMapped]
        public decimal TotalAmountExVat { get; set; }

        [NotMapped]
        public decimal TotalVat { get; set; }

        /// <summary>
        /// Only meaningful after a total method has run, since both parts are computed rather than
        /// loaded.
        /// </summary>
        [NotMapped]
        public decimal TotalAmount => TotalAmountExVat + TotalVat;

        [NotMapped]
        public string StructuredComment
        {
            get
            {
                // The prefix is padded with zeros and cut to 10 characters before InvoiceNo is
                // added: prefix "1" with InvoiceNo 42 gives 1000000000 + 42 = 1000000042. A null
                // prefix concatenates as empty, giving 0 + InvoiceNo, and Convert.ToInt64 throws
                // when the padded text is not a number.
                var s = Convert.ToInt64((Parameter.SalesInvoiceStructuredCommentPrefix + "0000000000").Substring(0, 10)) + InvoiceNo;
                // The two check digits are the remainder modulo 97 (97 when it is 0) and are appended to the number.
                // Example: s = 1000000042 gives rest 4 and 100000004204, which formats as
                // +++100/0000/04204+++.
                var rest = s % 97 == 0 ? 97 : s % 97;
                var number = (s * 100) + rest;
                // The custom format places the digits of the number into the +++ pattern, padding
                // with leading zeros up to 12 digits.
                return $"{number:+++000/0000/00000+++}";
            }
        }

        [NotMapped]
        public string DocumentFooter { get; set; }

    }
}
