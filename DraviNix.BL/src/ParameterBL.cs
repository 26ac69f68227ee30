/*
 * Keeps the application's settings as static properties, each tagged with a ParameterSettings
 * attribute that gives its storage id, description, scope and default. Setting WorkingEnvironment
 * runs Load. Load reads every parameter row from the local or master database and converts each
 * stored string, or the default when no row exists, to the property's type through reflection. It
 * then runs Save to write the values back, so a new parameter gets its row on first load. Global
 * parameters are written only to the master database and non-global ones only to the local one.
 * Other helpers read and write single values keyed by ValueNames, give company data to reports and
 * Razor templates, and store object properties as rows keyed by description above id 1000000.
 */
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using DraviNix.Report;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.XtraReports.UI;
using RazorEngine.Templating;
using System.Data.Entity;
using System.Net.NetworkInformation;
using System.Globalization;
using FDM.Client;
using System.Security.Cryptography.X509Certificates;

namespace DraviNix.BL
{ 
    /// <summary>
    /// Apart from statesToPersist and the two state methods near the end, every member is static,
    /// so settings are shared by the whole process. Load and Save only process public properties
    /// that carry a ParameterSettings attribute. Plain fields and unattributed properties in this
    /// class are never read from or written to a database.
    /// </summary>
    public class ParameterBL
    {
        /// <summary>
        /// Plain static fields like this one are outside the reflection loop in Load and Save, so
        /// they keep the value set here or by code at run time.
        /// </summary>
        public static string PathForPrintedTickets = Settings.LocalPath(@"c:\DraviNix\Tickets\");

        public static string PathForSavedFormLayouts = Settings.LocalPath(@"c:\DraviNix\Saved layout\");

        public static string PathForPendingTickets = Settings.LocalPath(@"c:\DraviNix\Tickets\Pending\"); 

        public static double WaitTimeForEmptyPrinterQueue = 10;

        /// <summary>
        /// Not persisted: these defaults live only in memory and are reset on each process start.
        /// </summary>
        public static bool DefaultIsTakeAway = false;
        public static bool DefaultInvoiceRequired = false;

        /// <summary>
        /// Composite format string with one {0} slot, for use with string.Format and the discount
        /// value.
        /// </summary>
        public static string ShowGlobalDiscountFormat = "Globale korting {0}";

        public static string DocumentationBaseUrl = "http://documentatie.example";
        public static string SoftwareName = "Cameleon";

        /// <summary>
        /// Metadata read by Load and Save through GetCustomAttributes. It decides where a property
        /// is stored and what value it gets when no row exists yet.
        /// </summary>
        public class ParameterSettings : Attribute
        {
            /// <summary>
            /// Row key in both parameter tables. Load throws as soon as two attributed properties
            /// share an id. Its duplicate check starts from a zero-filled array, so an id of 0
            /// would also be reported as a duplicate.
            /// </summary>
            public int ParameterId { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// True means the value lives in the master database and is written only while
            /// WorkingEnvironment is Master. False means it lives in the local database and is
            /// written only while the environment is Local.
            /// </summary>
            public bool IsGlobalParameter { get; set; }
            /// <summary>
            /// Turned into text with Convert.ToString and the invariant culture, then converted
            /// like a stored value. For example, 100 becomes "100" and then 100m for a decimal
            /// property, and "Allow" is parsed to the enum member of that name. A null default
            /// becomes an empty string, which Load skips.
            /// </summary>
            public object DefaultValue { get; set; }
            public bool IsHidden { get; set; }

            public ParameterSettings(int ParameterId, string Description, bool IsGlobalParameter, object DefaultValue)
            {
                this.ParameterId = ParameterId;
                this.Description = Description;
                this.IsGlobalParameter = IsGlobalParameter;
                this.DefaultValue = DefaultValue;
                this.IsHidden = IsHidden;
            }
        }
     
        /// <summary>
        /// Ids for values read and written one at a time through GetValue, SetGlobalValue and
        /// SetLocalValue. CurrentShopId reuses 9003, the same id as the attributed CurrentShopId
        /// property, so both address the same row. The ids from 10001 up match no attributed
        /// property, so Load and Save leave them alone.
        /// </summary>
        public enum ValueNames
        {
            CurrentShopId = 9003,
            LastLoggedUserId = 10001,
            LastUseVersion = 10002,
            SalesReportShowPerUser = 10003,
            BloxLastSalesTransactionSent = 10004,
            BloxLastCompanySync = 10005,
            BloxLastProductSync = 10006,
            BloxLastContactSync = 10007,
            BloxAutoSyncInterval = 10008
        }



        /// <summary>
        /// Anchored at both ends, so a match is exactly 13 characters: the four fixed digits
        /// followed by exactly nine more digits.
        /// </summary>
        public static string ProductIdBarcodeRegex
        {
            get
            {
                return @"^2801\d{9}$";
            }
        }

        #region Generic Data

        /// <summary>
        /// Returns the same fixed date on every call. Being get-only and unattributed, it is never
        /// loaded or saved.
        /// </summary>
        public static DateTime ExpiryForGiftVoucher
        {
            get
            {
                return new DateTime(2001, 01, 01);
            }
        }

        /// <summary>
        /// These reference properties have no attribute, so they are not persisted by Save and keep
        /// whatever the running code assigns.
        /// </summary>
        public static string NextNumberReferenceSalesOrder { get; set; }
        public static string NextNumberReferenceSalesQuote { get; set; }

        public static string NextNumberReferencePurchaseOrder { get; internal set; }

        public static string NextNumberReferenceReception { get; internal set; }



        #endregion

        #region System info

        /// <summary>
        /// Returns the physical address of the first interface reported as Up, in the order
        /// GetAllNetworkInterfaces gives. PhysicalAddress.ToString yields hex digits with no
        /// separators, for example "00155D01A2B3". The result is null when no interface is up, and
        /// it is recomputed on every read.
        /// </summary>
        public static string MacAddress
        {
            get
            {
                var macAddr =
                (
                    from nic in NetworkInterface.GetAllNetworkInterfaces()
                    where nic.OperationalStatus == OperationalStatus.Up
                    select nic.GetPhysicalAddress().ToString()
                ).FirstOrDefault();
                
                return macAddr;
            }
        }

        #endregion

        #region parameters      
        
        /// <summary>
        /// Yields 0 while no user is set, so callers get an id even before login.
        /// </summary>
        public static int CurrentUserId
        {
            get
            {
                return _currentUser?.UserId ?? 0;
            }
        }

        /// <summary>
        /// Backed by _currentUser. Not attributed, so it is never stored.
        /// </summary>
        public static IUser CurrentUser
        {
            get
            {
                return _currentUser;
            }
            set
            {
                _currentUser = value;
            }
        }

        // CurrentPosId
        [ParameterSettings(9002, "Current Pos Id", false, 0, IsHidden = true)]
        public static int CurrentPosId { get; set; }

        // CurrentShopId
        [ParameterSettings(9003, "Current Shop Id", false, 0, IsHidden = true)]
        public static int CurrentShopId { get; set; }

        /// <summary>
        /// The three ids from 9002 to 9004 are non-global, so each local database keeps its own POS
        /// and shop ids.
        /// </summary>
        [ParameterSettings(9004, "Validated Pos Id", false, 0, IsHidden = true)]
        public static int ValidatedPosId { get; set; }

        #endregion
        // 1000   -    2000 :   general parameters
        //    1000.   :   general purpose   1000
        //    1100.   :   mailsettings 1100
        //    1200.   :   external countings 1200



        #region general parameter

        /* General parameters */

        [ParameterSettings(1000, "Regex for product entry", true, @"\d{4}")]
        public static string ProductEntryRegex { get; set; }
        /// <summary>
        /// Unlike ProductIdBarcodeRegex, this default has no ^ or $ anchors, so a plain
        /// Regex.IsMatch would also accept 12 or 13 digits inside a longer string.
        /// </summary>
        [ParameterSettings(1001, "Regex for product barcodes", true, @"\d{12,13}")]
        public static string ProductBarcodeRegex { get; set; }

        /// <summary>
        /// Stored as a numeric format string. CompanyInfo copies this and MaskAmount when it is
        /// first built.
        /// </summary>
        [ParameterSettings(1002, "Mask for quantities", true, "0")]
        public static string MaskQuantity { get; set; }

        [ParameterSettings(1003, "Mask for amounts", true, "0.00")]
        public static string MaskAmount { get; set; }

        [ParameterSettings(1004, "Currency text", true, "€")]
        public static string CurrencyCode { get; set; }

        /// <summary>
        /// Non-global, so each workstation's local database keeps its own printer name.
        /// </summary>
        [ParameterSettings(1005, "Ticket printer", false, "Star TSP100 Cutter (TSP143)")]
        public static string PrinterName { get; set; }


        /* Layout parameters */

        [ParameterSettings(1006, "Actief layoutprofiel ID", false, 1)]
        public static int ActiveLayoutProfile { get; set; }


        /* POS Authorisations parameters */

        [ParameterSettings(1007, "Paymentmethod ID for cash", true, 1)]
        public static int CashPaymentMethodId { get; set; }
        /// <summary>
        /// The string default is parsed with Enum.Parse into AuthorisationStandard, so it must
        /// match a member name exactly, including case.
        /// </summary>
        [ParameterSettings(1008, "Allow global discount in %", true, "Allow")]
        public static AuthorisationStandard AllowGlobalDiscountRate { get; set; }

        [ParameterSettings(1009, "Allow global discount in amount", true, "Allow")]
        public static AuthorisationStandard AllowGlobalDiscountAmount { get; set; }

        [ParameterSettings(1010, "Allow line discount in %", true, "Allow")]
        public static AuthorisationStandard AllowLineDiscountRate { get; set; }

        [ParameterSettings(1011, "Allow line discount in %", true, "Allow")]
        public static AuthorisationStandard AllowLineDiscountAmount { get; set; }

        [ParameterSettings(1012, "Allow negative quantity", true, "Allow")]
        public static AuthorisationStandard AllowNegativeQuantity { get; set; }

        [ParameterSettings(1013, "Allow modify price", true, "Allow")]
        public static AuthorisationStandard AllowModifyPrice { get; set; }

        [ParameterSettings(1014, "Allow put sales on hold", true, "Allow")]
        public static AuthorisationStandard AllowPutSaleOnHold { get; set; }

        [ParameterSettings(1015, "Allow manual open drawer", true, "Allow")]
        public static AuthorisationStandard AllowOpenDrawer { get; set; }

        [ParameterSettings(1016, "Allow money transfer to the bank", true, "Allow")]
        public static AuthorisationStandard AllowMoneyTransferToBank { get; set; }

        [ParameterSettings(1017, "Allow gift voucher", true, "Allow")]
        public static AuthorisationStandard AllowGiftVoucher { get; set; }

        [ParameterSettings(1018, "Allow voucher", true, "Allow")]
        public static AuthorisationStandard AllowVoucher { get; set; }

        [ParameterSettings(1019, "Allow monyet IN/OUT", true, "Allow")]
        public static AuthorisationStandard AllowMoneyInOut { get; set; }

        [ParameterSettings(1020, "Allow to delete a single line", true, "Allow")]
        public static AuthorisationStandard AllowDeleteLine { get; set; }

        [ParameterSettings(1021, "Allow to delete a complete sale", true, "Allow")]
        public static AuthorisationStandard AllowDeleteSale { get; set; }

        /// <summary>
        /// Enum-typed like the authorisation settings: a stored value must be a member name of
        /// ButtonEntryModes or a numeric string.
        /// </summary>
        [ParameterSettings(1022, "Ingave is bedrag of aantal bij klikken van een product button", true, "EntryValueIsPrice")]
        public static ButtonEntryModes PosButtonEntryMode { get; set; }

        [ParameterSettings(1023, "Lege ingave bij betaling is saldo te betalen", true, true)]
        public static bool AllowNoAmountForPayments { get; set; }

        [ParameterSettings(1024, "Sluit ticket automatisch als saldo te betalen 0 is", true, true)]
        public static bool AllowAutoCloseSaleWithZeroBalance { get; set; }

        /// <summary>
        /// The attribute holds an int. Load converts it through the text "100" into 100m, because
        /// the default always passes through a string before Convert.ChangeType.
        /// </summary>
        [ParameterSettings(1025, "Maximum toegelaten aantal per lijn", true, 100)]
        public static decimal QuantityMaxAllowed { get; set; }

        [ParameterSettings(1026, "Maximum toegelaten prijs per lijn", true, 500)]
        public static decimal PriceMaxAllowed { get; set; }

        [ParameterSettings(1027, "Aantal bevestigen vanaf", true, 50)]
        public static decimal QuantityWarnThreshold { get; set; }

        [ParameterSettings(1028, "Prijswijziging bevestigen vanaf", true, 100)]
        public static decimal PriceWarnThreshold { get; set; }


        /// <summary>
        /// The default is an enum value. Convert.ToString writes its member name,
        /// "OnlyWhenNoSales", which Enum.Parse turns back into the same value. This one is
        /// non-global, so each local database has its own.
        /// </summary>
        [ParameterSettings(1029, "Negatieve betalingen toestaan (Allow/OnlyWhenNoSales/Deny)", false, NegativePayments.OnlyWhenNoSales)]
        public static NegativePayments AllowNegativePayments { get; set; }
        [ParameterSettings(1030, "Schrappen van een afgewerkte verkoop toestaan (Allow/Deny)", false, CounterBookSalesTransactions.Deny)]
        public static CounterBookSalesTransactions AllowCounterBookSalesTransactions { get; set; }
        #region Company Info

        [ParameterSettings(1031, "Company name", true, "Company Name")]
        public static string CompanyName { get; set; }
        [ParameterSettings(1032, "Company address", true, "Company Address")]
        public static string CompanyAddress { get; set; }
        [ParameterSettings(1033, "Company zip code", true, "Company zipcode")]
        public static string CompanyZip { get; set; }
        [ParameterSettings(1034, "Company city", true, "Company city")]
        public static string CompanyCity { get; set; }
        [ParameterSettings(1035, "Company website", true, "http://www.domain.be")]
        public static string CompanyWebsite { get; set; }
        [ParameterSettings(1036, "Company email", true, "name@domain.be")]
        public static string CompanyEmail { get; set; }
        [ParameterSettings(1037, "Company phone", true, "+32 xx xx xx xx")]
        public static string CompanyPhone { get; set; }
        [ParameterSettings(1038, "Company bank1", true, "BExx xxxx xxxx xxxx")]
        public static string CompanyBank1 { get; set; }
        [ParameterSettings(1039, "Company VAT", true, "BE 0xxx xxx xxx")]
        public static string CompanyVAT { get; set; }
        /// <summary>
        /// A value of 0 makes the CompanyInfo getter skip the logo lookup entirely.
        /// </summary>
        [ParameterSettings(1040, "Company logo for invoice ID", true, 0)]
        public static int CompanyLogoId { get; set; }
        [ParameterSettings(1041, "Company countryId", true, 0)]
        public static int CompanyCountryId { get; set; }
        [ParameterSettings(1042, "Company Default VatId", true, 0)]
        public static int DefaultVatId { get; set; }

        #endregion

        /// <summary>
        /// Composite format with three slots, where {0} is followed by a dash and {1}{2} are joined
        /// with nothing between them.
        /// </summary>
        [ParameterSettings(1043, "Productcode format string measures and colors", true, @"{0}-{1}{2}")]
        public static string ProductCodeFormatStringMAndC { get; set; }

        /// <summary>
        /// Loaded from storage with a default of 3, yet Load, in the Master environment, sets
        /// MasterData.Parameter.AmountDecimals to a fixed 2 rather than this value.
        /// </summary>
        [ParameterSettings(1044, "Number of decimals for amounts", true, 3)]
        public static int AmountDecimals { get; set; }

        /// <summary>
        /// In the Master environment, Load copies this value into MasterData.Parameter after
        /// loading.
        /// </summary>
        [ParameterSettings(1045, "Sales invoice structured comment prefix", true, "53")]
        public static string SalesInvoiceStructuredCommentPrefix { get; set; }
        [ParameterSettings(1046, "Sales invoice footer text", true, "")]
        public static string SalesInvoiceDocumentFooter { get; set; }
        /// <summary>
        /// Template with four slots: {1} carries a dd/MM/yyyy format, so whatever fills that slot
        /// must format as a date. The text includes HTML line breaks.
        /// </summary>
        [ParameterSettings(1047, "Sales invoice mail body", true, "Geachte {2},<br><br>In bijlage onze factuur {0} van {1:dd/MM/yyyy}.<br><br>Met vriendelijke groeten,<br>{3}")]
        public static string SalesInvoiceMailBody { get; set; }

        /// <summary>
        /// The null default becomes an empty string, which Load skips, so the property stays null
        /// until a row holds a number. Save writes null back as an empty string.
        /// </summary>
        [ParameterSettings(1048, "VatId on transport", true, null)]
        public static int? VatIdForTransportCosts { get; internal set; }

        [ParameterSettings(1049, "Default productlabeltype Id (NoLabel=6331, InividualLabel=6332, RayonLabel=6333, Both=6334)", true, 6333)]
        public static int DefaultProductLabelTypeCOID { get; internal set; }
        /// <summary>
        /// As with other enum defaults, the member name is what gets stored, and Enum.Parse reads
        /// it back.
        /// </summary>
        [ParameterSettings(1050, "Lijnkorting afdrukken op kasticket (ShowOnlyNetAmount, ShowNetAmountWithInfoLine, ShowGrossAmountWithDiscountLine)", true, DiscountModes.ShowNetAmountWithInfoLine)]
        public static DiscountModes LineDiscountMode { get; internal set; }
        [ParameterSettings(1051, "Globale korting afdrukken op kasticket (ShowOnlyNetAmount, ShowNetAmountWithInfoLine, ShowGrossAmountWithDiscountLine)", true, DiscountModes.ShowNetAmountWithInfoLine)]
        public static DiscountModes GlobalDiscountMode { get; internal set; }
        /// <summary>
        /// Template with slots {0} and {1}. The default text uses only {1}, so string.Format
        /// ignores the first argument.
        /// </summary>
        [ParameterSettings(1055, "Text op kasticket voor commerciele acties ({0}= Voordeel (verschil), {1}= Normale prijs", true, @"Normale prijs: {1}")]
        public static string CommercialActionTextOnReceipt { get; internal set; }


        [ParameterSettings(1061, "Zorgkassa 200€ tonen", true, false)]
        public static bool CashSpecial200IsVisibile { get; set; }

        [ParameterSettings(1062, "Zorgkassa 500€ tonen", true, false)]
        public static bool CashSpecial500IsVisibile { get; set; }

        #endregion

        #region Mail settings 1100.

        [ParameterSettings(1101, "Mail default sender", true, "mail@vendor.example")]
        public static string MailDefaultSender { get; set; }

        [ParameterSettings(1102, "Mail smtp server", true, "smtp.telenet.be")]
        public static string MailSmtpServer { get; set; }

        [ParameterSettings(1103, "Mail smtp username", true, "")]
        public static string MailSmptUsername { get; set; }

        [ParameterSettings(1104, "Mail smtp password", true, "")]
        public static string MailSmtpPassword { get; set; }

        /// <summary>
        /// An int default of 0 is stored as "0". Whether 0 means "no language" is left to callers.
        /// </summary>
        [ParameterSettings(1105, "Default language id", true, 0)]
        public static int DefaultLanguageId { get; set; }


        [ParameterSettings(1106, "DraviNix V6 connectionstring (replaces the connectionstring from the settingsfile)", true, "")]
        public static string DraviNixV6ConnectionString { get; set; }

        [ParameterSettings(1107, "Allow company that is not marked as customer to use as customer", true, "Allow")]
        public static AllowModes AllowCompanyNotMarkedAsCustomer { get; internal set; }

        /// <summary>
        /// Enum parsed from the string "Refuse", so renaming an enum member breaks loading of
        /// stored rows that use the old name.
        /// </summary>
        [ParameterSettings(1108, "Allow for All, Selected customers or for noone sales with debt (not fully payed) - Allow/AllowForSelectedCustomers/Refuse", true, "Refuse")]
        public static DebtSaleModes DebtSaleMode { get; set; }

        /// <summary>
        /// 0 is stored literally; this class does not turn it into a standard port.
        /// </summary>
        [ParameterSettings(1109, "Mail smtp server portnumber", true, 0)]
        public static int MailSmtpPort { get; set; }
        [ParameterSettings(1110, "Mail smtp use ssl", true, false)]
        public static bool MailSmtpEnableSSL { get; set; }

        [ParameterSettings(1111, "Allow sync with V6", true, false)]
        public static bool AllowSyncV6 { get; set; }

        [ParameterSettings(1112, "2e taal (id)", true, 0)]
        public static int SecondLanguageId { get; internal set; }
       
        [ParameterSettings(1113, "Allow sync with bol.com", true, false)]
        public static bool AllowSyncBol { get; set; }


        #endregion

        #region external countings 1200.

        [ParameterSettings(1201, "External countings data path", true, @"c:\DraviNix\External Countings")]
        public static string ExternalCountingsDataPath { get; set; }
        #endregion

        #region electronic payments 1300.

        /// <summary>
        /// Non-global per-workstation setting whose default is the literal text "default", as its
        /// description explains.
        /// </summary>
        [ParameterSettings(1301, "Printername for electronic payments - ticket ('default' = printer for ticket)", false, "default")]
        public static string PrinterNameForElectronicPayments { get; set; }

        [ParameterSettings(1302, "Printername for electronic payments - journal ('default' = printer for ticket)", false, "default")]
        public static string PrinterNameForElectronicPaymentsJournal { get; set; }

        [ParameterSettings(1401, "Electronic payments path for E-Journal", false, "")]
        public static string ElectronicPaymentsEJournalPath { get; set; }

        #endregion


        #region pos parameters 2000.      

        /* Kasticket parameters */
        [ParameterSettings(2001, "Ticketheader", false, @"Vendor nv[center]" + "\r\n" + @"Voorbeeldstraat 1[center]" + "\r\n" + @"1000  Voorbeeldstad[center]" + "\r\n" + @"info@vendor.example[center]" + "\r\n" + @"000 00 00 00[center]")]
        public static string TicketHeader { get; set; }
        [ParameterSettings(2002, "Ticket footer", false, @"Bedankt en tot ziens")]
        public static string TicketFooter { get; set; }
        /// <summary>
        /// Template whose description names {0} for the customer name and {1} for the id. The empty
        /// default leaves it unset.
        /// </summary>
        [ParameterSettings(2003, "Template klantinfo op kassa ticket {0}=naam {1}=id", false, "")]
        public static string TicketCustomerInfoTemplate { get; set; }
        [ParameterSettings(2004, "Template resterend krediet af op kassa ticket {0}=bedrag", false, "")]
        public static string TicketDebtLineTemplate { get; set; }
        /// <summary>
        /// Decimal read from the int default 1, so the stored text is "1".
        /// </summary>
        [ParameterSettings(2005, "Factor voor resterend krediet op kassa ticket", false, 1)]
        public static decimal TicketDebtLineFactor { get; set; }

        [ParameterSettings(2011, "Kasticket font", true, "Arial")]
        public static string SalesTicketFont { get; set; }
        [ParameterSettings(2012, "Kasticket fontsize", true, 11)]
        public static int SalesTicketFontSize { get; set; }
        [ParameterSettings(2013, "Id of the logo for the salesticket", false, 0)]
        public static int LogoForSalesTicket { get; set; }
        [ParameterSettings(2014, "Sales ticket print VAT details", false, true)]
        public static bool VatDetailOnSalesTicket { get; internal set; }
        [ParameterSettings(2019, "Ticket printer merk/type", false, "Star")]
        public static string TicketPrinterType { get; set; }

        [ParameterSettings(2020, "Prijslijst te gebruiken op kassa", true, 0)]
        public static int PriceListIdForPos { get; set; }
        /// <summary>
        /// The double 0.05 is written by Convert.ToString with the invariant culture as "0.05" and
        /// converted to 0.05m. Invariant formatting keeps the dot separator on machines that use a
        /// comma.
        /// </summary>
        [ParameterSettings(2030, "Bedrag van afronding op kassa", true, 0.05)]
        public static decimal PosRoundingAmount { get; set; }

        /* Open PLU */
        [ParameterSettings(2101, "open PLU: associated Item Id", true, "")]
        public static AuthorisationStandard ItemIdForOpenPLU { get; set; }
        [ParameterSettings(2102, "Open PLU: default description", true, "Diverse verkopen")]
        public static string OpenPLUDefaultDescription { get; set; }
        [ParameterSettings(2103, "Open PLU: allow zero price in dialog", true, "Allow")]
        public static AuthorisationStandard OpenPLUAllowZeroPrice { get; set; }

        [ParameterSettings(2104, "Login mode", false, "NoLoginRequired")]
        public static LoginModes LoginMode { get; set; }
        /// <summary>
        /// The pattern has one capture group of seven digits between a fixed digit prefix and one
        /// trailing digit, 13 digits in all.
        /// </summary>
        [ParameterSettings(2105, "Regex for users ID's barcode", true, @"29004(\d{7})\d")]
        public static string UserBarcodeRegex { get; set; }

        /* Catering */
        [ParameterSettings(2106, "Catering table mode", true, "Off")]
        public static CateringTableModes CateringTableMode { get; set; }

        /// <summary>
        /// Listed among the catering ids; Load matches on ParameterId, not on position, so the
        /// order here does not matter.
        /// </summary>
        [ParameterSettings(2131, "Catering table type (Table or MemoTicket)", true, "MemoTicket")]
        public static CateringTableTypes CateringTableType { get; internal set; }
        /* Electronic payments */
        [ParameterSettings(2107, "Default paymentmethodId for electronic payments", true, 0)]
        public static int DefaultElectronicPaymentId { get; set; }

        [ParameterSettings(2108, "Terminal type for electronic payments", false, "Vic")]
        public static string ElectronicPaymentTerminalType { get; set; }

        /* FDM */
        [ParameterSettings(2109, "FDM: IP address of FDM server", false, "127.0.0.1")]
        public static string FdmServerAddress { get; set; }

        /// <summary>
        /// Non-global int, so each workstation stores its own port number.
        /// </summary>
        [ParameterSettings(2110, "FDM: IP port number of FDM server", false, 8858)]
        public static int FdmServerPort { get; set; }

        [ParameterSettings(2111, "FDM: Username for FDM server credentials", false, "Administrator")]
        public static string FdmUserName { get; set; }

        [ParameterSettings(2112, "FDM :Password for FDM server credentials", false, "DEMO")]
        public static string FdmPassword { get; set; }

        [ParameterSettings(2113, "FDM: Pass Phrase", false, "")]
        public static string FdmPassPhrase { get; set; }

        [ParameterSettings(2114, "FDM: Language", false, "Nederlands")]
        public static Languages FdmLanguage { get; set; }

        [ParameterSettings(2115, "FDM: Pos serial", false, "")]
        public static string FdmPosSerial { get; set; }

        [ParameterSettings(2116, "FDM: Terminal ID", false, "")]
        public static string FdmTerminalId { get; set; }

        [ParameterSettings(2117, "FDM: Terminal Name", false, "")]
        public static string FdmTerminalName { get; set; }

        /// <summary>
        /// The default is the string "false"; Convert.ChangeType parses it into the bool false.
        /// </summary>
        [ParameterSettings(2118, "FDM is used (Y/N)", false, "false")]
        public static bool FdmIsActive { get; set; }

        /// <summary>
        /// decimal? property: Load converts to the underlying decimal type, so 21 becomes 21m. A
        /// stored empty value leaves the property null.
        /// </summary>
        [ParameterSettings(2119, "FMD: Vat rate A", true, 21)]
        public static decimal? FdmVatRateA { get; set; }

        [ParameterSettings(2120, "FMD: Vat rate B", true, 12)]
        public static decimal? FdmVatRateB { get; set; }

        [ParameterSettings(2121, "FMD: Vat rate C", true, 6)]
        public static decimal? FdmVatRateC { get; set; }

        [ParameterSettings(2122, "FMD: Vat rate D", true, 0)]
        public static decimal? FdmVatRateD { get; set; }



        [ParameterSettings(2130, "Payment terminal serial port", false, "COM1")]
        public static string ElectronicPaymentTerminalPort { get; set; }

        [ParameterSettings(2132, "Electronische betaling - print bevestingsticket van de terminal", false, false)]
        public static bool ElectronicPaymentPrintTicketData { get; internal set; }


        [ParameterSettings(2140, "Scannner vertaalstring voor scans zonder capslock", false, "à&é\"\'(§è!ç")]
        public static string ScannerSubstitutionString { get; set; }

        [ParameterSettings(2213, "FDM ProductionNumber", false, "AxxxCCCPPPPPPP")]
        public static string FdmProductionNumber { get; set; }

        [ParameterSettings(2214, "FDM webserver url for X&Z reports", false, "http://127.0.0.1:8858")]
        public static string FdmXZReportUrl { get; set; }

        [ParameterSettings(2215, "Licence Key", false, "BxxxCCCPPPPPPP")]
        public static string LicenceKey { get; set; }

        [ParameterSettings(2301, "PIN code to activate TRAINING mode", true, "1111")]
        public static string TrainingPassword { get; internal set; }

        [ParameterSettings(2302, "Printer for PDF output", false, "Microsoft print to PDF")]
        public static string PrinterNameForPDF { get; internal set; }

        [ParameterSettings(2303, "Sync products and prices with POS", true, true)]
        public static bool SyncProductsAndPricesWithPos { get; set; }

        [ParameterSettings(2305, "Pos Printer open drawer escape sequence (Ascii codes, comma delimited)", false, "")]
        public static string PosPrinterOpenDrawerEscapeSequence { get; internal set; }

        [ParameterSettings(2304, "Verzend verkopen naar master na elke verkoop (async)", false, false)]
        public static bool SendSalesToMasterAfterSaleIsClosed { get; set; }

        #endregion

        #region productform 2400.

        /// <summary>
        /// Five numbered attribute slots, 2401 to 2405, each paired with a title from 2411 to 2415.
        /// The default 0 is stored as "0".
        /// </summary>
        [ParameterSettings(2401, "Product attribute Id 1 to show in productForm", true, 0)]
        public static int ProductAttributeId1ToShowInProductForm { get; set; }
        [ParameterSettings(2402, "Product attribute Id 2 to show in productForm", true, 0)]
        public static int ProductAttributeId2ToShowInProductForm { get; set; }
        [ParameterSettings(2403, "Product attribute Id 3 to show in productForm", true, 0)]
        public static int ProductAttributeId3ToShowInProductForm { get; set; }
        [ParameterSettings(2404, "Product attribute Id 4 to show in productForm", true, 0)]
        public static int ProductAttributeId4ToShowInProductForm { get; set; }
        [ParameterSettings(2405, "Product attribute Id 5 to show in productForm", true, 0)]
        public static int ProductAttributeId5ToShowInProductForm { get; set; }

        [ParameterSettings(2408, "Product attribute Id voor merk", true, 0)]
        public static int ProductAttributeIdForBrand { get; set; }

        [ParameterSettings(2411, "Product attribute title 1 to show in productForm", true, "Attribuut 1")]
        public static string ProductAttributeTitle1ToShowInProductForm { get; set; }
        [ParameterSettings(2412, "Product attribute title 2 to show in productForm", true, "Attribuut 2")]
        public static string ProductAttributeTitle2ToShowInProductForm { get; set; }
        [ParameterSettings(2413, "Product attribute title 3 to show in productForm", true, "Attribuut 3")]
        public static string ProductAttributeTitle3ToShowInProductForm { get; set; }
        [ParameterSettings(2414, "Product attribute title 4 to show in productForm", true, "Attribuut 4")]
        public static string ProductAttributeTitle4ToShowInProductForm { get; set; }
        [ParameterSettings(2415, "Product attribute title 5 to show in productForm", true, "Attribuut 5")]
        public static string ProductAttributeTitle5ToShowInProductForm { get; set; }

        [ParameterSettings(2421, "ProductForm load products at startup", true, true)]
        public static bool ProductFormLoadProductsAtStartup { get; set; }

        #endregion

        #region Maten en Kleuren 2500.
        [ParameterSettings(2501, "Maten en kleuren: id van het type voorraadbeweging", true, 0)]
        public static int MeasuresAndColorsMiscStockTypeId { get; set; }
        [ParameterSettings(2502, "Maten en kleuren: id van het attribuut voor monocolor", true, 0)]
        public static int CustomAttributeIdSingleColor { get; set; }
        [ParameterSettings(2503, "Maten en kleuren: id van het attribuut voor monomaat", true, 0)]
        public static int CustomAttributeIdSingleMeasure { get; set; }
        #endregion

        #region Weegschaal 2600.
        [ParameterSettings(2601, "Weegschaal: automatische link tussen weegschaal en aantal vh geselecteerde artikel", false, false)]
        public static bool ScaleAutoApplyQuantity { get; set; }
        /// <summary>
        /// Non-global page number, so each workstation keeps its own.
        /// </summary>
        [ParameterSettings(2602, "Weegschaal: paginanummer van het weegschaal display in het main panel", false, 102)]
        public static int ScalePageNumber { get; set; }
        [ParameterSettings(2603, "Weegschaal: merk van de weegschaal", false, @"Bizerba")]
        public static string ScaleBrand { get; set; }
        [ParameterSettings(2604, "Weegschaal: seriale poort", false, @"COM15")]
        public static string ScaleSerialPort { get; set; }
        #endregion

        #region Klantenkaart 2700.
        /// <summary>
        /// The stored text must be one of the LoyaltyCardTriggerTypes names listed in the
        /// description.
        /// </summary>
        [ParameterSettings(2701, @"Klantenkaart: trigger type (NA/SalesCountTriggered/TotalAmountTriggered/TotalPointsTriggered)", true, "NA")]
        public static LoyaltyCardTriggerTypes LoyaltyCardTriggerType { get; set; }
        [ParameterSettings(2702, @"Klantenkaart: resultaat type (DiscountAmount/DiscountAmountPerPoint/DiscountRateOnCollectorSale/DiscountRateOnCollectedSales", true, "DiscountRateOnCollectedSales")]
        public static LoyaltyCardResultTypes LoyaltyCardResultType { get; set; }
        [ParameterSettings(2703, @"Klantenkaart: telt verzilvering mee voor volgende ronde (IncludeCollectSaleGrossAmount/IncludeCollectSaleNetAmount/ExcludeCollectSale)", true, "IncludeCollectSaleNetAmount")]
        public static LoyaltyCardCollectSalesStates LoyaltyCardCollectSalesState { get; set; }


        /// <summary>
        /// Decimal amount with default 20, stored as "20". The description gives this as the amount
        /// that equals one point.
        /// </summary>
        [ParameterSettings(2705, "Klantenkaart: bedrag dat overeenkomt met 1 spaarpunt", true, 20)]
        public static decimal LoyaltyCardAmountForAPoint { get; set; }
        [ParameterSettings(2711, "Klantenkaart: trigger: op de hoeveelste verkoop wordt het voordeel verzilverd", true, 11)]
        public static int LoyaltyCardSalesCount { get; set; }
        [ParameterSettings(2712, "Klantenkaart: trigger: bedrag dat bijeengespaard moet worden", true, 500)]
        public static decimal LoyaltyCardSalesAmount { get; set; }
        [ParameterSettings(2713, "Klantenkaart: trigger: aantal punten dat bijeengespaard moet worden", true, 50)]
        public static decimal LoyaltyCardPointsCount { get; set; }
        /// <summary>
        /// These three result values are ints, so a stored decimal text such as "2.5" would fail
        /// Convert.ChangeType and stop Load.
        /// </summary>
        [ParameterSettings(2721, "Klantenkaart: result: bedrag korting bij verzilvering", true, 0)]
        public static int LoyaltyCardDiscountAmount { get; set; }
        [ParameterSettings(2722, "Klantenkaart: result: bedrag korting per punt bij verzilvering", true, 0)]
        public static int LoyaltyCardDiscountAmountPerPoint { get; set; }
        [ParameterSettings(2723, "Klantenkaart: result: percentage korting bij verzilvering", true, 0)]
        public static int LoyaltyCardDiscountRate { get; set; }
        #endregion

        #region Kassarapport 2800.
        /// <summary>
        /// Global boolean. Save writes it in its invariant text form, "False" or "True".
        /// </summary>
        [ParameterSettings(2801, "Kassarapport : vouchers bijtellen bij de omzet", true, false)]
        public static bool SalesReportAddVouchersToTurnover { get; set; }
        [ParameterSettings(2802, "Kassarapport : facturatie bijtellen bij de omzet", true, true)]
        public static bool SalesReportAddInvoicesToTurnover { get; set; }
        #endregion

        #region BTW methode 2900.
        [ParameterSettings(2901, "Btw regime - Id van attribuut op klantfiche", true, 0)]
        public static int VatRegimeCustomAttributeId { get; internal set; }
        #endregion

        #region generic parameters 3000.
        /* General generic parameters */
        [ParameterSettings(3001, "Name 1 to print in the footer of a report (global)", true, "Report name 1")]
        public static string ReportName1 { get; set; }


        /// <summary>
        /// Same report-name pair with different scopes: 3001 is global and shared through master,
        /// and 3002 is local to each workstation.
        /// </summary>
        [ParameterSettings(3002, "Name 2 to print in the footer of a report (local)", false, "Report name 2")]
        public static string ReportName2 { get; set; }

        [ParameterSettings(3003, "Login: is password authentication is required", false, false)]
        public static bool LoginIsPasswordRequired { get; internal set; }

        [ParameterSettings(3004, "Clock ON: is password authentication is required", false, false)]
        public static bool ClockOnIsPasswordRequired { get; internal set; }

        [ParameterSettings(3005, "Journal Id for salesinvoices generated from a salestransaction", false, 0)]
        public static int JournalIdForInvoicesFromSalesTransactions { get; internal set; }

        [ParameterSettings(3006, "Main Currency Id", true, 0)]
        public static int CurrencyId { get; set; }

        [ParameterSettings(3007, "Salesprice calculation method", true, "MarginOnSalesPrice")]
        public static SalesPriceCalculationMethods SalesPriceCalculationMethod { get; set; }

        [ParameterSettings(3008, "Default warehouse Id", true, 0)]
        public static int DefaultWarehouseId { get; set; }

        [ParameterSettings(3009, "Journal Id for salesinvoices generated from a delivery", true, 0)]
        public static int JournalIdForInvoicesFromDeliveries { get; internal set; }

        /// <summary>
        /// The private setter limits code outside this class. Load and Save still treat it like any
        /// other attributed property.
        /// </summary>
        [ParameterSettings(3010, "Verkoop factureren: beperken in de tijd", true, false)]
        public static bool SalesInvoiceFromSalesTransactionLimitedInTime { get; private set; }

        [ParameterSettings(3011, "Verkoop factureren: laatste dag van de volgende maand dat het toegelaten is", true, 5)]
        public static int SalesInvoiceFromSalesTransactionInNextMonthLimit { get; private set; }

        [ParameterSettings(3012, "Default user id", true, 0)]
        public static int DefaultUserId { get; private set; }

        [ParameterSettings(3021, "Forceer decimale punt (ipv comma)", true, false)]
        public static bool ForceDecimalPoint { get; set; }


        [ParameterSettings(8001, "Maximum toegelaten prijs per lijn", true, 1)]
        public static int LegacyColRoot { get; set; }

        [ParameterSettings(8002, "Legacy WsRoot", true, 1)]
        public static int LegacyWsRoot { get; set; }

        [ParameterSettings(8003, "Prijslijst id legacy for kassa prijzen", true, 10000)]
        public static int LegacyPriceListIDForPosPrices { get; set; }

        /// <summary>
        /// Kept as one raw string with single-quoted JSON. Load does not parse it, only stores and
        /// restores the text.
        /// </summary>
        [ParameterSettings(8004, "Sync with legacy parameters (JSON)", true, "{'ColRoot':1, 'WsRoot':1, 'SyncBrands':true, 'SyncCustomers':true, 'CustomersMergeName1And2':true, 'SyncPaymentMethods':true, 'SyncShops' : true, 'SyncProducts' : true, 'SendSales': false, 'GetSales' : false, 'GetStock' : false, 'GetReceptions' : false}")]
        public static string LegacySyncParameters { get; set; }

        [ParameterSettings(8005, "Instance naam of klant naam (voor klant specifieke functionaliteit)", true, "")]
        public static string InstanceName { get; set; } 
        #endregion


        #region order en reception parameters 3100.

        /* Sales Order parameters */

        [ParameterSettings(3101, "Default SalesOrder Expiry Days", true, 30)]
        public static int DefaultSalesOrderExpiryDays { get; set; }

        [ParameterSettings(3102, "Default SalesOrder AllowPartialDelivery", true, true)]
        public static bool DefaultSalesOrderAllowPartialDelivery { get; set; }

        [ParameterSettings(3103, "Default SalesOrder DeliveryCondition", true, 0)]
        public static int DefaultSalesOrderDeliveryConditionId { get; set; }

        [ParameterSettings(3104, "Default SalesOrder PaymentCondition", true, 0)]
        public static int DefaultSalesOrderPaymentConditionId { get; set; }

        [ParameterSettings(3105, "Default pricelist Id", true, 0)]
        public static int DefaultPriceListId { get; set; }

        [ParameterSettings(3111, "Sales Order :  allow to change description of a product", true, false)]
        public static bool SalesOrderAllowChangeProductDescription { get; set; }


        [ParameterSettings(3201, "Allow Dropshipment on purchaseorder", true, true)]
        public static bool AllowDropShipmentForPurchaseOrders { get; set; }

        [ParameterSettings(3202, "Default Allow partial delivery on purchaseorders", true, true)]
        public static bool DefaultAllowPartialDeliveryForPurchaseOrders { get; set; }

        #endregion

        #region Export 3300.
        /// <summary>
        /// The template list is kept as one raw string and Load does not interpret its structure.
        /// </summary>
        [ParameterSettings(3301, @"Product custom export format = [ { Name = '', TemplateFileName = '', ExportFileName = '' } ]", true, "")]
        public static string ProductExportCustomTemplates { get; set; }

        #endregion

        #region Report

        [ParameterSettings(3401, "Report definition Id for rayon labels", true, 0)]
        public static int ReportDefinitionIdRayon { get; set; }
        [ParameterSettings(3402, "Report definition Id for individual labels", true, 0)]
        public static int ReportDefinitionIdIndividual { get; set; }
        [ParameterSettings(3403, "Report definition Id for accepted receptions", true, 0)]
        public static int ReportDefinitionIdReceptionAccepted { get; set; }
        [ParameterSettings(3404, "Report definition Id for open receptions", true, 0)]
        public static int ReportDefinitionIdReceptionOpen { get; set; }
        [ParameterSettings(3405, "Report definition Id for open invoices", true, 0)]
        public static int ReportDefinitionIdInvoices { get; set; }
        [ParameterSettings(3406, "Report definition Id for delivery prepare note", true, 0)]
        public static int ReportDefinitionIdDeliveryPrepareNote { get; set; }
        [ParameterSettings(3407, "Report definition Id for delivery note", true, 0)]
        public static int ReportDefinitionIdDeliveryNote { get; set; }
        [ParameterSettings(3408, "Report definition Id for purchase orders", true, 0)]
        public static int ReportDefinitionIdPurchaseOrder { get; internal set; }
        [ParameterSettings(3409, "Report definition Id for sales quotes", true, 0)]
        public static int ReportDefinitionIdSalesQuote { get; internal set; }
        [ParameterSettings(3410, "Report definition Id for sales orders", true, 0)]
        public static int ReportDefinitionIdSalesOrder { get; internal set; }
        [ParameterSettings(3411, "Report definition Id for inventorylist", true, 0)]
        public static int ReportDefinitionIdInventory { get; set; }

        #endregion

        #region Pos closure 3500.
        [ParameterSettings(3501, "Pos closure Start-of-day amount required", true, true)]
        public static bool PosClosureAmountStart { get; internal set; }
        [ParameterSettings(3502, "Pos closure cash deposit is required", true, true)]
        public static bool PosClosureCashDepositIsRequired { get; internal set; }
        [ParameterSettings(3503, "Pos closure cash total counted is required", true, true)]
        public static bool PosClosureCashTotalCountedIsRequired { get; internal set; }
        [ParameterSettings(3504, "Pos closure End-of-day amount is required", true, true)]
        public static bool PosClosureAmountEndIsRequired { get; internal set; }
        /// <summary>
        /// The enum default is stored by member name, "Auto", and parsed back with Enum.Parse.
        /// </summary>
        [ParameterSettings(3505, "Pos closure default date for new (Auto/Today/Yesterday)", true, PosSalesClosingDefaultDates.Auto)]
        public static PosSalesClosingDefaultDates PosSalesClosingDefaultDate { get; internal set; }

        #endregion

        #region purchaseCost settings 3600.

        /// <summary>
        /// Six empty items: five semicolons separate six fields, so a split on ';' yields six empty
        /// strings.
        /// </summary>
        [ParameterSettings(3601, "PurchaseCost Descriptions (semicolumn delimited list of 6 items)", true, ";;;;;")]
        public static string PurchaseCostDescriptions { get; internal set; }

        /// <summary>
        /// Six positions in the same order as PurchaseCostDescriptions, one per semicolon-separated
        /// field.
        /// </summary>
        [ParameterSettings(3602, "PurchaseCost positions (semicolumn delimited list of 6 items : PreDiscount, PreCurrencyConversion or PostCurrencyConversion )", true, "PreDiscount;PreDiscount;PreCurrencyConversion;PreCurrencyConversion;PostCurrencyConversion;PostCurrencyConversion")]
        public static string PurchaseCostPositions { get; internal set; }

        /// <summary>
        /// Six cost types, one per field, lined up by index with the descriptions and positions
        /// above.
        /// </summary>
        [ParameterSettings(3603, "PurchaseCost types (semicolumn delimited list of 6 items : Rate, PerVolume, PerWeight or FixedAmount )", true, "Rate;FixedAmount;Rate;FixedAmount;PerVolume;PerWeight")]
        public static string PurchaseCostTypes { get; internal set; }

        #endregion

        #region misc 3700.

        [ParameterSettings(3701, "Id type divers voorraadbeweging voor stock op 0 van alle artikels, alle winkels", true, 0)]
        public static int MiscStockTypeForAllResetToZero { get; internal set; }

        #endregion

        #region export parameters 4000.

        /* General parameters */
        [ParameterSettings(4001, "Naam boekhoud applicatie", true, "")]
        public static string AccountingApplicationName { get; set; }

        [ParameterSettings(4002, "Export path voor verkoopfacturen", true, @"")]
        public static string SalesInvoiceExportPath { get; set; }

        [ParameterSettings(4003, "Export template (razor template) voor verkoopfacturen", true, @"c:\DraviNix\Export\Templates\ExportTemplate.txt")]
        public static string SalesInvoiceExportTemplateFileName { get; set; }
        [ParameterSettings(4004, "Export filename extensie voor verkoopfacturen", true, "txt")]
        public static string SalesInvoiceExportFileExtension { get; set; }

        [ParameterSettings(4005, "Export voor verkoopfacturen - elke factuur individueel in een bestand exporteren?", true, false)]
        public static bool SalesInvoiceExportEachInvoiceIndividually { get; set; }

        [ParameterSettings(4009, "Export voor verkoopfacturen - Exact online specifieke parameters", true, "{}")]
        public static string SalesInvoiceExportExactOnline { get; set; }

        /// <summary>
        /// Ids 4013, 4012 and 4011 appear in reverse order. Load looks up each by ParameterId, so
        /// their order in the source makes no difference.
        /// </summary>
        [ParameterSettings(4013, "Export filename extensie voor kassa rapporten", true, "csv")]
        public static string SalesReportExportFileExtension { get; internal set; }

        [ParameterSettings(4012, "Export template (razor template) voor kassa rapporten ", true, @"c:\DraviNix\Export\Templates\ExportSalesReportTemplate.txt")]
        public static string SalesReportExportTemplateFileName { get; internal set; }

        [ParameterSettings(4011, "Export path voor kassa rapport", true, @"c:\DraviNix\Export\Kassa rappporten")]
        public static string SalesReportExportPath { get; internal set; }

        #endregion

        #region accounting parameters 4100.
        [ParameterSettings(4101, "Default cost type id", true, 0)]
        public static int DefaultCostTypeId { get; set; }


        /* Boekhouding */
        [ParameterSettings(4201, "Boekhouding rekeningnummer betaalwijzen prefix (aangevuld met Id van betaalwijze)", true, "55000")]
        public static string AccountingAccountPaymentPrefix { get; set; }
        [ParameterSettings(4202, "Boekhouding rekeningnummer verschillen door afronding op 5ct", true, "4990001")]
        public static string AccountingAccountPaymentRoundingDifference { get; set; }
        [ParameterSettings(4203, "Boekhouding rekeningnummer klanten verkopen op schuld", true, "4000001")]
        public static string AccountingAccountCustomerDebt { get; set; }
        [ParameterSettings(4204, "Boekhouding rekeningnummer klanten", true, "4000000")]
        public static string AccountingAccountCustomers { get; set; }
        [ParameterSettings(4205, "Boekhouding rekeningnummer bonnen uit", true, "4990002")]
        public static string AccountingAccountVouchersOut { get; set; }
        [ParameterSettings(4206, "Boekhouding rekeningnummer bonnen in", true, "4990003")]
        public static string AccountingAccountVouchersIn { get; set; }

        #endregion

        #region BLOX

        /// <summary>
        /// Empty defaults are stored as empty strings, and Load skips empty text, so the property
        /// keeps its previous value rather than being reset.
        /// </summary>
        [ParameterSettings(4301, "Blox api base address", true, "")]
        public static string BloxApiBaseAddress { get; set; }
        [ParameterSettings(4302, "Blox api application id", true, 0)]
        public static int BloxApiApplicationId { get; set; }
        [ParameterSettings(4303, "Blox api token", true, "")]
        public static string BloxApiToken { get; set; }
        [ParameterSettings(4304, "Blox worordertypeid voor kasverkopen", true, 0)]
        public static int BloxWorkOrderTypeId { get; internal set; }
        [ParameterSettings(4305, "Blox templateid voor kasverkopen", true, 0)]
        public static int BloxTemplateId { get; internal set; }
        [ParameterSettings(4306, "Blox Werkorder nummer formaat (Regex)", true, "")]
        public static string BloxWorkOrderNumberFormat { get; set; }
        [ParameterSettings(4307, "Blox ProductId voor kassaverkoop van werkorder", true, 0)]
        public static int BloxProductIdWorkOrderToSalesTransaction { get; internal set; }
        [ParameterSettings(4308, "Blox StatusId na kassaverkoop van werkorder", true, 0)]
        public static int BloxWorkOrderPayedStatusId { get; internal set; }
        [ParameterSettings(4309, "Blox StatusId van niet betaald werkorder", true, 0)]
        public static int BloxWorkOrderNotPayedStatusId { get; internal set; }

        // Bol

        [ParameterSettings(4401, "Bol prijslijst Id", true, 0)]
        public static int BolPriceLisstId { get; internal set; }
        /// <summary>
        /// Global int ids with default 0, stored as "0".
        /// </summary>
        [ParameterSettings(4402, "Bol betalingsconditie Id", true, 0)]
        public static int BolPaymentConditionId { get; internal set; }
        [ParameterSettings(4403, "Bol Leveringsconditie Id", true, 0)]
        public static int BolDeliveryConditionId { get; internal set; }
        [ParameterSettings(4404, "Bol Username", true, "")]
        public static string BolUsername { get; internal set; }
        [ParameterSettings(4405, "Bol Password", true, "")]
        public static string BolPassword { get; internal set; }
        #endregion

        #region Ecommerce

        [ParameterSettings(5001, "Ecommerce ConnectionString for syncMaster database", true, "")]
        public static string EcommerceConnectionStringForSyncMasterDatabase { get; set; }


        [ParameterSettings(5002, "Ecommerce pricelist Id", true, 0)]
        public static int EcommercePriceListId { get; set; }

        [ParameterSettings(5101, "Ecommerce base url for sync", true, "")]
        public static string EcommerceBaseUrl { get; set; }
        [ParameterSettings(5102, "Ecommerce backoffice Username", true, "")]
        public static string EcommerUserName { get; set; }
        [ParameterSettings(5103, "Ecommerce backoffice password", true, "")]
        public static string EcommercePassword { get; set; }
        [ParameterSettings(5104, "Ecommerce Woocommerce CustomerKey", true, "")]
        public static string EcommerceCustomerKey { get; set; }
        [ParameterSettings(5105, "Ecommerce Woocommerce CustomerSecret", true, "")]
        public static string EcommerceCustomerSecret { get; set; }

        /// <summary>
        /// Interval in minutes, as an int parsed with the invariant culture.
        /// </summary>
        [ParameterSettings(5106, "Ecommerce auto sync interval in minuten", true, 30)]
        public static int EcommerceAutoSyncIntervalInMinutes { get; set; }
        [ParameterSettings(5107, "Ecommerce stock is managed by ecommerce", true, true)]
        public static bool EcommerceStockManagedByEcommerce { get; set; }

        /// <summary>
        /// Comma-separated list kept as one string, as the description says; Load does not split
        /// it.
        /// </summary>
        [ParameterSettings(5108, "Ecommerce warehouses list to use stock from (comma seperated list)", true, "")]
        public static string EcommerceSelectedWarehousesForEcommerceStock { get; set; }
        
        [ParameterSettings(5109, "Ecommerce download orders - order status", true, "processing")]
        public static string EcommerOrderStatusToDownload { get;  set; }

        [ParameterSettings(5110, "Ecommerce multiple profile Json", true, "")]
        public static string EcommerceProfiles { get; set; }


        /// <summary>
        /// Ids from the 9000 range can sit in any region. Only uniqueness across all attributed
        /// properties matters to Load.
        /// </summary>
        [ParameterSettings(9001, "Logging detail", true, "Detailed")]
        public static LogDetails LogDetail { get; set; }

        #endregion
       
        #region Compteres 9600
 
        /// <summary>
        /// Ids in the 20000 range are still plain ints in the same parameter tables, with no
        /// separate handling.
        /// </summary>
        [ParameterSettings(20001, "Lanmeto - Journaal Id voor prestaties", true, 0)]
        public static int LanmetoJournalIdForInvoicesFromWorkExecutions { get; set; }

        [ParameterSettings(20002, "Lanmeto - Prijs per uur voor prestaties", true, 80)]
        public static decimal LanmetoPricePerHourWork { get; internal set; }

        [ParameterSettings(20003, "Lanmeto - Prijs per uur voor verplaatsing", true, 0)]
        public static decimal LanmetoPricePerHourTravelTime { get; internal set; }

        [ParameterSettings(20004, "Lanmeto - Prijs per km voor verplaatsing", true, 0)]
        public static decimal LanmetoPriceKmTravelDistance { get; internal set; }

        /// <summary>
        /// int? with an int default of 0, so the property loads as 0 and not null. Compare
        /// VatIdForTransportCosts, whose null default leaves it null.
        /// </summary>
        [ParameterSettings(20005, "Lanmeto - Btw Id voor prestaties", true, 0)]
        public static int? LanmetoVatIdForWorkExecutions { get; internal set; }

        [ParameterSettings(20006, "Lanmeto - Travelrates voor prestaties", true, "")]
        public static string LanmetoTravelRates { get; internal set; }

        /// <summary>
        /// Slice length in minutes, defaulting to 30.
        /// </summary>
        [ParameterSettings(20007, "Lanmeto - Schijf in minuten voor prestaties", true, 30)]
        public static int LanmetoMinuteCountSlice { get; internal set; }

        [ParameterSettings(20008, "Lanmeto - attribuut id voor afstand tot lanmeto", true, 0)]
        public static int LanmetoCustomAttributeIdDistance { get; set; }

        [ParameterSettings(20009, "Lanmeto - report id voor werk order PDF", true, 0)]
        public static int LanmetoWorkOrderReportId { get; set; }

        #endregion
        #region parameter loading and saving
        /// <summary>
        /// Backing store for CurrentUser. It is null until a user is assigned, which makes
        /// CurrentUserId return 0.
        /// </summary>
        private static IUser _currentUser;
        /// <summary>
        /// Changed only through the WorkingEnvironment setter, which reloads all parameters on
        /// every assignment.
        /// </summary>
        private static WorkingEnvironments _workingEnvironment;
        /// <summary>
        /// The rows read by the latest Load, as either local or master entities. getValue reads
        /// this list and setDefault adds to it, so it must be filled by Load before either runs.
        /// </summary>
        private static List<IParameter> parameters;
        /// <summary>
        /// Lazy cache filled by the CompanyInfo getter. Load does not clear it, so values reloaded
        /// later do not show in an already built CompanyInfo.
        /// </summary>
        private static CompanyInfo _companyInfo;

        /// <summary>
        /// Writes every attributed property's current value to the database of the current
        /// environment. Local writes non-global parameters to the local context, and Master writes
        /// global ones to the master context. Rows are created when missing. Values are text in the
        /// invariant culture, and null becomes an empty string.
        /// </summary>
        public static void Save()
        {
            DraviNixContext context = null;
            DraviNixMasterContext masterMontext = null;
            List<IParameter> parameter = null;

            // Only one context is created. The branches below check the environment again so that
            // each scope uses the context that exists.
            if (ParameterBL.WorkingEnvironment == WorkingEnvironments.Local)
                context = new DraviNixContext();
            else
            {
                masterMontext = new DraviNixMasterContext();
                // The master rows are read into memory once, so each global parameter is matched
                // with an in-memory search instead of a query per property.
                parameter = masterMontext.Parameters.ToList<IParameter>();
            }


            int[] alreadyProcessedIds = new int[200];

            // get emum values and identifiers
            PropertyInfo[] properties = typeof(ParameterBL).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                // Properties without the attribute, such as CompanyInfo or MacAddress, are
                // skipped.
                var descriptionAttributes = property.GetCustomAttributes(typeof(ParameterSettings), false);
                if (descriptionAttributes.Count() == 0)
                    continue;

                ParameterSettings settings = (ParameterSettings)descriptionAttributes[0];

                if (alreadyProcessedIds.Any(i => i == settings.ParameterId))
                    throw new Exception(string.Format("The Id {0} of property {1} is not unique. Remaining parameters are not loaded.", settings.ParameterId, property.Name));

                // Reads the static property; null is passed because there is no instance.
                object value = property.GetValue(null);

                // Global parameters are written only in Master. In Local, this branch does
                // nothing, so local code cannot change shared values through Save.
                if (settings.IsGlobalParameter)
                {
                    if (ParameterBL.WorkingEnvironment == WorkingEnvironments.Master)
                    {
                        // The cast holds because this list came from masterMontext.Parameters in
                        // the Master branch above.
                        MasterData.Parameter para = (MasterData.Parameter)parameter.FirstOrDefault(p => p.ParameterID == settings.ParameterId);
                        if (para == null)
                        {
                            // A new row gets its id, description and scope from the attribute, and
                            // its value is set just below.
                            para = new MasterData.Parameter()
                            {
                                ParameterID = settings.ParameterId,
                                Description = settings.Description,
                                IsGlobalParameter = settings.IsGlobalParameter
                            };
                            masterMontext.Parameters.Add(para);
                        }
                        // Invariant text: 0.05m becomes "0.05", true becomes "True", and an enum
                        // becomes its member name, which matches what Load parses.
                        var currentValue = value != null ? string.Format(CultureInfo.InvariantCulture, "{0}", value): "";
                        // Assigns only when the stored text is empty or differs from the current
                        // text.
                        if (string.IsNullOrEmpty(para.ParameterValue) || !para.ParameterValue.Equals(currentValue))
                            para.ParameterValue = currentValue;
                    }
                }
                else
                {
                    // parameter setting
                    if (ParameterBL.WorkingEnvironment == WorkingEnvironments.Local)
                    {
                        // Queries the local context once per non-global property.
                        Data.Parameter para = context.Parameters.FirstOrDefault(p => p.ParameterID == settings.ParameterId);
                        if (para == null)
                        {
                            para = new Data.Parameter()
                            {
                                ParameterID = settings.ParameterId,
                                Description = settings.Description,
                                IsGlobalParameter = false
                            };
                            context.Parameters.Add(para);
                        }

                        // Always assigns, using the same invariant format as the global branch.
                        para.ParameterValue = value != null ? string.Format(CultureInfo.InvariantCulture, "{0}", value) : "";
                    }
                }
            }


            // One SaveChanges commits all rows created or changed in the loop, and the context is
            // then disposed.
            if (ParameterBL.WorkingEnvironment == WorkingEnvironments.Local)
            {
                context.SaveChanges();
                context.Dispose();
            }
            else
            {
                masterMontext.SaveChanges();
                masterMontext.Dispose();

            }

        }

        /// <summary>
        /// Fills the parameters list from the context that matches WorkingEnvironment. For each
        /// attributed property, it sets the stored value, or the default when no row exists,
        /// converted to the property's type. It then calls Save so that defaults and values are
        /// written back. Any conversion failure throws and leaves later properties unloaded.
        /// </summary>
        public static void Load()
        {
            // DB laden
            if (ParameterBL.WorkingEnvironment == WorkingEnvironments.Local)
            {
                // The context is used only to copy all rows into the list and is disposed at once,
                // so the list holds detached entities.
                var context = new DraviNixContext();
                // localdb connection implementation
                parameters = context.Parameters.ToList<IParameter>();
                context.Dispose();
            }
            else
            {
                var masterContext = new DraviNixMasterContext();
                parameters = masterContext.Parameters.ToList<IParameter>();
                masterContext.Dispose();
            }

            // Fixed capacity of 300 slots: more attributed properties than that would throw
            // IndexOutOfRangeException when the next id is stored. The array starts as zeros, so
            // an id of 0 counts as already used.
            int[] alreadyProcessedIds = new int[300];
            int alreadyProcessedIdspointer = 0;

            PropertyInfo[] properties = typeof(ParameterBL).GetProperties();

            foreach (PropertyInfo property in properties)
            {
                //Sommige properties uitsluiten die niet source kunnen zijn
                var descriptionAttributes = property.GetCustomAttributes(typeof(ParameterSettings), false);
                if (descriptionAttributes.Count() == 0)
                    continue;

                ParameterSettings settings = (ParameterSettings)descriptionAttributes[0];

                if (alreadyProcessedIds.Any(i => i == settings.ParameterId))
                    throw new Exception(string.Format("The Id {0} of property {1} is not unique. Remaining parameters are not loaded.", settings.ParameterId, property.Name));

                // The id is recorded only after passing the check, so the second property with a
                // given id is the one that throws. Which one comes second follows the order
                // returned by GetProperties.
                alreadyProcessedIds[alreadyProcessedIdspointer++] = settings.ParameterId;


                // setting value
                try
                {
                    // Returns the stored text when a row exists. Otherwise it returns the default
                    // as invariant text and, for a non-global parameter, adds an in-memory row.
                    string x = getValue(settings.ParameterId, settings.IsGlobalParameter, settings.Description, settings.DefaultValue);

                    // Empty text leaves the property as it is. On a first load that is the type's
                    // C# default, not the attribute default, so a row stored empty gives 0, false
                    // or null.
                    if (!string.IsNullOrEmpty(x))
                    {
                        // Enum.Parse is case-sensitive here and also accepts a numeric string such
                        // as "2".
                        if (property.PropertyType.IsEnum)
                        {
                            property.SetValue(null, Enum.Parse(property.PropertyType, x));
                        }
                        else
                        {
                            // For nullable properties such as decimal? or int?, the text is
                            // converted to the underlying type, because Convert.ChangeType cannot
                            // target Nullable<T> directly.
                            Type nullType = Nullable.GetUnderlyingType(property.PropertyType);

                            if (nullType == null)
                                property.SetValue(null, Convert.ChangeType(x, property.PropertyType, CultureInfo.InvariantCulture));
                            else
                                property.SetValue(null, Convert.ChangeType(x, nullType, CultureInfo.InvariantCulture));
                        }
                    }
                }
                catch
                {
                    // Every conversion or lookup failure surfaces as this message naming the
                    // property, and loading stops there.
                    throw new Exception( "Error loading parameter " + property.Name);
                }
            }

            // Runs after every load. In Local it creates rows for non-global parameters seen for
            // the first time. In Master it writes all global values back.
            Save(); // persist changes (for as well local as global settings)

            if (ParameterBL.WorkingEnvironment == WorkingEnvironments.Master)
            {
                // Static values on the master entity type, set only in Master: the decimals are
                // fixed at 2 and the comment prefix is copied from the loaded parameter.
                MasterData.Parameter.AmountDecimals = 2;
                MasterData.Parameter.SalesInvoiceStructuredCommentPrefix = SalesInvoiceStructuredCommentPrefix;
            }
        }

        /// <summary>
        /// Built on the first read from the company parameters and then reused. The country name is
        /// a fixed literal rather than being read from CompanyCountryId.
        /// </summary>
        public static CompanyInfo CompanyInfo
        {
            get
            {
                if (_companyInfo == null)
                {
                    _companyInfo = new CompanyInfo()
                    {
                        Name = ParameterBL.CompanyName,
                        Address = ParameterBL.CompanyAddress,
                        Zip = ParameterBL.CompanyZip,
                        City = ParameterBL.CompanyCity,
                        CountryName = "België",
                        Email = ParameterBL.CompanyEmail,
                        MaskAmount = ParameterBL.MaskAmount,
                        MastQuantity = ParameterBL.MaskQuantity,
                        Phone = ParameterBL.CompanyPhone,
                        VatNumber = ParameterBL.CompanyVAT,
                        Website = ParameterBL.CompanyWebsite,
                    };

                    // The logo is read only when an id is set. A missing picture row leaves
                    // CompanyLogo null through the null-conditional call.
                    if (ParameterBL.CompanyLogoId != 0)
                    {
                        using (DraviNixMasterContext masterContext = new DraviNixMasterContext())
                        {
                            // Opens its own master context whatever the current environment, so a
                            // Local setup still needs the master database reachable to show a
                            // logo.
                            _companyInfo.CompanyLogo = masterContext.Pictures.FirstOrDefault(p => p.PictureId == ParameterBL.CompanyLogoId)?.ToImage();
                        }
                    }
                }
                return _companyInfo;
            }
        }

        /// <summary>
        /// Has no attribute, so it is neither loaded nor saved. It stays 0 until code in this
        /// assembly sets it.
        /// </summary>
        public static int VoucherGracePeriodInDays { get; internal set; }

        /// <summary>
        /// Looks up the row by id in the list from the last Load. For example, with no row for
        /// 2030, it returns "0.05" from the double default. Only non-global parameters also get an
        /// in-memory row through setDefault.
        /// </summary>
        private static string getValue(int ParameterId, bool IsGlobalParameter, string Description = null, object DefaultValue = null)
        {
            string returnValue;
            IParameter para = parameters.FirstOrDefault(p => p.ParameterID == ParameterId);

            if (para != null)
            {
                returnValue = para.ParameterValue;
            }
            else
            {
                // Global parameters get no in-memory row here; Save creates them in the master
                // database when running in Master.
                if (!IsGlobalParameter)
                   setDefault(ParameterId, Description, Convert.ToString(DefaultValue, CultureInfo.InvariantCulture), IsGlobalParameter);
                // Convert.ToString turns a null default into an empty string, which Load then
                // skips.
                returnValue = Convert.ToString(DefaultValue, CultureInfo.InvariantCulture);
            }


            return returnValue;
        }

        /// <summary>
        /// Adds an in-memory row holding the default text, as a local or master entity to match the
        /// environment. Nothing is written to a database here; Save writes rows later from its own
        /// context.
        /// </summary>
        private static void setDefault(int ParameterId, string Description, string DefaultValue, bool IsGlobalParameter, Type BaseEnumToGenerateOptionsInParameterDescription = null)
        {
            // Also works as a duplicate guard: a row already in the list for this id is left
            // alone.
            if (DefaultValue != null && !IsGlobalParameter)
            {
                IParameter para = parameters.FirstOrDefault(p => p.ParameterID == ParameterId);
                if (para == null)
                {
                    // When an enum type is passed, its member names are added to the description.
                    // For example, "Mode" with members A, B and C becomes "Mode (A/B/C)". The
                    // separator is empty before the first name and "/" after it.
                    if (BaseEnumToGenerateOptionsInParameterDescription != null)
                    {
                        Description += " (";
                        string sep = "";
                        Enum.GetNames(BaseEnumToGenerateOptionsInParameterDescription).ToList<string>().ForEach(name =>
                        {
                            Description += sep + name;
                            sep = "/";
                        });
                        Description += ")";
                    }

                    // The entity type follows the environment, so the list keeps holding only rows
                    // of the kind Load read.
                    if (WorkingEnvironment == WorkingEnvironments.Local)
                    {
                        para = new Data.Parameter()
                        {
                            ParameterID = ParameterId,
                            Description = Description,
                            ParameterValue = DefaultValue
                        };
                    }
                    else
                    {
                        para = new MasterData.Parameter()
                        {
                            ParameterID = ParameterId,
                            Description = Description,
                            ParameterValue = DefaultValue
                        };

                    }

                    parameters.Add(para);
                }
            }
        }
        /// <summary>
        /// Assigning this is what loads the settings: the setter runs Load, and Load runs Save. It
        /// must be set before any parameter is read, and every assignment reloads, even with the
        /// same value.
        /// </summary>
        public static WorkingEnvironments WorkingEnvironment
        {
            get
            {
                return _workingEnvironment;
            }
            set
            {
                _workingEnvironment = value;
                Load();

            }
        }

        #endregion
 
        #region From V5
        /* Report */

        public static void AddParametersToReport(XtraReport xtraReport)
        {
            // This local array hides the static parameters field; it holds only report name and
            // value pairs. The report name "CompanyBank" is filled from CompanyBank1.
            Tuple<string, object>[] parameters = new Tuple<string, object>[]
          {
                new Tuple<string, object>("CompanyName", CompanyName),
                new Tuple<string, object>("CompanyAddress", CompanyAddress),
                new Tuple<string, object>("CompanyZip", CompanyZip),
                new Tuple<string, object>("CompanyCity", CompanyCity),
                new Tuple<string, object>("CompanyBank", CompanyBank1),
                new Tuple<string, object>("CompanyEmail", CompanyEmail),
                new Tuple<string, object>("CompanyPhone", CompanyPhone),
                new Tuple<string, object>("CompanyVAT", CompanyVAT),
                new Tuple<string, object>("CompanyWebsite", CompanyWebsite)
          };

            // Passes all nine pairs in one call, with values read at the moment this runs.
            ReportHelper.SetParameters(xtraReport, parameters, true);
        }

        /* from V5 Ga verdier op */

        public static string GetValue(ValueNames ValueName, DraviNixMasterContext MasterContext)
        {
            // Returns the raw stored text, or null when no row has this id. No type conversion
            // takes place.
            return MasterContext.Parameters.FirstOrDefault(p => p.ParameterID == (int)ValueName)?.ParameterValue;
        }

        /// <summary>
        /// Finds or creates the master row for the id and stores the value as text. The change is
        /// saved at once on the given context, which the caller keeps owning and disposing.
        /// </summary>
        public static void SetGlobalValue(ValueNames ValueName, object Value, DraviNixMasterContext MasterContext)
        {
            MasterData.Parameter p = MasterContext.Parameters.FirstOrDefault(x => x.ParameterID == (int)ValueName);
            if (p == null)
            {
                p = new MasterData.Parameter();
                // New rows use the enum member name as their description, for example
                // "LastLoggedUserId".
                p.Description = ValueName.ToString();
                p.IsGlobalParameter = false;
                p.ParameterID = (int)ValueName;
                MasterContext.Parameters.Add(p);
            }
            // Uses Value.ToString() with the current culture, unlike the invariant formatting in
            // Save, so a decimal may be written with a comma. A null Value throws
            // NullReferenceException.
            p.ParameterValue = Value.ToString();
            // Saves everything pending on the passed context, not only this row.
            MasterContext.SaveChanges();

        }

        /// <summary>
        /// Same find-or-create-and-save steps as SetGlobalValue, but on the local context and its
        /// entity type.
        /// </summary>
        public static void SetLocalValue(ValueNames ValueName, object Value, DraviNixContext LocalContext)
        {
            DraviNix.Data.Parameter p = LocalContext.Parameters.FirstOrDefault(x => x.ParameterID == (int)ValueName);
            if (p == null)
            {
                p = new DraviNix.Data.Parameter();
                p.Description = ValueName.ToString();
                p.IsGlobalParameter = false;
                p.ParameterID = (int)ValueName;
                LocalContext.Parameters.Add(p);
            }
            p.ParameterValue = Value.ToString();
            LocalContext.SaveChanges();

        }


        #endregion
        
        #region Razor template

        /// <summary>
        /// Collects the company values at call time under fixed keys for use in a Razor template.
        /// The country is the fixed code "BE", not a parameter.
        /// </summary>
        public static DynamicViewBag GetCompanyInfoAsDynamicViewBag()
        {
            DynamicViewBag returnValue = new DynamicViewBag();
            returnValue.AddValue("CompanyName", CompanyName);
            returnValue.AddValue("CompanyAddress", CompanyAddress);
            returnValue.AddValue("CompanyZip", CompanyZip);
            returnValue.AddValue("CompanyCity", CompanyCity);
            returnValue.AddValue("CompanyCountry", "BE");
            returnValue.AddValue("CompanyVAT", CompanyVAT);
            returnValue.AddValue("CompanyPhone", CompanyPhone);
            returnValue.AddValue("CompanyEmail", CompanyEmail);
            returnValue.AddValue("CompanyWebsite", CompanyWebsite);
            return returnValue;
        }
        #endregion

        #region bag of states
        /// <summary>
        /// Per-instance list of (identifier, object, property name) entries registered by
        /// RestoreState and written by SaveStates.
        /// </summary>
        private List<Tuple<string, object, string>> statesToPersist = new List<Tuple<string, object, string>>();

        /// <summary>
        /// Reads the value stored under the object's description key and assigns it to the named
        /// property. The entry is registered for SaveStates whether or not a row was found. The
        /// object must have a Name property and the named property, or the reflection calls throw.
        /// </summary>
        public void RestoreState(string Identifier, object ObjectToRestore, string PropertyToRestore)
        {
            using (DraviNixMasterContext context = new DraviNixMasterContext())
            {
                // The key has the form "[Identifier.Name.Property]". For example, "Main", an
                // object named "grid1" and "Width" give "[Main.grid1.Width]".
                string parameterDescription = getParameterDescription(Identifier, ObjectToRestore, PropertyToRestore);
                MasterData.Parameter p = context.Parameters.FirstOrDefault(x => x.Description == parameterDescription);
                // The stored text is converted with Convert.ChangeType and the current culture, so
                // the target must be a type it can produce from a string, such as int, double or
                // bool.
                if (p != null)
                    ObjectToRestore.GetType().GetProperty(PropertyToRestore).
                        SetValue(ObjectToRestore, Convert.ChangeType(p.ParameterValue, ObjectToRestore.GetType().GetProperty(PropertyToRestore).PropertyType));

                statesToPersist.Add(new Tuple<string, object, string>(Identifier, ObjectToRestore, PropertyToRestore));
            }
        }

        /// <summary>
        /// Writes the current value of every registered property to the master database in a single
        /// SaveChanges. Existing rows are matched by description key. New rows get ids counting up
        /// from the highest id above 1000000.
        /// </summary>
        public void SaveStates()
        {
            using (DraviNixMasterContext context = new DraviNixMasterContext())
            {
                // Only ids above 1000000 are counted, which keeps these rows apart from attributed
                // parameters and ValueNames ids. The rows are sorted and the last one is taken as
                // the highest.
                MasterData.Parameter lastParameter = context.Parameters.Where(x => x.ParameterID > 1000000).OrderBy(x => x.ParameterID).ToList().LastOrDefault();
                // With no such rows, the counter starts at 1000000, so the first new row gets
                // 1000001. With rows 1000001 and 1000004, the next new one gets 1000005.
                int pointer = Convert.ToInt32(lastParameter?.ParameterID ?? 1000000);
                foreach (Tuple<string, object, string> t in statesToPersist)
                {
                    string parameterDescription = getParameterDescription(t.Item1, t.Item2, t.Item3);
                    MasterData.Parameter p = context.Parameters.FirstOrDefault(x => x.Description == parameterDescription);
                    if (p == null)
                    {
                        // add new parameter
                        p = new MasterData.Parameter();
                        // Pre-increment, so each new row takes the next free id.
                        p.ParameterID = ++pointer;
                        p.Description = parameterDescription;
                        context.Parameters.Add(p);
                    }

                    // Stored with ToString() in the current culture. A property value that is null
                    // throws here, before anything is saved.
                    p.ParameterValue = t.Item2.GetType().GetProperty(t.Item3).GetValue(t.Item2).ToString();
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Builds the key that links a stored row to an object property, using the object's Name
        /// property read through reflection.
        /// </summary>
        private static string getParameterDescription(string Identifier, object ObjectToRestore, string PropertyToRestore)
        {
            // GetProperty("Name") returns null for a type without that property, so this call then
            // throws NullReferenceException.
            string name = ObjectToRestore.GetType().GetProperty("Name").GetValue(ObjectToRestore).ToString();
            return "[" + Identifier + "." + name + "." + PropertyToRestore + "]";
        }
        #endregion

    }
}
