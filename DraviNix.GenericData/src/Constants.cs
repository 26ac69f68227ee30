/*
 * Defines shared enumerations for documents, stock, sales, catering, authorisation and menus. Most
 * enums give each member an explicit numeric code inside a block of its own, for example 3051–3052
 * for delivery types and 3060–3069 for delivery states, while ActionStates,
 * ApplicationMenuActions, ButtonEntryModes and DiscountModes number from 0. Members tagged with
 * LocalizedDescription carry Dutch, French and English texts in that argument order; untagged
 * members have no such text.
 */
using DraviNix.GenericData.Entity;
using System;
using System.Drawing;


namespace DraviNix.GenericData
{
    /// <summary>
    /// Casting an int that matches no member still gives a value of the enum type, so converting a
    /// stored code yields an unnamed value rather than an error.
    /// </summary>
    public enum AuthorisationVoucher
    {
        Allow = 1911,
        Deny = 1912,
        DefaultOn = 1913,
        DefaultOff = 1914
    }

    public enum ClosureStates
    {
        [LocalizedDescription("Open", "Ouvert", "Open")]
        Open = 2401,
        [LocalizedDescription("Geaccepteerd", "Accepté", "Accepted")]
        Accepted = 2402
    }

    public enum AuthorisationStandard
    {
        Allow = 1901,
        Deny = 1902,
        RoleBased = 1903
    }

    public enum ButtonEnabledStates
    {
        [LocalizedDescription("Actief", "Actif", "Active")]
        Active = 6301,
        /// <summary>
        /// LoggedOut and Locked have no LocalizedDescription, unlike Active.
        /// </summary>
        LoggedOut = 6302,
        Locked = 6303
    }

    /// <summary>
    /// Only Cancel has a LocalizedDescription.
    /// </summary>
    public enum DocumentActions
    {
        Create = 3041,
        Order = 3042,
        [LocalizedDescription("Annuleren", "Annuler", "Cancel")]
        Cancel = 3043,
        DeliveryCreate = 3044,
        ReOpen = 3045,
        Close = 3046,
        Update = 3047,
        ReceptionCreate = 3048
    }

    public enum DebtSaleModes
    {
        Allow = 2601,
        AllowForSelectedCustomers = 2602,
        Refuse = 2603
    }

    public enum CounterBookSalesTransactions
    {
        Allow = 2811,
        Deny = 2819
    }

    /// <summary>
    /// Codes run consecutively from 8101 to 8118, with UnKnown set apart at 8199.
    /// </summary>
    public enum EntityTypes
    {
        Product = 8101,
        Company = 8102,
        ProductCollection = 8103,
        SalesOrderDetail = 8104,
        ReceptionDetail = 8105,
        PurchaseOrderDetail = 8106,
        ProductStock = 8107,
        PosClosure = 8108,
        SalesTransactionDetail = 8109,
        LanmetoWorkOrder = 8110,
        User = 8111,
        SalesInvoiceDetail = 8112,
        SalesInvoice = 8113,
        LanmetoContract = 8114,
        DeliveryDetail = 8115,
        MiscStock = 8116,
        MiscStockDetail = 8117,
        TransferDetail = 8118,
        UnKnown = 8199

    }

    public enum DiscountModes
    {
        /// <summary>
        /// Numbered 0–2, so the default value is ShowOnlyNetAmount.
        /// </summary>
        ShowOnlyNetAmount=0,
        ShowNetAmountWithInfoLine=1,
        ShowGrossAmountWithDiscountLine=2
    }

    public enum CateringTableTypes
    {
        Table=6391,
        MemoTicket=6392
    }

    public enum CateringTableModes
    {
        Off = 6321,
        Local = 6322,
        Master = 6323
    }
    public enum AllowModes
    {
        Allow = 2501,
        Notify = 2502,
        Deny = 2503
    }

    /// <summary>
    /// No explicit values, so Ok is 0 and therefore the value of any ActionStates field or property
    /// that was never assigned.
    /// </summary>
    public enum ActionStates
    {
        Ok,
        Warning,
        Error,
        Undefined,
        ActionPending
    };

    /// <summary>
    /// ReadyToSend and Invoiced have no LocalizedDescription; the other eight members do.
    /// </summary>
    public enum DeliveryStates
    {
        [LocalizedDescription("Levering bevestigd", "Livraison confirmée", "Delivery confirmed")]
        DeliveryConfirmed = 3060,
        [LocalizedDescription("Open", "Ouvert", "Open")]
        Open = 3061,
        ReadyToSend = 3062,
        [LocalizedDescription("Verzonden", "Envoyé", "Sent")]
        Sent = 3063,
        Invoiced = 3064,
        [LocalizedDescription("Gedeeltelijk geleverd", "Livré partiellement", "Partially delivered")]
        PartiallyDelivered = 3065,
        [LocalizedDescription("Geannuleerd met reden", "Annulé avec motif", "Cancelled with reason")]
        CancelledWithReason = 3066,
        [LocalizedDescription("Retour onderweg", "Retour en cours", "Returning stock")]
        ReturningStock = 3067,
        [LocalizedDescription("Retour ontvangen", "Retour reçu", "Stock returned")]
        StockReturned = 3068,
        [LocalizedDescription("Geannuleerd", "Annulé", "Cancelled")]
        Cancelled = 3069
    }

