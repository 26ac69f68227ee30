/*
 * Builds, validates, numbers and saves sales invoices through the Entity Framework context given
 * to the constructor, and renders or exports them. Invoices start in memory from Create, either
 * empty or filled from a point-of-sale transaction, a group of transactions per customer, or a
 * delivery, and detail lines are then copied onto them. Save runs Validate, which assigns a
 * journal through GetJournal to invoices that have no number yet. Save then computes totals and,
 * in one database transaction, takes the invoice number from the journal counter and writes
 * company history. The static report methods bind invoices to DevExpress reports, and
 * ExportToExact writes a list of invoices to an XML file.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraReports.UI;
using DraviNix.GenericData;
using DraviNix.GUI.Report;
using DraviNix.MasterData;
using DraviNix.Report;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace DraviNix.BL
{
    /// <summary>
    /// Business Logic class about invoices of sales
    /// </summary>
    public class SalesInvoiceBL
    {
        /// <summary>
        /// Shared context for the instance methods. Save, Delete and GenerateCollectSalesInvoices
        /// call SaveChanges on it, so any other pending changes the caller has made in this context
        /// are written at the same time.
        /// </summary>
        private DraviNixMasterContext draviNixMasterContext;

        public SalesInvoiceBL(DraviNixMasterContext draviNixMasterContext)
        {
            this.draviNixMasterContext = draviNixMasterContext;
        }
        #region Static methods

        /// <summary>
        /// This method creates a new empty invoice
        /// </summary>
        /// <param name="SelectedWarehouse">The selected warehouse (optional)</param>
        /// <param name="InvoiceType">The invoice type.</param>
        /// <returns></returns>
        public ActionResult Create(Warehouse SelectedWarehouse = null, InvoiceTypes InvoiceType = InvoiceTypes.Invoice)
        {
            // The invoice exists only in memory and is not added to the context; Save adds it when
            // it has no SalesInvoiceId yet. No error is ever set here.
            ActionResult ar = new ActionResult();

            // InvoiceDate is today at midnight and InvoiceEntryDate keeps the time. The
            // collections start empty, so callers can add lines without a null check.
            SalesInvoice newSalesInvoice = new SalesInvoice()
            {
                DeleteCOID = (int)DeleteStates.Active,
                InvoiceDate = DateTime.Now.Date,
                InvoiceEntryDate = DateTime.Now,
                CurrencyId = ParameterBL.CurrencyId,
                SalesInvoiceTypeCOID = (int)InvoiceType,
                SalesInvoiceDetails = new List<SalesInvoiceDetail>(),
                LanmetoContractInvoices = new List<LanmetoContractInvoice>()
            };

            // Both the navigation and the key are set because GetJournal, called from Validate,
            // reads the Warehouse navigation for its journal and company.
            if (SelectedWarehouse != null)
            {
                newSalesInvoice.Warehouse = SelectedWarehouse;
                newSalesInvoice.WarehouseId = SelectedWarehouse.WarehouseId;
            }

            // Callers cast AdditionalInfo back to SalesInvoice.
            ar.AdditionalInfo = newSalesInvoice;

            ar.IsSucces = true;

            return ar;
        }

        /// <summary>
        /// Appends one invoice line for each product or service line of the transaction. For any
        /// invoice type other than Invoice, quantities are negated, so the lines of a credit note
        /// carry negative quantities. Prices are copied as prices including VAT, and the price
        /// excluding VAT stays unset, which keeps Validate's rule that a line fills in only one of
        /// the two prices.
        /// </summary>
        private void addSalesTransactionToSalesInvoice(SalesInvoice SelectedSalesInvoice, SalesTransaction SelectSalesTransaction)
        {
            SalesTransactionDetailTypes[] AllowedTransactionDetailTypes = { SalesTransactionDetailTypes.Product, SalesTransactionDetailTypes.Service };

            foreach (var stDetail in SelectSalesTransaction.SalesTransactionDetails)
            {
                if (!AllowedTransactionDetailTypes.Contains(stDetail.SalesTransactionDetailType))
                    continue;

                // Precondition: the VAT of each line must already be loaded when VatId is set;
                // otherwise the method throws, and lines added earlier in the loop remain on the
                // invoice.
                if (stDetail.VatId.HasValue && stDetail.Vat == null) throw new Exception("Vat entity is null on SalesTransactionDetail");

                SalesInvoiceDetail siDetail = CreateDetail();
                // A non-empty transaction comment replaces the product description.
                siDetail.Description = string.IsNullOrEmpty(stDetail.Comment) ? stDetail.Description : stDetail.Comment;
                siDetail.ProductId = stDetail.ProductId;
                // Reads SalesInvoiceTypeCOID of the target invoice, so the invoice type must be
                // set before lines are added.
                siDetail.Quantity = SelectedSalesInvoice.SalesInvoiceTypeCOID != (int)InvoiceTypes.Invoice ? -stDetail.Quantity : stDetail.Quantity;
                // A line without its own discount rate takes the transaction's global discount
                // rate.
                siDetail.DiscountRate = stDetail.DiscountRate ?? SelectSalesTransaction.GlobalDiscountRate;
                siDetail.DiscountAmountIncVat = stDetail.DiscountAmount;
                // The assigned discount is spread per unit and added to the line discount. For
                // example, DiscountAmount 1, DiscountAmountAssigned 6 and Quantity 3 give 1 + 6 /
                // 3 = 3. The step is skipped when the quantity is null or 0, which avoids a
                // division by zero.
                if (stDetail.DiscountAmountAssigned != null && stDetail.Quantity.GetValueOrDefault() != 0)
                    siDetail.DiscountAmountIncVat = siDetail.DiscountAmountIncVat.GetValueOrDefault() + stDetail.DiscountAmountAssigned.GetValueOrDefault() / stDetail.Quantity.Value;
                siDetail.PriceIncVat = stDetail.Price;
                siDetail.VatId = stDetail.VatId;
                siDetail.Vat = stDetail.Vat;
                siDetail.SalesInvoice = SelectedSalesInvoice;
#pragma warning disable CS0219 // Variable 'dummy' is assigned but its value is never used
                // The getter of AmountExVatUnRounded is evaluated here while Vat is still attached
                // to the line; the value itself is discarded.
                decimal dummy = siDetail.AmountExVatUnRounded;
#pragma warning restore CS0219 // Variable 'dummy' is assigned but its value is never used
                // Only VatId stays on the line. Save reloads Vat with Find before it computes
                // totals.
                siDetail.Vat = null;
                SelectedSalesInvoice.SalesInvoiceDetails.Add(siDetail);
            }


        }

        /// <summary>
        /// This method creates an invoice from a sales transaction, inclusive payment condition & debtor if any
        /// </summary>
        /// <param name="SalesTransaction">The sales transaction.</param>
        /// <param name="WarehouseOverride">Optional a different warehouse, if not set the warehouse of the sales transaction will be taken</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">Deze verkoop werd reeds gefactureerd (#{SalesTransaction.SalesInvoiceId})</exception>
        public ActionResult FromSalesTransaction(SalesTransaction SalesTransaction, Warehouse WarehouseOverride = null)
        {
            // Invoicing a transaction twice raises an exception rather than returning an error
            // result.
            if (SalesTransaction.SalesInvoiceId.HasValue)
                throw new Exception($"Deze verkoop werd reeds gefactureerd (#{SalesTransaction.SalesInvoiceId})");

            if (WarehouseOverride == null)
                WarehouseOverride = SalesTransaction.Warehouse;

            // Totals are computed first because TotalAmountNet and TotalAmountDebt are read below.
            SalesTransactionBL.CalculateTotals(SalesTransaction);

            //trigger the correct creditination for a negative amounts
            InvoiceTypes InvoiceType = SalesTransaction.TotalAmountNet > 0 ? InvoiceTypes.Invoice : InvoiceTypes.CreditNote;

            // A net total of exactly 0 also yields a credit note, so its line quantities are
            // negated as well.
            ActionResult ar = Create(WarehouseOverride, InvoiceType);
            if (ar.HasErrors)
            {
                return ar;
            }

            SalesInvoice siNew = (SalesInvoice)ar.AdditionalInfo;
            siNew.InvoiceDate = DateTime.Today; //to align with the date of invoice entry
            siNew.AdditionalInfo1 = TextBL.GetText("PosSaleTicketInfo", "Kasverkoop ticket #{0} van {1:dd-MM-yyyy HH:mm:ss}",
                    SalesTransaction.Customer, SalesTransaction.SalesTicketNumber, SalesTransaction.TransactionDateTime);
            // A transaction with no open debt is marked as paid. The payment text joins the
            // descriptions of the lines that carry a PaymentMethodId, separated by ", ", so those
            // PaymentMethod entities must be loaded.
            if (SalesTransaction.TotalAmountDebt == 0)
            {
                string paymentMethods = string.Join(", ", SalesTransaction.SalesTransactionDetails.Where(d => d.PaymentMethodId.HasValue).Select(d => d.PaymentMethod.Description));
                siNew.IsPayed = true;
                siNew.PaymentInfo = TextBL.GetText("PosSalePaymentMet", "Voldaan ({0}) op {1:dd-MM-yyyy}",
                    SalesTransaction.Customer, paymentMethods, SalesTransaction.TransactionDateTime);
            }
            // Without a customer, CustomerId keeps its default of 0, and Validate then reports a
            // missing customer unless IgnoreCustomer is set.
            if (SalesTransaction.CustomerId.HasValue)
            {
                siNew.CustomerId = SalesTransaction.CustomerId.Value;
                siNew.Customer = SalesTransaction.Customer;
            }

            // Lines are added after the invoice type is fixed, because their sign depends on it.
            addSalesTransactionToSalesInvoice(siNew, SalesTransaction);

            // The invoice is returned unsaved, and the transaction's SalesInvoiceId is not set
            // here; the caller does both.
            return ar;
        }

        /// <summary>
        /// Chooses the sales journal: the warehouse's own journal first, then the journal of its
        /// company, then ParameterBL.JournalIdForInvoicesFromDeliveries. A value of 0 or null
        /// counts as not set. The journal must exist, the date must fall inside its book year, and
        /// the date may not be earlier than the latest invoice already in that journal. The method
        /// uses the context passed in, not the field. On success the journal is returned in
        /// AdditionalInfo.
        /// </summary>
        public ActionResult GetJournal(Warehouse SelectedWarehouse, DateTime InvoiceDate, DraviNixMasterContext draviNixMasterContext)
        {
            ActionResult ar = new ActionResult();

            if (SelectedWarehouse == null)
            {
                ar.SetError("WarehouseId", TextBL.GetText("SalesInvoiceMissingWarehouse", "Gelieve het magazijn of winkel in te vullen"));
            }
            else
            {
                // Example: a warehouse with no journal whose company has SalesJournalId 5 yields
                // journal 5. If neither is set, the parameter value is used.
                int JournalId = SelectedWarehouse.SalesJournalId ?? 0;
                if (JournalId == 0 && SelectedWarehouse.Company != null)
                    JournalId = SelectedWarehouse.Company.SalesJournalId ?? 0;
                if (JournalId == 0)
                    JournalId = ParameterBL.JournalIdForInvoicesFromDeliveries;

                // BookYear is included because the date-range check reads it.
                Journal j = draviNixMasterContext.Journal.Include(nameof(Journal.BookYear)).FirstOrDefault(x => x.JournalId == JournalId);
                if (j == null)
                {
                    ar.SetError($"Het journaal met Id {JournalId} bestaat niet");
                }
                else if (InvoiceDate < j.BookYear.FromDate || InvoiceDate > j.BookYear.ToDate)
                {
                    ar.SetError($"De factuurdatum ({InvoiceDate:d}) ligt niet in het boekjaar.\r\nJournaal: {j}\r\nBoekjaar: {j.BookYear}");
                }
                else
                {
                    // Takes the latest InvoiceDate of all invoices in the journal, whatever their
                    // DeleteCOID. If there are none, DateTime.MinValue lets any date pass. An
                    // equal date is accepted, because the check below is strictly less-than.
                    DateTime lastInvoiceDate = draviNixMasterContext.SalesInvoices.Where(x => x.JournalId == JournalId).OrderByDescending(x => x.InvoiceDate).FirstOrDefault()?.InvoiceDate ?? DateTime.MinValue;
                    if (InvoiceDate < lastInvoiceDate)
                    {
                        ar.SetError( $"De vorige factuur dateert van {lastInvoiceDate}. De nieuwe factuur moet na deze datum gefactureerd worden.");
                    }
                    else
                    {
                        ar.IsSucces = true;
                        ar.AdditionalInfo = j;
                    }
                }
            }
            return ar;
        }


        /// <summary>
        /// This methods gives more explanation why te source sales transaction is not eligible to invoice
        /// </summary>
        /// <param name="SelectedSalesTransaction"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool AllowToInvoiceSalesTransaction(SalesTransaction SelectedSalesTransaction, out string message)
        {
            // "?" remains the message for any state that is neither Normal nor handled in the
            // switch below.
            message = "?";
            if (SelectedSalesTransaction.SalesTransactionStateCOID == (int)SalesTransactionStates.Normal)
            {
                // With the time limit on, only sales from the current month may be invoiced. Up to
                // the configured day of the month, sales from the previous month are also allowed.
                if (ParameterBL.SalesInvoiceFromSalesTransactionLimitedInTime)
                {
                    // Example: with a limit of 10, on the 5th of March DateLimit becomes 1
                    // February, and on the 15th of March it stays 1 March.
                    DateTime DateLimit = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    if (DateTime.Today.Day <= ParameterBL.SalesInvoiceFromSalesTransactionInNextMonthLimit)
                        DateLimit = DateLimit.AddMonths(-1);

                    // The comparison includes the time of day, but DateLimit is midnight, so any
                    // sale on the limit day passes.
                    if (SelectedSalesTransaction.TransactionDateTime < DateLimit)
                    {
                        message = $"Deze verkoop dateert van {SelectedSalesTransaction.TransactionDateTime:dd-MM-yyyy}. Facturatie maar mogelijk voor verkopen vanaf {DateLimit:dd-MM-yyyy}.";
                        return false;
                    }
                }
                return true;
            }
            // Every state other than Normal returns false; only the three listed states get a
            // specific message.
            switch ((SalesTransactionStates)SelectedSalesTransaction.SalesTransactionStateCOID)
            {
                case SalesTransactionStates.Parked:
                    message = "Dit is een geparkeerde verkoop";
                    break;
                case SalesTransactionStates.Deleted:
                    message = "Deze verkoop werd geschrapt";
                    break;
                case SalesTransactionStates.CounterBookingForInvoicing:
                    message = "Deze verkoop is de tegenboeking van een gefactureerde verkoop";
                    break;
            }
            return false;
        }


        /// <summary>
        /// Returns a detail that is active and measured in pieces. It is not attached to any
        /// invoice, so callers set SalesInvoice and add it to the invoice themselves.
        /// </summary>
        public static SalesInvoiceDetail CreateDetail()
        {
            SalesInvoiceDetail NewSalesInvoiceDetail = new SalesInvoiceDetail()
            {
                DeleteCOID = (int)DeleteStates.Active,
                UnitCOID = (int)Units.Piece
            };

            return NewSalesInvoiceDetail;
        }


        #endregion

        #region Business methods


        #region GenerateCollectSalesInvoices

        /// <summary>
        /// Generates the collect invoices for the selected sales transaction list
        /// </summary>
        /// <param name="SelectedSalesTransactions">The selected sales transactions.</param>
        /// <param name="InvoiceDate">The date of the invoices</param>
        /// <returns></returns>
        public ActionResult GenerateCollectSalesInvoices(List<SalesTransaction> SelectedSalesTransactions, DateTime InvoiceDate)
        {
            // Builds one invoice per distinct customer among the given transactions. For each
            // transaction, a text-only line naming the ticket is followed by its product and
            // service lines. After a successful save, each transaction is reloaded, counter-booked
            // and linked to the new invoice. Errors from each customer are combined into one
            // result, and IsSucces is set once any invoice has been saved.
            ActionResult ar = new ActionResult();

            SalesInvoiceBL siBL = new SalesInvoiceBL(this.draviNixMasterContext);
            foreach (int customerId in SelectedSalesTransactions.Select(x => x.CustomerId).Distinct())
            {
                var st = SelectedSalesTransactions.Where(x => x.CustomerId == customerId);
                // The customer and warehouse come from the first transaction of the group. The
                // warehouse is fetched again from this context by its id, so the invoice refers to
                // an entity tracked there.
                Company c = st.FirstOrDefault().Customer;
                int warehouseId = st.First().Warehouse.WarehouseId;
                Warehouse w = draviNixMasterContext.Warehouses.FirstOrDefault(x => x.WarehouseId == warehouseId);
                ActionResult arc = siBL.Create(w);
                // The loop moves on to the next customer instead of stopping.
                if (arc.HasErrors)
                {
                    ar.SetError(null, arc.Message);
                    continue;
                }
                SalesInvoice si = (SalesInvoice)arc.AdditionalInfo;
                si.SalesInvoiceTypeCOID = (int)InvoiceTypes.Invoice;
                si.CustomerId = customerId;
                // The invoice date comes from the caller, while the entry date is today.
                si.InvoiceDate = InvoiceDate;
                si.InvoiceEntryDate = DateTime.Today;
                // The due date is null when the customer has no default payment condition.
                si.InvoiceDueDate = CalculateDueDate(InvoiceDate, c.DefaultPaymentCondition);
                // The comment spans the earliest to the latest transaction time in the group.
                si.Comment = TextBL.GetText("CollectSalesInvoiceComment", "Verzamel facturen verkopen tussen {0} en {1}", c, st.Min(x => x.TransactionDateTime), st.Max(x => x.TransactionDateTime));
                foreach (var salesTransaction in st)
                {
                    // A header line carrying only a description. It is added before the
                    // transaction's own lines, so each ticket's lines follow its header.
                    SalesInvoiceDetail detail = CreateDetail();
                    detail.Description = TextBL.GetText("PosSaleTicketInfo", "Kasverkoop ticket #{0} van {1:dd-MM-yyyy HH:mm:ss}", c,
                            salesTransaction.SalesTicketNumber, salesTransaction.TransactionDateTime);
                    detail.SalesInvoice = si;
                    si.SalesInvoiceDetails.Add(detail);
                    // Throws if a VAT entity is not loaded. That exception leaves the method, so
                    // the remaining customers are not processed.
                    addSalesTransactionToSalesInvoice(si, salesTransaction);
                }

                // Save replaces the "#" in this text with the invoice number.
                var msg = TextBL.GetText("CollectSalesInvoiceCommentForCollectInvoice", "Verzamelfactuur #", c);
                // Save also runs Validate, which assigns the journal to the still unnumbered
                // invoice.
                ActionResult ai = this.Save(si, msg);
                ar.Combine(ai);
                if (!ai.HasErrors)
                {
                    foreach (var salesTransaction in st)
                    {
                        // The transaction is reloaded through the query from this context, so the
                        // counter-booking works on a tracked entity with its details.
                        SalesTransaction st2 = SalesTransactionBL.GetSalesTransactionQuery(true, draviNixMasterContext).First(x => x.SalesTransactionId == salesTransaction.SalesTransactionId);
                        // Its totals are not stored; the ledger rows of the counterbooking read them.
                        SalesTransactionBL.CalculateTotals(st2);
                        // Runs after the invoice is saved, so si.SalesInvoiceId already holds the
                        // generated key assigned below.
                        SalesTransactionBL.CounterBookSalesTransaction(st2, draviNixMasterContext, SalesTransactionStates.CounterBookedForInvoicing, ParameterBL.CurrentUser);
                        st2.SalesInvoiceId = si.SalesInvoiceId;
                    }
                    // Writes the counter-bookings and the invoice links for this customer in one
                    // call.
                    draviNixMasterContext.SaveChanges();
                    ar.IsSucces = true;
                }
            }

            return ar;
        }

        #endregion

        /// <summary>
        /// This method validates if the invoice may be saved. It should be called from the master forms and BLL methods.
        /// </summary>
        /// <param name="SelectedInvoice"></param>
        /// <returns></returns>
        public ActionResult Validate(SalesInvoice SelectedInvoice, bool IgnoreCustomer = false)
        {
            // Errors accumulate, so one call reports every problem at once.
            ActionResult ar = new ActionResult();

            // Callers pass IgnoreCustomer to accept an invoice without a customer. CustomerId 0
            // means none.
            if (!IgnoreCustomer && SelectedInvoice.CustomerId == 0)
                ar.SetError("CustomerId", TextBL.GetText("SalesInvoiceMissingCustomer", "Gelieve de klant in te vullen"));

            // A DeleteCOID of 0 is not a valid state.
            if (SelectedInvoice.DeleteCOID == 0)
                ar.SetError(TextBL.GetText("InvalidDeleteCode", "De delete code is ongeldig"));

            // An unset date is rejected.
            if (SelectedInvoice.InvoiceDate == DateTime.MinValue)
                ar.SetError(TextBL.GetText("InvalidInvoiceDate", "De factuurdatum is ongeldig"));

            // An invoice without a number gets its journal assigned here, so validation changes
            // the invoice. Invoices that already have a number keep their journal.
            if (SelectedInvoice.InvoiceNo == 0)
            {
                var ar2 = GetJournal(SelectedInvoice.Warehouse, SelectedInvoice.InvoiceDate, draviNixMasterContext);
                if (ar2.HasErrors)
                {
                    ar.Combine(ar2);
                }
                else
                {
                    Journal Journal = (Journal)ar2.AdditionalInfo;
                    SelectedInvoice.Journal = Journal;
                    SelectedInvoice.JournalId = Journal.JournalId;
                }
            }
            //convert prices of 0 to null
            SelectedInvoice.SalesInvoiceDetails.Where(x => x.DeleteCOID == (int)DeleteStates.Active && x.PriceExVat != null && x.PriceIncVat != null && x.PriceIncVat == 0)
                 .ToList().ForEach(x => x.PriceIncVat = null);
            // When a line has both prices and one of them is 0, that price is cleared. For
            // example, excluding VAT 10 and including VAT 0 leaves only 10 excluding VAT. If both
            // are 0, the first step clears the price including VAT, so this step no longer matches
            // and 0 excluding VAT stays.
            SelectedInvoice.SalesInvoiceDetails.Where(x => x.DeleteCOID == (int)DeleteStates.Active && x.PriceExVat != null && x.PriceIncVat != null && x.PriceExVat == 0)
                 .ToList().ForEach(x => x.PriceExVat = null);

            // Lines that still have both prices are an error. Deleted lines are ignored by all of
            // these steps.
            if (SelectedInvoice.SalesInvoiceDetails.Any(x => x.DeleteCOID == (int)DeleteStates.Active && (x.PriceExVat != null && x.PriceIncVat != null)))
                ar.SetError(TextBL.GetText("BothPricesFilledIn", "Lijnen met beide prijzen ingevuld"));

            return ar;
        }

        /// <summary>
        /// Saves the specified invoice.
        /// </summary>
        /// <param name="SelectedInvoice">The invoice to be saved</param>
        /// <param name="Comment">A comment on the invoice</param>
        public ActionResult Save(SalesInvoice SelectedInvoice, string Comment)
        {
            // Nothing is written when validation fails.
            ActionResult ar = Validate(SelectedInvoice);
            if (ar.HasErrors)
                return ar;

            // Totals are computed before the transaction, so they are stored with the invoice;
            // lines that carry only a VatId get their VAT first, as the totals read its rate.
            SelectedInvoice.SalesInvoiceDetails.Where(d => d.VatId.HasValue && d.Vat == null).ToList().ForEach(d => d.Vat = draviNixMasterContext.Vats.Find(d.VatId));
            SelectedInvoice.CalculateTotals();
            // Use a transaction to rollback all changes if one change fails.
            using (var tx = draviNixMasterContext.Database.BeginTransaction())
            {
                // add a new invoice
                CompanyBL cbl = new CompanyBL();
                // The history helper works on the same context, so its rows go into the same
                // transaction.
                cbl.MasterContext = draviNixMasterContext;
                // Only a new invoice is numbered and added; existing invoices are saved through
                // change tracking. For example, NextDocumentNo 120 gives invoice 120 and raises
                // the counter to 121, both inside the transaction.
                if (SelectedInvoice.SalesInvoiceId == 0)
                {
                    SelectedInvoice.InvoiceNo = SelectedInvoice.Journal.NextDocumentNo;
                    SelectedInvoice.Journal.NextDocumentNo++;
                    draviNixMasterContext.SalesInvoices.Add(SelectedInvoice);
                }
                try
                {
                    // The first "#" in the comment becomes the invoice number. For example,
                    // "Verzamelfactuur #" with number 57 gives "Verzamelfactuur 57". This happens
                    // after numbering, so new invoices get their real number.
                    draviNixMasterContext.CompanyHistories.AddRange(cbl.AddCompanyHistory(SelectedInvoice, new System.Text.RegularExpressions.Regex("#").Replace(Comment, $"{SelectedInvoice.InvoiceNo}", 1)));

                    // Writes the invoice, its lines, the journal counter and the history rows
                    // together.
                    draviNixMasterContext.SaveChanges();
                    tx.Commit();
                    ar.IsSucces = true;
                }
                catch (Exception ex)
                {
                    // The outer and inner exception messages are both added to the result.
                    ar.SetError("SalesInvoice", "Fout bij het aanmaken van de factuur : " + ex.Message);
                    if (ex.InnerException != null)
                    {
                        ar.SetError("SalesInvoice", ex.InnerException.Message);
                    }
                    // The database transaction is rolled back first, followed by the context's own
                    // RollBack.
                    tx.Rollback();
                    draviNixMasterContext.RollBack();
                }
            }
            return ar;

        }

        /// <summary>
        /// This method invoices one delivery
        /// </summary>
        /// <param name="delivery"></param>
        /// <exception cref="SoftExeception"></exception>
        internal void InvoiceDelivery(Delivery delivery, PriceList DefaultPricelist = null)
        {
            // Both constants are used below: the transport line's quantity and the delivery state
            // assigned here.
            const int InvoiceDetailToEach = 1;
            const int DeliveryStateInvoiced = 3064;

            // change the flag of the delivery
            delivery.DeliveryStateCOID = DeliveryStateInvoiced;
            // The state change is written only by the SaveChanges inside Save on this shared
            // context.
            delivery.DeliveryState = draviNixMasterContext.Codes.FirstOrDefault(x => x.CodeId == DeliveryStateInvoiced);

            // Failures surface as SoftExeception rather than as a returned result.
            ActionResult arCreate = Create(delivery.Warehouse);
            if (arCreate.HasErrors) throw new SoftExeception(arCreate.Message);
            SalesInvoice sales = (SalesInvoice)arCreate.AdditionalInfo;

            sales.CustomerId = delivery.CustomerId;
            sales.PaymentConditionId = delivery.PaymentConditionId;
            // The due date counts from today, the date Create gives the invoice.
            sales.InvoiceDueDate = CalculateDueDate(sales.InvoiceDate, delivery.PaymentCondition);

            delivery.DeliveryDetails.ForEach(dd =>
            {
                // Only normal lines with a non-zero delivered quantity are invoiced. A null
                // quantity counts as 0.
                if ((dd.QuantityDelivered ?? 0) != 0 && dd.SalesDetailTypeCOID == (int)SalesDetailTypes.Normal)
                {
                    SalesInvoiceDetail invoiceDetail = CreateDetail();
                    invoiceDetail.Comment = dd.Comment;
                    invoiceDetail.Description = dd.Description;
                    invoiceDetail.ProductId = dd.ProductId;
                    invoiceDetail.Quantity = dd.QuantityDelivered;
                    invoiceDetail.UnitCOID = dd.UnitCOID;
                    invoiceDetail.VatId = dd.VatId;
                    invoiceDetail.PriceExVat = dd.PriceExVat;
                    invoiceDetail.PriceIncVat = dd.PriceIncVat;
                    invoiceDetail.DiscountRate = dd.DiscountRate;
                    invoiceDetail.ProfitTypeId = ProductBL.GetCostType(dd.Product);
                    invoiceDetail.SalesInvoice = sales;
                    sales.SalesInvoiceDetails.Add(invoiceDetail);
                }
            }
            );
            // Totals are computed before the transport line is added, so the threshold below reads
            // only the delivered lines.
            sales.CalculateTotals();
            // Transport cost is charged when it is positive and either there is no maximum (0) or
            // the total excluding VAT is below that maximum. Example: a cost of 15 with a maximum
            // of 250 is added for a total of 180, but not for a total of 300.
            if (delivery.DeliveryCondition.TransportCostAmount > 0 && (delivery.DeliveryCondition.TransportCostMaximumAmount == 0 || sales.TotalAmountExVat < delivery.DeliveryCondition.TransportCostMaximumAmount) )
            {
                SalesInvoiceDetail invoiceDetail = CreateDetail();
                invoiceDetail.Description = delivery.DeliveryCondition.TransportCostDescription;
                invoiceDetail.Quantity = InvoiceDetailToEach;
                // Uses the VAT configured for transport costs, falling back to the default VAT.
                invoiceDetail.VatId = ParameterBL.VatIdForTransportCosts ?? ParameterBL.DefaultVatId;
                invoiceDetail.PriceExVat = delivery.DeliveryCondition.TransportCostAmount;
                invoiceDetail.ProfitTypeId = delivery.DeliveryCondition.ProfitTypeId;
                invoiceDetail.SalesInvoice = sales;
                sales.SalesInvoiceDetails.Add(invoiceDetail);
            }
            // Save's result is checked here, so validation or save errors raise an exception.
            ActionResult arSave = Save(sales, $"Factuur # voor levering {delivery.DeliveryId}");
            if (arSave.HasErrors) throw new SoftExeception(arSave.Message);
        }

        /// <summary>
        /// Appends a line to the invoice without saving it. UnitCOID is always overwritten, so
        /// calling without a unit leaves it null instead of the piece default that CreateDetail
        /// sets.
        /// </summary>
        public void AddDetail(SalesInvoice salesInvoice, string Description, 
            decimal? Quantity = null, decimal? PriceExVat = null, decimal? PriceIncVat = null, int? VatId = null, int? UnitCOID = null)
        {
            var newInv = SalesInvoiceBL.CreateDetail();
            newInv.Description = Description;
            newInv.Quantity = Quantity;
            newInv.PriceExVat = PriceExVat;
            newInv.PriceIncVat = PriceIncVat;
            newInv.UnitCOID = UnitCOID;
            newInv.VatId = VatId;
            newInv.SalesInvoice = salesInvoice;
            salesInvoice.SalesInvoiceDetails.Add(newInv);
        }

        /// <summary>
        /// Extra method in case different logic for cascade delete on the porducts changes...
        /// </summary>
        /// <param name="currentEntity">The current entity.</param>
        public void Delete(SalesInvoice currentEntity)
        {
            // This is a soft delete: only the state changes. SaveChanges also writes any other
            // pending changes in the context.
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            draviNixMasterContext.SaveChanges();
        }

        #endregion
        #region calculations on invoice

        /// <summary>
        /// Adds the days first and then the months. ForceEndOfMonth then moves the result to the
        /// last day of that month. Example: 15 January plus 30 days gives 14 February; forcing end
        /// of month adds a month to reach 14 March, then subtracts 14 days, landing on 28 February
        /// (29 in a leap year). Without a payment condition the result is null.
        /// </summary>
        public DateTime? CalculateDueDate(DateTime InvoiceDate, PaymentCondition SelectedPaymentCondition)
        {
            DateTime? dt = null;
            if (SelectedPaymentCondition != null)
            {
                dt = InvoiceDate.AddDays(SelectedPaymentCondition.NumberOfDays ?? 0).AddMonths(SelectedPaymentCondition.NumberOfMonths ?? 0);
                if (SelectedPaymentCondition.ForceEndOfMonth)
                {
                    dt = dt.Value.AddMonths(1);
                    dt = dt.Value.AddDays(-dt.Value.Day);
                }
            }
            return dt;
        }

        #endregion

        #region Reports
        /// <summary>
        /// The invoice's own report definition wins over the general invoice definition.
        /// </summary>
        public static XtraReport GetReport(SalesInvoice SelectedSalesInvoice)
        {
            int id = SelectedSalesInvoice.ReportDefinitionIdToUse ?? ParameterBL.ReportDefinitionIdInvoices;
            XtraReport report = ReportDefinitionBL.ToXtraReport(id, typeof(DraviNix.GUI.Report.InvoiceTemplate1));
            return report;
        }

        /// <summary>
        /// The first invoice decides the report. Only invoices with the same
        /// ReportDefinitionIdToUse as the first are bound, and the rest are left out. Each bound
        /// invoice gets the footer, its type loaded and its totals recomputed in memory; nothing is
        /// saved here.
        /// </summary>
        public static XtraReport LoadReport(List<SalesInvoice> SelectedSalesInvoices, DraviNixMasterContext context, XtraReport SelectedInvoiceReport = null, bool PreprintedPaper = true)
        {
            SalesInvoice firstSalesInvoice = SelectedSalesInvoices.FirstOrDefault();
            if (SelectedInvoiceReport == null)
                SelectedInvoiceReport = GetReport(firstSalesInvoice);

            // Company details are handed only to reports of type InvoiceTemplate1.
            if (SelectedInvoiceReport is InvoiceTemplate1)
            {
                ((DraviNix.GUI.Report.InvoiceTemplate1)SelectedInvoiceReport).CompanyInfo = ParameterBL.CompanyInfo;
            }


            //apply report on others?
            IEnumerable<SalesInvoice> nonReportedInvoices = SelectedSalesInvoices.Where(x => x.ReportDefinitionIdToUse == firstSalesInvoice.ReportDefinitionIdToUse);

            foreach (SalesInvoice si in nonReportedInvoices)
            {
                si.DocumentFooter = ParameterBL.SalesInvoiceDocumentFooter;
                context.Entry<SalesInvoice>(si).Reference(x => x.SalesInvoiceType).Load();
                si.CalculateTotals();
            }
            // The data source is the filtered sequence itself, which is enumerated again when the
            // report reads it.
            SelectedInvoiceReport.DataSource = nonReportedInvoices;

            List<Tuple<string, object>> Params = new List<Tuple<string, object>>()
            {
                new Tuple<string, object>("PreprintedPaper", PreprintedPaper)
            };
            // A report without a PreprintedPaper parameter leaves it out.
            ReportHelper.SetParameters(SelectedInvoiceReport, Params.ToArray());

            return SelectedInvoiceReport;
        }

        public static XtraReport LoadReport(SalesInvoice SelectedSalesInvoice, DraviNixMasterContext context, bool PreprintedPaper = true)
        {
            // Always picks the report from the invoice itself, as no report is passed.
            return LoadReport(new List<SalesInvoice>() { SelectedSalesInvoice }, context, null, PreprintedPaper);
        }

        public static XtraReport LoadReport(int SalesInvoiceId, DraviNixMasterContext context, bool PreprintedPaper = true)
        {
            // Without a context a new one is created for the lookup and the loaded relations.
            if (context == null) context = new DraviNixMasterContext();
            // Loads the customer, the lines, and the warehouse with its attributes for the report.
            // When no invoice has this id, null is passed on.
            SalesInvoice si = context.SalesInvoices
                 .Include(nameof(SalesInvoice.Customer))
                 .Include(nameof(SalesInvoice.SalesInvoiceDetails))
                 .Include(nameof(SalesInvoice.Warehouse) + "." + nameof(Warehouse.WarehouseAttributes))
                 .FirstOrDefault(x => x.SalesInvoiceId == SalesInvoiceId);
            return LoadReport(si, context, PreprintedPaper);
        }

        public MemoryStream ToPdf(SalesInvoice SalesInvoice, bool PreprintedPaper = false)
        {
            // Uses the class's context and, unlike the other overloads, defaults to plain paper.
            var rpt = LoadReport(SalesInvoice, draviNixMasterContext, PreprintedPaper);

            MemoryStream ms = new MemoryStream();
            rpt.ExportToPdf(ms);
            // The stream is rewound so the caller reads the PDF from the start; the caller owns
            // the stream.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        public void ExportToExact(List<SalesInvoice> SalesInvoices)
        {
            // Defaults below apply when the JSON setting is empty. When it is set, all seven keys
            // are read, and any failure while converting them is rethrown wrapped in a single
            // exception.
            string json = ParameterBL.SalesInvoiceExportExactOnline;
            int missingProductId = 0;
            Product missingProduct = null;

            string JournalCode = "700";
            string JournalDescription = "Verkopen";

            string GlAccount = "700000";
            string GlAccountDescription = "Ventes et prestations de services";

            string invoiceNumberMask = "{0}{1}";

            // A value of -1 (or any value of 0 or less) means the customer code is not taken from
            // an attribute.
            int customerCodeaAttributeId = -1;

            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    dynamic data = Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                    missingProductId = data.MissingProductId;
                    JournalCode = data.JournalCode;
                    JournalDescription = data.JournalName;
                    GlAccount = data.GlAccount;
                    GlAccountDescription = data.GlAccountDescription;
                    customerCodeaAttributeId = data.CustomerCodeAttributeId;
                    invoiceNumberMask = data.InvoiceNumberMask;
                }
                catch (Exception ex)
                {
                    throw new Exception("Er ging iets fout met het omzetten van parameter #4009", ex);
                }
            }

            // The fallback product for lines without a product is loaded once, in its own
            // short-lived context.
            using (DraviNixMasterContext ctx = new DraviNixMasterContext())
            {
                missingProduct = ctx.Products.FirstOrDefault(p => p.ProductId == missingProductId);
            }
            EExact exact = new EExact
            {
                Invoices = new List<ExactInvoice>()
            };
            foreach (var si in SalesInvoices)
            {
                //get invoices from db with lines and products
                SalesInvoice autoIncInvoice = null;
                // Each invoice is reloaded in its own context with lines, products, VAT, customer
                // attributes and book year, so the objects passed in only supply the id.
                using (DraviNixMasterContext ctx = new DraviNixMasterContext())
                {
                    autoIncInvoice = ctx.SalesInvoices.Include(nameof(SalesInvoice.SalesInvoiceDetails) + "." + nameof(SalesInvoiceDetail.Product))
                                                      .Include(nameof(SalesInvoice.SalesInvoiceDetails) + "." + nameof(SalesInvoiceDetail.Vat))
                                                      .Include(nameof(SalesInvoice.Customer) + "." + nameof(Company.CompanyAttributes))
                                                      .Include(nameof(SalesInvoice.Journal) + "." + nameof(BookYear))
                                                      .FirstOrDefault(x => x.SalesInvoiceId == si.SalesInvoiceId);
                }

                //exact things
                string invoiceNumber = invoiceNumberMask;
                // Default code: CompanyId plus 1000000, so customer 42 becomes "1000042". A
                // matching customer attribute replaces it with its CustomAttributeValue2.
                string customerCode = (autoIncInvoice.Customer.CompanyId + 1000000).ToString();

                if (customerCodeaAttributeId > 0)
                {
                    EntityAttribute ea = autoIncInvoice.Customer.CompanyAttributes.FirstOrDefault(x => x.CustomAttributeId == customerCodeaAttributeId);
                    if (ea != null)
                    {
                        customerCode = ea.CustomAttributeValue2;
                    }
                }

                ExactInvoice invoice = new ExactInvoice()
                {
                    Type = "8020",
                    OrderNumber = autoIncInvoice.InvoiceNo.ToString(),
                    InvoiceNumber = string.Format(invoiceNumber, autoIncInvoice.Journal.BookYear.FromDate.Year, autoIncInvoice.InvoiceNo),
                    Status = "50",

                    Journal = new ExactJournal()
                    {
                        Code = JournalCode,
                        Description = JournalDescription
                    },
                    InvoiceDate = autoIncInvoice.InvoiceDate,
                    DueDate = autoIncInvoice.InvoiceDueDate ?? autoIncInvoice.InvoiceDate,
                    OrderedBy = new ExactParty()
                    {
                        Id = customerCode,
                        Code = customerCode,
                        Name = autoIncInvoice.Customer.Name
                    },
                    InvoiceTo = new ExactParty()
                    {
                        Id = customerCode,
                        Code = customerCode,
                        Name = autoIncInvoice.Customer.Name
                    },
                    InvoiceLines = new List<ExactInvoiceLine>()
                };

                exact.Invoices.Add(invoice);
                int lineNumber = 1;
                // Lines without a quantity, such as text-only header lines, are not exported.
                foreach (var detail in autoIncInvoice.SalesInvoiceDetails.Where(x => x.Quantity != null))
                {
                    string vatCode;
                    string vatDescription;

                    try
                    {
                        // The VAT codes come from the VAT's JSON data. A missing value or a
                        // missing Vat entity is rethrown with the VatId in the message.
                        vatCode = ((dynamic)detail.Vat.JSONDataAsDynamic).VatCode;
                        vatDescription = ((dynamic)detail.Vat.JSONDataAsDynamic).VatDescription;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("De exact parameters VatCode en VatDescription staan niet goed ingesteld op btw id {0}", detail.VatId), ex);
                    }

                    ExactInvoiceLine line = new ExactInvoiceLine()
                    {
                        LineNumber = lineNumber++,
                        Description = detail.Description,
                        Quantity = Convert.ToDecimal(detail.Quantity),
                        Unit = new ExactUnit()
                        {
                            Code = "pc",
                            Description = "Stuk"
                        },
                        UnitPrice = new ExactPrice()
                        {
                            Currency = new ExactCurrency()
                            {
                                Code = "EUR"
                            },
                            Value = detail.PriceExVatActual.Afronden(2),
                            Vat = new ExactVat()
                            {
                                Code = vatCode,
                                Description = vatDescription
                            },
                            VatPercentage = detail.Vat.VatRate / 100
                        },
                        GLAccount = new ExactGLAccount()
                        {
                            Code = GlAccount,
                            Description = GlAccountDescription
                        },
                    };
                    // A line without a product falls back to the configured fallback product; without
                    // one it has no item.
                    var p = detail.Product ?? missingProduct;
                    if (p != null) line.Item = new ExactItem()
                    {
                        Code = p.ProductCode,
                        Description = p.Description,
                    };


                    invoice.InvoiceLines.Add(line);
                }
            }


            // The folder is created when missing. The file name has a timestamp to the second, so
            // a second export within the same second overwrites the first.
            Directory.CreateDirectory(ParameterBL.SalesInvoiceExportPath);
            var ser = new XmlSerializer(typeof(EExact));
            using (var tw = new StreamWriter(Path.Combine(ParameterBL.SalesInvoiceExportPath, $"Salesinvoices {DateTime.Now:yyyy-MM-dd HHmmss}.xml")))
            {
                ser.Serialize(tw, exact);
            }
        }

        #endregion


    }

}
