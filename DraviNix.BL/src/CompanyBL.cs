/*
 * Business rules for company records. Factory methods build new companies and addresses with
 * default country, currency and an active delete state. Validators collect field errors into an
 * ActionResult, and other members handle soft deletion, JSON round-tripping and loading of active
 * addresses through an Entity Framework context. The two AddCompanyHistory overloads turn a sales
 * transaction or a sales invoice into CompanyHistory ledger rows for the customer; they save
 * nothing, so the caller persists the returned list. When those rows net out, or the invoice is
 * paid, they share one check-off number drawn through MasterContext, so MasterContext must be set
 * before either overload runs.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using DraviNix.MasterData;
using Newtonsoft.Json;
using System.Data.Entity;
using DraviNix.GenericData;

namespace DraviNix.BL
{
    public class CompanyBL
    {
        /// <summary>
        /// Context used only by the AddCompanyHistory overloads to draw check-off numbers; the
        /// static members take their context as a parameter instead.
        /// </summary>
        public DraviNixMasterContext MasterContext { get; set; }
        /// <summary>
        /// Returns an unsaved company whose address and history lists are empty rather than null,
        /// so callers can add to them straight away.
        /// </summary>
        public static Company New()
        {
            Company c = new Company()
            {
                Name = "Nieuw Company",
                CountryId = ParameterBL.CompanyCountryId,
                CurrencyId = ParameterBL.CurrencyId,
                CompanyAddresses = new List<CompanyAddress>()
            };
            c.DeleteCOID = (int)DeleteStates.Active;
            c.CompanyHistories = new List<CompanyHistory>();
            return c;
        }

        public static CompanyAddress CreateAddress()
        {
            CompanyAddress c = new CompanyAddress
            {
                AddressTypeCOID = (int)AddressTypes.Delivery
            };
            c.DeleteCOID = (int)DeleteStates.Active;
            return c;

        }

        /// <summary>
        /// Collects every failing rule instead of stopping at the first, and a CountryId of 0
        /// counts as unset. Each attribute's errors from EntityAttributeBL are merged in, so
        /// CompanyAttributes must not be null.
        /// </summary>
        public static ActionResult Validate(Company SelectedCompany)
        {
            ActionResult res = new ActionResult();

            if (string.IsNullOrEmpty(SelectedCompany.Name)) res.SetError("Name", "Mag niet leeg zijn");
            if (SelectedCompany.CountryId == 0) res.SetError("CountryId", "Mag niet leeg zijn");
            foreach (EntityAttribute ea in SelectedCompany.CompanyAttributes)
            {
                res.Combine(EntityAttributeBL.Validate(ea));
            }
            return res;
        }
        /// <summary>
        /// Exactly one side must hold a nonzero amount, and a null amount counts as zero: Debit 10
        /// with Credit null passes, both empty fails, and Debit 10 with Credit 5 fails. A comment
        /// is required as well.
        /// </summary>
        public static ActionResult Validate(CompanyHistory companyHistory)
        {
            ActionResult result = new ActionResult();

            if (companyHistory.Credit.GetValueOrDefault() == 0 && companyHistory.Debit.GetValueOrDefault() == 0)
            {
                result.SetError("Debet of credit ingeven aub.");
            }
            if (companyHistory.Credit.GetValueOrDefault() != 0 && companyHistory.Debit.GetValueOrDefault() != 0)
            {
                result.SetError("Debet en credit mogen niet beide ingevuld zijn.");
            }
            if (string.IsNullOrEmpty(companyHistory.Comment))
            {
                result.SetError("Kommentaar invullen aub");
            }
            return result;
        }
        /// <summary>
        /// Soft delete: attaching lets the context track the entity, so the flag change is written
        /// on save while the row stays in the database.
        /// </summary>
        public static void Delete(Company currentEntity, DraviNixMasterContext masterContext)
        {
            masterContext.Companies.Attach(currentEntity);
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }
        /// <summary>
        /// Ignoring reference loops skips properties that point back to an object already being
        /// serialized, which Json.NET would otherwise reject with an exception.
        /// </summary>
        public static string ToJSON(Company SelectedCompany)
        {
            return JsonConvert.SerializeObject(SelectedCompany, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        }

        /// <summary>
        /// The result is not tracked by any context; it must be attached before changes to it can
        /// be saved.
        /// </summary>
        public static Company FromJSON(string entityJSON)
        {
            return JsonConvert.DeserializeObject<Company>(entityJSON);
        }

        /// <summary>
        /// Eager-loads addresses and each address's AddressCompany in one query. Soft-deleted
        /// addresses are then dropped from the in-memory list only, and nothing changes in the
        /// database.
        /// </summary>
        public static Company LoadCompanyWithAddresses(int CompanyId, DraviNixMasterContext context)
        {
            Company customer = context.Companies.Include("CompanyAddresses.AddressCompany")
                .FirstOrDefault(c => c.CompanyId == CompanyId);
            customer.CompanyAddresses.RemoveAll(ca => ca.IsDeleted);
            return customer;
        }

        /// <summary>
        /// Unlike LoadCompanyWithAddresses, this filters on the delete state inside the query and
        /// replaces the customer's address list. If no context is passed, a new one is created for
        /// the call.
        /// </summary>
        public static void LoadAddresses(Company customer, DraviNixMasterContext masterContext = null)
        {
            if (masterContext == null) masterContext = new DraviNixMasterContext();
            List<CompanyAddress> companyAddresses = masterContext.CompanyAddresses.Include("AddressCompany").
                Where(ca => ca.CompanyId == customer.CompanyId && ca.DeleteCOID == (int)DeleteStates.Active).ToList();
            customer.CompanyAddresses = companyAddresses;
        }

        /// <summary>
        /// Sign convention: a positive net total is booked as credit and a positive payment as
        /// debit. For example, a sale of 20 paid with 20 in cash yields Credit 20 and Debit 20.
        /// </summary>
        public List<CompanyHistory> AddCompanyHistory(ISalesTransaction salesTransaction, IEnumerable<ISalesTransactionDetail> salesTransactionDetails)
        {
            List<CompanyHistory> lDbCompanyHistory = new List<CompanyHistory>();

            // A zero total adds no sales row. A return with a total of -15 becomes Debit 15.
            if (salesTransaction.TotalAmountNet != 0)
            {
                CompanyHistory dbCompanyHistoryCashSales = new CompanyHistory
                {
                    Credit = (salesTransaction.TotalAmountNet > 0) ? salesTransaction.TotalAmountNet : (decimal?)null,
                    Debit = (salesTransaction.TotalAmountNet < 0) ? -salesTransaction.TotalAmountNet : (decimal?)null,
                    CompanyId = (int)salesTransaction.CustomerId,
                    DateTime = salesTransaction.TransactionDateTime,
                    Comment = "Kasverkopen",

                };
                lDbCompanyHistory.Add(dbCompanyHistoryCashSales);
            }
            foreach (ISalesTransactionDetail paymentSalesTransactionDetail in salesTransactionDetails.Where
                (std => (int)std.SalesTransactionDetailType == (int)SalesTransactionDetailTypes.Payment))
            {
                // A sale (net total of zero or more) uses AmountPayed and a return uses
                // ActualAmountPayed. A negative amount such as -5 is booked as Credit 5.
                decimal? amount = salesTransaction.TotalAmountNet >= 0 ? paymentSalesTransactionDetail.AmountPayed : paymentSalesTransactionDetail.ActualAmountPayed;
                if (amount.GetValueOrDefault() != 0)
                {
                    CompanyHistory dbCompanyHistoryPaymentMethod = new CompanyHistory
                    {
                        Credit = (amount < 0) ? -amount : (decimal?)null,
                        Debit = (amount > 0) ? amount : (decimal?)null,
                        CompanyId = (int)salesTransaction.CustomerId,
                        DateTime = salesTransaction.TransactionDateTime,
                        PaymentMethodId = paymentSalesTransactionDetail.PaymentMethodId,
                        Comment = paymentSalesTransactionDetail.Description,

                    };
                    lDbCompanyHistory.Add(dbCompanyHistoryPaymentMethod);
                }
            }
            // A voucher row is added only when some detail references a voucher and the balance is
            // nonzero. The balance is booked with its sign reversed, so a TotalBalance of -10
            // gives Credit 10.
            bool vouchersUsed = salesTransactionDetails.Any(x => x.VoucherId.HasValue);
            if (salesTransaction.TotalBalance != 0 && vouchersUsed)
            {
                CompanyHistory dbCompanyHistoryVoucher = new CompanyHistory
                {
                    Credit = -salesTransaction.TotalBalance,
                    CompanyId = (int)salesTransaction.CustomerId,
                    DateTime = salesTransaction.TransactionDateTime,
                    Comment = TextBL.GetText("VoucherEdited", "Voucher uitgegeven"),

                };
                lDbCompanyHistory.Add(dbCompanyHistoryVoucher);
            }
            // Incoming vouchers are summed into one debit row. A null or non-positive sum adds
            // nothing, because comparing null with 0 yields false.
            decimal? usedVouchers = salesTransactionDetails.Where(d => (int)d.SalesTransactionDetailType == (int)SalesTransactionDetailTypes.Voucher &&
            (int)d.VoucherTransactionType == (int)VoucherTransactionTypes.In).Sum(x => x.AmountPayed);
            if (usedVouchers > 0)
            {
                lDbCompanyHistory.Add(new CompanyHistory
                {
                    Debit = usedVouchers,
                    CompanyId = (int)salesTransaction.CustomerId,
                    DateTime = salesTransaction.TransactionDateTime,
                    Comment = TextBL.GetText("PaymentWithVoucher", "Betaling met voucher"),

                }
                    );

            }

            // Only the first detail with a nonzero rounding difference is booked. A positive
            // difference goes to debit, a negative one to credit, both as absolute values.
            ISalesTransactionDetail paymentRoundingDifferenceDetail = salesTransactionDetails.FirstOrDefault
                (x => x.PaymentRoundingDifference.GetValueOrDefault() != 0);

            if (paymentRoundingDifferenceDetail != null)
            {
                lDbCompanyHistory.Add(new CompanyHistory
                {
                    Debit = (paymentRoundingDifferenceDetail.PaymentRoundingDifference > 0) ?
                    Math.Abs((decimal)paymentRoundingDifferenceDetail.PaymentRoundingDifference) : (decimal?)null,

                    Credit = (paymentRoundingDifferenceDetail.PaymentRoundingDifference < 0) ?
                    Math.Abs((decimal)paymentRoundingDifferenceDetail.PaymentRoundingDifference) : (decimal?)null,
                    CompanyId = (int)salesTransaction.CustomerId,
                    DateTime = salesTransaction.TransactionDateTime,
                    Comment = TextBL.GetText("HistoryRoundingDifference", "Afronding naar 5 cent"),
                });
            }

            // Rows that net to zero all get the same freshly drawn check-off number, which links
            // them together. An empty list also sums to zero and still draws a number.
            if(lDbCompanyHistory.Sum(x=>x.Balance)==0)
            {
                int checkOff = NextNumberBL.GetNextNumber(this.MasterContext, "CheckOff", null, 1);
                lDbCompanyHistory.ForEach(ch=>ch.CheckOff = checkOff.ToString());
            }
            return lDbCompanyHistory;
        }

        /// <summary>
        /// Builds the ledger entries for an invoice: an invoice's total goes to debit, a credit
        /// note's (negative) total to credit.
        /// </summary>
        public List<CompanyHistory> AddCompanyHistory(SalesInvoice SelectedSalesInvoice, string Comment)
        {
            List<CompanyHistory> lDbCompanyHistory = new List<CompanyHistory>();

            // Negating the total reuses the cash-sales sign mapping: a total of 100 gives Debit
            // 100, a credit note of -40 gives Credit 40, and a zero total leaves both sides null.
            decimal invoiceAmount = -SelectedSalesInvoice.TotalAmount;


            CompanyHistory dbCompanyHistorySalesInvoice = new CompanyHistory
            {
                Credit = (invoiceAmount > 0) ? invoiceAmount : (decimal?)null,

                Debit = (invoiceAmount < 0) ? -invoiceAmount : (decimal?)null,
                CompanyId = (int)SelectedSalesInvoice.CustomerId,
                DateTime = SelectedSalesInvoice.InvoiceDate,
                Comment = Comment

            };
            lDbCompanyHistory.Add(dbCompanyHistorySalesInvoice);
            // A paid invoice gets a mirror row with debit and credit swapped, so the pair cancels
            // out.
            if (SelectedSalesInvoice.IsPayed)
            {

                CompanyHistory dbCompanyHistoryPayment = new CompanyHistory
                {
                    Credit = dbCompanyHistorySalesInvoice.Debit,
                    Debit = dbCompanyHistorySalesInvoice.Credit,
                    CompanyId = dbCompanyHistorySalesInvoice.CompanyId,
                    DateTime = dbCompanyHistorySalesInvoice.DateTime,
                    Comment = $"Factuur {SelectedSalesInvoice.InvoiceNo}",

                };
                lDbCompanyHistory.Add(dbCompanyHistoryPayment);
            }
            // The rows of a paid invoice share one new check-off number, while an unpaid invoice's
            // row gets none.
            if (SelectedSalesInvoice.IsPayed)
            {
                int checkOff = NextNumberBL.GetNextNumber(this.MasterContext, "CheckOff", null, 1);
                lDbCompanyHistory.ForEach(ch => ch.CheckOff = checkOff.ToString());
            }
            return lDbCompanyHistory;
        }

        /// <summary>
        /// Returns "-" when debt sales are not allowed and a no-limit text when DebtLimit is null.
        /// Otherwise it returns the outstanding amount times ParameterBL.TicketDebtLineFactor after
        /// a euro sign, formatted with the current culture.
        /// </summary>
        public static string OutstandingDebtAmountText(Company SelectedCustomer)
        {
            if (!SelectedCustomer.AllowDebtSales)
            {
                return "-";
            }
            if (!SelectedCustomer.DebtLimit.HasValue) return "geen limiet";
            return $"€ {(SelectedCustomer.OutstandingDebtAmount)*ParameterBL.TicketDebtLineFactor}";

        }
    }

}
