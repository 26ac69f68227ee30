/*
 * Runs one till sale at a time. SalesTransaction holds the open ticket in memory, and input
 * reaches it through ProcessEntry or the public Try methods. Most of these first pass
 * isActionAllowed, which checks the process state, the catering table, an empty ticket and
 * authorisation. They then change detail lines and call ReProcesSalesTransaction, which reprices
 * lines, rebuilds the global discount lines and recomputes totals, balance, change and VAT groups.
 * Login, lock and Initialise drive CurrentsalesTransactionProcessState; Initialise also rebuilds
 * fdmHelper through IntialiseFDM, so every FDM call needs an Initialise on that instance first.
 * TryCloseSale settles rounding and the open balance, draws a ticket number, signs the ticket with
 * the FDM when active, saves it inside a local database transaction, prints it and starts a fresh
 * sale, while the static and master-context methods look up, counterbook and send finished sales
 * on the master database.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.Data;
using DraviNix.BL.Printer;
using System.Security.Cryptography;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DraviNixFDM;
using FDM.Client;
using log4net;
using DraviNixMasterContext = DraviNix.MasterData.DraviNixMasterContext;

namespace DraviNix.BL
{
    /// <summary>
    /// One instance serves one till screen. SplitSalesTransaction creates extra instances that
    /// share its local context, and ReprintLastTicket creates one on a context of its own.
    /// </summary>
    public class SalesTransactionBL
    {
        #region Delegates
        /// <summary>
        /// The host screen answers these through events. GetFeedbackDelegate returns a number that
        /// callers compare with Constants.YesFunctionNumber, GetPasswordDelegate returns the
        /// entered text, and the other two only notify.
        /// </summary>
        public delegate void ActionResultDelegate(ActionResult result);
        public delegate int GetFeedbackDelegate(string Message, string Title);
        public delegate string GetPasswordDelegate(string FormTitle, string Password);
        public delegate void SalesTransactionDetailChangedDelegate(SalesTransactionDetail salesTransactionDetail);
        #endregion

        /// <summary>
        /// Local till database. Lookups, parked tables, numbering and closed tickets all go through
        /// it, and SplitSalesTransaction hands this same instance to the two part instances it
        /// builds.
        /// </summary>
        private DraviNixContext localContext;
        /// <summary>
        /// Set only by the two-context constructor. SendSalesTransactionToMaster writes through it
        /// and leaves it open, so the caller owns its lifetime.
        /// </summary>
        private DraviNixMasterContext masterContext;
        /// <summary>
        /// Product id remembered when TryAddProduct(Product, ...) fails its state check, for
        /// example because no table is chosen yet. TrySelectTable adds that product once a table is
        /// loaded and then resets this field to 0.
        /// </summary>
        private int pendingProductIdToAdd;
        /// <summary>
        /// Created anew by each IntialiseFDM call when FDM is active, and IntialiseFDM runs from
        /// Initialise. On an instance that never initialised it stays null, so clocking, drawer,
        /// report and signing calls depend on that order.
        /// </summary>
        private DraviNixFDM.Helper fdmHelper;
        private string posVersionNumber;
        /// <summary>
        /// Prices lines and handles commercial actions. Only the till constructor creates it and
        /// Initialise resets it, so instances made with the other constructors cannot reprice
        /// lines.
        /// </summary>
        private CommercialActionHelperLocal commercialActionHelperLocal;
        /// <summary>
        /// Only the two-context constructor sets it. SendSalesTransactionToMaster uses it to build
        /// company history on the same master context.
        /// </summary>
        private CompanyBL companyBL;
        /// <summary>
        /// Training flag kept only in memory; every new instance starts with it off.
        /// </summary>
        private bool _isTraining = false;

        /// <summary>
        /// Kinds of ticket, told apart by the sign of the net total in salesTransactionType.
        /// </summary>
        private enum salesTransactionTypes { NormalSale, Return, Deposit, VoucherSale };

        /// <summary>
        /// Derived from the last computed TotalAmountNet: 12.50 gives NormalSale, -3.00 gives
        /// Return, and 0 gives VoucherSale when the refund mode is Voucher, else Deposit. The
        /// totals must be current, so read it after a recalculation.
        /// </summary>
        private salesTransactionTypes salesTransactionType
        {
            get
            {
                if (this.SalesTransaction.TotalAmountNet > 0) return salesTransactionTypes.NormalSale;
                else if (this.SalesTransaction.TotalAmountNet < 0) return salesTransactionTypes.Return;
                else return this.SalesTransaction.RefundMode == RefundModes.Voucher ? salesTransactionTypes.VoucherSale : salesTransactionTypes.Deposit;
            }
        }

        /// <summary>
        /// Till constructor. It sets up logging, the printer for the context and the commercial
        /// action helper, but no SalesTransaction or fdmHelper, so Initialise, or a TryLoginUser
        /// that calls it, must run before the sale methods are used.
        /// </summary>
        public SalesTransactionBL(DraviNixContext context, string PosVersionNumber, ILog logger = null)
        {
            // Without a logger, LogDetail keeps its default and Log writes nothing.
            if (logger != null)
            {
                this.Logger = logger;
                // Enum.Parse maps the parameter's name onto LogDetails; a name with no matching
                // member throws here.
                this.LogDetail = (LogDetails)Enum.Parse(typeof(LogDetails), ParameterBL.LogDetail.ToString());
            }

            // Logged after the logger is set, so this line reaches the log whenever a logger was
            // passed.
            Log($"Salestransaction instanciated - version {PosVersionNumber} - Printer {ParameterBL.PrinterName}", LogDetails.Standard);

            this.localContext = context;

            // PrinterFactory picks the printer for this context. RePrintTicket may later swap it
            // for one built on another context.
            this.PrinterBL = PrinterFactory.GetPrinter(context);
            this.posVersionNumber = PosVersionNumber;
            // The commercial action helper shares the till's local context.
            this.commercialActionHelperLocal = new CommercialActionHelperLocal(context);
        }

        /// <summary>
        /// Constructor for SendSalesToMasterTask
        /// </summary>
        /// <param name="LocalContext"></param>
        /// <param name="MasterContext"></param>
        public SalesTransactionBL(DraviNixContext LocalContext, DraviNixMasterContext MasterContext)
        {
            // Send-to-master constructor. No printer, commercial helper or version number is set,
            // so only the master transfer path and code built on Recalculate suit this instance.
            this.localContext = LocalContext;
            this.masterContext = MasterContext;

            // CompanyBL works on the same master context, so company history is saved together
            // with the sent sale.
            companyBL = new CompanyBL();
            companyBL.MasterContext = this.masterContext;
        }

        /// <summary>
        /// Empty instance with every field unset. SendSalesTransactionToMaster uses one only to run
        /// Recalculate on a loaded local transaction.
        /// </summary>
        public SalesTransactionBL()
        {
        }

        /// <summary>
        /// Set by the till constructor. RePrintTicket replaces it with a printer built for another
        /// context.
        /// </summary>
        private AbstractPrinterBL PrinterBL;

        /// <summary>
        /// Replaced by Initialise with a new object from Create. It is null on a new instance until
        /// then, and ReprintLastTicket assigns a stored ticket here directly.
        /// </summary>
        public SalesTransaction SalesTransaction { get; set; }

        /// <summary>
        /// Position in SalesTransactionDetails as enumerated, counting every kind of line:
        /// products, payments, comments and generated discount lines. -1 means no selection; see
        /// GetSelectedLine.
        /// </summary>
        public int SelectedLineNumber { get; set; }

        /// <summary>
        /// This action result will contain info to show the user
        /// wreated by the last initialisation of the sales transaction
        /// </summary>
        public ActionResult SaleInitialisationResult { get; private set; }


        private SalesTransactionProcessStates _currentsalesTransactionProcessState;

        /// <summary>
        /// Change the state only through this property, so that listeners are told.
        /// </summary>
        public SalesTransactionProcessStates CurrentsalesTransactionProcessState
        {
            get
            {
                return this._currentsalesTransactionProcessState;
            }
            private set
            {
                this._currentsalesTransactionProcessState = value;
                // The event fires on every assignment, even when the state does not change.
                if (this.SalesTransactionProcessStateChanged != null) this.SalesTransactionProcessStateChanged();
            }
        }
        /// <summary>
        /// Get the current unit description of the selected line. Null, when no line is selected
        /// </summary>
        public Units? UnitOfSelectedProduct
        {
            get
            {
                // GetSelectedLine returns null for -1 or an index past the end. Comment and
                // payment lines have no Product, so they also give null here.
                SalesTransactionDetail detail = GetSelectedLine();
                if (detail == null || detail.Product == null) return null;
                else return (Units)detail.Product.UnitCOID;
            }
        }

        /// <summary>
        /// Get the pprice of = selected line. Null, when no line is selected
        /// </summary>
        public decimal? PriceOfSelectedProduct
        {
            get
            {
                SalesTransactionDetail detail = GetSelectedLine();
                // Returns the line's current Price, which ReProcesSalesTransaction may have set
                // from a commercial action or a manual price rather than the catalogue.
                if (detail == null || detail.Product == null) return null;
                else return detail.Price;
            }
        }

        /// <summary>
        /// Closes the current sales transaction wnen  sales transaction is over. 
        /// Keeps unterminated table dependant sales transaction details on the current catering table and saves them in the context
        /// Checks if current state allow closure of the transaction.
        /// </summary>
        /// <returns></returns>
        public ActionResult Close()
        {
            // The result starts without success. Only the two branches below decide it.
            ActionResult result = new ActionResult();

            // Refuses only when the POS is Active with lines on the ticket. A locked or logged-out
            // state, or an empty ticket, lets the close succeed.
            if (CurrentsalesTransactionProcessState == SalesTransactionProcessStates.Active && !this.IsTicketEmpty())
            {
                // Only the Table type keeps the lines. MemoTicket mode and a till without table
                // mode refuse the close instead.
                if (IsTableModeActive && ParameterBL.CateringTableType == CateringTableTypes.Table)
                {
                    // SaveCateringTable moves the lines onto
                    // SalesTransaction.CurrentCateringTable. SaveChanges stores them right away,
                    // since nothing else on this path saves.
                    SaveCateringTable();
                    localContext.SaveChanges();
                    // The result carries a warning naming the table. IsSucces is not set on this
                    // path.
                    result.SetWarning("Close", "Er is nog een verkoop actief. Deze werd behouden onder " + CateringTableText.ToLower() + " " + SalesTransaction.CurrentCateringTable);
                }
                else
                {
                    // Outside table mode an unfinished sale blocks the close.
                    result.SetError("Close", "Eerst huidige verkoop afwerken");
                }
                return result;
            }

            else
            {
                result.IsSucces = true;
                return result;
            }
        }

        private bool _invoiceRequired;

        /// <summary>
        /// Customer will require an invoice when sales transaction is complete
        /// </summary>
        public bool InvoiceRequired
        {
            get
            {
                return this._invoiceRequired;

            }
            set
            {
                // Each set raises PropertiesChanged, also when the value is unchanged.
                this._invoiceRequired = value;
                if (this.PropertiesChanged != null) this.PropertiesChanged();
            }
        }

        private bool _isTakeAway;

        /// <summary>
        /// True indicates that customer will take the purchased products to take away, False: products willl be consumed in the shop
        /// </summary>
        public bool IsTakeAway
        {
            get
            {
                return this._isTakeAway;

            }
            set
            {
                // Setting the flag does not reprice. The take-away VAT is picked up at the next
                // recalculation in RecalculatePostGlobalDiscounts.
                this._isTakeAway = value;
                if (this.PropertiesChanged != null) this.PropertiesChanged();
            }
        }

        public bool IsTableModeActive
        {
            get
            {
                // Any mode other than Off turns table handling on, which makes isActionAllowed
                // demand a table for most actions.
                return ParameterBL.CateringTableMode != CateringTableModes.Off;
            }
        }

        public bool IsTrainingMode
        {
            get
            {
                return this._isTraining;
            }
            private set
            {
                // Only TryToggleTraining sets it. While it is on, TryCloseSale numbers tickets
                // from the training sequence, signs them as training and does not add them to the
                // database.
                this._isTraining = value;
                if (this.PropertiesChanged != null) this.PropertiesChanged();
            }
        }

        public List<CateringTable> CateringTables
        {
            get
            {
                // Runs a fresh query on each read, eager-loading the parked lines of every table.
                return localContext.CateringTables.Include("CateringTableSalesTransactionDetails").ToList();
            }
        }

        public User CurrentLoggedUser { get; set; }

        /// <summary>
        /// A master-data company. TryAssignCustomer loads it in a short-lived master context and
        /// includes its sales and histories eagerly, because that context is disposed before later
        /// reads.
        /// </summary>
        private MasterData.Company _selectedCustomer;

        /// <summary>
        /// Current selected customer for the sale over wich invoice will be generated.
        /// Should be a expanded object with en DefaultPaymentCondition is available
        /// </summary>
        public MasterData.Company SelectedCustomer
        {
            get
            {
                return this._selectedCustomer;
            }
            set
            {
                this._selectedCustomer = value;
                if (this.PropertiesChanged != null) this.PropertiesChanged();
            }
        }

        /// <summary>
        /// Label used in messages: 'Tafel' for the Table type, 'Memo ticket' for any other type.
        /// </summary>
        public string CateringTableText { get => (ParameterBL.CateringTableType == CateringTableTypes.Table ? "Tafel" : "Memo ticket"); }

        /// <summary>
        /// Logger instance. Needs te be set from outside, but will default to null, if omitted (meaning nothing is being logged)
        /// </summary>
        public ILog Logger { get; set; }
        /// <summary>
        /// Threshold for Log, parsed in the till constructor.
        /// </summary>
        private LogDetails LogDetail { get; set; }

        /// <summary>
        /// Writes at Info level when a logger exists and LogDetail is at or above the requested
        /// level in the enum's order.
        /// </summary>
        private void Log(string LogText, LogDetails SelectedLogDetail)
        {
            if (this.Logger != null)
            {
                if (this.LogDetail >= SelectedLogDetail) Logger.Info(LogText);
            }
        }
        /// <summary>
        /// Events 
        /// </summary>
        public event Action Refresh;

        /// <summary>
        /// Raised by the CurrentsalesTransactionProcessState setter.
        /// </summary>
        public event Action SalesTransactionProcessStateChanged;

        /// <summary>
        /// Raised by the setters of InvoiceRequired, IsTakeAway, IsTrainingMode and
        /// SelectedCustomer, and by ToggleTicketLanguage.
        /// </summary>
        public event Action PropertiesChanged;

        /// <summary>
        /// Raised by Initialise with its FDM result and by TrySelectTable with null.
        /// </summary>
        public event ActionResultDelegate SalesTransactionInitialised;

        /// <summary>
        /// Raised with each new line from AddProductToDetail, parent and every BOM child, and with
        /// null from deleteLine.
        /// </summary>
        public event SalesTransactionDetailChangedDelegate SalesTransactionDetailChanged;

        /// <summary>
        /// checkQuantity, validatePrice, TryCloseSale and loyaltyCardCollect compare its answer
        /// with Constants.YesFunctionNumber. With no handler attached, quantity and price warnings
        /// and loyalty prompts pass, while TryCloseSale refuses an unpaid debt sale and a voucher.
        /// </summary>
        public event GetFeedbackDelegate GetFeedback;//for things that require feedback from the caller, depending on the context where the salestransactionbl is excuted e.g. pos application

        /// <summary>
        /// getPassword throws when no handler is attached. A login or clock-on that needs a
        /// password then fails with an exception instead of an error result.
        /// </summary>
        public event GetPasswordDelegate GetPassword;//for things that require a passworde from the caller, depending on the context where the salestransactionbl is excuted e.g. pos application

        /// <summary>
        /// Builds an unsaved ticket with an empty detail list, Normal state, zero global discounts,
        /// and the discount modes, language and loyalty state taken from ParameterBL. It throws
        /// when the line and global discount modes differ.
        /// </summary>
        public static SalesTransaction Create()
        {
            SalesTransaction salesTransaction = new SalesTransaction();
            // Details start as a List because later code calls List methods such as RemoveAll on
            // them.
            salesTransaction.SalesTransactionDetails = new List<SalesTransactionDetail>();
            salesTransaction.TransactionStartedDateTime = DateTime.Now;
            salesTransaction.SalesTransactionStateCOID = (int)SalesTransactionStates.Normal;
            salesTransaction.GlobalDiscountAmount = 0;
            salesTransaction.GlobalDiscountRate = 0;
            salesTransaction.LineDiscountMode = ParameterBL.LineDiscountMode;
            salesTransaction.GlobalDiscountMode = ParameterBL.GlobalDiscountMode;
            // The ticket language comes from the current shop's warehouse in the cache, or the
            // default language when that shop is not found.
            var warehouse = Warehouse.Cache.Entities.FirstOrDefault(x => x.WarehouseId == ParameterBL.CurrentShopId);
            salesTransaction.TicketLanguageId = warehouse?.LanguageId ?? ParameterBL.DefaultLanguageId;

            // With FDM both modes are forced to the same value, so the check below cannot fail in
            // FDM mode.
            if (ParameterBL.FdmIsActive)
            {
                //temporay restriction: linediscount and globaldiscount can not have different udage in fdm mode
                salesTransaction.LineDiscountMode = DiscountModes.ShowGrossAmountWithDiscountLine;
                salesTransaction.GlobalDiscountMode = DiscountModes.ShowGrossAmountWithDiscountLine;
            }

            if (salesTransaction.LineDiscountMode != salesTransaction.GlobalDiscountMode)
                throw new Exception("Mixed discountmodes (for line and global discount) does not work.");//this is a validation fot the users, dono't translate

            // Any configured trigger opens the loyalty card for this ticket. The loyalty discounts
            // start unset.
            salesTransaction.LoyaltyCardState = ParameterBL.LoyaltyCardTriggerType != LoyaltyCardTriggerTypes.NA ? LoyaltyCardStates.Open : LoyaltyCardStates.NA;
            salesTransaction.LoyaltyCardGlobalDiscountAmount = null;
            salesTransaction.LoyaltyCardGlobalDiscountRate = null;

            return salesTransaction;
        }

        /// <summary>
        /// Returns the newest master ticket of the POS with state Normal or
        /// CounterBookedForInvoicing, with products, VAT, payment methods and warehouse loaded, or
        /// null when it has none. A context is created when the caller passes none.
        /// </summary>
        public static MasterData.SalesTransaction GetLastSalesTransaction(Guid SelectedPosGuid, DraviNixMasterContext MasterContext = null)
        {
            if (MasterContext == null) MasterContext = new DraviNixMasterContext();

            // Casting the id to int? makes Max return null on an empty set instead of throwing;
            // the FirstOrDefault below then finds nothing.
            int? lastId = MasterContext.SalesTransactions.Where(x => x.PosGuid == SelectedPosGuid && (x.SalesTransactionStateCOID == (int)SalesTransactionStates.Normal || x.SalesTransactionStateCOID == (int)SalesTransactionStates.CounterBookedForInvoicing)).Max(st => (int?)st.SalesTransactionId);

            return MasterContext.SalesTransactions.Include("SalesTransactionDetails.Product").Include("SalesTransactionDetails.Vat").Include("SalesTransactionDetails.PaymentMethod").Include("Warehouse").FirstOrDefault(st => st.SalesTransactionId == lastId);
        }

        /// <summary>
        /// Matches number and POS guid together and also loads the customer. Returns null when no
        /// ticket matches.
        /// </summary>
        public static MasterData.SalesTransaction GetSalesTransactionByNumber(int salesTicketNumber, Guid SelectedPosGuid, DraviNixMasterContext MasterContext = null)
        {
            if (MasterContext == null) MasterContext = new DraviNixMasterContext();
            return MasterContext.SalesTransactions.Include("SalesTransactionDetails.Product").Include("SalesTransactionDetails.Vat").Include("SalesTransactionDetails.PaymentMethod").Include("Warehouse").Include("Customer").FirstOrDefault(st => st.SalesTicketNumber == salesTicketNumber && st.PosGuid == SelectedPosGuid);
        }

        /// <summary>
        /// Calculates the various totals to be shown on the next receipt
        /// </summary>
        /// <param name="SelectedSalesTransaction"></param>
        public static void CalculateTotals(MasterData.SalesTransaction SelectedSalesTransaction)
        {
            // Fills the totals of a master ticket from its lines, for example before printing. The
            // global discount amount is read back from the first line of that type, or 0 when
            // there is none.
            SelectedSalesTransaction.GlobalDiscountAmount = SelectedSalesTransaction.SalesTransactionDetails.FirstOrDefault(x => x.SalesTransactionDetailType == SalesTransactionDetailTypes.GlobalDiscountAmount)?.DiscountAmount ?? 0;

            // Plain sums over every line with no state filter: LineTotalNet values of 10.00 and
            // 5.50 give TotalAmountNet 15.50. TotalAmountToPay then takes the net-net total.
            SelectedSalesTransaction.TotalAmountNet = SelectedSalesTransaction.SalesTransactionDetails.Sum(std => std.LineTotalNet);
            SelectedSalesTransaction.TotalAmountNetNet = SelectedSalesTransaction.SalesTransactionDetails.Sum(std => std.LineTotalNetNet);

            SelectedSalesTransaction.TotalAmount = SelectedSalesTransaction.SalesTransactionDetails.Sum(std => std.LineTotalGross);

            // Only Payment lines count as paid. Vouchers are summed apart: out on Price, in on
            // AmountPayed.
            SelectedSalesTransaction.TotalPayed = SelectedSalesTransaction.SalesTransactionDetails.Where(d => d.SalesTransactionDetailType == SalesTransactionDetailTypes.Payment).Sum(s => s.AmountPayed ?? 0);
            SelectedSalesTransaction.TotalAmountToPay = SelectedSalesTransaction.TotalAmountNetNet;
            SelectedSalesTransaction.TotalRoundingDifference = SelectedSalesTransaction.SalesTransactionDetails.Sum(s => s.PaymentRoundingDifference ?? 0);
            SelectedSalesTransaction.TotalAmountVouchersOut = SelectedSalesTransaction.SalesTransactionDetails
                .Where(d => d.SalesTransactionDetailType == SalesTransactionDetailTypes.Voucher
                    && d.VoucherTransactionType == VoucherTransactionTypes.Out).Sum(s => s.Price ?? 0);
            SelectedSalesTransaction.TotalAmountVouchersIn = SelectedSalesTransaction.SalesTransactionDetails
                .Where(d => d.SalesTransactionDetailType == SalesTransactionDetailTypes.Voucher
                    && d.VoucherTransactionType == VoucherTransactionTypes.In).Sum(s => s.AmountPayed ?? 0);

            // TotalLines counts the lines that have a product, whatever their state.
            SelectedSalesTransaction.TotalLines = SelectedSalesTransaction.SalesTransactionDetails.Count(x => x.ProductId.HasValue);
        }

        /// <summary>
        /// Check the validity of system parameter which might result in not locking the POS in isse there are not valid
        /// Should only be applied for the sales applicication
        /// </summary>
        /// <returns></returns>
        public ActionResult ValidateParameters()
        {
            // Each missing or dangling setting adds a warning with a hint to the settings screen.
            ActionResult result = new ActionResult();

            // 0 means the parameter is not set; any other id must exist in the local database.
            if (ParameterBL.ActiveLayoutProfile == 0)
            {
                result.SetWarning("ParameterValidation", "Er is geen default Layout profiel gespecifieerd. \r\n" +
                    "Zie Instellingen");
            }
            else if (!localContext.LayoutProfiles.Any(lp => lp.LayoutProfileID == ParameterBL.ActiveLayoutProfile))
            {
                result.SetWarning("ParameterValidation", $"Het ingestelde default layout profile #{ParameterBL.ActiveLayoutProfile} bestaat niet. \r\n" +
                    "Zie Instellingen");
            }

            // The cash payment method is checked the same way, since rounding and refunds are
            // booked on it.
            if (ParameterBL.CashPaymentMethodId == 0)
            {
                result.SetWarning("ParameterValidation", "Er is geen betalingswijze gespecifieerd voor cash. \r\n" +
                    "Zie Instellingen");
            }
            else if (!localContext.PaymentMethods.Any(pm => pm.PaymentMethodId == ParameterBL.CashPaymentMethodId))
            {
                result.SetWarning("ParameterValidation", $"De ingestelde betalingswijze voor cash #{ParameterBL.CashPaymentMethodId} betaat niet. \r\n" +
                    "Zie Instellingen");
            }

            if (string.IsNullOrEmpty(ParameterBL.CurrencyCode))
            {
                result.SetWarning("ParameterValidation", "De muntcode is niet ingesteld. \r\n" +
                    "Zie Instellingen");
            }

            if (string.IsNullOrEmpty(ParameterBL.PrinterName))
            {
                result.SetWarning("ParameterValidation", "Er is geen ticketprinter gespecifieerd. \r\n" +
                    "Zie Instellingen");
            }

            // Adds the messages of the last Initialise, which can hold FDM errors, so the result
            // is not limited to warnings.
            result.Combine(SaleInitialisationResult);

            return result;
        }

        /// <summary>
        /// Tries to set the description of the selceted transaction detail line.
        /// Only possible if the line is the last line
        /// </summary>
        /// <param name="EntryText"></param>
        /// <param name="lineNumber"></param>
        /// <returns></returns>
        public ActionResult TryApplyDescription(string EntryText, int? LineNumber = null)
        {
            // Checks run in order: Active state with a non-empty ticket and, in table mode, a
            // table; no FDM; a product line at LineNumber or the selected line; IsUpdateAllowed;
            // non-empty text. Then the description is set and the sale reprocessed.
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, true);
            if (result.HasErrors) return result;
            
            // Refused whenever FDM is active, before any line is looked at.
            if (ParameterBL.FdmIsActive)
            {
                result.SetError("Omschrijving aanpassen is niet toegelaten");
                return result;
            }
            
            var SelectedSalesTransactionDetail = GetSelectedLine(LineNumber);
            // The null-conditional makes 'no line at that position' and 'not a product line' one
            // case.
            if (SelectedSalesTransactionDetail?.SalesTransactionDetailType != SalesTransactionDetailTypes.Product)
            {
                result.SetError("Selecteer eerst een artikel om de omschrijving aan te passen");
                Log($"Error applying description: {result.Message}", LogDetails.Detailed);
                return result;
            }

            var isUdateAllowed = SelectedSalesTransactionDetail.IsUpdateAllowed();
            // Item1 is compared with 0 here and with ErrorCodes.Succes in the other methods. Any
            // other code refuses with the text in Item2.
            if (isUdateAllowed.Item1 != 0)
            {
                result.SetError("Description",isUdateAllowed.Item2);
                return result;
            }
            
            if (string.IsNullOrEmpty(EntryText))
            {
                result.SetError("Ingave is niet geldig.");
                Log($"Error applying description: {result.Message}", LogDetails.Detailed);
                return result;
            }
            
            SelectedSalesTransactionDetail.Description = EntryText;
            // Reprocessing also reprices lines, since GetPriceInfo defaults to true.
            ReProcesSalesTransaction();

            result.ActionState = ActionStates.Ok;
            return result;
        }

        /// <summary>
        /// Registers a cash drawer movement as its own saved ticket, apart from the open sale. Out
        /// is stored negative, so 20 out gives MoneyInOutAmount -20. No state check, ticket number
        /// or FDM signing happens here; ProcessEntry does the checks first.
        /// </summary>
        public void TryAddMoneyInOut(bool directionIsIn, decimal amount, string comment)
        {
            SalesTransaction stMoneyIn = Create();
            // Start and transaction time are the same moment, since nothing is entered in between.
            stMoneyIn.TransactionDateTime = stMoneyIn.TransactionStartedDateTime;

            // money in / out registration are modelled as a special SalesTransactionDetail - with no reference to SalesTransaction
            SalesTransactionDetail stdMoneyInOut = new SalesTransactionDetail()
            {
                Description = "Kas " + (directionIsIn ? "In" : "Out"),
                MoneyInOutAmount = directionIsIn ? amount : -amount,
                SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Normal,
                Comment = comment
            };
            // The movement line hangs only on this new ticket, which is saved at once.
            stMoneyIn.SalesTransactionDetails.Add(stdMoneyInOut);

            localContext.SalesTransactions.Add(stMoneyIn);
            localContext.SaveChanges();
        }

        /// <summary>
        /// Try to assign selected customer, setting  0 position to dissociate.
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        public ActionResult TryAssignCustomer(int customerId)
        {
            // 0 removes the customer together with its loyalty discount and any debt refund mode.
            // Any other id is loaded from the master database and checked before it becomes
            // SelectedCustomer; then its default discount, ticket language and loyalty card are
            // applied.
            var result = new ActionResult();
            if (customerId == 0)
            {
                SelectedCustomer = null;
                // The customer's loyalty discount goes with the customer.
                SalesTransaction.LoyaltyCardGlobalDiscountAmount = null;
                SalesTransaction.LoyaltyCardGlobalDiscountRate = null;
                // false leaves line prices as last computed instead of asking GetActionPrice
                // again.
                ReProcesSalesTransaction(false);
                result.IsSucces = true;
                // Debt needs a customer, so the mode falls back to Undefined, and setRefundMode
                // reprocesses again.
                if (SalesTransaction.RefundMode == RefundModes.Debt)
                {
                    setRefundMode(RefundModes.Undefined);
                }
                return result;
            }

            try
            {
                using (DraviNixMasterContext draviNixMasterContext = new DraviNixMasterContext())
                {
                    // The include paths are built with nameof. Sales, their details and histories
                    // are loaded now, because this context is disposed before SelectedCustomer is
                    // read again.
                    MasterData.Company selectedCustomer = draviNixMasterContext.Companies.Include(nameof(MasterData.Company.SalesTransactions) + "." + nameof(MasterData.SalesTransaction.SalesTransactionDetails)).Include(nameof(MasterData.Company.CompanyHistories)).FirstOrDefault(c => c.CompanyId == customerId);
                    if (selectedCustomer == null)
                    {
                        result.SetError("Klant bestaat niet");
                        return result;
                    }
                    // A company not marked as customer passes when the parameter is Allow or
                    // Notify; both are treated alike here.
                    if (!(selectedCustomer.IsCustomer || ParameterBL.AllowCompanyNotMarkedAsCustomer == AllowModes.Allow || ParameterBL.AllowCompanyNotMarkedAsCustomer == AllowModes.Notify))
                    {
                        result.SetError(selectedCustomer.Name + " uit " + selectedCustomer.City + " is niet toegestaan als klant");
                        return result;
                    }
                    // Set before the steps below, so the discount and loyalty steps reprocess with
                    // prices for this customer.
                    SelectedCustomer = selectedCustomer;

                    // A customer without AllowDebtSales cannot keep a debt refund mode chosen
                    // earlier.
                    if (SalesTransaction.RefundMode == RefundModes.Debt && !SelectedCustomer.AllowDebtSales)
                        setRefundMode(RefundModes.Undefined);

                    result.IsSucces = true;

                    // The customer's default discount goes through TryApplyGlobalDiscountRate like
                    // a typed rate, so that method's state and authorisation checks apply to it.
                    if (selectedCustomer.DefaultSalesDiscount > 0)
                    {
                        var discount = selectedCustomer.DefaultSalesDiscount;
                        var discountResult = TryApplyGlobalDiscountRate(discount.ToString());
                        result.SetWarning(null, $"Er wordt een korting van {selectedCustomer.DefaultSalesDiscount} % toegepast zoals ingesteld voor deze klant '{selectedCustomer.Name}'.");
                    }
                    // Only a customer whose language is the second language changes the ticket
                    // language; other customers leave it as it was.
                    if (selectedCustomer.LanguageId == ParameterBL.SecondLanguageId)
                    {
                        SalesTransaction.TicketLanguageId = selectedCustomer.LanguageId.Value;
                    }
                    // loyaltyCardCheck may prompt and reprocess on its own. Recalculate then
                    // refreshes totals without repricing.
                    loyaltyCardCheck();
                    Recalculate();
                }
            }
            catch (Exception)
            {
                // Any failure while loading or checking becomes this one error. Settings made
                // before the failure stay in place.
                result.SetError("Kon de klant niet ophalen");
            }

            return result;
        }

        /// <summary>
        /// Sets the refund modeto SalesTransaction object and recalculates
        /// </summary>
        /// <param name="RefundModes"></param>
        private void setRefundMode(RefundModes RefundModes)
        {
            // Reprocessing right away makes the change text and TotalRefund follow the new mode.
            SalesTransaction.RefundMode = RefundModes;
            ReProcesSalesTransaction();
        }


        /// <summary>
        /// Provides the main method for processing user enty from the sales screens i.e. scanning or text entry
        /// </summary>
        /// <param name="EntryText"></param>
        /// <param name="EntryHasbeenScanned"></param>
        /// <returns></returns>
        public ActionResult ProcessEntry(string EntryText, bool EntryHasbeenScanned = false)
        {
            // Tries the entry as, in order, a user badge, a voucher code, a commercial action
            // barcode and a product; the first match wins. An entry that matches none comes back
            // as an empty result without errors.
            ActionResult result = new ActionResult();

            #region logins han recognised via entered text
            //user badge
            Match matchUser = Regex.Match(EntryText, ParameterBL.UserBarcodeRegex);
            // The badge pattern comes from ParameterBL.UserBarcodeRegex. Its first group must
            // capture the user id.
            if (matchUser.Success)
            {
                // A ticket that already has a closing user refuses a badge login.
                if (SalesTransaction.ClosingUser != null)
                {
                    result.SetError("Login", $"Reeds aangemeld met {SalesTransaction.ClosingUser}.");
                    return result;
                }

                // An id that does not parse falls through to the voucher and product checks. The
                // password passed is empty; TryLoginUser asks for one itself when the parameter
                // requires it.
                if (int.TryParse(matchUser.Groups[1].Captures[0].Value, out int userId))
                {
                    return this.TryLoginUser(userId, "");
                }
            }
            #endregion

            result = new ActionResult();

            // Voucher codes are three digits, four digits and three digits, separated by dashes.
            Match matchVoucher = Regex.Match(EntryText, "^\\d{3}-\\d{4}-\\d{3}$");
            if (matchVoucher.Success)
            {
                int posId = 0;
                int voucherId = 0;
                // Trace for 012-3456-789: posId is 12. With the dashes removed the text is
                // 0123456789, and the five characters from index 3 give voucherId 34567.
                if (int.TryParse(EntryText.Substring(0, 3), out posId) && int.TryParse(EntryText.Replace("-", "").Substring(3, 5), out voucherId))
                {
                    Voucher SelectedVoucher = null;

                    // A voucher from this POS is found by its own VoucherId, one from another POS
                    // by that POS id together with its PosVoucherId.
                    if (posId == ParameterBL.CurrentPosId) SelectedVoucher = localContext.Vouchers.FirstOrDefault(v => v.VoucherId == voucherId);
                    else SelectedVoucher = localContext.Vouchers.FirstOrDefault(v => v.PosId == posId && v.PosVoucherId == voucherId);

                    // A voucher already cashed is refused, with the date, time and POS of that
                    // collection.
                    if (SelectedVoucher == null) result.SetError("Tegoedbon bestaat niet");
                    else if (SelectedVoucher.DateCollected != null) result.SetError($"Bon werd reeds geind op {SelectedVoucher.DateCollected:dd-MM-yyyy} om {SelectedVoucher.DateCollected:HH:mm} op kassa #{SelectedVoucher.PosIdCollected}.");
                    else
                    {
                        // Added as an incoming voucher line worth the full amount.
                        // RecalculatePreGlobalDiscounts counts it as paid, and TryCloseSale stamps
                        // the voucher as collected.
                        SalesTransactionDetail detail = new SalesTransactionDetail
                        {
                            VoucherId = SelectedVoucher.VoucherId,
                            Voucher = SelectedVoucher,
                            AmountPayed = SelectedVoucher.Amount,
                            Description = "Bon IN " + EntryText,
                            VoucherTransactionTypeCOID = (int)VoucherTransactionTypes.In,
                            SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Normal,
                        };
                        SalesTransaction.SalesTransactionDetails.Add(detail);

                        ReProcesSalesTransaction();
                        result.IsSucces = true;
                    }
                }
                else
                {
                    result.SetError("Tegoedbon bestaat niet");
                }

                return result;
            }

            result = new ActionResult();

            //Processing for barcode sale for action for activation
            result = this.commercialActionHelperLocal.BarcodeActivation(EntryText);
            if (result.IsSucces)
            {
                ReProcesSalesTransaction();
                return result;
            }

            //Processing for normal article entry
            result = this.TryAddProduct(EntryText);
            // A pending action also counts as handled and is passed back as is.
            if (result.ActionState == ActionStates.Ok || result.ActionState == ActionStates.ActionPending)
                return result;
            else //no producst found or no product code entered and no barcode scanned
            {
                result = new ActionResult();
                return result;//just reset errors in the return result
            }
        }

        /// <summary>
        /// Process some entered text that needs to be assigned to a currently active process, e.g. an applicable sales action
        /// </summary>
        /// <param name="EntryText"></param>
        /// <param name="SelectedSaleAction"></param>
        /// <returns></returns>
        public ActionResult ProcessEntry(string EntryText, SalesActions SelectedSaleAction)
        {
            // Dispatches a button action with its entry text. Most cases return their own result.
            // Refund, Debt, Voucher, MoneyInOut, ShowCustomersCreditState and LinkToXZReports fall
            // through to the shared result, and an action without a case returns an empty one.
            ActionResult result = new ActionResult();

            switch (SelectedSaleAction)
            {

                case SalesActions.LineDiscountRate:
                    return TryApplyLineDiscountRate(EntryText);

                case SalesActions.LineDiscountAmount:
                    return TryApplyLineDiscountAmount(EntryText);

                case SalesActions.GlobalDiscountRate:
                    return TryApplyGlobalDiscountRate(EntryText);

                case SalesActions.GlobalDiscountAmount:
                    return TryApplyGlobalDiscountAmount(EntryText);

                case SalesActions.ToggleDineInTakeAway:
                    return TryToggleDineInTakeAway();

                case SalesActions.ToggleInvoice:
                    return TryToggleInvoice();

                case SalesActions.ToggleTraining:
                    return TryToggleTraining();

                case SalesActions.Login:
                    return this.TryLogin(EntryText);

                case SalesActions.LockPos:
                    return this.TryLockPos();

                case SalesActions.ClockOn:
                    return TryClockOnOff(EntryText, FDM.Client.ClockingTypes.Clockon);

                case SalesActions.ClockOff:
                    return TryClockOnOff(EntryText, FDM.Client.ClockingTypes.Clockoff);

                case SalesActions.SelectTable:
                    return TrySelectTable(EntryText);

                case SalesActions.ParkTable:
                    return this.TryParkTable(true);

                case SalesActions.PrintProForma:
                    // Unlike parking, this path prints the pro forma as well as signing it.
                    return this.MakeProForma(true);

                case SalesActions.Refund:
                    // The refund mode is set without checks; GetRefundMode and TryCloseSale act on
                    // it.
                    setRefundMode(RefundModes.Refund);
                    break;

                case SalesActions.Debt:
                    // The checks run in order, and debt mode is set only when none failed. Refuse
                    // blocks all, then a customer is required, then under
                    // AllowForSelectedCustomers the customer must allow debt.
                    if (ParameterBL.DebtSaleMode == DebtSaleModes.Refuse)
                        result.SetError("Verkopen op schuld zijn niet toegelaten.");
                    else if (SelectedCustomer == null)
                        result.SetError("Verkopen op schuld is enkel toegestaan als een klant is geselecteeerd.");
                    else if (ParameterBL.DebtSaleMode == DebtSaleModes.AllowForSelectedCustomers && !SelectedCustomer.AllowDebtSales)
                        result.SetError("Deze klant is niet toegestaan voor verkopen op schuld");

                    if (!result.HasErrors) setRefundMode(RefundModes.Debt);
                    break;

                case SalesActions.Voucher:
                    setRefundMode(RefundModes.Voucher);
                    break;

                case SalesActions.CommercialActionActivate:
                    return TryCommercialActionManualActivation(EntryText);

                case SalesActions.CommercialActionDeactivate:
                    return this.TryCommercialActionManualDeactivation(EntryText);

                case SalesActions.DeleteSale:
                    // The entry is the number of the finished ticket to delete. By default the
                    // till must be Active with an empty ticket.
                    return this.TryCounterBookSalesTransaction(EntryText);

                case SalesActions.SalesOrderCreate:
                    return this.CreateSalesOrder();

                case SalesActions.SalesOrderGet:
                    return this.GetSalesOrder(EntryText);

                case SalesActions.ToggleTicketLanguage:
                    return ToggleTicketLanguage();
                case SalesActions.AddComment:
                    return TryAddComment(EntryText);

                case SalesActions.MoneyInOut:
                    // The amount entered goes into the drawer, a negative amount out of it.
                    result = isActionAllowed(SalesTransactionProcessStates.Active, false, false, SalesActions.MoneyInOut, ParameterBL.AllowMoneyInOut);
                    if (result.HasErrors) return result;
                    // Zero or unparsable input is refused. '-15,5' parses to -15.5 and becomes
                    // 15.5 out of the drawer.
                    if (!TryParseDecimal(EntryText, out decimal amount) || amount == 0)
                    {
                        result.SetError("Amount", "Ingave is geen geldig bedrag.");
                        return result;
                    }
                    // The sign picks the direction and the absolute value is passed, so
                    // TryAddMoneyInOut stores -15.5 for that example.
                    TryAddMoneyInOut(amount > 0, Math.Abs(amount), null);
                    result.IsSucces = true;
                    break;

                case SalesActions.ElectronicPayment:
                    return TryAddElectronicPayment(EntryText);

                case SalesActions.ElectronicPaymentReprintTicket:
                    return TryReprintElectronicPaymentTicket();

                case SalesActions.Plus:
                case SalesActions.Minus:
                    // The selected line's quantity goes up or down by one.
                    return TryApplyQuantity(null, (GetSelectedLine()?.Quantity ?? 0) + (SelectedSaleAction == SalesActions.Plus ? 1 : -1));

                case SalesActions.ShowCustomersCreditState:
                    // The remaining credit text comes from CompanyBL.OutstandingDebtAmountText for
                    // the selected customer.
                    if (SelectedCustomer == null)
                        result.SetError("Selecteer eerst een klant.");
                    else
                        result.SetNotification("Customer", $"Resterend krediet {SelectedCustomer.Name}: {CompanyBL.OutstandingDebtAmountText(SelectedCustomer)}");
                    break;

                case SalesActions.XReportFinancial:
                case SalesActions.XReportUser:
                case SalesActions.ZReportFinancial:
                case SalesActions.ZReportUser:
                    // All four report actions share one method, which tells X from Z and financial
                    // from user by the action.
                    return TryGetXZReport(SelectedSaleAction);

                case SalesActions.LinkToXZReports:
                    // The configured address is opened with Process.Start. Any failure is reported
                    // as an error that includes the address.
                    try { System.Diagnostics.Process.Start(ParameterBL.FdmXZReportUrl); }
                    catch (Exception e) { result.SetError("XZReport", $"{ParameterBL.FdmXZReportUrl} kan niet geopend worden: {e.Message}"); }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Adds a line holding only a comment and reprocesses. Only the Active state, and a table
        /// in table mode, are required; the ticket may be empty.
        /// </summary>
        public ActionResult TryAddComment(string entryText)
        {
            var result = isActionAllowed(SalesTransactionProcessStates.Active);
            if (result.HasErrors) return result;
            SalesTransactionDetail comment = new SalesTransactionDetail
            {
                Comment = entryText,
                SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Normal
            };
            SalesTransaction.SalesTransactionDetails.Add(comment);
            ReProcesSalesTransaction();
            return result;

        }

        /// <summary>
        /// Switches between the shop's first and second ticket language. With first 1 and second 2,
        /// a ticket in 1 goes to 2, while one in 2, or in any other language, goes to 1. No state
        /// check is made.
        /// </summary>
        private ActionResult ToggleTicketLanguage()
        {
            var result = new ActionResult();
            var warehouse = Warehouse.Cache.Entities.FirstOrDefault(x => x.WarehouseId == ParameterBL.CurrentShopId);
            int it = warehouse?.LanguageId ?? ParameterBL.DefaultLanguageId;
            // Each language falls back to its parameter when the warehouse is missing or has no
            // value for it.
            int nl = warehouse?.Language2Id ?? ParameterBL.SecondLanguageId;

            if (SalesTransaction.TicketLanguageId == it)
            {
                // A second language of 0 means none is set, so the toggle stops with an error.
                if (nl != 0)
                    SalesTransaction.TicketLanguageId = nl;
                else
                    result.SetError(TextBL.GetText("NoSecondLanguageSet", "Er is geen 2e taal ingesteld"));
            }
            else
            {
                SalesTransaction.TicketLanguageId = it;
            }
            // Listeners are told even when the toggle failed.
            if (PropertiesChanged != null) PropertiesChanged();
            return result;
        }

        /// <summary>
        /// Create a sales order fromm the sales transaction
        /// </summary>
        /// <returns></returns>
        public ActionResult CreateSalesOrder()
        {
            // Copies the open ticket into a new sales order on the master database for the
            // selected customer, using the POS price list; the open sale is left untouched. Both
            // checks run before returning, so both errors can show at once.
            var result = new ActionResult();
            if (SalesTransaction.SalesTransactionDetails.Count == 0)
            {
                result.SetError("Verkoop is leeg");
            }
            if (SelectedCustomer == null)
            {
                result.SetError("Eerst klant selecteren");
            }

            if (result.HasErrors) return result;


            using (var masterContext = new DraviNixMasterContext())
            { 
                var salesOrder = AbstractSalesOrderBL.New(SalesOrderTypes.Order);
                salesOrder.CustomerId = SelectedCustomer.CompanyId;
                // The customer is loaded again in this master context, since SelectedCustomer
                // comes from a context that was already disposed.
                salesOrder.Customer = masterContext.Companies.FirstOrDefault(x => x.CompanyId == SelectedCustomer.CompanyId);
                salesOrder.PriceListId = ParameterBL.PriceListIdForPos;

                // Every detail line is copied, whatever its type. Description falls back to
                // Comment for comment lines.
                foreach (var st in SalesTransaction.SalesTransactionDetails)
                {
                    var salesOrderDetail = AbstractSalesOrderBL.NewDetail();
                    salesOrderDetail.PriceIncVat = st.Price;
                    salesOrderDetail.ProductId = st.ProductId;
                    // The product navigation is loaded from the master context by id, so the order
                    // references master entities.
                    salesOrderDetail.Product = masterContext.Products.Find(salesOrderDetail.ProductId);
                    salesOrderDetail.Description = st.Description ?? st.Comment;
                    salesOrderDetail.QuantityOrdered = st.Quantity;
                    salesOrderDetail.UnitCOID = st.Product?.UnitCOID;
                    salesOrderDetail.VatId = st.VatId;
                    salesOrderDetail.DiscountRate = st.DiscountRate;
                    salesOrder.SalesOrderDetail.Add(salesOrderDetail);
                }

                // The sales contact falls back from the logged-in user to the default user
                // parameter, and then to the first master user.
                salesOrder.SalesContactId = CurrentLoggedUser?.UserId ?? (ParameterBL.DefaultUserId != 0 ? ParameterBL.DefaultUserId : masterContext.Users.First().UserId);
                var salesOrderBL = new SalesOrderBL();
                // Save's messages are merged. The order object goes back in AdditionalInfo even
                // when saving reported errors.
                result.Combine(salesOrderBL.Save(salesOrder, masterContext));
                result.AdditionalInfo = salesOrder;
                if (!result.HasErrors)
                {
                    result.IsSucces = true;
                    result.SetNotification("SalesOrder", $"Bestelling {salesOrder.SalesOrderNumber} gemaakt.");
                }
            }
            return result;
        }

        /// <summary>
        /// Get a  sales order and insert its details (not having a status on cancelled) 
        /// </summary>
        /// <param name="SalesOrderNumber"></param>
        /// <returns></returns>
        public ActionResult GetSalesOrder(string SalesOrderNumber)
        {
            // Loads a master sales order by number and adds its deliverable quantities to the open
            // ticket, taking over its customer. No state check is made.
            var result = new ActionResult();

            int salesOrderNumber = 0;
            if (!int.TryParse(SalesOrderNumber, out salesOrderNumber))
            {
                result.SetError("Ingave in geen getal");
                return result;
            }

            using (var masterContext = new DraviNixMasterContext())
            { 

                var salesOrder = masterContext.SalesOrders.Include("Customer")
                                                          .Include("SalesOrderDetail.DeliveryDetails.Delivery")
                                                          .FirstOrDefault(x => x.SalesOrderNumber == salesOrderNumber);
                if (salesOrder == null)
                {
                    result.SetError(String.Format("Ordernummer {0} bestaat niet", salesOrderNumber));
                }
                else
                {
                    // The order's customer replaces any selected one, without the checks
                    // TryAssignCustomer makes.
                    SelectedCustomer = salesOrder.Customer;
                    foreach (var salesOrderDetail in salesOrder.SalesOrderDetail)
                    {
                        // Products are looked up in the local database. Order lines whose product
                        // is missing locally, or with nothing left to deliver, are passed over.
                        var product = getBaseProductQuery().FirstOrDefault(x => x.ProductId == salesOrderDetail.ProductId);
                        if (product != null && salesOrderDetail.QuantityDeliverable > 0)
                            AddProductToDetail(product, salesOrderDetail.QuantityDeliverable);
                    }
                }
                // Runs also when the order was not found, so the ticket is repriced either way.
                ReProcesSalesTransaction();
            }
            return result;
        }


        /// <summary>
        /// The entry must be a commercial action number. The helper's result is returned, and the
        /// ticket is reprocessed only on success.
        /// </summary>
        private ActionResult TryCommercialActionManualDeactivation(string entryText)
        {
            ActionResult result = new ActionResult();

            if (!int.TryParse(entryText, out int actionCode))
            {
                result.SetError("Ingave moet het nummer van een commerciële actie zijn.");
                return result;
            }

            result = this.commercialActionHelperLocal.ManualDeactivation(actionCode);
            if (result.IsSucces) ReProcesSalesTransaction();
            return result;
        }

        /// <summary>
        /// Same flow as the deactivation above, calling ManualActivation instead.
        /// </summary>
        private ActionResult TryCommercialActionManualActivation(string entryText)
        {
            ActionResult result = new ActionResult();

            if (!int.TryParse(entryText, out int actionCode))
            {
                result.SetError("Ingave moet het nummer van een commerciële actie zijn.");
                return result;
            }

            result = this.commercialActionHelperLocal.ManualActivation(actionCode);
            if (result.IsSucces) ReProcesSalesTransaction();
            return result;
        }

        /// <summary>
        /// Indexes SalesTransactionDetails in enumeration order, counting every kind of line.
        /// LineNumber overrides SelectedLineNumber, and -1 or an index at or past the count gives
        /// null.
        /// </summary>
        private SalesTransactionDetail GetSelectedLine(int? LineNumber = null)
        {
            int lineNumberToCheck = LineNumber ?? this.SelectedLineNumber;

            if (lineNumberToCheck == -1 || lineNumberToCheck >= this.SalesTransaction.SalesTransactionDetails.Count) return null;
            // ToList builds a fresh list on each call, so the returned line is the same object
            // held in the ticket.
            return this.SalesTransaction.SalesTransactionDetails.ToList()[lineNumberToCheck];
        }

        /// <summary>
        /// Make a proforma for  the current sales transaction,  doesproduce a ticket if required 
        /// </summary>
        /// <param name="Print">If true the pro forma ticket is printed</param>
        private ActionResult MakeProForma(bool Print = false)
        {
            // Signs the open ticket as a pro forma with the FDM when active, and prints it on
            // request. A ticket with mixed signs is first split into a sale part and a return
            // part, each signed on its own; any FDM error stops before printing.
            ActionResult result = new ActionResult();

            // The logged-in user goes on the pro forma as its closing user.
            SalesTransaction.ClosingUser = CurrentLoggedUser;

            // The second slot stays null unless the ticket is split; the loops below pass over
            // nulls.
            var saleTransactions = new List<SalesTransaction>() { SalesTransaction, null };
            if (ParameterBL.FdmIsActive)
            {
                //Make a salestransaction not containing the negative lines as separate ticket
                if (SalesTransaction.HasMixedSigns())
                {
                    // SplitSalesTransaction builds each part in a new instance that runs its own
                    // Initialise, FDM initialisation included.
                    var splitted = SplitSalesTransaction();
                    saleTransactions[0] = splitted[0].SalesTransaction;
                    saleTransactions[1] = splitted[1].SalesTransaction;
                }

                foreach (var selectedSalesTransaction in saleTransactions)
                {
                    if (selectedSalesTransaction != null)
                    {
                        // Send proforma to FDM
                        var fdmResult = FDMRegisterProForma(selectedSalesTransaction);
                        // Errors from either part are merged, so one failing part blocks printing
                        // of both.
                        result.Combine(fdmResult);
                    }
                }
            }
            else
            {
                result.IsSucces = true;
            }

            if (result.HasErrors) return result;

            if (Print)
            {
                foreach (var selectedSalesTransaction in saleTransactions)
                {
                    if (selectedSalesTransaction != null)
                    {
                        try
                        {
                            // Printed with the signature that FDMRegisterProForma stored on that
                            // part; a print failure becomes a warning.
                            PrinterBL.PrintTicket(selectedSalesTransaction, false, true, selectedSalesTransaction.PosEventSignResult, false, true);
                            result.ActionState = ActionStates.Ok;
                        }
                        catch (Exception e)
                        {
                            result.SetWarning("PrintTicket", "Fout bij de afdruk van het ticket: " + e.Message);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Calls the Processor event to get a password when that is required
        /// </summary>
        /// <param name="Title"></param>
        /// <param name="PasswordExpected"></param>
        /// <returns></returns>
        private string getPassword(string Title, string PasswordExpected)
        {
            // Asks the host for a password through GetPassword, passing the title and an expected
            // value. Callers pass an empty expected value, except TryToggleTraining, which passes
            // the training PIN.
            string Password = null;

            if (GetPassword != null) Password = GetPassword(Title, PasswordExpected);
            else throw new Exception("A password is required but the GetPassword event is null.");

            return Password;
        }

        /// <summary>
        /// Clock In/Out an active cashier session
        /// </summary>
        /// <param name="EntryText"></param>
        /// <param name="clockOnOff"></param>
        /// <returns></returns>
        private ActionResult TryClockOnOff(string EntryText, FDM.Client.ClockingTypes clockOnOff)
        {
            // Starts or stops a shift for a user id through the FDM. It uses fdmHelper, so
            // Initialise must have run with FDM active, and no sale state check is made.
            Log($"Clock {clockOnOff}: {EntryText}", LogDetails.Detailed);
            ActionResult result = new ActionResult();

            if (!int.TryParse(EntryText, out int userId))
            {
                result.SetError(clockOnOff.ToString(),"Ingave moet numeric zijn.");
                return result;
            }


            User user = localContext.Users.FirstOrDefault(u => u.UserId == userId);
            if (user == null)
            {
                result.SetError(clockOnOff.ToString(),"Gebruiker bestaat niet");
                return result;
            }
            // A password is asked only on clock-on, and only when the parameter requires it.
            if(clockOnOff == ClockingTypes.Clockon && ParameterBL.ClockOnIsPasswordRequired)
            {
                string password = getPassword("Arbeid IN", "");
                if (!UserBL.CheckPassword(password, user))
                {
                    result.SetError("ClockOn","Paswoord is niet correct.");
                    return result;
                }
            }

            // The number is drawn from the sales ticket sequence before the FDM call is made.
            int ticketnr = NextNumber.GetNextNumber(localContext, NextNumber.knownKeys.SalesTicketNumber); // for making a unique ticket for the printer
            try
            {
                PosEventSignResult clockSignResult = fdmHelper.StartStopShift(user, clockOnOff, ticketnr);
                // FDM errors become error messages with their codes; success notifies whether the
                // shift was started or stopped.
                if (clockSignResult.HasErrors)
                    clockSignResult.Errors.ToList().ForEach(e => result.SetError("FDM", $"{e.ErrorMessage} #{e.ErrorCode}"));
                else
                {
                    var matched = clockOnOff == ClockingTypes.Clockon ? "gestart" : "gestopt";
                    result.SetNotification(clockOnOff.ToString(), $"Dienst {matched} voor {user}");
                    result.IsSucces = true;
                }

                // Saved whether or not the FDM reported errors.
                localContext.SaveChanges();
            }
            catch (ArgumentException x) when (x.ParamName == "OperatorId" && x.Message.Contains("social security"))
            {
                // An operator id rejected as not a social security number is reported with the
                // user's Insz number, or '-' when it is empty.
                var insz = string.IsNullOrEmpty(user.InszNumber) ? "-" : user.InszNumber;
                result.SetError(clockOnOff.ToString(), $"Gebruiker {user} heeft geen geldig Insz nummer ({insz}).");
            }
            catch (Exception e)
            {   
                result.SetError(clockOnOff.ToString(), $"Gebruiker: {user}");
                result.SetError(clockOnOff.ToString(), e.Message);
            }

            return result;
 
        }

        /// <summary>
        /// Unlocks the POS by loging on as a cashier with and identified user id and checks for a pin code when required
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="Password"></param>
        /// <returns></returns>       
        public ActionResult TryLoginUser(int UserId, string Password)
        {
            // Id overload: refuses when already Active, looks the user up locally, then goes on to
            // the User overload.
            Log($"Login user #{UserId}", LogDetails.Detailed);

            ActionResult result = new ActionResult();

            if (this.CurrentsalesTransactionProcessState == SalesTransactionProcessStates.Active)
            {
                result.SetError("Login","Reeds aangemeld");
                return result;
            }

            User user = localContext.Users.FirstOrDefault(u => u.UserId == UserId);
            if (user == null)
            {
                result.SetError("Login","Gebruiker bestaat niet");
                return result;
            }

            return TryLoginUser(user, Password);
        }

        /// <summary>
        /// Unlocks the POS by loging on as a cashier with and identified user id  and checks for a pin code when required
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="Password"></param>
        /// <returns></returns>       
        public ActionResult TryLoginUser(User SelectedUser, string Password)
        {
            // User overload: checks the deleted flag, an Insz or Bis number under FDM and the
            // password when required. It then either keeps a locked sale or starts a fresh one
            // before making the user the active cashier. It does not check for an Active state
            // itself.
            Log($"Login user {SelectedUser}", LogDetails.Detailed);
            ActionResult result = new ActionResult();

            if (SelectedUser.DeleteCOID == (int)DeleteStates.Deleted)
            {
                result.SetError("Login","Gebruiker bestaat niet");
                return result;
            }

            if (ParameterBL.FdmIsActive)
            {
                // Certain user details arequired by the FDM, and have to be checked before the login is accepted
                if (string.IsNullOrEmpty(SelectedUser.InszNumber) && string.IsNullOrEmpty(SelectedUser.BisNumber))
                {
                    result.SetError("Login", "Gebruiker heeft geen Insz of Bis nummer. Zie Admin>Bestand>Gebruikers.");
                    return result;
                }
            }

            // The password is asked through the host; a wrong one refuses the login.
            if (ParameterBL.LoginIsPasswordRequired)
            {
                string password = getPassword("Aanmelden", "");
                if (!UserBL.CheckPassword(password, SelectedUser))
                {
                    result.SetError("Login","Paswoord is niet correct.");
                    return result;
                }

            }

            if (CurrentsalesTransactionProcessState  == SalesTransactionProcessStates.Locked)
            {
                // The locked sale moves to the new user, with a warning when that user is not the
                // one who was logged in before.
                if(SelectedUser != this.CurrentLoggedUser)
                    result.SetWarning("Login","Deze verkoop stond op naam van " + SelectedUser + " en is nu overgezet op uw naam.");
            }
            else
            {
                // Initialise may leave the state LoggedOut, or clear the user under
                // LoginForEachSale; loginUser below overrides both. The FDM result is kept for
                // ValidateParameters.
                this.SaleInitialisationResult = Initialise();
            }
            loginUser(SelectedUser);
            result.ActionState = ActionStates.Ok;
            return result;
        }

        /// <summary>
        /// Sets the given user as the logged on cashier
        /// </summary>
        /// <param name="SelectedUser"></param>
        private void loginUser(User SelectedUser)
        {
            // The user is set before the state, so the state event already sees the new user.
            this.CurrentLoggedUser = SelectedUser;
            this.CurrentsalesTransactionProcessState = SalesTransactionProcessStates.Active;
        }

        /// <summary>
        /// If POS is on locked user can unlock it by loging on as a cashier with and identified user id, but no pin code required
        /// </summary>
        /// <param name="EntryText"> the user if as a numeric string</param>
        /// <param name="Password">Pin code</param>
        /// <returns></returns>
        public ActionResult TryLogin(string EntryText, string Password = null)
        {
            // Text overload used by the login action: refuses when Active, requires a numeric id,
            // and hands over with a null password.
            Log("Login user - entered text= " + EntryText, LogDetails.Detailed);

            ActionResult result = new ActionResult();

            // logins can allways be attempted tobe made from the salestransaction context regardless of
            // the current processingstate

            if (this.CurrentsalesTransactionProcessState == SalesTransactionProcessStates.Active)
            {
                result.SetError("Login","Reeds aangemeld");
                return result;
            }

            if (!int.TryParse(EntryText, out int userId))
            {
                result.SetError("Login","Ingave moet numeric zijn.");
                return result;
            }

            return this.TryLoginUser(userId, null);
        }

        /// <summary>
        /// POS can be ocked eg. lunch time or when stopping working or changing cashier.
        /// To unlock POS use TryLogin with Pincode.
        /// 
        /// Remark:  Not tobe confused with the login situation and validation that might occur at that point
        /// </summary>
        /// <returns></returns>
        public ActionResult TryLogOut()
        {
            // Logs the cashier off and starts a fresh sale. It requires the Active state, but no
            // table, and a login mode that has logins. A non-empty ticket is parked on its table
            // in table mode; otherwise the logout is refused.
            Log($"Logout", LogDetails.Detailed);
            ActionResult result = new ActionResult();

            result = isActionAllowed(SalesTransactionProcessStates.Active, false, false);
            if (result.HasErrors) return result;

            if (ParameterBL.LoginMode == LoginModes.NoLoginRequired)
            {
                result.SetError("Logout","Kassa is ingesteld dat aanmelden niet nodig is, bijgevolg is afmelden niet mogelijk. Controleer de instellingen. ");
                return result;
            }

            if (!IsTicketEmpty())
            {
                // Any table type parks here, unlike Close, which parks only for the Table type.
                if (IsTableModeActive)
                {
                    SaveCateringTable();
                }
                else
                {
                    result.SetError("LogOut", "Verkoop moet eerst afgewerkt worden.");
                    return result;
                }
            }

            this.CurrentLoggedUser = null;
            // Initialise without a user leaves the state LoggedOut under LoginOnce and
            // LoginForEachSale.
            this.SaleInitialisationResult = this.Initialise();

            result.IsSucces = true;
            return result;
        }

        /// <summary>
        /// Tries to assign the selected catering table to the current sales transaction
        /// </summary>
        /// <param name="EntryText"></param>
        /// <returns></returns>
        public ActionResult TrySelectTable(string entryText)
        {
            // Text overload: checks table mode and Active state, parses the table number and hands
            // over. The number overload repeats the checks.
            Log($"Select table {entryText}", LogDetails.Detailed);
            var result = isTableActionAllowed();
            if (result.HasErrors) return result;
            result = isActionAllowed(SalesTransactionProcessStates.Active, false, false);
            if (result.HasErrors) return result;

            if (!int.TryParse(entryText, out int cateringTableNumber))
            {
                result.SetError("SelectTable","Ingave moet numerisch zijn.");
                return result;
            }

            return this.TrySelectTable(cateringTableNumber);

        }

        /// <summary>
        /// Switches the open ticket to another table. Current lines are parked on the old table
        /// through TryParkTable, the new table's parked lines are loaded into the ticket and
        /// removed from the table, and the change is saved. Choosing the current table again does
        /// nothing unless ForceLoad is set.
        /// </summary>
        public ActionResult TrySelectTable(int tableNumber, bool ForceLoad = false)
        {
            Log($"Select table #{tableNumber}", LogDetails.Detailed);
            var result = isTableActionAllowed();
            if (result.HasErrors) return result;
            // CheckIfTableIsSelected is false, because no table may be chosen yet.
            result = isActionAllowed(SalesTransactionProcessStates.Active, false, false);
            if (result.HasErrors) return result;
            if (SalesTransaction.CurrentCateringTable?.CateringTableNumber == tableNumber && !ForceLoad)
            {
                return result;
            }
            // The table is read with its parked lines, which LoadCateringTable copies below.
            CateringTable SelectedCateringTable = localContext.CateringTables.Include("CateringTableSalesTransactionDetails").FirstOrDefault(ct => ct.CateringTableNumber == tableNumber);
            if (SelectedCateringTable == null)
            {
                result.SetError("TableNumber", $"{CateringTableText} {tableNumber} bestaat niet");
                return result;
            }

            // Parking runs without Initialise, so the ticket object stays. Parking errors stop the
            // switch before the new table is loaded.
            var result2 = this.TryParkTable(false);
            if (result2.HasErrors)
            {
                result.Combine(result2);
                return result;
            }

            SalesTransaction.CurrentCateringTable = SelectedCateringTable;
            
            // LoadCateringTable removes the rows from the new table in memory. This SaveChanges
            // stores both the parked old table and the emptied new one.
            LoadCateringTable();
            localContext.SaveChanges();
            // A product refused earlier for lack of a table is added now with empty text, so
            // quantity 1, and then forgotten.
            if (pendingProductIdToAdd > 0)
            {
                TryAddProduct(pendingProductIdToAdd, "");
                pendingProductIdToAdd = 0;
            }

            ReProcesSalesTransaction();

            // Listeners get null, unlike Initialise, which passes its FDM result.
            if (SalesTransactionInitialised != null) SalesTransactionInitialised(null);

            return result;

        }

        /// <summary>
        /// Moves every parked line from one table to another and saves. With FDM, the source
        /// table's content is first signed as a correction pro forma with negated quantities, and
        /// after the move the destination's full content is signed again as a new pro forma. An FDM
        /// error on the first signing stops before anything moves.
        /// </summary>
        public ActionResult TransferCateringTable(CateringTable sourceTable, CateringTable destinationTable)
        {
            ActionResult result = new ActionResult();

            if (ParameterBL.FdmIsActive)
            {
                // When working with fdm, we should issue correctionvoucher, binding them to the pro-forma tickets generated at loading and parking the tables
                // This snippet will generate the correction voucher for the source table

                SalesTransaction correctionSalesTransaction = SalesTransactionBL.Create();

                foreach (var item in sourceTable.CateringTableSalesTransactionDetails)
                {
                    var sourceSTD = new SalesTransactionDetail();
                    // A payment or comment line has no product.
                    if (item.ProductId != null)
                    {
                        // Product and its VAT are loaded, so CopyFrom and the VAT copy below have
                        // them.
                        localContext.Entry(item).Reference(d => d.Product).Load();
                        localContext.Entry(item.Product).Reference(d => d.Vat).Load();
                    }
                    sourceSTD.CopyFrom(item);
                    // A parked quantity of 2 becomes -2 on the correction.
                    sourceSTD.Quantity = -sourceSTD.Quantity;
                    if (sourceSTD.Product != null)
                    {
                        sourceSTD.VatId = sourceSTD.Product.VatId;
                        sourceSTD.Vat = sourceSTD.Product.Vat;
                    }
                    correctionSalesTransaction.SalesTransactionDetails.Add(sourceSTD);
                }
                // Correction pro formas are numbered from the pro forma sequence.
                correctionSalesTransaction.SalesTicketNumber = NextNumber.GetNextNumber(localContext, NextNumber.knownKeys.ProFormaTicketNumber);
                correctionSalesTransaction.ClosingUser = CurrentLoggedUser;
                correctionSalesTransaction.TotalAmountNet = -1;

                var fdmResult = fdmHelper.HashAndSignTransaction(correctionSalesTransaction, DraviNixFDM.Helper.EventTypes.ProForma);
                if (fdmResult.HasErrors)
                {
                    fdmResult.Errors.ToList().ForEach(e => result.SetError("FDM", $"{e.ErrorMessage} #{e.ErrorCode}"));
                    return result;
                }

            }

            // A list copy is iterated, because the loop removes items from the source table's
            // collection.
            var myItems = sourceTable.CateringTableSalesTransactionDetails.ToList();
            foreach (var myItem in myItems)
            {
                sourceTable.CateringTableSalesTransactionDetails.Remove(myItem);
                destinationTable.CateringTableSalesTransactionDetails.Add(myItem);
            }
            localContext.SaveChanges();

            if (ParameterBL.FdmIsActive)
            {
                // This snippet will generate the pro-forma ticket again for the destination table

                SalesTransaction correctionSalesTransaction = SalesTransactionBL.Create();

                // The destination pro forma is built from all its lines after the move, without
                // negation.
                foreach (var item in destinationTable.CateringTableSalesTransactionDetails)
                {
                    var sourceSTD = new SalesTransactionDetail();
                    if (item.ProductId != null)
                    {
                        localContext.Entry(item).Reference(d => d.Product).Load();
                        localContext.Entry(item.Product).Reference(d => d.Vat).Load();
                    }
                    sourceSTD.CopyFrom(item);
                    correctionSalesTransaction.SalesTransactionDetails.Add(sourceSTD);
                }
                correctionSalesTransaction.SalesTicketNumber = NextNumber.GetNextNumber(localContext, NextNumber.knownKeys.ProFormaTicketNumber);
                correctionSalesTransaction.ClosingUser = CurrentLoggedUser;

                var fdmResult = fdmHelper.HashAndSignTransaction(correctionSalesTransaction, DraviNixFDM.Helper.EventTypes.ProForma);
            }

            result.IsSucces = true;
            return result;
        }

        /// <summary>
        /// Checks if a Catering-dependant task can be excuted. If not valid, returns an appropriate validation message.
        /// </summary>
        /// <returns></returns>
        private ActionResult isTableActionAllowed()
        {
            // Errors when table mode is off; used ahead of every table action.
            var result = new ActionResult();
            if (!IsTableModeActive)
                result.SetError("TableAction", TextBL.GetText(TextBL.TextNames.CaterTableModeNotActive));

            return result;
        }


        /// <summary>
        /// Loads the table sales transaction detailsof the current table to the current sales  transaction in memory
        /// This is the catering table that is  selected
        /// </summary>
        public void LoadCateringTable()
        {
            // Copies each parked row of SalesTransaction.CurrentCateringTable into a new ticket
            // line, takes over the table's global discounts and marks the rows for deletion. The
            // table must be set, and the caller saves.
            foreach (var ctStd in SalesTransaction.CurrentCateringTable.CateringTableSalesTransactionDetails)
            {
                if (ctStd.ProductId != null)
                {
                    localContext.Entry(ctStd).Reference(d => d.Product).Load();
                    localContext.Entry(ctStd.Product).Reference(d => d.Vat).Load();
                }
                if (ctStd.PaymentMethodId != null)
                {
                    localContext.Entry(ctStd).Reference(d => d.PaymentMethod).Load();
                }
                var newStd = new SalesTransactionDetail();
                newStd.CopyFrom(ctStd);
                // PriceDefault is the product's current price. A parked price that differs, such
                // as 3.00 parked against 3.20 now, is kept as PriceEnteredManually, so repricing
                // hands the parked price to GetActionPrice.
                if (newStd.Product != null) newStd.PriceDefault = newStd.Product.Price;
                if (ctStd.Price != newStd.PriceDefault)
                    newStd.PriceEnteredManually = ctStd.Price;
                SalesTransaction.SalesTransactionDetails.Add(newStd);
            }

            SalesTransaction.GlobalDiscountAmount = SalesTransaction.CurrentCateringTable.GlobalDiscountAmount;
            SalesTransaction.GlobalDiscountRate = SalesTransaction.CurrentCateringTable.GlobalDiscountRate;

            // The discounts move with the lines, so the table's copies are cleared.
            SalesTransaction.CurrentCateringTable.GlobalDiscountAmount = 0;
            SalesTransaction.CurrentCateringTable.GlobalDiscountRate = 0;

            // RemoveRange only marks the rows; they disappear at the caller's SaveChanges.
            localContext.CateringTableSalesTransactionDetails.RemoveRange(SalesTransaction.CurrentCateringTable.CateringTableSalesTransactionDetails);
        }

        /// <summary>
        /// Save the cruurent cuctomer as a cateringtable with all the table loading policies
        /// </summary>
        public void SaveCateringTable()
        {
            // Copies every ticket line, of any type, onto SalesTransaction.CurrentCateringTable,
            // moves the global discounts to the table and empties the ticket. The table must be
            // set, and nothing is saved here.
            foreach (var std in SalesTransaction.SalesTransactionDetails)
            {
                var ctstd = new CateringTableSalesTransactionDetail();
                ctstd.CopyFrom(std);
                SalesTransaction.CurrentCateringTable.CateringTableSalesTransactionDetails.Add(ctstd);
            }

            SalesTransaction.CurrentCateringTable.GlobalDiscountAmount = SalesTransaction.GlobalDiscountAmount;
            SalesTransaction.CurrentCateringTable.GlobalDiscountRate = SalesTransaction.GlobalDiscountRate;

            // Clears the in-memory list, so the lines now exist only as table rows.
            SalesTransaction.SalesTransactionDetails.RemoveAll(std => true);

            SalesTransaction.GlobalDiscountAmount = 0;
            SalesTransaction.GlobalDiscountRate = 0;
        }

        /// <summary>
        /// Signs the ticket as a pro forma without printing, parks its lines on the current table
        /// if there is one, and drops the table from the ticket. Initialize starts a fresh sale,
        /// whose result then replaces the pro forma's. Parking goes ahead even when the pro forma
        /// reports errors.
        /// </summary>
        public ActionResult TryParkTable(bool Initialize = false)
        {
            var result = isTableActionAllowed();
            if (result.HasErrors) return result;

            result = MakeProForma();

            if (this.SalesTransaction.CurrentCateringTable != null)
            {
                SaveCateringTable();
                localContext.SaveChanges();
            }
            SalesTransaction.CurrentCateringTable = null;

            if (Initialize) result = Initialise();

            return result;
        }

        /// <summary>
        /// Counterbooks a sales transaction
        /// </summary>
        /// <param name="selectedSalesTransaction"></param>
        /// <param name="draviNixMasterContext"></param>
        /// <param name="CurrentUser"></param>
        /// <returns></returns>
        public static ActionResult CounterBookSalesTransaction(MasterData.SalesTransaction selectedSalesTransaction, DraviNixMasterContext draviNixMasterContext, SalesTransactionStates NewSalesTransactionStateOfSelectedTransaction, IUser CurrentUser)
        {
            // Builds, on the master context, a ticket that mirrors a finished one with opposite
            // signs, and sets the original's state. Nothing is saved here, so the caller saves and
            // commits.
            var result = new ActionResult();
            var companyBL = new CompanyBL();

            companyBL.MasterContext = draviNixMasterContext;

            // Make the counterbooked sales transaction
            var counterbookingSalesTransaction = new MasterData.SalesTransaction();
            counterbookingSalesTransaction.SalesTransactionDetails = new List<MasterData.SalesTransactionDetail>();
            counterbookingSalesTransaction.SalesTransactionStateCOID = (int)SalesTransactionStates.Normal;
            counterbookingSalesTransaction.GlobalDiscountAmount = 0;
            counterbookingSalesTransaction.GlobalDiscountRate = 0;
            // Counterbooking tickets are numbered by adding 90000000 to the original: ticket 1234
            // gives 90001234.
            counterbookingSalesTransaction.SalesTicketNumber = 90000000 + selectedSalesTransaction.SalesTicketNumber;
            counterbookingSalesTransaction.TicketClosingUserId = CurrentUser?.UserId;
            counterbookingSalesTransaction.TransactionDateTime = DateTime.Now;
            counterbookingSalesTransaction.TransactionStartedDateTime = counterbookingSalesTransaction.TransactionDateTime;
            counterbookingSalesTransaction.GlobalDiscountMode = counterbookingSalesTransaction.LineDiscountMode;
            counterbookingSalesTransaction.LoyaltyCardState = LoyaltyCardStates.Open;
            counterbookingSalesTransaction.WareHouseId = selectedSalesTransaction.WareHouseId;
            counterbookingSalesTransaction.PosGuid = selectedSalesTransaction.PosGuid;
            // A counterbooking for invoicing is marked as such; for any other new state the mirror
            // is a Normal ticket.
            if (NewSalesTransactionStateOfSelectedTransaction == SalesTransactionStates.CounterBookedForInvoicing)
                counterbookingSalesTransaction.SalesTransactionStateCOID = (int)SalesTransactionStates.CounterBookingForInvoicing;
            else
                counterbookingSalesTransaction.SalesTransactionStateCOID = (int)SalesTransactionStates.Normal;

            counterbookingSalesTransaction.TransactionDateTime = counterbookingSalesTransaction.TransactionStartedDateTime;

            // Update state of the salesTransaction to counterbooked
            selectedSalesTransaction.SalesTransactionStateCOID = (int)NewSalesTransactionStateOfSelectedTransaction;


            // Each line is cloned. Product lines get negated quantity and assigned discount, so 3
            // becomes -3. Payment, voucher and comment lines are left out, global discount lines
            // are copied as they are, and any other type throws.
            foreach (var selectedSalesTransactionDetail in selectedSalesTransaction.SalesTransactionDetails)
            {
                var salesTransactionDetailForCounterBook = selectedSalesTransactionDetail.Clone();


                switch (selectedSalesTransactionDetail.SalesTransactionDetailType)
                {
                    case SalesTransactionDetailTypes.Product:
                        salesTransactionDetailForCounterBook.Quantity = -salesTransactionDetailForCounterBook.Quantity;
                        if (salesTransactionDetailForCounterBook.DiscountAmountAssigned != null)
                            salesTransactionDetailForCounterBook.DiscountAmountAssigned = -salesTransactionDetailForCounterBook.DiscountAmountAssigned;
                        break;

                    case SalesTransactionDetailTypes.Payment:
                    case SalesTransactionDetailTypes.Voucher:
                    case SalesTransactionDetailTypes.CommentLine:
                        continue;

                    case SalesTransactionDetailTypes.GlobalDiscountRate:
                    case SalesTransactionDetailTypes.GlobalDiscountAmount:
                        break;

                    default:
                        throw new Exception($"Het type verkoopsdetail {selectedSalesTransactionDetail.SalesTransactionDetailType} is niet toegelaten om tegengeboekt te worden");

                }
                counterbookingSalesTransaction.SalesTransactionDetails.Add(salesTransactionDetailForCounterBook);
            }

            // The original's lines are passed as ISalesTransactionDetail for the company history.
            var masterDataSalesTransactionDetails = selectedSalesTransaction.SalesTransactionDetails.Select(x => x as ISalesTransactionDetail).ToList();

            // Set the companyHistory
            if (selectedSalesTransaction.CustomerId != null)
                draviNixMasterContext.CompanyHistories.AddRange(companyBL.AddCompanyHistory(selectedSalesTransaction, masterDataSalesTransactionDetails));

            // Save the counterbooked sales transaction to the database
            draviNixMasterContext.SalesTransactions.Add(counterbookingSalesTransaction);

            return result;
        }

        /// <summary>
        /// Master ticket query. For invoicing it also loads the customer with its default payment
        /// condition, the warehouse and the VAT of each line.
        /// </summary>
        public static IQueryable<MasterData.SalesTransaction> GetSalesTransactionQuery(bool ForInvoicing, DraviNixMasterContext DraviNixMasterContext)
        {
            IQueryable<MasterData.SalesTransaction> result = DraviNixMasterContext.SalesTransactions.AsQueryable();
            if (ForInvoicing)
                result = result.Include(nameof(MasterData.SalesTransaction.Customer) + "." + nameof(MasterData.Company.DefaultPaymentCondition)).Include(nameof(MasterData.SalesTransaction.Warehouse)).Include(nameof(MasterData.SalesTransaction.SalesTransactionDetails) + "." + nameof(MasterData.SalesTransactionDetail.Vat));
            return result;
        }


        /// <summary>
        /// Switch  training mode off and on 
        /// Untill stopping program, not saved between runs
        /// </summary>
        private ActionResult TryToggleTraining()
        {
            // Toggles training mode, which needs an empty ticket. Switching on also needs every
            // table empty, plus the training PIN when one is set; switching off deletes every
            // parked table line and saves. Both ways log the cashier off, unless no login is used,
            // and start a fresh sale.
            var result = new ActionResult();
            if (!IsTicketEmpty())
            {
                result.SetError("ToggleTraining","Training mode kan niet aan of uit gezet worden als er een verkoop bezig is. Werk eerst de verkoop af.");
                return result;
            }
            if (!IsTrainingMode)
            {
                string tableNumbers = "";
                string separator = "";
                // Collects the tables with parked lines, to name them in the error.
                foreach (var ct in localContext.CateringTables.ToList())
                {
                    if (ct.CateringTableSalesTransactionDetails.Count > 0)
                    {
                        tableNumbers += separator + ct.ToString();
                    }
                }
                if (!string.IsNullOrEmpty(tableNumbers))
                {
                    result.SetError("ToggleTraining",$"Trainingsmode kan niet gestart worden omdat er nog {CateringTableText.ToLower()}s open staan.\r\n" +
                                     $"Volgende {CateringTableText.ToLower()}s staan nog open: \r\n{tableNumbers}");
                    return result;
                }
            }

            if (!IsTrainingMode && !string.IsNullOrEmpty(ParameterBL.TrainingPassword))
            {
                // The answer is compared with ParameterBL.TrainingPassword, and that expected
                // value is also handed to the host's dialog.
                string password = getPassword("PIN code voor trainingmode", ParameterBL.TrainingPassword);
                if (password != ParameterBL.TrainingPassword)
                {
                    result.SetError("ToggleTraining","PIN code om de trainingmode te activeren is verkeerd");
                    return result;
                }
            }

            if (IsTrainingMode)
            {
                //remove all cateringtableSalestransactionDetails
                foreach (var ct in localContext.CateringTables)
                {
                    if (ct.CateringTableSalesTransactionDetails.Count > 0)
                    {
                        localContext.CateringTableSalesTransactionDetails.RemoveRange(ct.CateringTableSalesTransactionDetails);
                    }
                }
                localContext.SaveChanges();
            }

            // Flipped only after all checks, so a refused toggle leaves the mode as it was.
            IsTrainingMode = !IsTrainingMode;

            Log("TRAINING mode " + (IsTrainingMode ? "ON" : "OFF"), LogDetails.Standard);

            // In modes with login, the cashier must log in again after the switch.
            if (ParameterBL.LoginMode != LoginModes.NoLoginRequired)
            {
                CurrentLoggedUser = null;
            }

            // The fresh sale starts in the new mode, with its own FDM initialisation.
            SaleInitialisationResult = Initialise();
            result.IsSucces = true;
            return result;
        }

        /// <summary>
        /// Locks the POS temporarily without losing track of the current sales transaction details when pincode is entered
        /// </summary>
        /// <returns></returns>
        private ActionResult TryLockPos()
        {
            // Locks an Active POS. An empty ticket is first reinitialised, so a fresh sale waits
            // behind the lock; a ticket with lines is kept and handed on at the next TryLoginUser.
            Log("Lock pos", LogDetails.Detailed);
            var result = isActionAllowed(SalesTransactionProcessStates.Active, false, false);
            if (result.HasErrors) return result;

            if (IsTicketEmpty()) Initialise();

            // Initialise sets a state from the login mode; Locked then overrides it.
            this.CurrentsalesTransactionProcessState = SalesTransactionProcessStates.Locked;

            return result;
        }

        /// <summary>
        /// Looks the text up as an external barcode matching ProductBarcodeRegex (active barcodes
        /// only), then as an internal barcode, then as a product code matching ProductEntryRegex.
        /// The first hit is added with quantity 1, skipping the quantity, negative-payment and FDM
        /// checks of the Product overload.
        /// </summary>
        public ActionResult TryAddProduct(string EntryText)
        {
            Log("Product added: " + EntryText, LogDetails.Detailed);

            // The ticket may be empty; a table is required in table mode.
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, false, true);
            if (result.HasErrors) return result;

            //It could be a barcode
            if (Regex.Match(EntryText, ParameterBL.ProductBarcodeRegex).Success)
            {
                var productByBarcode = GetProductByBarcode(EntryText);
                if (productByBarcode.Count() > 0)
                {
                    AddProductToDetail(productByBarcode.First().Product);
                    result.ActionState = ActionStates.Ok;
                }
            }

            //It could be a internal barcode
            if (result.ActionState == ActionStates.Undefined)
            {
                var product = ProductBL.GetByInternalBarcode(EntryText, localContext);
                if (product != null)
                {
                    AddProductToDetail(product);
                    result.ActionState = ActionStates.Ok;
                }
            }

            //Try to get product from the product code
            if (result.ActionState == ActionStates.Undefined && Regex.Match(EntryText, ParameterBL.ProductEntryRegex).Success)
            {
                var product = GetProductByProductID(EntryText);
                if (product != null)
                {
                    AddProductToDetail(product);
                    result.ActionState = ActionStates.Ok;
                }
            }

            if (result.ActionState == ActionStates.Undefined)
            {
                Log("Product does not exist", LogDetails.Detailed);
                result.SetError("EntryText","Artikel bestaat niet.");
            }

            // Reprocessed even when nothing was found.
            ReProcesSalesTransaction();
            return result;
        }

        /// <summary>
        /// Code overload: matches ProductCode or ProductCodeShort exactly as typed, loading BOM
        /// rows, then goes on to the Product overload.
        /// </summary>
        public ActionResult TryAddProduct(String ProductCode, string EntryText)
        {
            Product product = getBaseProductQuery().Include(nameof(Product.ProductBoms)).FirstOrDefault(i => i.ProductCode == ProductCode || i.ProductCodeShort == ProductCode);
            if (product == null)
            {
                ActionResult resultx = new ActionResult();
                resultx.SetError("Artikel bestaat niet");
                return resultx;
            }
            else
            {
                return TryAddProduct(product, EntryText);
            }
        }

        /// <summary>
        /// Id overload with BOM rows loaded; whatever the query finds is passed on.
        /// </summary>
        public ActionResult TryAddProduct(int ProductId, string EntryText)
        {
            Product product = getBaseProductQuery()
                .Include(nameof(Product.ProductBoms))
                .FirstOrDefault(i => i.ProductId == ProductId);

            return TryAddProduct(product, EntryText);
        }

        /// <summary>
        /// Adds a product, with EntryText read as a quantity or as a price depending on
        /// ParameterBL.PosButtonEntryMode. It checks state, negative payments and, on the first
        /// line, the FDM's presence, then the entered value.
        /// </summary>
        public ActionResult TryAddProduct(Product product, string EntryText)
        {
            Log($"Add product {product.ProductCode} - {EntryText}", LogDetails.Detailed);
            var result = isActionAllowed(SalesTransactionProcessStates.Active);
            if (result.HasErrors)
            {
                Log("Error adding product: " + result.Message, LogDetails.Detailed);
                // Kept so TrySelectTable can add the product once a table is chosen. It is set on
                // any state failure.
                this.pendingProductIdToAdd = product.ProductId;
                return result;
            }

            // A ticket that holds a negative payment accepts no sales when negative payments are
            // allowed only without sales.
            bool isNegativePaymentOnTicket = SalesTransaction.SalesTransactionDetails.Any(d => d.SalesTransactionDetailType == SalesTransactionDetailTypes.Payment && d.AmountPayed < 0);
            if (ParameterBL.AllowNegativePayments == NegativePayments.OnlyWhenNoSales && isNegativePaymentOnTicket)
            {
                result.SetError("Product","Het is niet toegestaan om verkopen te registreren op een ticket dat een negatieve betaling bevat.");
                return result;
            }

            // Check if the fiscal printer is running. If not running: bail out
            if (ParameterBL.FdmIsActive && IsTicketEmpty())
            {
                // Asked only for the first line of a ticket, through fdmHelper, which Initialise
                // must have created.
                NoOperationResult FdmResult = fdmHelper.NoOperation();
                if (FdmResult.HasErrors)
                {
                    FdmResult.Errors.ToList().ForEach(fdmError => result.SetError("FDM", fdmError.ErrorMessage));
                }
                // A reply without an FDM counts as an error even when no error was reported.
                if (!FdmResult.HasFDM)
                {
                    result.SetError("FDM", "Fiscale datamodule reageert niet meer.");
                }

                if (result.HasErrors) return result;
            }

            // If the product was entered via the quantity or amount editor, the  passed value is valid.
            // If the product was entered via text entry field, the value must first be parsed.
            decimal qty = 1;
            // Empty text keeps qty at 1; '2,5' gives 2.5 through TryParseDecimal.
            if (!string.IsNullOrEmpty(EntryText) && !TryParseDecimal(EntryText, out qty))
            {
                if (ParameterBL.PosButtonEntryMode == ButtonEntryModes.EntryValueIsQuantity)
                {
                    result.SetError("Quantity","Aantal is geen geldig aantal.");
                    Log($"Error adding product: quantity not valid", LogDetails.Detailed);
                }
                else
                {
                    result.SetError("Price","Bedrag is geen geldig aantal.");
                    Log($"Error adding product: amount not valid", LogDetails.Detailed);
                }
                return result;
            }

            if (product != null)
            {
                if (ParameterBL.PosButtonEntryMode == ButtonEntryModes.EntryValueIsQuantity)
                {
                    // checkQuantity may prompt through GetFeedback, and it refuses negatives
                    // without authorisation.
                    result.Combine(checkQuantity(qty));
                    if (result.HasErrors)
                    {
                        Log("Error adding product: " + result.Message, LogDetails.Detailed);
                        return result;
                    }
                    AddProductToDetail(product, qty);
                }
                else
                {
                    // In price mode the parsed value is the price of one piece: '3,20' adds one at
                    // 3.20, and empty text adds one at the product price.
                    decimal? hardPrice = !string.IsNullOrEmpty(EntryText) ? (decimal?)qty : null;
                    result.Combine(validatePrice(hardPrice));
                    if (result.HasErrors)
                    {
                        Log("Error adding product: " + result.Message, LogDetails.Detailed);
                        return result;
                    }
                    // RequestedPrice becomes PriceEnteredManually, so later repricing keeps
                    // offering the entered price.
                    AddProductToDetail(product, 1, hardPrice);
                }
                result.ActionState = ActionStates.Ok;
            }

            ReProcesSalesTransaction();
            return result;
        }

        /// <summary>
        /// Apply a valid no negative quantity to the selected transaction detail product line if allowed
        /// </summary>
        /// <param name="EntryText"></param>
        /// <param name="Quantity"></param>
        /// <param name="LineNumber"></param>
        /// <returns></returns>
        public ActionResult TryApplyQuantity(string EntryText, decimal? Quantity = null, int? LineNumber = null, bool AllowDeleteLineIfQuantityIsZero = true)
        {
            // Sets the quantity of a product line; Quantity wins over EntryText. Quantity 0
            // deletes the line when allowed, FDM mode forbids any decrease, and a BOM parent's
            // children follow its new quantity.
            Log($"Apply quantity: {EntryText} on line {LineNumber}", LogDetails.Detailed);

            // The ticket must hold lines and, in table mode, a table must be chosen.
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, true, true);
            if (result.HasErrors) return result;


            var SelectedSalesTransactionDetail = GetSelectedLine(LineNumber);
            if (SelectedSalesTransactionDetail?.SalesTransactionDetailType != SalesTransactionDetailTypes.Product)
            {
                result.SetError("Quantity","Selecteer eerst een artikel om het aantal aan te passen");
                Log($"Error applying quantity: {result.Message}", LogDetails.Detailed);
                return result;
            }

            var isUdateAllowed = SelectedSalesTransactionDetail.IsUpdateAllowed();
            if (isUdateAllowed.Item1 != ErrorCodes.Succes)
            {
                result.SetError("Quantity",isUdateAllowed.Item2);
                return result;
            }
            
            // A BOM child's quantity is driven by its parent, so it cannot be set directly.
            if (SelectedSalesTransactionDetail.IsBomChild)
            {
                result.SetError("Quanity", "Aantal aanpassen van een onderdeel van een samengesteld artikel is niet toegestaan. Dat kan enkel van het hoofdartikel.");
                return result;
            }

            decimal quantity;
            // A quantity passed by Plus or Minus skips parsing.
            if (Quantity.HasValue) quantity = Quantity.Value;
            else
            {
                if (!TryParseDecimal(EntryText, out quantity))
                {
                    result.SetError("Quantity","Ingave is geen geldig aantal.");
                    Log($"Error applying quantity: {result.Message}", LogDetails.Detailed);
                    return result;
                }

            }

            // Block change of quantity downwards  when fdm is active
            if (ParameterBL.FdmIsActive && quantity < SelectedSalesTransactionDetail.Quantity)
            {
                // This also blocks Minus and setting 0, so under FDM lines leave only through
                // deletion.
                result.SetError("Quantity", TextBL.GetText(TextBL.TextNames.QuantityDownNotAllowed));
                return result;
            }

            // Delete the selected product if quantity = 0
            if (quantity == 0 && AllowDeleteLineIfQuantityIsZero)
            {
                // Deletion goes through TryDeleteSelectedLine, which uses SelectedLineNumber
                // rather than LineNumber and runs its own authorisation check.
                return TryDeleteSelectedLine();
            }

            // Checked after the zero case, so deleting by quantity 0 skips the quantity limits.
            result.Combine(checkQuantity(quantity));

            if (result.HasErrors)
            {
                Log($"Error applying quantity: {result.Message}", LogDetails.Detailed);
                return result;
            }
            SelectedSalesTransactionDetail.Quantity = quantity;

            //if the line is a Bom parent, rebin the corresponding childs by resetting the quantity
            if (SelectedSalesTransactionDetail.IsBomParent)
            {
                // A child's quantity is its per-parent BOM quantity times the new parent quantity:
                // 2 per parent and a parent of 3 give 6.
                SalesTransaction.SalesTransactionDetails.Where(e => e.BomIdentifier == SelectedSalesTransactionDetail.BomIdentifier && e.IsBomChild).ToList()
                    .ForEach(
                        std => std.Quantity = std.BomChildQuantity * quantity
                );
            }

            ReProcesSalesTransaction();
            result.ActionState = ActionStates.Ok;
            return result;
        }


        /// <summary>
        /// Apply a valid price to the selected transaction detail product line if allowed
        /// </summary>
        /// <param name="EntryText"></param>
        /// <param name="LineNumber"></param>
        /// <returns></returns>
        public ActionResult TryApplyPrice(string EntryText, int? LineNumber = null, bool IsPriceVatIncl = true)
        {
            // Sets a manual price on a product line with AllowModifyPrice authorisation. BOM
            // children, and BOM parents other than ExplodeParentIsLeading, are refused; the price
            // may not be negative, and 0 needs OpenPLUAllowZeroPrice.
            Log($"Apply price: {EntryText} on line {LineNumber}", LogDetails.Detailed);

            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, true, true, SalesActions.ApplyPrice , ParameterBL.AllowModifyPrice);
            if (result.HasErrors) return result;

            var SelectedSalesTransactionDetail = GetSelectedLine(LineNumber);
            if (SelectedSalesTransactionDetail?.SalesTransactionDetailType != SalesTransactionDetailTypes.Product)
            {
                result.SetError("Price","Selecteer eerst een artikel om de prijs van aan te passen");
                Log($"Error applying price: {result.Message}", LogDetails.Detailed);
                return result;
            }

            var isUdateAllowed = SelectedSalesTransactionDetail.IsUpdateAllowed();
            if (isUdateAllowed.Item1 != ErrorCodes.Succes)
            {
                result.SetError("Price",isUdateAllowed.Item2);
                return result;
            }

            // A parent's price may be set only when the parent leads the price, because the other
            // BOM types price through their children.
            if (SelectedSalesTransactionDetail.IsBomChild || (SelectedSalesTransactionDetail.IsBomParent && SelectedSalesTransactionDetail.Product.BomTypeForSalesCOID != (int)BomTypes.ExplodeParentIsLeading))
            {
                result.SetError("Price", "Prijs aanpassen van een samengesteld artikel of zijn onderdelen is niet toegestaan.");
                return result;
            }

            decimal price;
            if (!TryParseDecimal(EntryText, out price))
            {
                result.SetError("Price","Ingave is geen geldige prijs.");
                Log($"Error applying price: {result.Message}", LogDetails.Detailed);
                return result;
            }

            // Check if price is not below zero, because else the minimum purchase amount is not correct to put in the database
            if (price < 0)
            {
                result.SetError("Price","De prijs mag niet negatief zijn.");
                Log($"Error applying price: {result.Message}", LogDetails.Detailed);
                return result;
            }

            if (price == 0 && !CheckAuthorisation(SalesActions.ApplyPrice, ParameterBL.OpenPLUAllowZeroPrice))
            {
                result.SetError("Price","De prijs mag niet 0 of negatief zijn.");
                Log($"Error applying price: {result.Message}", LogDetails.Detailed);
                return result;
            }
            //when a Price is 0 and not entered as 0, we'll just set the enteredPrice property to null instead of  zero to avoid calculation erros
            
            decimal priceIncVat = IsPriceVatIncl ? price : (price * (1 + (SelectedSalesTransactionDetail.VatRate / 100))).Afronden(2);

            // A price without VAT is converted first: 10 at 21 % gives 12.10, rounded to two
            // decimals with Afronden. With IsPriceVatIncl false and text '0,00', the result is 0
            // and the text is not '0', so the manual price is cleared to null.
            SelectedSalesTransactionDetail.PriceEnteredManually = (priceIncVat == 0 && EntryText.Trim() != "0") ? null : (decimal?)priceIncVat;
            ReProcesSalesTransaction();

            result.ActionState = ActionStates.Ok;
            return result;
        }

        /// <summary>
        /// Text overload: empty text passes amount 0, which the next overload turns into the open
        /// balance when that is allowed.
        /// </summary>
        public ActionResult TryAddPayment(string EntryText, int PaymentMethodId, bool NeedDrawerToOpen = true)
        {
            Log($"Add payment: {PaymentMethodId} - {EntryText}", LogDetails.Detailed);

            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, false, true);
            if (result.HasErrors) return result;

            decimal AmountPayed = 0;
            //if the user does not enter an amount and just presses the button, do pass anything, the processing will recognise this later
            if (!string.IsNullOrEmpty(EntryText) && !TryParseDecimal(EntryText, out AmountPayed))
            {
                result.SetError("AmountPayed","Ingave is geen geldig bedrag.");
                Log($"Error adding payment: {result.Message}", LogDetails.Detailed);
                return result;
            }

            return TryAddPayment(AmountPayed, PaymentMethodId, NeedDrawerToOpen);
        }

        /// <summary>
        /// Checks the method and the amount rules. Negatives are refused under Deny or FDM, and
        /// under OnlyWhenNoSales they are allowed only on a ticket without products. Amount 0 means
        /// 'pay the rest' when AllowNoAmountForPayments is on.
        /// </summary>
        public ActionResult TryAddPayment(decimal AmountPayed, int PaymentMethodId, bool NeedDrawerToOpen = true)
        {
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, false, true);
            if (result.HasErrors) return result;

            // The method is read locally with its rounding mode and refund flag, which the totals
            // use.
            PaymentMethod SelectedPaymentMethod = localContext.PaymentMethods.FirstOrDefault(pm => pm.PaymentMethodId == PaymentMethodId);
            if (SelectedPaymentMethod == null)
            {
                Log($"Error adding payment: {result.Message}", LogDetails.Detailed);
                result.SetError("AmountPayed","Ongeldige betaalwijze.");
                return result;
            }

            if (AmountPayed < 0 && (ParameterBL.AllowNegativePayments == NegativePayments.Deny || ParameterBL.FdmIsActive))
            {
                result.SetError("AmountPayed","Bedrag moet groter dan 0 zijn.");
                Log($"Error adding payment: {result.Message}", LogDetails.Detailed);
                return result;
            }

            // TotalLines counts product lines as of the last recalculation.
            if (AmountPayed < 0 && ParameterBL.AllowNegativePayments == NegativePayments.OnlyWhenNoSales && SalesTransaction.TotalLines != 0)
            {
                result.SetError("AmountPayed","Een negatieve betaling is enkel toegestaan op een ticket zonder verkopen (dus enkel met betalingen).");
                Log($"Error adding payment: {result.Message}", LogDetails.Detailed);
                return result;
            }

            if (AmountPayed == 0)
            {
                if (ParameterBL.AllowNoAmountForPayments)
                {
                    // Payment methods rounding the transaction amount pay the rounded total balance
                    if (SelectedPaymentMethod.RoundingMode == RoundingModes.Round)
                    {
                        // Totals are recomputed with rounding forced before the balance is read:
                        // with PosRoundingAmount 0.05, a net of 12.32 gives 12.30 to pay.
                        RecalculatePreGlobalDiscounts();
                        RecalculatePostGlobalDiscounts(true);
                    }

                    // A zero or negative balance means nothing is left to pay; an empty ticket
                    // gets its own message.
                    if (SalesTransaction.TotalBalance > 0) AmountPayed = SalesTransaction.TotalBalance;
                    else
                    {
                        if (IsTicketEmpty())
                        {
                            Log($"Error adding payment: {result.Message}", LogDetails.Detailed);
                            result.SetError("AmountPayed","Ticket is leeg. Er is niets te betalen");
                            return result;
                        }

                        Log($"Error adding payment: {result.Message}", LogDetails.Detailed);
                        result.SetError("AmountPayed","Volledig betaald.");
                        return result;
                    }
                }
                else
                {
                    Log($"Error adding payment: {result.Message}", LogDetails.Detailed);
                    result.SetError("AmountPayed","Gelieve een bedrag in te geven en dan de betaalwijze te kiezen.");
                    return result;
                }
            }
            return TryAddPayment(AmountPayed, SelectedPaymentMethod, NeedDrawerToOpen);
        }

        /// <summary>
        /// Adds the payment line, selects it and reprocesses. With
        /// AllowAutoCloseSaleWithZeroBalance a fully paid ticket closes at once, and TryCloseSale's
        /// result is returned. AllowToDelete false makes the line NormalUndeleteable, which
        /// TryCancelSale keeps.
        /// </summary>
        public ActionResult TryAddPayment(decimal AmountPayed, PaymentMethod SelectedPaymentMethod, bool NeedDrawerToOpen = true, bool AllowToDelete = true, string TicketData = null)
        {
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, false, true);
            if (result.HasErrors) return result;

            if (result.ActionState == ActionStates.ActionPending) return result;

            addPaymentLine(AmountPayed, SelectedPaymentMethod, SelectedPaymentMethod.Description, AllowToDelete ? (int)SalesTransactionDetailStates.Normal : (int)SalesTransactionDetailStates.NormalUndeleteable, TicketData);
            SelectedLineNumber = SalesTransaction.SalesTransactionDetails.Count - 1; //Select the last line
            ReProcesSalesTransaction();

            // A negative balance, meaning change is due, also closes the sale automatically.
            if (SalesTransaction.TotalBalance <= 0 && ParameterBL.AllowAutoCloseSaleWithZeroBalance)
            {
                result = TryCloseSale(NeedDrawerToOpen);
            }
            else result.ActionState = ActionStates.Ok;


            return result;
        }

        /// <summary>
        /// Appends a payment line without reprocessing; callers reprocess or close. SplitTicket and
        /// SplitSalesTransaction call it on the part instances.
        /// </summary>
        private void addPaymentLine(decimal AmountPayed, PaymentMethod SelectedPaymentMethod, string SelectedPaymentMethodDescription, int SalesTransactionDetailStateCOID, string TicketData = null)
        {
            SalesTransactionDetail Detail = new SalesTransactionDetail
            {
                PaymentMethodId = SelectedPaymentMethod.PaymentMethodId,
                PaymentMethod = SelectedPaymentMethod,
                ActualAmountPayed = AmountPayed,
                Description = SelectedPaymentMethodDescription,
                SalesTransactionDetailStateCOID = SalesTransactionDetailStateCOID,
                TicketData = TicketData
            };

            SalesTransaction.SalesTransactionDetails.Add(Detail);
        }

        /// <summary>
        /// Pays the amount entered, or else the balance, on the payment terminal of parameter 2108
        /// (Ccv, Vic, else the dummy); once the terminal has taken the payment, it is added with
        /// the payment method of parameter 2107 and the terminal's slip as its ticket data.
        /// </summary>
        public ActionResult TryAddElectronicPayment(string EntryText)
        {
            // The ticket must hold lines and, in table mode, a table must be chosen.
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, true, true);
            if (result.HasErrors) return result;

            // The payment method comes from DefaultElectronicPaymentId.
            PaymentMethod paymentMethod = localContext.PaymentMethods.FirstOrDefault(pm => pm.PaymentMethodId == ParameterBL.DefaultElectronicPaymentId);
            // The amount defaults to the balance at the last recalculation, so 15.40 open asks the
            // terminal for 15.40 when no text is entered.
            decimal amount = SalesTransaction.TotalBalance;
            if (paymentMethod == null)
                result.SetError("AmountPayed", "Ongeldige betaalwijze.");
            else if (!string.IsNullOrEmpty(EntryText) && !TryParseDecimal(EntryText, out amount))
                result.SetError("AmountPayed", "Ingave is geen geldig bedrag.");
            else if (amount <= 0)
                result.SetError("AmountPayed", "Bedrag moet groter dan 0 zijn.");
            // The terminal is contacted only after the method and amount checks pass.
            if (result.HasErrors) return result;

            Log($"Electronic payment: {amount} on {ParameterBL.ElectronicPaymentTerminalType}", LogDetails.Detailed);
            string progress = "Betaalterminal niet bereikbaar";
            decimal? amountPayed = null;
            string ticketData = null;
            // The terminal type is matched without regard to case: Ccv uses connectCcv, Vic a
            // terminal on the configured port, and any other value the dummy terminal.
            if (string.Equals(ParameterBL.ElectronicPaymentTerminalType, "Ccv", StringComparison.OrdinalIgnoreCase))
            {
                var lines = new List<string>();
                // The connection is disposed after the request. Payment is requested only once
                // connected, and success gives the amount the terminal reports.
                using (var ccv = connectCcv(lines, text => progress = text))
                {
                    if (ccv.TaskState == TaskStates.Connected) ccv.RequestPayment(amount, Electronic_payment.AbstractElectronicPaymentBL.CardTypes.UnSpecified);
                    if (ccv.TaskState == TaskStates.PaymentSuccessfull) amountPayed = ccv.AmountPayed;
                }
                // Slip lines sent to the printer are joined with CRLF; when there are none, the
                // ticket data stays null.
                ticketData = lines.Count > 0 ? string.Join("\r\n", lines) : null;
            }
            else
            {
                var terminal = string.Equals(ParameterBL.ElectronicPaymentTerminalType, "Vic", StringComparison.OrdinalIgnoreCase)
                    ? new Electronic_payment.ElectronicPaymentVicBL(ParameterBL.ElectronicPaymentTerminalPort, Logger) : (Electronic_payment.AbstractElectronicPaymentBL)new Electronic_payment.ElectronicPaymentDummyBL();
                // The last progress text is kept for the error message.
                terminal.Progress += (currentProgress, text) => progress = text;
                try
                {
                    terminal.RequestPayment(amount, Electronic_payment.AbstractElectronicPaymentBL.CardTypes.UnSpecified);
                }
                catch (NotSupportedException e)
                {
                    // A terminal that refuses the request with NotSupportedException reports its
                    // message as progress.
                    progress = e.Message;
                }
                if (terminal.TerminalState == Electronic_payment.AbstractElectronicPaymentBL.TerminalStates.Succes) (amountPayed, ticketData) = (terminal.AmountPayed, terminal.TicketData);
            }

            // No amount means the payment did not succeed; the ticket is left as it was.
            if (amountPayed == null)
            {
                result.SetError("AmountPayed", $"Elektronische betaling is niet gelukt: {progress}");
                return result;
            }
            // Adds the amount the terminal took, which can differ from the request, as an
            // undeletable line carrying the slip.
            return TryAddPayment(amountPayed.Value, paymentMethod, true, false, ticketData);
        }

        /// <summary>
        /// The CCV terminal sends the slip of its last payment again, which is printed on the
        /// ticket printer.
        /// </summary>
        public ActionResult TryReprintElectronicPaymentTicket()
        {
            // Uses the Ccv terminal regardless of the configured terminal type, and makes no sale
            // state check. The slip is printed after the connection closes.
            var result = new ActionResult();
            string progress = "Betaalterminal niet bereikbaar";
            var lines = new List<string>();
            using (var ccv = connectCcv(lines, text => progress = text))
            {
                if (ccv.TaskState == TaskStates.Connected) ccv.RequestTicketData(Electronic_payment.AbstractElectronicPaymentBL.RequestTypes.ReprintTicket);
                if (ccv.TaskState != TaskStates.PrintTicketSuccessFull)
                {
                    result.SetError("Ticket", $"Herdruk van het betaalticket is niet gelukt: {progress}");
                    return result;
                }
            }
            PrinterBL.PrintTicketData(string.Join("\r\n", lines));
            result.IsSucces = true;
            return result;
        }

        /// <summary>
        /// The CCV terminal at ElectronicPaymentTerminalPort; the lines it sends for the printer are
        /// gathered in Lines.
        /// </summary>
        private Ccv connectCcv(List<string> Lines, Action<string> Progress)
        {
            // Creates and connects a Ccv terminal; callers check TaskState before making a
            // request. Without a logger it logs under the Ccv type.
            var ccv = new Ccv { Log = Logger ?? LogManager.GetLogger(typeof(Ccv)) };
            ccv.Progress += text => Progress(text);
            ccv.ProcessOutput += (target, outputLines, copies) =>
            {
                // Only output for the 'Printer' target is kept; the copy count is ignored.
                if (target == "Printer") lock (Lines) Lines.AddRange(outputLines);
            };
            ccv.Connect();
            return ccv;
        }

        /// <summary>
        /// Apply a valid no negative line discount rate to the selected transaction detail line if allowed
        /// </summary>
        /// <param name="EntryText"></param>
        /// <param name="LineNumber"></param>
        /// <returns></returns>
        public ActionResult TryApplyLineDiscountRate(string EntryText, int? LineNumber = null)
        {
            // Sets a rate from 0 to 100 on a product line and clears its amount discount.
            // Net-price products and BOM children are refused. On a BOM parent other than
            // ExplodeParentIsLeading, the rate goes to its children instead of the parent.
            Log($"Apply linediscount: {EntryText} on line {LineNumber} ", LogDetails.Detailed);
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, true, true, SalesActions.LineDiscountRate, ParameterBL.AllowLineDiscountRate);
            if (result.HasErrors) return result;

            var SelectedSalesTransactionDetail = GetSelectedLine(LineNumber);
            if (SelectedSalesTransactionDetail?.SalesTransactionDetailType != SalesTransactionDetailTypes.Product)
            {
                result.SetError("LineDiscountRate","Selecteer eerst een artikel om het aantal aan te passen");
                Log($"Error applying linediscount: {result.Message}", LogDetails.Detailed);
                return result;
            }

            var isUdateAllowed = SelectedSalesTransactionDetail.IsUpdateAllowed();
            if (isUdateAllowed.Item1 != ErrorCodes.Succes)
            {
                result.SetError("LineDiscountRate",isUdateAllowed.Item2);
                return result;
            }

            if (SelectedSalesTransactionDetail.IsBomChild)
            {
                result.SetError("LineDiscountRate","Lijnkorting op een onderdeel van een samengesteld artikel is niet toegestaan. Pas de korting (in percent) toe op het hoofdartikel.");
                return result;
            }

            if (SelectedSalesTransactionDetail.Product.IsNetPrice)
            {
                result.SetError("LineDiscountRate", "Lijnkorting op een netto artikel is niet toegestaan.");
                return result;
            }
            decimal discountRate;
            // Rates outside 0 to 100 inclusive, such as 101 or -5, are refused.
            if (!TryParseDecimal(EntryText, out discountRate) || discountRate < 0 || discountRate > 100)
            {
                result.SetError("LineDiscountRate", "Ingave is geen geldig percentage.");
                Log($"Error applying linediscount: {result.Message}", LogDetails.Detailed);
                return result;
            }

            // if the line is a Bom parent, apply the discountRate to the childs aswell
            if (SelectedSalesTransactionDetail.IsBomParent && SelectedSalesTransactionDetail.Product.BomTypeForSalesCOID!= (int)BomTypes.ExplodeParentIsLeading)
            {
                // Each child's amount discount is cleared too, so only the rate applies.
                foreach (var std in SalesTransaction.SalesTransactionDetails.Where(e => e.BomIdentifier == SelectedSalesTransactionDetail.BomIdentifier && e.IsBomChild))
                {
                    std.DiscountRate = discountRate;
                    std.DiscountAmount = 0; // clear any previous line discount avalues
                }
            }
            else
            {
                SelectedSalesTransactionDetail.DiscountRate = discountRate;
                SelectedSalesTransactionDetail.DiscountAmount = 0; // clear any previous line discount avalues
            }

            ReProcesSalesTransaction();
            result.ActionState = ActionStates.Ok;
            return result;
        }

        /// <summary>
        /// Apply a valid no negative line discount amount to the selected transaction detail line if allowed
        /// Note: the discount can not be larger than the price
        /// </summary>
        /// <param name="EntryText"></param>
        /// <param name="LineNumber"></param>
        /// <returns></returns>
        public ActionResult TryApplyLineDiscountAmount(string EntryText, int? LineNumber = null)
        {
            // Sets an amount discount on a product line and clears its rate. The amount runs from
            // 0 up to the line's price, so on a price of 4.50 an entry of 5 is refused. Net-price
            // products, BOM children and BOM parents other than ExplodeParentIsLeading are
            // refused.
            Log($"Apply linediscount amount: {EntryText} on line {LineNumber} ", LogDetails.Detailed);

            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, true, true, SalesActions.LineDiscountAmount, ParameterBL.AllowLineDiscountAmount);
            if (result.HasErrors) return result;

            var SelectedSalesTransactionDetail = GetSelectedLine(LineNumber);
            if (SelectedSalesTransactionDetail?.SalesTransactionDetailType != SalesTransactionDetailTypes.Product)
            {
                result.SetError("LineDiscountAmount","Selecteer eerst een artikel om de korting op toe te passen");
                return result;
            }

            var isUdateAllowed = SelectedSalesTransactionDetail.IsUpdateAllowed();
            if (isUdateAllowed.Item1 != ErrorCodes.Succes)
            {
                result.SetError("LineDiscountAmount",isUdateAllowed.Item2);
                return result;
            }

            if (SelectedSalesTransactionDetail.Product.IsNetPrice)
            {
                result.SetError("LineDiscountRate", "Lijnkorting op een netto artikel is niet toegestaan.");
                return result;
            }

            if (SelectedSalesTransactionDetail.IsBomChild)
            {
                result.SetError("LineDiscountAmount","Lijnkorting op een onderdeel van een samengesteld artikel is niet toegestaan. Pas de korting toe (in percent) op het hoofdartikel.");
                return result;
            }

            if (SelectedSalesTransactionDetail.IsBomParent && SelectedSalesTransactionDetail.Product.BomTypeForSalesCOID != (int)BomTypes.ExplodeParentIsLeading)
            {
                result.SetError("LineDiscountAmount", "Lijnkorting op dit samengesteld artikel is niet toegestaan. Enkel een korting in percent is toegestaan.");
                return result;
            }


            decimal discountAmount;
            if (!TryParseDecimal(EntryText, out discountAmount) || discountAmount < 0 || discountAmount > SelectedSalesTransactionDetail.Price)
            {
                result.SetError("LineDiscountAmount","Ingave is geen geldig bedrag.");
                return result;
            }

            SelectedSalesTransactionDetail.DiscountAmount = discountAmount;
            SelectedSalesTransactionDetail.DiscountRate = 0; // clear any previous line discount avalues

            ReProcesSalesTransaction();

            result.ActionState = ActionStates.Ok;
            return result;
        }

        /// <summary>
        /// Apply a valid no negative global  discount rate to the sales transaction if allowed
        /// </summary>
        /// <param name="EntryText"></param>
        /// <returns></returns>

        public ActionResult TryApplyGlobalDiscountRate(string EntryText)
        {
            // Sets the transaction's global rate; only values above 100 are refused.
            // ReProcesSalesTransaction adds the discount line only for a rate above 0, so 0 or a
            // negative value removes it.
            Log($"Apply  globaldiscount: {EntryText}", LogDetails.Detailed);
            // The ticket may be empty. This is also the path TryAssignCustomer takes for a
            // customer's default discount.
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, false, true, SalesActions.GlobalDiscountRate, ParameterBL.AllowGlobalDiscountRate);
            if (result.HasErrors) return result;

            decimal discountRate;
            if (!TryParseDecimal(EntryText, out discountRate) || discountRate > 100)
            {
                result.SetError("GlobalDiscountRate","Ingave is geen geldig percentage.");
                return result;
            }

            SalesTransaction.GlobalDiscountRate = discountRate;
            ReProcesSalesTransaction();
            result.ActionState = ActionStates.Ok;
            return result;
        }

        /// <summary>
        /// Apply a global  discount amount to the sales transaction if allowed
        /// </summary>
        /// <param name="EntryText"></param>
        /// <returns></returns>
        public ActionResult TryApplyGlobalDiscountAmount(string EntryText)
        {
            // Sets the global amount; any parsed value is accepted. RecalculatePreGlobalDiscounts
            // caps it at the net total, so 80 on a net of 50 becomes 50, and only an amount above
            // 0 adds a discount line.
            Log($"Apply global discount amount: {EntryText}", LogDetails.Detailed);

            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, false, true, SalesActions.GlobalDiscountAmount, ParameterBL.AllowGlobalDiscountAmount);
            // Also stops when the guard reports a pending action.
            if (result.HasErrors || result.ActionState == ActionStates.ActionPending) return result;

            decimal discountAmount;
            if (!TryParseDecimal(EntryText, out discountAmount))
            {
                result.SetError("GlobalDiscountAmount","Ingave is geen geldig bedrag.");
                return result;
            }

            SalesTransaction.GlobalDiscountAmount = discountAmount;
            ReProcesSalesTransaction();
            result.ActionState = ActionStates.Ok;
            return result;
        }

        public bool IsTicketEmpty()
        {
            return SalesTransaction.IsTicketEmpty();
        }
        /// <summary>
        /// Allow gives true and Deny false. RoleBased gives true when nobody is logged in, or when
        /// any of the user's roles is tied to this action. Unknown values give true.
        /// </summary>
        private bool CheckAuthorisation(SalesActions SelectedSalesAction, AuthorisationStandard authorisation)
        {
            switch (authorisation)
            {
                case AuthorisationStandard.Allow:
                    return true;
                case AuthorisationStandard.Deny:
                    return false;

                case AuthorisationStandard.RoleBased:
                    return CurrentLoggedUser == null || CurrentLoggedUser.UserRoles.Any(ur =>
                                             ur.Role.AssociatedSalesAction == (int)SelectedSalesAction);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Deletes a finished ticket by counterbooking it on the master database. It is refused
        /// under FDM or when the parameter denies it; by default the till must also be Active with
        /// an empty ticket. Deleted, invoiced and voucher tickets are refused.
        /// </summary>
        public ActionResult TryCounterBookSalesTransaction(string SalesTicketNumberText, bool  CheckIfTransactionIsActive = true)
        {
            var result = new ActionResult();

            if(ParameterBL.AllowCounterBookSalesTransactions == CounterBookSalesTransactions.Deny || ParameterBL.FdmIsActive)
            {
                result.SetError("", "Schrappen van een afgewerkte verkoop is niet toegestaan");
                return result;
            }
            if (CheckIfTransactionIsActive)
            {
                result = isActionAllowed(SalesTransactionProcessStates.Active);
                if (result.HasErrors) return result;

                if (!IsTicketEmpty())
                {
                    result.SetError("","Werk eerst de huidige verkoop af");
                    return result;
                }
            }

            using (var draviNixMasterContext = new DraviNixMasterContext())
            {
                int salesTicketNumber = -1;
                MasterData.SalesTransaction selectedSalesTransaction = null;
                if (int.TryParse(SalesTicketNumberText, out salesTicketNumber))
                {
                    // Matched on SalesTicketNumber alone, without the POS guid. A number that does
                    // not parse leaves no ticket.
                    selectedSalesTransaction = draviNixMasterContext.SalesTransactions.Include("SalesTransactionDetails").FirstOrDefault(s => s.SalesTicketNumber == salesTicketNumber);
                }

                if (selectedSalesTransaction == null)
                {
                    result.SetError("", "Ticket " + SalesTicketNumberText + " bestaat niet.");
                    return result;
                }

                if (selectedSalesTransaction.SalesTransactionStateCOID == (int)SalesTransactionStates.Deleted)
                {
                    result.SetError("", "Deze verkoop werd reeds geschrapt");
                    return result;
                }

                if (selectedSalesTransaction.SalesTransactionStateCOID == (int)SalesTransactionStates.CounterBookedForInvoicing)
                {
                    result.SetError("", "Deze verkoop werd reeds gefactureerd");
                    return result;
                }

                if (selectedSalesTransaction.SalesTransactionDetails.Any(d => d.SalesTransactionDetailType == SalesTransactionDetailTypes.Voucher))
                {
                    result.SetError("", "Deze verkoop bevat bonnen IN of UIT");
                    return result;
                }


                if (!result.HasErrors)
                {
                    MasterData.User CurrentUser = null;
                    if (CurrentLoggedUser != null) CurrentUser = draviNixMasterContext.Users.First(x => x.UserId == CurrentLoggedUser.UserId);
                    // The counterbooking and the state change are saved inside one database
                    // transaction.
                    draviNixMasterContext.Database.BeginTransaction();

                    CounterBookSalesTransaction(selectedSalesTransaction, draviNixMasterContext, SalesTransactionStates.Deleted, CurrentUser);


                    draviNixMasterContext.SaveChanges();
                    draviNixMasterContext.Database.CurrentTransaction.Commit();
                    result.IsSucces = true;
                }

                draviNixMasterContext.SaveChanges();
            }

            return result;
        }

        public ActionResult TryDeleteSelectedLine()
        {
            return TryDeleteLine(SelectedLineNumber);
        }

        /// <summary>
        /// Deletes a line by position with AllowDeleteLine authorisation. BOM children are refused,
        /// IsUpdateAllowed must succeed, and a BOM parent takes its updatable children with it.
        /// </summary>
        public ActionResult TryDeleteLine(int LineNumber)
        {
            Log($"Delete line {LineNumber} ", LogDetails.Detailed);
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, true, true, SalesActions.DeleteLine,ParameterBL.AllowDeleteLine);
            if (result.HasErrors) return result;

            // The position indexes a copy of the lines, so it must point at an existing line.
            var detailToDelete = SalesTransaction.SalesTransactionDetails.ToList()[LineNumber];

            if (detailToDelete.IsBomChild)
            {
                result.SetError("Delete line","Een onderdeel van een samengesteld artikel schrappen is niet toegestaan. Kan enkel op het hoofdartikel.");
                return result;
            }
            var isUdateAllowed = detailToDelete.IsUpdateAllowed();
            if (isUdateAllowed.Item1 != ErrorCodes.Succes)
            {
                result.SetError("Delete line",isUdateAllowed.Item2);
                return result;
            }
           
            // The parent goes first; its children are found afterwards by its BomIdentifier.
            deleteLine(detailToDelete);

            //if the line is a Bom parent, delete the corresponding childs as well
            if (detailToDelete.IsBomParent)
            {
                // only advance the index when no line was removed; in fdm mode a deleted child
                // stays, marked corrected, and is passed over
                int i = 0;
                while (i < SalesTransaction.SalesTransactionDetails.Count)
                {
                    var std = SalesTransaction.SalesTransactionDetails[i];
                    if (std.BomIdentifier == detailToDelete.BomIdentifier && std.IsBomChild && std.IsUpdateAllowed().Item1 == ErrorCodes.Succes)
                        deleteLine(std);
                    else
                        i++;
                }
            }
            result.ActionState = ActionStates.Ok;
            ReProcesSalesTransaction();
            return result;
        }

        /// <summary>
        /// Ordinary lines have GlobalDiscountAmount 0. They are removed, or in FDM mode kept as
        /// Corrected beside a Correction copy with negated quantity, and both stay in the totals,
        /// which skip only Deleted lines. A generated global discount line instead resets the
        /// transaction's amount or rate, and ReProcesSalesTransaction then drops the line.
        /// </summary>
        private void deleteLine(SalesTransactionDetail detailToDelete)
        {
            if (detailToDelete.GlobalDiscountAmount == 0)
            {
                if (ParameterBL.FdmIsActive && detailToDelete.SalesTransactionDetailType == SalesTransactionDetailTypes.Product)
                {
                    // for audittrail purposes: we ned to keep track of all rows in fdm mode, for that reason copy the detail and set the quiantity negative
                    // then mark the original line as partially deleted
                    var auditTrailSTD = detailToDelete.Clone();
                    // A line of quantity 2 gets a copy of -2.
                    auditTrailSTD.Quantity = -auditTrailSTD.Quantity;
                    auditTrailSTD.SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Correction;
                    SalesTransaction.SalesTransactionDetails.Add(auditTrailSTD);

                    detailToDelete.SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Corrected;// mark deleted;
                }
                else
                    SalesTransaction.SalesTransactionDetails.Remove(detailToDelete);

                // Listeners get null, since there is no new line to report.
                if (this.SalesTransactionDetailChanged != null) this.SalesTransactionDetailChanged(null);
            }
            else
            {
                // A line with DiscountAmount set is the amount line; otherwise it is the rate
                // line.
                if (detailToDelete.DiscountAmount != null)
                    SalesTransaction.GlobalDiscountAmount = 0;
                else
                    SalesTransaction.GlobalDiscountRate = 0;
            }
        }

        /// <summary>
        /// Clears the open ticket. The returned result is AllowCancelSale's, not that of the close
        /// or reinitialisation below.
        /// </summary>
        public ActionResult TryCancelSale()
        {
            Log("Cancel sale", LogDetails.Detailed);

            ActionResult result = this.AllowCancelSale();
            if (result.ActionState == ActionStates.Ok)
            {
                // With FDM, every updatable line goes through deleteLine, leaving Corrected and
                // Correction lines, and the ticket is closed so the cancellation is signed.
                if (ParameterBL.FdmIsActive)
                {
                    // Count is read on every pass, so lines appended by deleteLine are visited
                    // too.
                    for (int i = 0; i < SalesTransaction.SalesTransactionDetails.Count; i++)
                    {
                        var detail = SalesTransaction.SalesTransactionDetails[i];
                        if (detail.IsUpdateAllowed().Item1 == ErrorCodes.Succes)
                        {
                            deleteLine(detail);
                        }
                    }
                    ReProcesSalesTransaction();
                    TryCloseSale(true);
                }
                else
                {
                    // Without FDM, every line except undeletable ones is removed; the index moves
                    // on only past a kept line.
                    int i = 0;
                    while (i < SalesTransaction.SalesTransactionDetails.Count)
                    {
                        if (SalesTransaction.SalesTransactionDetails[i].SalesTransactionDetailStateCOID != (int)SalesTransactionDetailStates.NormalUndeleteable)
                            SalesTransaction.SalesTransactionDetails.RemoveAt(i);
                        else
                            i++;
                    }

                    // Remaining undeletable lines, such as an electronic payment, are closed as a
                    // ticket; otherwise a fresh sale starts.
                    if (!IsTicketEmpty()) TryCloseSale(true);
                    else SaleInitialisationResult = Initialise();
                }
            }
            return result;
        }

        /// <summary>
        /// Always allows: returns Ok with no messages.
        /// </summary>
        public ActionResult AllowCancelSale()
        {
            ActionResult result = new ActionResult();

            result.ActionState = ActionStates.Ok;
            return result;
        }

        /// <summary>
        /// Notice: Does not create a new Sales Transaction object but does resest the existing one
        /// </summary>
        public ActionResult Initialise()
        {
            // Replaces SalesTransaction with a new object from Create and resets take-away,
            // invoice, customer, refund mode and commercial actions to their defaults. The process
            // state then follows the login mode, and the FDM is initialised again; its result is
            // stored, raised and returned.
            SalesTransaction = Create();
            SalesTransaction.PosVersionNumber = this.posVersionNumber;
            SalesTransaction.CurrentCateringTable = null;
            IsTakeAway = ParameterBL.DefaultIsTakeAway;
            InvoiceRequired = ParameterBL.DefaultInvoiceRequired;
            SelectedCustomer = null;
            SalesTransaction.RefundMode = RefundModes.Undefined;
            commercialActionHelperLocal.Reset();

            switch (ParameterBL.LoginMode)
            {
                case LoginModes.NoLoginRequired:
                    // Without login the till is ready at once.
                    CurrentsalesTransactionProcessState = SalesTransactionProcessStates.Active;
                    break;

                case LoginModes.LoginOnce:
                    // LoginOnce keeps the cashier between sales; the state is Active only when one
                    // is logged in.
                    CurrentsalesTransactionProcessState = this.CurrentLoggedUser != null ? SalesTransactionProcessStates.Active : SalesTransactionProcessStates.LoggedOut;
                    break;

                case LoginModes.LoginForEachSale:
                    // LoginForEachSale drops the cashier after every sale.
                    CurrentLoggedUser = null;
                    CurrentsalesTransactionProcessState = SalesTransactionProcessStates.LoggedOut;
                    break;
            }



            // Reprocessing the empty ticket sets zero totals and notifies the screen before the
            // FDM is contacted.
            ReProcesSalesTransaction();
            // Runs after every closed sale too, so fdmHelper is rebuilt and the FDM is checked
            // each time.
            var initialisationResult = IntialiseFDM();
            SaleInitialisationResult = initialisationResult;

            //If need for extra actions, e.g. prompt for login in init, use this event
            if (SalesTransactionInitialised != null) SalesTransactionInitialised(initialisationResult);

            return initialisationResult;
        }

        /// <summary>
        /// Indicates if the salesn transaction as it is, is completed and ready to pay and close with cash
        /// Checks  if all minimim conditions loading the sales transaction have been satisfied, i.e.
        /// - custome for invoicing is set if required, etc...
        /// </summary>
        /// <returns></returns>
        public ActionResult TryCloseSale(bool NeedDrawerToOpen = true)
        {
            // Closes the sale. It reprocesses, records payment rounding and handles an open
            // balance through debt or refusal. It then opens the drawer, splits mixed-sign tickets
            // under FDM and settles refund or voucher, before numbering, signing, saving and
            // printing the ticket and starting a fresh sale.
            Log("Close sale", LogDetails.Detailed);
            // Reprocessing first makes lines and totals current before anything is decided.
            ReProcesSalesTransaction();

            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, false, true);
            if (result.HasErrors) return result;

            // A ticket with no lines at all is simply reinitialised and reported as success.
            if (SalesTransaction.SalesTransactionDetails.Count == 0)
            {
                SaleInitialisationResult = Initialise();
                result.IsSucces = true;
                return result;
            }

            //The rounding difference is registered on the cash payment, or else on a payment with a payment method that rounds the transaction amount
            if (SalesTransaction.TotalAmountNet != SalesTransaction.TotalAmountNetRounded)
            {
                // The difference goes on the first cash payment, else on the first payment whose
                // method rounds: a net of 12.32 rounded to 12.30 records 0.02.
                var payment = SalesTransaction.SalesTransactionDetails.FirstOrDefault(e => e.PaymentMethodId == ParameterBL.CashPaymentMethodId);
                if(payment == null)
                    payment = SalesTransaction.SalesTransactionDetails.FirstOrDefault(e => e.PaymentMethod?.RoundingMode == RoundingModes.Round);
                payment.PaymentRoundingDifference = SalesTransaction.TotalAmountNet - SalesTransaction.TotalAmountNetRounded;
            }

            // Balance for the close decision: net minus paid plus TotalRoundingOnPayment.
            decimal ctValueTotalBalance = SalesTransaction.TotalAmountNet - SalesTransaction.TotalPayed + SalesTransaction.TotalRoundingOnPayment;

            if (ctValueTotalBalance > 0)
            {
                // A customer may buy on debt under Allow, or under AllowForSelectedCustomers when
                // marked AllowDebtSales.
                bool CustomerIsCredited = SelectedCustomer != null && (ParameterBL.DebtSaleMode == DebtSaleModes.Allow || (ParameterBL.DebtSaleMode == DebtSaleModes.AllowForSelectedCustomers && SelectedCustomer.AllowDebtSales));
                //if the customer is allowed to buy on debt, ask for confirmation to book the sale with an outstanding balance
                if (CustomerIsCredited)
                {
                    // With a debt limit, the balance may not exceed OutstandingDebtAmount times
                    // TicketDebtLineFactor; an outstanding amount of 100 with factor 1 refuses a
                    // balance of 120.
                    if (SelectedCustomer.DebtLimit != null && ctValueTotalBalance > SelectedCustomer.OutstandingDebtAmount * ParameterBL.TicketDebtLineFactor)
                    {
                        result.SetError($"Het saldo te betalen ({ctValueTotalBalance}) is hoger dan het resterend krediet voor deze klant ({SelectedCustomer.OutstandingDebtAmount * ParameterBL.TicketDebtLineFactor}).");
                        return result;
                    }

                    // Without a GetFeedback handler the ?. gives null, which differs from
                    // YesFunctionNumber, so the sale is refused.
                    var msgresult = GetFeedback?.Invoke($"Er is een saldo van {(SalesTransaction.TotalAmountNet - SalesTransaction.TotalPayed)}€.\r\n\r\nAkkoord om de verkoop zo te boeken?",
                        "De verkoop is niet (volledig) betaald");
                    if(msgresult != Constants.YesFunctionNumber)
                        result.SetError("Er is nog een saldo te betalen waardoor deze verkoop niet kan worden afgesloten.");
                }
                else
                {
                    // Under AllowForSelectedCustomers an extra error states the cash-only rule
                    // before the general balance error.
                    if (ParameterBL.DebtSaleMode == DebtSaleModes.AllowForSelectedCustomers)
                        result.SetError("Deze klant moet contant betalen");
                    result.SetError("Sale", "Er is nog een openstaand saldo van " + (SalesTransaction.TotalAmountNet - SalesTransaction.TotalPayed).ToString(ParameterBL.MaskAmount));
                }
                if (result.HasErrors) return result;
            }

            // The closing user is the cashier at the moment of closing.
            SalesTransaction.ClosingUser = CurrentLoggedUser;

            if (result.ActionState == ActionStates.ActionPending) //possible validation messages are int the resut object
                return result;

            if (NeedDrawerToOpen)
            {
                try
                {
                    // Drawer failures are caught and logged, and the close goes on.
                    openDrawer();
                }
                catch (Exception e)
                {
                    Logger.Error("Error opening drawde", e);
                }
            }

            // In fdm mode a ticket with mixed signs is split in a sales ticket and a return ticket, which are closed separately
            if (ParameterBL.FdmIsActive && SalesTransactionHasMixedSigns(SalesTransaction))
            {
            //Split the ticket to 2 tickets
            SplitTicket(result);
            // The split parts are closed by their own instances; SplitTicket reinitialises this
            // instance on success and puts any errors from the parts in the result.
            return result;
            }


            // The customer id is stored only now, so the customer chosen last ends up on the
            // ticket.
            SalesTransaction.CustomerId = SelectedCustomer?.CompanyId;
            // GetRefundMode turns Undefined into Refund or Voucher from the balance and refundable
            // payments. The result is stored on the ticket further down.
            RefundModes tempRefundModes = GetRefundMode();
            if (SalesTransaction.TotalBalance != 0 && tempRefundModes == RefundModes.Voucher)
            {
                // A voucher will be printed for the negative balance: a balance of -12.50 asks to
                // confirm 12.50, and a refusal stops the close.
                var msgresult = GetFeedback?.Invoke($"Bedrag: {-SalesTransaction.TotalBalance}€\r\n\r\nAkkoord?", "Er zal een tegoedbon worden afgedrukt");

                if (msgresult != Constants.YesFunctionNumber)
                {
                    result.SetError("Corrigeer de verkoop");
                    return result;
                }
            }
            // Marks this ticket as loyalty collector before it is saved.
            loyaltyCardUpdateCollectorSalesTransaction();

            var date = DateTime.Now;
            // One timestamp serves both the vouchers' collection and the ticket's
            // TransactionDateTime.
            foreach (var detail in SalesTransaction.SalesTransactionDetails.Where(d => d.SalesTransactionDetailType == SalesTransactionDetailTypes.Voucher && d.VoucherTransactionType == VoucherTransactionTypes.In))
            {
                detail.Voucher.DateCollected = date;
                detail.Voucher.PosIdCollected = ParameterBL.CurrentPosId;
            }

            SalesTransaction.RefundMode = tempRefundModes;
            // The database transaction starts after all confirmations, so no prompt runs inside
            // it.
            localContext.Database.BeginTransaction();

            // Transform the transaction to a SwShift transaction in case we are in training mode
            if (!IsTrainingMode)
                SalesTransaction.SalesTicketNumber = NextNumber.GetNextNumber(localContext, NextNumber.knownKeys.SalesTicketNumber);
            else
                SalesTransaction.SalesTicketNumber = NextNumber.GetNextNumber(localContext, NextNumber.knownKeys.TrainingTicketNumber);



            #region  REFUND SALESTRANSACTION (DIRECTLY FROM ORIGINS MODE) SEQUENCE ####################################################################################

            // Refund or voucher lines are added only when something is left over. Debt adds
            // nothing, and the balance stays owed.
            if (SalesTransaction.TotalBalance != 0)
            {
                switch (tempRefundModes)
                {
                    case RefundModes.Refund:
                        doRefund();
                        break;

                    case RefundModes.Debt:
                        break;

                    case RefundModes.Voucher:
                        doVoucher();
                        break;
                }
            }
            #endregion

            //Fiscal data modul sequence start
            PosEventSignResult fdmResult = null;
            if (ParameterBL.FdmIsActive)
            {
                // The signature covers the ticket as numbered above; training tickets are signed
                // with the training event type.
                var eventType = IsTrainingMode ? DraviNixFDM.Helper.EventTypes.Training : DraviNixFDM.Helper.EventTypes.Sale;
                fdmResult = fdmHelper.HashAndSignTransaction(SalesTransaction, eventType);
                if (fdmResult.HasErrors)
                {
                    // An FDM error rolls back what was written through localContext since
                    // BeginTransaction, and the ticket stays open.
                    localContext.Database.CurrentTransaction.Rollback();

                    fdmResult.Errors.ToList().ForEach(e => result.SetError("FDM", $"{e.ErrorMessage} #{e.ErrorCode}"));
                    return result;
                }
            }

            SalesTransaction.TransactionDateTime = date;
            SalesTransaction.PosEventSignResult = fdmResult;
            //Do not register a training sales transaction in the database
            if (!IsTrainingMode) localContext.SalesTransactions.Add(SalesTransaction);
            // SaveChanges still runs in training mode for whatever else the context tracks.
            localContext.SaveChanges();
            localContext.Database.CurrentTransaction.Commit();

            result.IsSucces = true;

            // Printing happens after the commit, so a print problem only adds warnings to a sale
            // that is already stored.
            var printResult = PrinterBL.PrintTicket(SalesTransaction, true, true, fdmResult, IsTrainingMode, false, SelectedCustomer);
            if (printResult.HasErrors || printResult.HasWarnings)
                printResult.Messages.ForEach(m => result.SetWarning(m.Item2, m.Item3));

            if (ParameterBL.FdmIsActive)
            {
                // Wait until the printer queue is empty, but no longer than the configured time
                var waitStart = DateTime.Now;
                // Polls the print queue every 250 ms for up to WaitTimeForEmptyPrinterQueue
                // seconds.
                while (waitStart.AddSeconds(ParameterBL.WaitTimeForEmptyPrinterQueue) > DateTime.Now)
                {
                    if (PrinterBL.IsPrintQueueEmpty()) break;
                    Thread.Sleep(250);
                }
            }

            // Runs after the save, so the collected sales can point to this ticket's
            // SalesTransactionId.
            loyaltyCardUpdateCollectedSalesTransactions();

            // The fresh sale's FDM result goes back as SubSequentResult.
            result.SubSequentResult = this.Initialise();

            // Sending starts last, after the ticket is stored and a new sale is ready.
            SendSalesAsync();

            return result;
        }

        /// <summary>
        /// Starts SendSales on a new task when configured; the close does not wait for it.
        /// </summary>
        public void SendSalesAsync()
        {
            if (ParameterBL.SendSalesToMasterAfterSaleIsClosed)
            {
                new Task(SendSales).Start();
            }
        }

        public void SendSales()
        {
            // Sends unsent sales to the master under the SendSalesToMaster lock, which expires
            // after one hour. When another holder has the lock, nothing is sent.
            ActionResult lockResult = ObjectLockBL.PutLock("SendSalesToMaster", "", new TimeSpan(1, 0, 0));

            if (lockResult.IsSucces)
            {
                using (DraviNixMasterContext draviNixMasterContext = new DraviNixMasterContext())
                {
                    using (var draviNixContext = new DraviNixContext())
                    {
                        SyncBL syncBL = new SyncBL(draviNixContext, draviNixMasterContext);
                        // Both contexts are created here for this run and disposed when it ends.
                        syncBL.SyncSales(Logger);
                    }
                }

                ObjectLockBL.ReleaseLock("SendSalesToMaster", "");
            }
        }


        /// <summary>
        /// Add  a give Voucher to the current sales transactions
        /// </summary>
        private void doVoucher()
        {
            // Adds an outgoing voucher worth the negative balance: a balance of -12.50 gives a
            // voucher of 12.50. The expiry treats ExpiryForGiftVoucher as a duration, so
            // 2001-07-01 adds 1 year, 6 months and 0 days to today.
            var voucher = new Voucher
            {
                Amount = -SalesTransaction.TotalBalance,
                DateCreated = DateTime.Now,
                DateExpiry = DateTime.Today.AddYears(ParameterBL.ExpiryForGiftVoucher.Year - 2000).AddMonths(ParameterBL.ExpiryForGiftVoucher.Month - 1).AddDays(ParameterBL.ExpiryForGiftVoucher.Day - 1),
                VoucherTypeCOID = (int)VoucherTypes.GiftVoucher,
                PosId = ParameterBL.CurrentPosId
            };

            var stdVoucher = new SalesTransactionDetail
            {
                Voucher = voucher,
                Description = "Tegoedbon",
                SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Normal,
                Price = voucher.Amount,
                VoucherTransactionTypeCOID = (int)VoucherTransactionTypes.Out
            };

            // The line is added without reprocessing, while TryCloseSale is in the middle of
            // saving.
            SalesTransaction.SalesTransactionDetails.Add(stdVoucher);

            SalesTransaction.RefundMode = RefundModes.Voucher;
        }

        /// <summary>
        /// Add a Refund if sales transaction is in Refund State
        /// </summary>
        private void doRefund()
        {


            // Books the change as cash. Without FDM and without a customer, the change is taken
            // off the first existing cash payment, so 20.00 paid on 16.50 leaves that line at
            // 16.50. Otherwise, or when no cash line exists, a new cash line gets -TotalRefund,
            // such as -3.50.
            SalesTransactionDetail paymentRestitution = null;
            // In fdm mode or when a customer is selected, the refund is always registered on a separate cash line.
            // Otherwise the refund is deducted from the existing cash payment.
            bool includeNonHardwareMode = ParameterBL.FdmIsActive || SelectedCustomer != null;
            if (!includeNonHardwareMode)
            {
                paymentRestitution = SalesTransaction.SalesTransactionDetails.FirstOrDefault(std => std.PaymentMethodId == ParameterBL.CashPaymentMethodId);
            }

            bool addStdNeeded = false;
            if (paymentRestitution == null)
            {
                paymentRestitution = new SalesTransactionDetail()
                    {
                        PaymentMethodId = ParameterBL.CashPaymentMethodId,
                        Description = TextBL.GetText("TICKETREFUND", "Terug"),
                        AmountPayed = 0.0m,
                        SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Normal,
                        LineNumber = this.SalesTransaction.SalesTransactionDetails.Count + 1
                    };
                SalesTransaction.SalesTransactionDetails.Add(paymentRestitution);
                addStdNeeded = true;
            }
            paymentRestitution.AmountPayed = paymentRestitution.AmountPayed - SalesTransaction.TotalRefund;
            // Only a new line copies AmountPayed into ActualAmountPayed and zeroes TotalRefund; an
            // existing cash line keeps both.
            if (addStdNeeded)// first time
            {
                paymentRestitution.ActualAmountPayed = paymentRestitution.AmountPayed;
                SalesTransaction.TotalRefund = 0m;
            }
        }

        private bool SalesTransactionHasMixedSigns(SalesTransaction SelectedSalesTransaction)
        {
            return SelectedSalesTransaction.HasMixedSigns();
        }


        /// <summary>
        /// Split the sales transactions to 2 sales transactions (one positive return sales transaction "cash"  and one negative sales transaction called "return" 
        /// </summary>
        /// <param name="result"></param>
        private  void SplitTicket(ActionResult result)
        {
        // Closes a mixed-sign ticket as two tickets. Each part gets a cash line for its own
        // balance and is closed by its own instance. For example, +40 and -10 with a card payment
        // of 20 give a sale part with the card and 20 cash, and a return part with -10 cash.
        var splitted = this.SplitSalesTransaction();
        // The cash method must exist locally; First throws otherwise.
        var cashPaymentMethod =  localContext.PaymentMethods.First(pm => pm.PaymentMethodId == ParameterBL.CashPaymentMethodId);

        var salesBl = splitted[0];
        salesBl.addPaymentLine(salesBl.SalesTransaction.TotalBalance, cashPaymentMethod, cashPaymentMethod.Description, (int)SalesTransactionDetailStates.Normal);

        var returnBl = splitted[1];
        returnBl.addPaymentLine(returnBl.SalesTransaction.TotalBalance, cashPaymentMethod, cashPaymentMethod.Description, (int)SalesTransactionDetailStates.Normal);

        // The sale stays as it is when a part can't be closed.
        result.Combine(salesBl.TryCloseSale(true));
        // The return part is closed only after the sale part succeeded.
        if (!result.HasErrors) result.Combine(returnBl.TryCloseSale(true));
        if (result.HasErrors) return;

        result.IsSucces = true;
        // On success this instance starts a fresh sale; its own ticket is not saved.
        this.Initialise();

        }

        /// <summary>
        /// Builds two new instances on the same local context, each initialised, logged in as the
        /// current cashier and set on the same table. It then copies product lines by sign, and
        /// non-cash payments to the sale part. The new instances have no event handlers, so their
        /// GetFeedback prompts get no answer.
        /// </summary>
        private SalesTransactionBL[] SplitSalesTransaction()
        {
            //Copy sales transaction to a positive sales transaction and a negative sales transaction.

            SalesTransactionBL[] splitted = new SalesTransactionBL[2];

            var salesBl = new SalesTransactionBL(localContext, this.posVersionNumber, this.Logger);
            var returnBl = new SalesTransactionBL(localContext, this.posVersionNumber, this.Logger);

            splitted[0] = salesBl;
            splitted[1] = returnBl;

            salesBl.Initialise();
            salesBl.loginUser(this.CurrentLoggedUser);
            salesBl.SalesTransaction.CurrentCateringTable = this.SalesTransaction.CurrentCateringTable;
            salesBl.SalesTransaction.ClosingUser = this.CurrentLoggedUser;

            returnBl.Initialise();
            returnBl.loginUser(this.CurrentLoggedUser);
            returnBl.SalesTransaction.CurrentCateringTable = this.SalesTransaction.CurrentCateringTable;
            returnBl.SalesTransaction.ClosingUser = this.CurrentLoggedUser;

            foreach (var std in this.SalesTransaction.SalesTransactionDetails)
            {
                if (std.SalesTransactionDetailType != SalesTransactionDetailTypes.Product)
                    continue;

                // A positive quantity goes to the sale part, zero or negative to the return part.
                // The line's price is passed as a requested price, so it is kept.
                if (std.Quantity > 0)
                    salesBl.AddProductToDetail(std.Product, std.Quantity.Value, std.Price);
                else
                    returnBl.AddProductToDetail(std.Product, std.Quantity.Value, std.Price);
            }

            //Make sure the payment are assigned to the right sales transaction
            foreach (var std in this.SalesTransaction.SalesTransactionDetails.Where(std => std.SalesTransactionDetailType == SalesTransactionDetailTypes.Payment))
            {
                // Cash payments are dropped; SplitTicket pays each part's balance in cash.
                if (std.PaymentMethodId != ParameterBL.CashPaymentMethodId)
                    salesBl.addPaymentLine(std.AmountPayed.Value, std.PaymentMethod, std.Description, std.SalesTransactionDetailStateCOID);
            }

            // Each part is reprocessed, so its TotalBalance is ready for SplitTicket.
            salesBl.ReProcesSalesTransaction();
            returnBl.ReProcesSalesTransaction();

            return splitted;
        }

        /// <summary>
        /// Shared guard. A state mismatch returns one error named after the current state. In table
        /// mode a missing table adds an error without returning, with MemoTicket first trying a
        /// free table. Then an empty ticket and the authorisation are checked; an action to
        /// authorise also needs AuthorisationMode.
        /// </summary>
        private ActionResult isActionAllowed(SalesTransactionProcessStates RequiredSalesTransactionProcessState, bool CheckIfTicketIsEmpty = false, bool CheckIfTableIsSelected = true, SalesActions? SalesActionToCheckForAuthorisation = null, AuthorisationStandard? AuthorisationMode = null)
        {
            var result = new ActionResult();
            //Check if we are correctly logged on

            if (this.CurrentsalesTransactionProcessState != RequiredSalesTransactionProcessState)
            {
                switch (this.CurrentsalesTransactionProcessState)
                {
                    case SalesTransactionProcessStates.Active:
                        result.SetError("???", "U mag niet aangemeld zijn voor deze aktie");
                        break;

                    case SalesTransactionProcessStates.LoggedOut:
                        result.SetError("???", "U moet aangemeld zijn voor deze aktie");
                        break;

                    case SalesTransactionProcessStates.Locked:
                        result.SetError("???", "Kassa is gelocked");
                        break;
                }

                Log($"Action {SalesActionToCheckForAuthorisation} not allowed: {result.Message}", LogDetails.Detailed);
                return result;
            }


            if (CheckIfTableIsSelected && this.IsTableModeActive && this.SalesTransaction.CurrentCateringTable == null)
            {
                if (ParameterBL.CateringTableType == CateringTableTypes.MemoTicket)
                {
                    // MemoTicket mode picks the first free table on its own.
                    SelectFirstFreeCateringTable();
                }

                if (SalesTransaction.CurrentCateringTable == null)
                {
                    result.SetError("???", "Eerst een " + CateringTableText + " kiezen.");
                    Log($"Action {SalesActionToCheckForAuthorisation} not allowed: {result.Message}", LogDetails.Detailed);
                }
            }

            if (CheckIfTicketIsEmpty && this.IsTicketEmpty())
            {
                result.SetError("???", "Ticket is nog leeg.");
                Log($"Action {SalesActionToCheckForAuthorisation} not allowed: {result.Message}", LogDetails.Detailed);
                return result;
            }

            if (SalesActionToCheckForAuthorisation != null)
            {
                if (!CheckAuthorisation(SalesActionToCheckForAuthorisation.Value, AuthorisationMode.Value))
                {
                    result.SetError("???", "U bent niet gemachtigd voor deze actie");
                    Log($"Action {SalesActionToCheckForAuthorisation} not allowed: {result.Message}", LogDetails.Detailed);
                    return result;

                }
            }

            return result;
        }

        /// <summary>
        /// The first table with no parked lines, in query order; null when all are taken.
        /// </summary>
        private void SelectFirstFreeCateringTable()
        {
            SalesTransaction.CurrentCateringTable = localContext.CateringTables.Where(x => !x.CateringTableSalesTransactionDetails.Any()).FirstOrDefault();
        }

        /// <summary>
        /// Open the cash drawer if it is connected
        /// </summary>
        /// <returns></returns>
        public ActionResult TryOpenDrawer()
        {
            // Opens the drawer with AllowOpenDrawer authorisation. With FDM the opening is
            // registered first, and an FDM error stops it. Printer exceptions are not caught here,
            // unlike in openDrawer.
            Log("Open drawer", LogDetails.Detailed);

            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, false, false, SalesActions.OpenDrawer, ParameterBL.AllowOpenDrawer );
            if (result.HasErrors) return result;

            if (ParameterBL.FdmIsActive)
            {
                var fdmResult = fdmHelper.OpenDrawer(CurrentLoggedUser);
                if (fdmResult.HasErrors)
                {
                    result.Combine(fdmResult);
                    return result;
                }
            }

            PrinterBL.OpenDrawer();

            result.IsSucces = true;
            return result;
        }

        /// <summary>
        /// Today's X or Z report as the FDM server gives it, its financial part or its part per user, as text
        /// </summary>
        private ActionResult TryGetXZReport(SalesActions SelectedSaleAction)
        {
            // Fetches today's report data from the FDM, takes the last X or Z report in it, and
            // formats its financial part or its per-user part as text. The text becomes the
            // notification, and the report object goes in AdditionalInfo.
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active, false, false);
            if (result.HasErrors) return result;

            if (!ParameterBL.FdmIsActive)
            {
                result.SetError("XZReport", "X- en Z-rapporten komen van de FDM; deze kassa heeft geen FDM.");
                return result;
            }

            string xz = SelectedSaleAction == SalesActions.XReportFinancial || SelectedSaleAction == SalesActions.XReportUser ? "X" : "Z";
            FiscalData report;
            try
            {
                // The CSV from GetXYReport is parsed, and the last report with the matching
                // indicator is kept; any exception is reported.
                report = FiscalData.ParseCSVData(fdmHelper.GetXYReport(DateTime.Today)).LastOrDefault(r => r.XZIndicator == xz);
            }
            catch (Exception e)
            {
                result.SetError("XZReport", $"Fout bij het ophalen van het {xz}-rapport bij de FDM server: {e.Message}");
                return result;
            }
            if (report == null)
            {
                result.SetError("XZReport", $"De FDM server gaf geen {xz}-rapport van vandaag.");
                return result;
            }

            // Amounts use the configured MaskAmount format.
            string mask = ParameterBL.MaskAmount;
            var text = new System.Text.StringBuilder();
            if (SelectedSaleAction == SalesActions.XReportFinancial || SelectedSaleAction == SalesActions.ZReportFinancial)
            {
                text.AppendLine($"{report.FinancialReportTitle} - {report.ReportDateTime:dd-MM-yyyy HH:mm} - FDM {report.FDMProductionNumber}");
                text.AppendLine($"{report.TurnoverTitle} ({report.SalesTurnOverTitle} / {report.RefundTurnOverTitle})");
                report.ProductGroupDetails.ForEach(pg => text.AppendLine($"   {pg.ProductGroupName}: {pg.SalesTurnOver.ToString(mask)} / {pg.RefundTurnOver.ToString(mask)}"));
                text.AppendLine(report.ProductGroupTurnoverFooter);
                text.AppendLine(report.PaymentTypeTitle);
                report.PaymentDetails.ForEach(p => text.AppendLine($"   {p.PaymentName}: {p.Amount.ToString(mask)}"));
                text.AppendLine(report.PaymentTotalFooter);
                text.AppendLine($"{report.VatRateTitle} ({report.SalesBaseTitle} / {report.RefundsBaseTitle} / {report.VatTitle} / {report.TotalAmountTitle})");
                report.VatDetails.ForEach(v => text.AppendLine($"   {v.VatRate}: {v.SalesBase.ToString(mask)} / {v.RefundsBase.ToString(mask)} / {v.VatAmount.ToString(mask)} / {v.TotalAmount.ToString(mask)}"));
                text.AppendLine(report.VatTotalFooter);
                text.AppendLine($"{report.VatReceiptCountTitle}: {report.VatReceiptCount}");
                text.AppendLine($"{report.RefundCountTitle}: {report.RefundCount}");
                text.AppendLine($"{report.OpenDrawerCountTitle}: {report.OpenDrawerCount}");
                text.AppendLine($"{report.LineVoidCountTitle}: {report.LineVoidCount} ({report.LineVoidTurnOver.ToString(mask)})");
                text.AppendLine($"{report.ProformaCountTitle}: {report.ProformaCount} ({report.ProFormaTurnOver.ToString(mask)})");
                text.AppendLine($"{report.TrainingCountTitle}: {report.TrainingCount} ({report.TrainingTurnOver.ToString(mask)})");
            }
            else
            {
                text.AppendLine($"{report.UserReportTitle} - {report.ReportDateTime:dd-MM-yyyy HH:mm} - FDM {report.FDMProductionNumber}");
                foreach (var user in report.OperatorDetails)
                {
                    text.AppendLine($"{user.OperatorName} ({user.SocialSecurityNumber})");
                    user.OperatorShifts.ForEach(sh => text.AppendLine($"   {user.ShiftTitle} {sh.ShiftStart:HH:mm}-{sh.ShiftEnd:HH:mm}, {user.FirstVatReceiptTitle} {sh.FirstSale:HH:mm}, {user.LastVatReceiptTitle} {sh.LastSale:HH:mm}"));
                    text.AppendLine($"   {user.TurnoverTitle} ({user.SalesTurnOverTitle} / {user.RefundTurnOverTitle})");
                    user.ProductGroupDetails.ForEach(pg => text.AppendLine($"      {pg.ProductGroupName}: {pg.SalesTurnOver.ToString(mask)} / {pg.RefundTurnOver.ToString(mask)}"));
                    text.AppendLine($"   {user.PaymentNameTitle}");
                    user.PaymentDetails.ForEach(p => text.AppendLine($"      {p.PaymentName}: {p.Amount.ToString(mask)}"));
                }
            }

            result.SetNotification("XZReport", text.ToString().TrimEnd());
            result.AdditionalInfo = report;
            result.IsSucces = true;
            return result;
        }

        /// <summary>
        /// Deferred query of the payment methods not marked deleted.
        /// </summary>
        public IEnumerable<PaymentMethod> GetPaymentMethods()
        {
            return localContext.PaymentMethods.Where(pm => pm.DeleteCOID == (int)DeleteStates.Active);
        }

        /// <summary>
        /// Commas become dots before parsing with the invariant culture: '12,50' gives 12.50, while
        /// '1.234,5' becomes '1.234.5' and fails.
        /// </summary>
        public bool TryParseDecimal(string StringValue, out decimal decimalValue)
        {
            return decimal.TryParse(StringValue.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out decimalValue);
        }

        /// <summary>
        /// Prints the open ticket with its stored signature; an exception becomes a warning.
        /// </summary>
        public ActionResult TryPrintTicket()
        {
            ActionResult result = new ActionResult();

            try
            {
                PrinterBL.PrintTicket(this.SalesTransaction, false, true, this.SalesTransaction.PosEventSignResult);
                result.ActionState = ActionStates.Ok;
            }
            catch (Exception e)
            {
                result.SetWarning("PrintTicket", $"Fout bij de afdruk van het ticket: {e.Message}");
            }

            return result;
        }


        /// <summary>
        /// Reprints a stored ticket. It prepares the ticket for printing, recalculates without
        /// repricing so the stored prices stay, and prints on a printer built for the given
        /// context.
        /// </summary>
        public ActionResult RePrintTicket(DraviNixContext draviNixContext)
        {
            PreprocessSalesTransactionForPrint(SalesTransaction);
            ReProcesSalesTransaction(false);//needed to get corect  dat from ticket notes
            this.PrinterBL = PrinterFactory.GetPrinter(draviNixContext);
            return this.TryPrintTicket();
        }

        /// <summary>
        /// Makes a stored ticket printable with today's settings. Comment lines get their display
        /// text as Comment, payments copy AmountPayed to ActualAmountPayed, and language and
        /// discount modes come from ParameterBL.
        /// </summary>
        public static void PreprocessSalesTransactionForPrint(SalesTransaction salesTransaction)
        {
            //prevents exceptions when printing an old ticket
            salesTransaction.SalesTransactionDetails.Where(x => x.SalesTransactionDetailType == SalesTransactionDetailTypes.CommentLine).ToList().ForEach(y => y.Comment = y.DisplayDescription);
            salesTransaction.SalesTransactionDetails.Where(x => x.SalesTransactionDetailType == SalesTransactionDetailTypes.Payment).ToList().ForEach(y => y.ActualAmountPayed = y.AmountPayed);
            salesTransaction.TicketLanguageId = ParameterBL.DefaultLanguageId;
            salesTransaction.LineDiscountMode = ParameterBL.LineDiscountMode;
            salesTransaction.GlobalDiscountMode = ParameterBL.GlobalDiscountMode;
        }

        /// <summary>
        /// Reprints the newest local ticket through a separate instance on a new context, so the
        /// open sale is not touched. With no ticket, an empty result comes back.
        /// </summary>
        public ActionResult ReprintLastTicket()
        {

            var draviNixContext = new DraviNixContext();
            // Printed by a sales transaction of its own, as the sales search screen does, so the current sale stays as it was
            var lastSalesTransaction = new SalesTransactionBL(draviNixContext, posVersionNumber) { CurrentLoggedUser = CurrentLoggedUser };
            lastSalesTransaction.SalesTransaction = SalesTransactionQuery(draviNixContext).OrderByDescending(x => x.SalesTransactionId).FirstOrDefault();
            if (lastSalesTransaction.SalesTransaction == null)
                return new ActionResult();

            // The signature the fiscal data module gave the ticket when this till closed it
            lastSalesTransaction.SalesTransaction.PosEventSignResult = localContext.SalesTransactions.Local.FirstOrDefault(x => x.SalesTransactionId == lastSalesTransaction.SalesTransaction.SalesTransactionId)?.PosEventSignResult;
            // Under FDM, a ticket without a known signature is not reprinted.
            if (ParameterBL.FdmIsActive && lastSalesTransaction.SalesTransaction.PosEventSignResult == null)
            {
                var result = new ActionResult();
                result.SetError("Herdruk", $"De handtekening van ticket {lastSalesTransaction.SalesTransaction.SalesTicketNumber} is op deze kassa niet gekend.");
                return result;
            }
            return lastSalesTransaction.RePrintTicket(draviNixContext);
        }

        /// <summary>
        /// Local ticket query loading line products with VAT, payment methods, vouchers and the
        /// closing user. A context is created when none is passed.
        /// </summary>
        public static System.Data.Entity.Infrastructure.DbQuery<SalesTransaction> SalesTransactionQuery(DraviNixContext draviNixContext = null)
        {
            if (draviNixContext == null) draviNixContext = new DraviNixContext();
            return draviNixContext.SalesTransactions.Include(nameof(SalesTransaction.SalesTransactionDetails) + "." + nameof(SalesTransactionDetail.Product) + "." + nameof(Vat))
                .Include(nameof(SalesTransaction.SalesTransactionDetails) + "." + nameof(SalesTransactionDetail.PaymentMethod))
                .Include(nameof(SalesTransaction.SalesTransactionDetails) + "." + nameof(SalesTransactionDetail.Voucher))
                .Include(nameof(SalesTransaction.ClosingUser));
        }

        /// <summary>
        /// Base product query including the vat and the product department
        /// </summary>
        /// <returns></returns>
        private IQueryable<Product> getBaseProductQuery()
        {
            // Includes each product's VAT and its category, family and department chain.
            return this.localContext.Products.Include(nameof(Vat)).Include((p => p.ProductCategory.ProductFamily.ProductDepartment));
        }
        private Product GetProductByProductID(string entryText)
        {
            // ProductCode is compared as typed and ProductCodeShort with the text upper-cased:
            // 'ab12' matches a short code 'AB12', but a product code only when it is 'ab12'.
            return getBaseProductQuery().FirstOrDefault(i => i.ProductCode == entryText || i.ProductCodeShort == entryText.ToUpper());
        }

        private IEnumerable<ProductBarcode> GetProductByBarcode(string entryText)
        {
            // Only barcodes not marked deleted; the product comes along with its VAT and
            // department chain. The query is deferred.
            return this.localContext.ProductBarcodes.Where(ibc => ibc.Barcode == entryText
            && ibc.DeleteCOID == (int)DeleteStates.Active).Include(nameof(ProductBarcode.Product) + "." + nameof(Vat))
            .Include(nameof(ProductBarcode.Product) + ".ProductCategory.ProductFamily.ProductDepartment");
        }

        /// <summary>
        /// Appends a product line, plus its child lines for exploding BOM types, without
        /// reprocessing; the caller reprocesses. RequestedPrice overrides the product price and is
        /// kept as PriceEnteredManually.
        /// </summary>
        private void AddProductToDetail(Product product, decimal Quantity = 1, decimal? RequestedPrice = null)
        {
            Log("Product added - " + product.ProductCode, LogDetails.Detailed);

            // One identifier per call ties a BOM parent to its children; lines that are not BOM
            // lines do not store it.
            Guid? bomIdentifier = new Guid?(Guid.NewGuid());

            decimal productPrice = product.Price;
            decimal price = RequestedPrice ?? productPrice;
            // For ExplodeChildrenAreLeading and ExplodeChildrenOnly the parent carries no price;
            // its children carry it.
            if (product.BomTypeForSalesCOID == (int)BomTypes.ExplodeChildrenAreLeading || product.BomTypeForSalesCOID == (int)BomTypes.ExplodeChildrenOnly)
            {
                //default Bom products are not multiplicable when productencoding for selling is 0, and  don't have a price by themselves
                productPrice = 0;
                price = 0;
            }

            var saleTransactionDetail = new SalesTransactionDetail()
            {
                ProductId = product.ProductId,
                Product = product,
                Quantity = Quantity,
                Description = product.Description,
                Price = price,
                PriceDefault = productPrice,
                SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Normal,
                Vat = product.Vat,
                VatId = product.VatId,
                PriceEnteredManually = RequestedPrice
            };

            // Any BOM type other than NA marks the line as a parent. Only ExplodeAll, ParentOnly
            // and ExplodeParentIsLeading print the parent.
            if (product.BomTypeForSalesCOID != null && product.BomTypeForSalesCOID != (int)BomTypes.NA)
            {
                saleTransactionDetail.IsBomParent = true;
                saleTransactionDetail.BomIdentifier = bomIdentifier;
                saleTransactionDetail.BomPrintThisLineOnReceipt = product.BomTypeForSalesCOID == (int)BomTypes.ExplodeAll || product.BomTypeForSalesCOID == (int)BomTypes.ParentOnly || product.BomTypeForSalesCOID == (int)BomTypes.ExplodeParentIsLeading;
            }

            SalesTransaction.SalesTransactionDetails.Add(saleTransactionDetail);
            // Listeners hear of the parent before its children are added.
            if (this.SalesTransactionDetailChanged != null) this.SalesTransactionDetailChanged(saleTransactionDetail);


            //add parent-childs if exist
            if (product.BomTypeForSalesCOID == (int)BomTypes.ExplodeChildrenAreLeading ||
                product.BomTypeForSalesCOID == (int)BomTypes.ExplodeChildrenOnly ||
                product.BomTypeForSalesCOID == (int)BomTypes.ExplodeParentIsLeading ||
                product.BomTypeForSalesCOID == (int)BomTypes.ExplodeAll)
            {
                // BOM rows are read again from the database, active ones only, with child product
                // and VAT, and replace whatever ProductBoms held.
                product.ProductBoms = localContext.ProductBoms.Include(nameof(ProductBom.ChildProduct) + "." + nameof(Vat)).Where(e => e.ParentProductId == product.ProductId && e.DeleteCOID == (int)DeleteStates.Active).ToList();

                foreach (var detail in product.ProductBoms)
                {
                    // Under ExplodeParentIsLeading the parent holds the price and the children are
                    // free; otherwise each child has its own price.
                    var childPrice = product.BomTypeForSalesCOID == (int)BomTypes.ExplodeParentIsLeading ? 0 : detail.ChildProduct.Price;
                    // A child's quantity is its BOM quantity, also kept in BomChildQuantity for
                    // rescaling in TryApplyQuantity.
                    var stdChild = new SalesTransactionDetail()
                    {
                        ProductId = detail.ChildProduct.ProductId,
                        Product = detail.ChildProduct,
                        Quantity = detail.Quantity,
                        Description = detail.ChildProduct.Description,
                        Price = childPrice,
                        PriceDefault = childPrice,
                        SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Normal,
                        Vat = detail.ChildProduct.Vat,
                        VatId = detail.ChildProduct.VatId,
                        BomIdentifier = bomIdentifier,
                        BomChildQuantity = detail.Quantity,
                        BomPrintThisLineOnReceipt = product.BomTypeForSalesCOID != (int)BomTypes.ParentOnly
                    };

                    SalesTransaction.SalesTransactionDetails.Add(stdChild);
                    if (this.SalesTransactionDetailChanged != null) this.SalesTransactionDetailChanged(stdChild);
                }
            }

        }

        /// <summary>
        /// Recomputes totals, change and VAT from the lines as they are, without repricing or
        /// rebuilding the discount lines.
        /// </summary>
        public void Recalculate()
        {
            RecalculatePreGlobalDiscounts();
            RecalculatePostGlobalDiscounts();
        }


        /// <summary>
        /// Calculate transaction details currently in the transaction and populate the totals of the sales transaction
        /// Only to be called just before the the presentation of the final the totals of the current built sales transaction, not for intermediate calcucations
        /// </summary>
        private void RecalculatePreGlobalDiscounts()
        {
            // Recomputes the pre-discount totals over all lines except Deleted ones, so FDM
            // Corrected and Correction lines both count. For example, product nets of 10 and 5
            // with a payment of 20 give TotalAmountNet 15 and TotalPayed 20.
            SalesTransaction.TotalLines = 0;
            SalesTransaction.TotalPieces = 0;
            SalesTransaction.TotalAmount = 0;
            SalesTransaction.TotalDiscount = 0;
            SalesTransaction.TotalAmountNet = 0;
            SalesTransaction.TotalPayed = 0;
            SalesTransaction.TotalPayedRefundable = 0;
            SalesTransaction.TotalRefund = 0;
            var counter = 0;
            foreach (var item in SalesTransaction.SalesTransactionDetails.Where(std => std.SalesTransactionDetailStateCOID != (int)SalesTransactionDetailStates.Deleted))
            {
                switch (item.SalesTransactionDetailType)
                {
                    case SalesTransactionDetailTypes.Product:
                        SalesTransaction.TotalLines++;
                        SalesTransaction.TotalPieces += item.Quantity ?? 0;
                        SalesTransaction.TotalAmount += item.LineTotalGross;
                        SalesTransaction.TotalDiscount += item.LineDiscount;
                        SalesTransaction.TotalAmountNet += item.LineTotalNet;
                        break;
                    case SalesTransactionDetailTypes.Payment:
                        SalesTransaction.TotalPayed += item.AmountPayed ?? 0;

                        // A payment's method must be loaded. Only methods that allow refunds add
                        // to TotalPayedRefundable, which GetRefundMode uses.
                        if (item.PaymentMethod.AllowRefund)
                            SalesTransaction.TotalPayedRefundable += item.AmountPayed ?? 0;
                        break;
                    case SalesTransactionDetailTypes.Voucher:
                        if (item.VoucherTransactionType == VoucherTransactionTypes.In)
                        {
                            SalesTransaction.TotalPayed += item.AmountPayed ?? 0;
                        }
                        break;
                }

                // Numbers from 1 every non-deleted line in order, whatever its type.
                item.LineNumber = ++counter;
            }

            // The stored amount itself is lowered: 80 on a net of 50 becomes 50, and on a net of
            // -10 it becomes 0.
            if (SalesTransaction.GlobalDiscountAmount > SalesTransaction.TotalAmountNet)
                SalesTransaction.GlobalDiscountAmount = Math.Max(SalesTransaction.TotalAmountNet, 0);
        }

        /// <summary>
        /// Completes the totals once the discount lines exist. It subtracts assigned discounts,
        /// rounds the amount to pay when needed, sets balance and change for the refund mode,
        /// refreshes each product line's VAT and groups the lines by VAT.
        /// </summary>
        private void RecalculatePostGlobalDiscounts(bool forceRoundingOfTotalAmount = false)
        {
            #region Rounding amounts to payment method
            //If there is are payments that need rounding due to their rounding mode in the payment methods (Basiswijzer > beheertaken > kassa >  betaalwijzen), adapt the TotalAmountNet
            bool roundingIsNeeded = forceRoundingOfTotalAmount || SalesTransaction.SalesTransactionDetails.Any(x => x.SalesTransactionDetailType == SalesTransactionDetailTypes.Payment && x.PaymentMethod.RoundingModeCOID == (int)RoundingModes.Round);

            // Rounding applies when forced or when any payment uses a rounding method, so every
            // payment line's PaymentMethod must be loaded. This line subtracts any
            // DiscountAmountAssigned left on lines; ReProcesSalesTransaction clears it on product
            // lines beforehand.
            SalesTransaction.TotalAmountNet -= SalesTransaction.SalesTransactionDetails.Sum(x => x.DiscountAmountAssigned ?? 0);
            SalesTransaction.TotalAmountNetRounded = SalesTransaction.TotalAmountNet;

            // A step of 0 leaves the rounded total equal to the net.
            if (ParameterBL.PosRoundingAmount != 0 & roundingIsNeeded)
            {
                // Rounds to a multiple of PosRoundingAmount, halves away from zero: with 0.05,
                // 12.37 gives 12.35, 12.375 gives 12.40 and -12.375 gives -12.40.
                SalesTransaction.TotalAmountNetRounded = Math.Round(
                    SalesTransaction.TotalAmountNet / ParameterBL.PosRoundingAmount,
                    0,
                    MidpointRounding.AwayFromZero) * ParameterBL.PosRoundingAmount;
            }

            // A negative balance means change or credit is due.
            SalesTransaction.TotalBalance = SalesTransaction.TotalAmountNetRounded - SalesTransaction.TotalPayed;
            #endregion

            #region Change
            var refundMode = GetRefundMode(); //account for Account locked mode

            switch (refundMode)
            {
                case RefundModes.Refund:
                case RefundModes.Undefined:
                    SalesTransaction.RefundText = "Terug";
                    // Change is kept at 0 or more: 20 paid on 16.50 gives 3.50, while 10 paid
                    // gives 0.
                    SalesTransaction.TotalRefund = Math.Max(SalesTransaction.TotalPayed - SalesTransaction.TotalAmountNetRounded, 0);
                    break;

                case RefundModes.Debt:
                    SalesTransaction.RefundText = "Schuld";
                    // Debt gives no change; the balance stays owed.
                    SalesTransaction.TotalRefund = 0;
                    break;

                case RefundModes.Voucher:
                    SalesTransaction.RefundText = "Bon";
                    SalesTransaction.TotalRefund = Math.Max(SalesTransaction.TotalPayed - SalesTransaction.TotalAmountNetRounded, 0);
                    break;
            }
            #endregion

            #region VAT
            // VAT is reset from the product on every pass, except for Deleted lines.
            foreach (var std in SalesTransaction.SalesTransactionDetails.Where(std => std.SalesTransactionDetailType == SalesTransactionDetailTypes.Product && std.SalesTransactionDetailStateCOID != (int)SalesTransactionDetailStates.Deleted))
            {
                // The take-away rate replaces it when the sale is take-away and the product's VAT
                // has one.
                std.VatId = std.Product.VatId;
                std.Vat = std.Product.Vat;
                if (IsTakeAway && std.Product.Vat.VatForTakeAwayId.HasValue)
                {
                    var vatForTakeaway = localContext.Vats.FirstOrDefault(v => v.VatId == std.Product.Vat.VatForTakeAwayId);
                    std.Vat = vatForTakeaway;
                    std.VatId = vatForTakeaway.VatId;
                }
            }

            // Groups every line that has a product, whatever its state, by its Vat, ordered by VAT
            // code. Each group sums the net and the discounts assigned from amount and from rate.
            var vatDetails = SalesTransaction.SalesTransactionDetails.Where(std => std.Product != null)
            .GroupBy(std => std.Vat).OrderBy(grp => grp.Key.VatCode)
            .Select(grp => new GenericData.VatDetail()
            {
                VatCode = grp.Key.VatCode,
                VatCodeFDM = grp.Key.VatCodeFDM,
                VatRate = grp.Key.VatRate,
                AmountNet = grp.Sum(std => std.LineTotalNet),
                DiscountAmountAssignedFromDiscountRate = grp.Sum(std => std.DiscountAmountAssignedFromDiscountRate),
                DiscountAmountAssignedFromDiscountAmount = grp.Sum(std => std.DiscountAmountAssignedFromDiscountAmount)
            });
            SalesTransaction.VatDetails = vatDetails.ToList();
            #endregion
        }

        /// <summary>
        /// Reproceses the current sales transaction when some data  has changed
        /// </summary>
        public void ReProcesSalesTransaction(bool GetPriceInfo = true)
        {
            //REMOVE ALL AUTOMATIC SALES TRANSACTION DETAIL LINES FIRST
            SalesTransactionDetailTypes[] detailTypesToRemove = {SalesTransactionDetailTypes.GlobalDiscountRate, SalesTransactionDetailTypes.GlobalDiscountAmount};

            // Main recalculation after any change. It drops the generated global discount lines,
            // reprices product lines when GetPriceInfo is set and clears their assigned discounts,
            // and computes totals. It then adds a line for each active global amount and rate,
            // with a loyalty value overriding the ordinary one, shares the discount over product
            // lines, finishes the totals and raises Refresh.
            var count = SalesTransaction.SalesTransactionDetails.RemoveAll(std => detailTypesToRemove.Contains(std.SalesTransactionDetailType));

            //remove  old discount values, which since last call are not set again
            foreach (var std in SalesTransaction.SalesTransactionDetails.Where(std => std.SalesTransactionDetailStateCOID != (int)SalesTransactionDetailStates.Deleted))
            {
                switch (std.SalesTransactionDetailType)
                {
                    case SalesTransactionDetailTypes.Product:
                        if (GetPriceInfo)
                            std.Price = commercialActionHelperLocal.GetActionPrice(std.Product, SelectedCustomer, null, AbstractCommercialActionHelper.PriceExOrIncVat.IncVat, std.Quantity, std.PriceEnteredManually).Price ?? std.PriceEnteredManually ?? std.PriceDefault;

                        // Assigned discounts are cleared so that only the discount lines rebuilt
                        // below set them again.
                        std.DiscountAmountAssigned = null;
                        std.DiscountAmountAssignedFromDiscountAmount = 0;
                        std.DiscountAmountAssignedFromDiscountRate = 0;
                        break;
                    case SalesTransactionDetailTypes.Payment:
                        break;

                    case SalesTransactionDetailTypes.CommentLine:
                        break;
                }

            }

            //calculattes the totals in the transaction as  known to date
            RecalculatePreGlobalDiscounts();

            //suports FK-1818
            var globalDiscountAmount = SalesTransaction.LoyaltyCardGlobalDiscountAmount ?? SalesTransaction.GlobalDiscountAmount;
            // Each loyalty value overrides only its own ordinary field; the line text says which
            // source applies.
            var globalDiscountRate = SalesTransaction.LoyaltyCardGlobalDiscountRate ?? SalesTransaction.GlobalDiscountRate;
            string globalDiscountText = SalesTransaction.LoyaltyCardGlobalDiscountAmount != null || SalesTransaction.LoyaltyCardGlobalDiscountRate != null ? "Klantenkaart" : "Globale korting";
            // Amount discount: one line with the negative amount, then the amount is shared over
            // the product lines.
            if (globalDiscountAmount > 0 )
            {
                SalesTransaction.SalesTransactionDetails.Add(new SalesTransactionDetail()
                {
                    Description = globalDiscountText,
                    DiscountAmount = globalDiscountAmount,
                    GlobalDiscountAmount = -globalDiscountAmount,
                    SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Normal
                });

                //Divide cart discount amount over the vatrate lines based on proportion regarding product price as proportion of total amount
                var globalDiscountAmountTodivide = globalDiscountAmount;
                SalesTransactionDetail lastStdForCorrection = null;
                foreach (var item in SalesTransaction.SalesTransactionDetails.Where(std => std.SalesTransactionDetailStateCOID != (int)SalesTransactionDetailStates.Deleted && std.SalesTransactionDetailType == SalesTransactionDetailTypes.Product))
                {
                    // Each line gets its share of LineTotalNetNet against TotalAmountNet, to two
                    // decimals and capped at what is left: 10.00 over lines of 20 and 10 in a net
                    // of 30 gives 6.67 and 3.33.
                    decimal roundedProductValue = Math.Round(globalDiscountAmount / SalesTransaction.TotalAmountNet * item.LineTotalNetNet, 2, MidpointRounding.AwayFromZero);
                    if (roundedProductValue > globalDiscountAmountTodivide)
                        roundedProductValue = globalDiscountAmountTodivide;

                    item.DiscountAmountAssignedFromDiscountAmount = roundedProductValue;
                    globalDiscountAmountTodivide -= roundedProductValue;
                    // The last product line is kept to absorb rounding leftovers: 10.00 over three
                    // lines of 10 gives 3.33 each, and the last gets 0.01 more.
                    lastStdForCorrection = item;
                }

                //In case a rounding issue, make up for the difference
                if (globalDiscountAmountTodivide > 0 && lastStdForCorrection != null)
                    lastStdForCorrection.DiscountAmountAssignedFromDiscountAmount += globalDiscountAmountTodivide;
            }
            // Rate discount: applies to each product line without a net price and without other
            // discounts, rounded per line; the sum becomes one negative line.
            if (globalDiscountRate > 0)
            {
                decimal totalAmountNetVatRateBasis = 0;
                foreach (var item in SalesTransaction.SalesTransactionDetails.Where(std => std.SalesTransactionDetailType == SalesTransactionDetailTypes.Product && !std.Product.IsNetPrice))
                {
                    //if the actual product has been completely discounted by other discounts than global discount, the amount is 0 and not added to the basis
                    if (item.LineTotalGross == item.LineTotalNetUnRounded)
                    {
                        // Per line to two decimals, halves away from zero: 10 % of 12.35 is 1.235,
                        // which gives 1.24.
                        decimal stdReatedGlobalDiscount = Math.Round(
                            item.LineTotalNetNetUnRounded * globalDiscountRate / 100,
                            2,
                            MidpointRounding.AwayFromZero);

                        item.DiscountAmountAssignedFromDiscountRate = stdReatedGlobalDiscount;
                        totalAmountNetVatRateBasis += stdReatedGlobalDiscount;
                    }
                }

                SalesTransaction.SalesTransactionDetails.Add(new SalesTransactionDetail()
                {
                    Description = globalDiscountText + $" {globalDiscountRate}%",
                    DiscountRate = globalDiscountRate,
                    GlobalDiscountAmount = -totalAmountNetVatRateBasis,
                    SalesTransactionDetailStateCOID = (int)SalesTransactionDetailStates.Normal
                });
            }

            // Runs after both discount lines exist, so the totals and VAT groups include them.
            RecalculatePostGlobalDiscounts();

            if (this.Refresh != null) Refresh();
        }

        /// <summary>
        /// Get RefundMode regarding SalesTransactionType :  sales, return or Deposit
        /// </summary>
        private RefundModes GetRefundMode()
        {
            // Resolves the refund mode from the ticket type. A return or deposit with Undefined
            // mode gets Voucher, and a voucher sale always gets Voucher. A normal sale with
            // Undefined mode gets Refund when the change is below the refundable paid amount, else
            // Voucher.
            switch (salesTransactionType)
            {
                case salesTransactionTypes.NormalSale:
                    break;

                case salesTransactionTypes.Return:
                case salesTransactionTypes.Deposit:
                    return SalesTransaction.RefundMode == RefundModes.Undefined ? RefundModes.Voucher : SalesTransaction.RefundMode;

                case salesTransactionTypes.VoucherSale:
                    return RefundModes.Voucher;
            }

            var refundMode = SalesTransaction.RefundMode;
            if (SalesTransaction.RefundMode == RefundModes.Undefined)
            {
                // For example, 16.50 owed and 20 cash paid give a balance of -3.50, and 3.50 is
                // below 20 refundable, so Refund. Paid only by non-refundable means, 3.50 is not
                // below 0, so Voucher.
                if (-SalesTransaction.TotalBalance < SalesTransaction.TotalPayedRefundable) refundMode = RefundModes.Refund;
                else refundMode = RefundModes.Voucher;
            }

            return refundMode;
        }


        /// <summary>
        /// Swallows any exception from the printer, so the close goes on.
        /// </summary>
        private void openDrawer()
        {
            try
            {
                PrinterBL.OpenDrawer();
            }
            catch { ; }
        }

        public ActionResult TryToggleInvoice()
        {
            // Needs the Active state and, in table mode, a table; the flag's setter raises
            // PropertiesChanged.
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active);
            if (result.HasErrors) return result;
            InvoiceRequired = !InvoiceRequired;
            result.IsSucces = true;
            return result;
        }

        public ActionResult TryToggleDineInTakeAway()
        {
            ActionResult result = isActionAllowed(SalesTransactionProcessStates.Active);
            if (result.HasErrors) return result;
            // Flips take-away; the VAT follows at the next recalculation.
            IsTakeAway = !IsTakeAway;
            result.IsSucces = true;
            return result;
        }

        /// <summary>
        /// Check if the quantity entered is valid
        /// </summary>
        /// <param name="quantity"></param>
        /// <returns></returns>
        private ActionResult checkQuantity(decimal quantity)
        {
            // Above QuantityMaxAllowed is an error. Above QuantityWarnThreshold, confirmation is
            // asked when a handler is attached and the quantity passes otherwise. A negative
            // quantity needs AllowNegativeQuantity authorisation, checked as the Minus action for
            // RoleBased.
            var result = new ActionResult();

            if (quantity > ParameterBL.QuantityMaxAllowed)
            {
                result.SetError("Quantity", $"Aantal mag maximum {ParameterBL.QuantityMaxAllowed} zijn.");
            }
            else if (quantity > ParameterBL.QuantityWarnThreshold)
            {
                if (this.GetFeedback != null)
                {
                    var feedback = this.GetFeedback($"Bent u zeker voor {quantity} stuks?", "Controle");
                    if (feedback != Constants.YesFunctionNumber) result.SetError("Quantity", "Aantal is te groot");
                }
            }

            if (quantity < 0)
            {
                if (!CheckAuthorisation(SalesActions.Minus, ParameterBL.AllowNegativeQuantity))
                {
                    result.SetError("Quantity",  "U bent niet gemachtigd om een negatief aantal in te geven.");
                }
            }

            return result;
        }

        /// <summary>
        /// Check if the price entered is valid
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        private ActionResult validatePrice(decimal? price)
        {
            // Null means no price was entered and is accepted. Otherwise negatives and prices
            // above PriceMaxAllowed are errors, prices above PriceWarnThreshold ask for
            // confirmation, and 0 needs OpenPLUAllowZeroPrice.
            var result = new ActionResult();
            if (price != null)
            {
                if (price < 0)
                {
                    result.SetError("Price", "Prijs mag niet negatief zijn.");
                }
                else if (price > ParameterBL.PriceMaxAllowed)
                {
                    result.SetError("Price", $"Prijs mag maximum {ParameterBL.PriceMaxAllowed} zijn.");
                }
                else if (price > ParameterBL.PriceWarnThreshold)
                {
                    if (this.GetFeedback != null)
                    {
                        var feedback = this.GetFeedback($"Bent u zeker voor {price} als prijs?", "Controle");
                        if (feedback != Constants.YesFunctionNumber) result.SetError("Price", "Prijs is te groot");
                    }
                }
                if (price == 0 && !CheckAuthorisation(SalesActions.ApplyPrice, ParameterBL.OpenPLUAllowZeroPrice))
                {
                    result.SetError("Price", "Prijs op nul is niet toegestaan.");
                }
            }
            return result;
        }
        private ActionResult IntialiseFDM()
        {
            ActionResult result = new ActionResult();
            result.ActionState = ActionStates.Ok;

            // Init Fiscal Data Module
            if (ParameterBL.FdmIsActive)
            {
                fdmHelper = new DraviNixFDM.Helper();
                if (!string.IsNullOrEmpty(ParameterBL.FdmServerAddress))
                    fdmHelper.FdmServerAddress = ParameterBL.FdmServerAddress;
                else
                    result.SetError("FDM","FDM Server adress is niet ingesteld. Zie instellingen.");

                if (ParameterBL.FdmServerPort != 0)
                    fdmHelper.FdmServerPort = ParameterBL.FdmServerPort;
                else
                    result.SetError("FDM","FDM Server port is niet ingesteld. Zie instellingen.");

                if (!string.IsNullOrEmpty(ParameterBL.FdmUserName))
                    fdmHelper.UserName = ParameterBL.FdmUserName;
                else
                    result.SetError("FDM","FDM Server gebruikersnaam is niet ingesteld. Zie instellingen.");

                if (!string.IsNullOrEmpty(ParameterBL.FdmPassword))
                    fdmHelper.PassWord = ParameterBL.FdmPassword;
                else
                    result.SetError("FDM","FDM Server paswoord is niet ingesteld. Zie instellingen.");

                if (!string.IsNullOrEmpty(ParameterBL.FdmPassPhrase))
                    fdmHelper.PassPhrase = ParameterBL.FdmPassPhrase;
                else
                    result.SetError("FDM","FDM Server pass phrase is niet ingesteld. Zie instellingen.");

                if (ParameterBL.FdmLanguage != Languages.None)
                    fdmHelper.Language = ParameterBL.FdmLanguage;
                else
                    result.SetError("FDM","FDM Server taal is niet ingesteld. Zie instellingen.");

                if (!string.IsNullOrEmpty(ParameterBL.FdmPosSerial))
                    fdmHelper.PosSerial = ParameterBL.FdmPosSerial;
                else
                    result.SetError("FDM","FDM Pos Serial is niet ingesteld. Zie instellingen.");

                if (!string.IsNullOrEmpty(ParameterBL.FdmTerminalId))
                    fdmHelper.TerminalId = ParameterBL.FdmTerminalId;
                else
                    result.SetError("FDM","FDM terminal Id is niet ingesteld. Zie instellingen.");

                if (!string.IsNullOrEmpty(ParameterBL.FdmTerminalName))
                    fdmHelper.TerminalName = ParameterBL.FdmTerminalName;
                else
                    result.SetError("FDM","FDM terminal naam is niet ingesteld. Zie instellingen.");

                if (ParameterBL.FdmVatRateA.HasValue)
                    fdmHelper.VatRateA = ParameterBL.FdmVatRateA.Value;
                else
                    result.SetError("FDM","FDM Vat rate A niet ingesteld. Zie instellingen.");

                if (ParameterBL.FdmVatRateB.HasValue)
                    fdmHelper.VatRateB = ParameterBL.FdmVatRateB.Value;
                else
                    result.SetError("FDM","FDM Vat rate B niet ingesteld. Zie instellingen.");

                if (ParameterBL.FdmVatRateC.HasValue)
                    fdmHelper.VatRateC = ParameterBL.FdmVatRateC.Value;
                else
                    result.SetError("FDM","FDM Vat rate C niet ingesteld. Zie instellingen.");

                if (ParameterBL.FdmVatRateD.HasValue)
                    fdmHelper.VatRateD = ParameterBL.FdmVatRateD.Value;
                else
                    result.SetError("FDM","FDM Vat rate D niet ingesteld. Zie instellingen.");

                if (ParameterBL.LoginMode == LoginModes.NoLoginRequired)
                    result.SetError("FDM","Loginmode 'NoLoginRequired' is niet toegestaan bij gebruik van de FDM.");

                if (!result.HasErrors)
                {
                    try
                    {
                        var fdmResult = fdmHelper.GetClient();
                        if (fdmResult.HasErrors)
                        {
                            fdmResult.Errors.ToList().ForEach(fdmError => result.SetError("FDM",fdmError.ErrorMessage));
                        }
                        else if (!fdmResult.HasFDM)
                        {
                            result.SetError("FDM","Fiscale data module (FDM) is niet aangesloten.");
                        }
                    }
                    catch (Exception e)
                    {
                        result.SetError("FDM","Fout bij het initialiseren van de fiscale data module: " + e.Message);
                    }
                }

                if (!UserBL.CheckTechnician(localContext))
                {
                    result.SetError("FDM","Kassa kan pas worden opgestart nadat u eerst even een syncrhonisatie met de master doet.");
                }

                result.Combine(PrinterBL.GetPrinterState(true));//this will make checks on the FDM like that all required VATRates are registered

            }

            return result;
        }

        private ActionResult FDMRegisterProForma(SalesTransaction selectedSalesTransaction)
        {
            ActionResult result = new ActionResult();
            selectedSalesTransaction.PosEventSignResult = null;
            if (!selectedSalesTransaction.IsTicketEmpty())
            {
                if (selectedSalesTransaction.HasMixedSigns())
                {
                    result.SetError("", "Er is een fout opgetreden: het ticket heeft lijnen met gemengde (+ en -) tekens.");
                    return result;
                }

                selectedSalesTransaction.ClosingUser = CurrentLoggedUser;
                selectedSalesTransaction.TransactionDateTime = DateTime.Now;
                selectedSalesTransaction.SalesTicketNumber = NextNumber.GetNextNumber(localContext, NextNumber.knownKeys.ProFormaTicketNumber);

                var fdmResult = fdmHelper.HashAndSignTransaction(selectedSalesTransaction, DraviNixFDM.Helper.EventTypes.ProForma);
                if (fdmResult.HasErrors)
                {
                    fdmResult.Errors.ToList().ForEach(e => result.SetError("FDM", $"{e.ErrorMessage} #{e.ErrorCode}"));
                    return result;
                }

                selectedSalesTransaction.PosEventSignResult = fdmResult;
            }

            return result;
        }

        public void SendToMaster()
        {
            using (var draviNixContext = new DraviNixContext())
            {
                var transactions = draviNixContext.SalesTransactions.Include(nameof(SalesTransaction.SalesTransactionDetails) + "." + nameof(SalesTransactionDetail.Product) + "." + nameof(Vat))
                .Include(nameof(SalesTransaction.SalesTransactionDetails) + "." + nameof(SalesTransactionDetail.PaymentMethod))
                .Include(nameof(SalesTransaction.SalesTransactionDetails) + "." + nameof(SalesTransactionDetail.Voucher))
                .Where(st => st.Processed == null).ToList();
                foreach (var transaction in transactions)
                {
                    ProcessSalesTransaction(transaction);
                }
            }
        }

        public void ProcessSalesTransaction(SalesTransaction localSalesTransaction)
        {
            SendSalesTransactionToMaster(localSalesTransaction);
            var st = localContext.SalesTransactions.Find(localSalesTransaction.SalesTransactionId);
            st.Processed = DateTime.Now;
            localContext.SaveChanges();
        }

        /// <summary>
        /// Sends a local sales transaction to the master <see cref="DraviNixMasterContext"/> global instance. 
        /// <para>Does <b>NOT</b> delete the transaction in the local <see cref="DraviNixContext"/> instance.</para>
        /// </summary>
        /// <param name="localSalesTransaction">The sales transaction on the local pos that needs to be send to the master pos.</param>
        public void SendSalesTransactionToMaster(SalesTransaction localSalesTransaction, bool ForceTransactionDateToSalesDate=false)
        {
            var trbl = new SalesTransactionBL();
            trbl.SalesTransaction = localSalesTransaction;
            trbl.Recalculate();

            var masterSalesTransaction = this.ToMasterDataSalesTransaction(localSalesTransaction);
            if (!localSalesTransaction.PosNumber.HasValue)
            {
                masterSalesTransaction.PosGuid = Settings.ActiveProfile.PosGuid.Value;
            }
            else
            {
                var pos = PosBL.GetPosByGuid(localSalesTransaction.PosNumber.Value, masterContext);
                masterSalesTransaction.WareHouseId = pos.ShopId;
                masterSalesTransaction.PosGuid = pos.PosGuid;
            }


            foreach (var std in localSalesTransaction.SalesTransactionDetails.ToList())
            {
                var masterSalesTransactionDetail = this.ToMasterDataSalesTransactionDetail(std);
                if (masterSalesTransactionDetail.ProductId.HasValue)
                    masterSalesTransactionDetail.Product = masterContext.Products.First(p => p.ProductId == masterSalesTransactionDetail.ProductId);

                masterSalesTransaction.SalesTransactionDetails.Add(masterSalesTransactionDetail);
            }

            masterContext.SalesTransactions.Add(masterSalesTransaction);

            //The stock is processed on the same master context instance as the sales transaction
            if(masterSalesTransaction.SalesTransactionStateCOID != (int)SalesTransactionStates.CounterBookingForInvoicing)
                StockBL.Process(masterSalesTransaction, masterContext, ForceTransactionDateToSalesDate);

            if (localSalesTransaction.CustomerId != null)
            {
                masterSalesTransaction.CompanyHistories = companyBL.AddCompanyHistory(localSalesTransaction, localSalesTransaction.SalesTransactionDetails);
            }
            masterContext.SaveChanges();
        }

        /// <summary>
        /// Converst a <see cref="SalesTransaction"/> from the local context to a <see cref="MasterData.SalesTransaction"/> for master.
        /// </summary>
        public MasterData.SalesTransaction ToMasterDataSalesTransaction(SalesTransaction localSalesTransaction)
        {
            var masterSalesTransaction = new MasterData.SalesTransaction()
            {
                TicketClosingUserId = localSalesTransaction.TicketClosingUserId,
                PosSalesTransactionId = localSalesTransaction.SalesTransactionId,
                SalesTicketNumber = localSalesTransaction.SalesTicketNumber,
                SalesTransactionStateCOID = localSalesTransaction.SalesTransactionStateCOID,
                TransactionDateTime = localSalesTransaction.TransactionDateTime,
                TransactionStartedDateTime = localSalesTransaction.TransactionStartedDateTime,
                SalesTransactionDetails = new List<MasterData.SalesTransactionDetail>(),
                ProductStockHistories = new List<MasterData.ProductStockHistory>(),
                CustomerId = localSalesTransaction.CustomerId,
                CompanyHistories = new List<MasterData.CompanyHistory>(),
                LoyaltyCardStateCOID = localSalesTransaction.LoyaltyCardStateCOID,
                WareHouseId = ParameterBL.CurrentShopId
            };

            return masterSalesTransaction;
        }

        /// <summary>
        /// Converst a <see cref="SalesTransactionDetail"/> from the local context to a <see cref="MasterData.SalesTransactionDetail"/> for master.
        /// </summary>
        public MasterData.SalesTransactionDetail ToMasterDataSalesTransactionDetail(SalesTransactionDetail localSalesTransactionDetail)
        {
            var masterSalesTransactionDetail = new MasterData.SalesTransactionDetail
            {
                AmountPayed = localSalesTransactionDetail.AmountPayed,
                Description = localSalesTransactionDetail.Description,
                DiscountAmount = localSalesTransactionDetail.DiscountAmount,
                DiscountAmountAssigned = localSalesTransactionDetail.DiscountAmountAssigned,
                DiscountRate = localSalesTransactionDetail.DiscountRate,
                LineNumber = localSalesTransactionDetail.LineNumber,
                PaymentBarcode = localSalesTransactionDetail.PaymentBarcode,
                PaymentMethodId = localSalesTransactionDetail.PaymentMethodId,
                PaymentRoundingDifference = localSalesTransactionDetail.PaymentRoundingDifference,
                PaymentTransactionId = localSalesTransactionDetail.PaymentTransactionId,
                PosSalesTransactionDetailId = localSalesTransactionDetail.SalesTransactionDetailId,
                Price = localSalesTransactionDetail.Price,
                ProductId = localSalesTransactionDetail.ProductId,
                Quantity = localSalesTransactionDetail.Quantity,
                SalesTransactionDetailStateCOID = localSalesTransactionDetail.SalesTransactionDetailStateCOID,
                VatId = localSalesTransactionDetail.VatId,
                VoucherId = localSalesTransactionDetail.Voucher?.MasterVoucherId,
                VoucherTransactionTypeCOID = localSalesTransactionDetail.VoucherTransactionTypeCOID,
                Comment = localSalesTransactionDetail.Comment,
                MoneyInOutAmount = localSalesTransactionDetail.MoneyInOutAmount
            };
            return masterSalesTransactionDetail;
        }

        private void loyaltyCardCheck()
        {
            SalesTransaction.LoyaltyCardGlobalDiscountAmount = null;
            SalesTransaction.LoyaltyCardGlobalDiscountRate = null;

            switch(ParameterBL.LoyaltyCardTriggerType)
            {
                case LoyaltyCardTriggerTypes.NA:
                    break;

                case LoyaltyCardTriggerTypes.SalesCountTriggered:
                    if (SelectedCustomer.OpenTranscationCountForLoyaltyCard >= ParameterBL.LoyaltyCardSalesCount)
                    {
                        string message1 = $"Deze klant heeft {SelectedCustomer.OpenTranscationCountForLoyaltyCard} aankopen voor een totaal bedrag van {SelectedCustomer.TotalAmountOpenForLoyaltyCard}€ op de klantenkaart. Korting klantenkaart opnemen?";
                        loyaltyCardCollect(message1, "Klantenkaart is vol", 0, SelectedCustomer.TotalAmountOpenForLoyaltyCard);
                    }
                    break;

                case LoyaltyCardTriggerTypes.TotalAmountTriggered:
                    if (SelectedCustomer.TotalAmountOpenForLoyaltyCard >= ParameterBL.LoyaltyCardSalesAmount)
                    {
                        loyaltyCardCollect($"Deze klant heeft in totaal voor {SelectedCustomer.TotalAmountOpenForLoyaltyCard} gekocht. Korting klantenkaart opnemen?", "Klantenkaart spaarpot is vol");
                    }
                    break;

                case LoyaltyCardTriggerTypes.TotalPointsTriggered:
                    if (SelectedCustomer.TotalPointsOpenForLoyaltyCard >= ParameterBL.LoyaltyCardPointsCount)
                    {
                        loyaltyCardCollect($"Deze klant heeft in totaal {SelectedCustomer.TotalPointsOpenForLoyaltyCard} punten gespaard. Korting klantenkaart opnemen?", "Klantenkaart spaarsaldo is bereikt", SelectedCustomer.TotalPointsOpenForLoyaltyCard);
                    }
                    break;
            }
        }

        private void loyaltyCardCollect(string Message,string Title,int TotalPointsSaved=0, decimal TotalAmountNetNet=0)
        {
            if (GetFeedback != null)
            {
                var msgresult = GetFeedback(Message, Title);
                if (msgresult != Constants.YesFunctionNumber)
                    return;
            }

            switch (ParameterBL.LoyaltyCardResultType)
            {
                case LoyaltyCardResultTypes.DiscountAmount:
                    SalesTransaction.LoyaltyCardGlobalDiscountAmount = (decimal)ParameterBL.LoyaltyCardDiscountAmount;
                    break;
                case LoyaltyCardResultTypes.DiscountAmountPerPoint:
                    SalesTransaction.LoyaltyCardGlobalDiscountAmount = (decimal)(ParameterBL.LoyaltyCardDiscountAmountPerPoint * TotalPointsSaved);
                    break;
                case LoyaltyCardResultTypes.DiscountRateOnCollectorSale:
                    SalesTransaction.LoyaltyCardGlobalDiscountRate = (decimal)ParameterBL.LoyaltyCardDiscountRate;
                    break;
                case LoyaltyCardResultTypes.DiscountRateOnCollectedSales:
                    SalesTransaction.LoyaltyCardGlobalDiscountAmount = Math.Round(TotalAmountNetNet * (decimal)ParameterBL.LoyaltyCardDiscountRate / 100, 2, MidpointRounding.AwayFromZero);
                    break;
            }

            ReProcesSalesTransaction();
        }

        private void loyaltyCardUpdateCollectorSalesTransaction()
        {
            if (SalesTransaction.LoyaltyCardGlobalDiscountRate != null || SalesTransaction.LoyaltyCardGlobalDiscountAmount != null)
            {
                SalesTransaction.LoyaltyCardState = LoyaltyCardStates.Collector;
            }
        }

        private void loyaltyCardUpdateCollectedSalesTransactions()
        {
            if (SalesTransaction.LoyaltyCardGlobalDiscountRate != null || SalesTransaction.LoyaltyCardGlobalDiscountAmount != null)
            {
                using (DraviNixMasterContext draviNixMasterContext = new DraviNixMasterContext())
                {
                    foreach (var st in SelectedCustomer.SalesTransactionsOpenForLoyaltyCard)
                    {
                        draviNixMasterContext.Entry(st).State = EntityState.Modified;
                        st.LoyaltyCardCollectDate = st.TransactionDateTime;
                        st.LoyaltyCardCollectSalesTransactionId = SalesTransaction.SalesTransactionId;
                        st.LoyaltyCardState = LoyaltyCardStates.Collected;
                    }
                    draviNixMasterContext.SaveChanges();
                }
            }
        }
    }
}