    /// <summary>
    /// SHOULD ONLY BE USED IN TABLE ADDRESS/ADDRESSTYPES 
    /// THE CODES ARE NOT DYNAMIC SINCE A COUPLE OF PRE-DEFINED TYPES CAN/WILL BE USED IN THE CODE
    /// </summary>
    public enum AddressTypes
    {
        /// <summary>
        /// Codes 2204–2206 are skipped; the three custom types start at 2207.
        /// </summary>
        [LocalizedDescription("Postadres", "Adresse postal", "Postal address")]
        Postal = 2201,
        [LocalizedDescription("Factuuradres", "Adresse de facturation", "Invoice address")]
        Invoice = 2202,
        [LocalizedDescription("Leveringsadres", "Adresse de livraison", "Delivery address")]
        Delivery = 2203,
        [LocalizedDescription("Adres 1", "Adresse 1", "Address 1")]
        Custom1 = 2207,
        [LocalizedDescription("Adres 2", "Adresse 2", "Address 2")]
        Custom2 = 2208,
        [LocalizedDescription("Adres 3", "Adresse 3", "Address 3")]
        Custom3 = 2209
    }

    public enum DeleteStates
    {
        [LocalizedDescription("Actief", "Actif", "Active")]
        Active = 2001,
        [LocalizedDescription("Gewist", "Effacé", "Deleted")]
        Deleted = 2002
    }

    public enum DeliveryTypes
    {
        [LocalizedDescription("Levering", "Livraison", "Delivery")]
        Delivery = 3051,
        [LocalizedDescription("Retour", "Retour", "Return")]
        Return = 3052
    }

    public enum CommercialActionTypes
    {
        GlobalDiscountRate = 5001,
        GlobalDiscountAmount = 5002,
        Promotion = 5003,
        VolumeDiscountRate = 5004,
        VolumeDiscountAmount = 5005,
        NoInvoicing = 5006,
        Bundle = 5007
    }

    public enum CommercialActionStates
    {
        Proposal = 5201,
        [LocalizedDescription("Actief", "Actif", "Active")]
        Active = 5202,
        [LocalizedDescription("Inactief", "Inactif", "Inactive")]
        Inactive = 5203
    }

    public enum CommercialActionTriggerModes
    {
        Manual = 5101,
        Automatic = 5102,
        Barcode = 5103
    }

    public enum AttributeTypes
    {
        Normal = 3701,
        Measure = 3702,
        Color = 3703,
        Brand = 3704,
        MultiChoiceVariable = 3705,
        SingleChoiceVariable = 3706,
        Undefined = 3709
    }

    public enum ApplicationMenuTypes
    {
        Heading = 7901,
        Form = 7902,
        Separator = 7903,
        Action = 7904
    }

    public enum ApplicationMenuActions
    {
        Exit,
        CheckForUpdates,
        /// <summary>
        /// LoadCodes is the only action tagged with a RoleCategory, here the System category.
        /// </summary>
        [RoleCategory(RoleCategories.System)]
        LoadCodes,
        Report
    }

    public enum ErrorCodes
    {
        /// <summary>
        /// Succes is 0 and so also the default; the failure codes sit in the 9001 block.
        /// </summary>
        Succes = 0,
        CannotUpdateDeletedLine = 9001,
        CannotUpdateCorrectionLine = 9002,
        CannotUpdateThisLine = 9003
    }

    public enum LanmetoWorkOrderStates
    {
        Open = 10001,
        Finished = 10002,
        Assigned = 10003,
        Closed = 10009
    }

    public enum LanmetoWorkExecutionTypes
    {
        Repair = 10201,
        Maintenance = 10202,
        Installation = 10203,
        Training = 10204,
        Other = 10209
    }

    public enum LanmetoWorkExecutionLocations
    {
        Home = 10101,
        AtCustomer = 10102
    }

    public enum LanmetoWorkExecutionResults
    {
        Solved = 10301,
        Unsolved = 10302,
        MachineIsObsolete = 10303
    }

    /// <summary>
    /// BEWARE THIS BOM TYPE REFLECTS TO V_PICK_RECEIPT_HEADER_CORE_STANDARD_AND_BOM
    /// </summary>
    public enum BomTypes
    {
        ParentOnly = 2101,
        ExplodeParentIsLeading = 2102,
        ExplodeChildrenAreLeading = 2103,
        ExplodeChildrenOnly = 2104,
        ExplodeAll = 2105,
        NA = 2109
    }

    public enum ButtonEntryModes
    {
        /// <summary>
        /// Numbered from 0, so EntryValueIsQuantity is the default.
        /// </summary>
        EntryValueIsQuantity,
        EntryValueIsPrice
    }

    public enum BackOrderStates
    {
        [LocalizedDescription("Open", "Ouvert", "Open")]
        Open = 6351,
        BackOrdersCancelled = 6352
    }
}
