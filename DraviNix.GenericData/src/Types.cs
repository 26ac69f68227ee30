/*
 * Declares the program's shared code lists as enums: log levels, fixed attribute ids, COID lists,
 * states, types, unit codes and till action ids. Most lists take their own block of four-digit
 * codes, so the tens group separates related lists, for example 3111 for MiscStockStates and 3121
 * for ReceptionStates. LogDetails, WorkingEnvironments and SalesPriceCalculationMethods start at
 * zero, and the button sources and SalesActions use three-digit ids. Many members carry a
 * LocalizedDescription with Dutch, French and English text next to the name. The types share no
 * state and need no call order, but the numbers are what stored data holds, so no existing value
 * may change.
 */
using System;
using System.Linq;
using System.ComponentModel;


namespace DraviNix.GenericData
{
    /// <summary>
    /// Ordered levels, so a numeric comparison can check whether a level includes another.
    /// </summary>
    public enum LogDetails
    {
        /// <summary>
        /// A field of this type that is never set holds 0, which is None. A check such as level
        /// &gt;= Standard is then false.
        /// </summary>
        None = 0,
        Standard = 1,
        /// <summary>
        /// Under a numeric comparison Detailed (2) &gt;= Standard (1) holds, so a Detailed setting
        /// passes every check that Standard passes, and Debug (3) passes them all.
        /// </summary>
        Detailed = 2,
        Debug = 3
    }

    /// <summary>
    /// Fixed attribute ids in the 98xx range.
    /// </summary>
    public enum SystemAttributes
    {
        /// <summary>
        /// The ids 9801 to 9803 run consecutively, and code that matches on them depends on these
        /// exact numbers.
        /// </summary>
        WarehouseSpecificInvoiceReportDefintionId = 9801,
        VatRegimeId = 9802,
        SourceEpcisDataSender = 9803,
        /// <summary>
        /// NA jumps to 9819, which leaves 9804 to 9818 unassigned within the block.
        /// </summary>
        NA = 9819
    }

    #region COIDS

    /// <summary>
    /// COID codes: each list uses its own numeric block, so a value identifies its list; keep new
    /// members inside the block.
    /// </summary>
    public enum PriceListStates
    {
        /// <summary>
        /// The localized text sits in the attribute, apart from the member name that Enum.Parse and
        /// ToString use. Wording can change without touching stored values or parsing.
        /// </summary>
        [LocalizedDescription(nl: "Actief", fr: "Actif", en: "Active")]
        Active = 1001,
        [LocalizedDescription(nl: "Inactief", fr: "Inactif", en: "Inactive")]
        Inactive = 1002
    }

    /// <summary>
    /// CrossSell (2021) and UpSell (2022) carry no LocalizedDescription, unlike every other member
    /// of this list.
    /// </summary>
    public enum ProductRelationTypes
    {
        CrossSell = 2021,
        UpSell = 2022,
        [LocalizedDescription(nl: "Verbruik",fr:"Consomable",en:"Consumable")]
        Consumable = 2023,
        /// <summary>
        /// The English text reuses the Dutch word.
        /// </summary>
        [LocalizedDescription(nl: "Batterij", fr: "Batterie", en: "Batterij")]
        Battery = 2024,
        [LocalizedDescription(nl: "Wisselstuk", fr: "Pièce de rechange", en: "Sparepart")]
        SparePart = 2025,
        [LocalizedDescription(nl: "Accessoire", fr: "Accessoire", en: "Accessory")]
        Accessory = 2026,
        [LocalizedDescription(nl: "Gerelateerd", fr: "Relaté", en: "Related")]
        Related = 2027,
        /// <summary>
        /// 2028 is skipped here, so do not assume the codes run consecutively.
        /// </summary>
        [LocalizedDescription(nl: "Andere", fr: "Autre", en: "Other")]
        Other = 2029
    }

    /// <summary>
    /// ProductStates takes 2011 to 2013, directly below the 2021 block of ProductRelationTypes. The
    /// tens digit keeps the two lists apart inside the 20xx range.
    /// </summary>
    public enum ProductStates
    {
        [LocalizedDescription(nl: "Actief", fr: "Actif", en: "Active")]
        Active = 2011, 
        [LocalizedDescription(nl: "Einde collectie", fr: "Fin de collection", en: "End of life")]
        EndOfLife = 2012,
        [LocalizedDescription(nl: "In ontwikkeling", fr: "En développement", en: "In development")]
        Development = 2013
    }

    /// <summary>
    /// Casting any int to this enum succeeds in C#, so a stored 3093 becomes an unnamed
    /// SalesDetailTypes value without error. Enum.IsDefined is what rejects it.
    /// </summary>
    public enum SalesDetailTypes
    {
        Normal = 3091,
        NoInvoicing = 3092
    }

    /// <summary>
    /// An unset field of this type holds 0, which names no member, because the codes start at 3031.
    /// Enum.GetValues returns 3031 to 3038 in the same order as declared here.
    /// </summary>
    public enum SalesOrderStates
    {
        [LocalizedDescription(nl: "Open", fr: "Ouvert", en: "Open")]
        Open = 3031,
        [LocalizedDescription(nl: "Besteld", fr: "Commandé", en: "Ordered")]
        Ordered = 3032,
        [LocalizedDescription(nl: "Geannuleerd", fr: "Annulé", en: "Cancelled")]
        Cancelled = 3033,
        [LocalizedDescription(nl: "Gedeelt. gelev.", fr: "Livré partiel.", en: "Partially delivered")]
        PartialDelivery = 3034,
        [LocalizedDescription(nl: "Geleverd", fr: "Livré", en: "Delivered")]
        Delivered = 3035,
        [LocalizedDescription(nl: "Gesloten", fr: "Cloturé", en: "Closed")]
        Closed = 3036,
        [LocalizedDescription(nl: "Klaargezet", fr: "Préparé", en: "Prepared")]
        Prepared = 3037,
        [LocalizedDescription(nl: "Verwijderd", fr: "Supprimé", en: "Removed")]
        Removed = 3038
    }

    /// <summary>
    /// Quote 3021 and Order 3022 sit one tens group below SalesOrderStates (3031) in the 30xx area.
    /// </summary>
    public enum SalesOrderTypes
    {
        [LocalizedDescription(nl: "Offerte", fr: "Offre", en: "Quote")]
        Quote = 3021,
        [LocalizedDescription(nl: "Bestelling", fr: "Commande", en: "Order")]
        Order = 3022
    }

    /// <summary>
    /// AllowSales 3001 and RefuseSales 3002 open the 30xx area. InvoiceTypes follows at 3011.
    /// </summary>
    public enum SalesStates
    {
        AllowSales = 3001,
        RefuseSales = 3002
    }

    public enum Priorities
    {
        /// <summary>
        /// Low, Medium and High rise from 2301 to 2303. Undefined (2309) is larger than all three,
        /// so a numeric test such as value &gt;= High also matches Undefined.
        /// </summary>
        [LocalizedDescription(nl: "Laag", fr: "Bas", en: "Low")]
        Low = 2301,
        [LocalizedDescription(nl: "Medium", fr: "Medium", en: "Medium")]
        Medium = 2302,
        [LocalizedDescription(nl: "Hoog", fr: "Haut", en: "High")]
        High = 2303,
        /// <summary>
        /// Undefined ends in 9 like other catch-all codes (3309, 3809, 2709).
        /// </summary>
        [LocalizedDescription(nl: "Onbepaald", fr: "Indéfini", en: "Undefined")]
        Undefined = 2309
    }

    /// <summary>
    /// Open was added last as 3206 and so does not follow lifecycle order; never sort these codes
    /// by value.
    /// </summary>
    public enum PurchaseOrderStates
    {
        /// <summary>
        /// Enum.GetValues sorts by value, 3201 to 3206, so it also lists Open after Closed.
        /// </summary>
        [LocalizedDescription(nl: "Besteld", fr: "Commandé", en: "Ordered")]
        Ordered = 3201,
        [LocalizedDescription(nl: "Geannuleerd", fr: "Annulé", en: "Cancelled")]
        Cancelled = 3202,
        [LocalizedDescription(nl: "Gedeelt. ontv.", fr: "Reçu partiel.", en: "Partially received")]
        PartialReception = 3203,
        [LocalizedDescription(nl: "Ontvangen", fr: "Reçu", en: "Received")]
        Received = 3204,
        [LocalizedDescription(nl: "Gesloten", fr: "Cloturé", en: "Closed")]
        Closed = 3205,
        [LocalizedDescription(nl: "Open", fr: "Ouvert", en: "Open")]
        Open = 3206
    }

    /// <summary>
    /// The codes 3221 to 3223 run without gaps, one tens group above PurchaseOrderStates in the
    /// 32xx area.
    /// </summary>
    public enum InvoicingStates
    {
        WaitingForApproval = 3221,
        WaitingForInvoicing = 3222,
        Invoiced = 3223
    }

    /// <summary>
    /// Invoice 3011 and CreditNote 3012 fill the 301x group, between SalesStates and
    /// SalesOrderTypes.
    /// </summary>
    public enum InvoiceTypes
    {
        [LocalizedDescription(nl: "Factuur", fr: "Facture", en: "Invoice")]
        Invoice = 3011,
        [LocalizedDescription(nl: "Kredietnota", fr: "Note de crédit", en: "Credit note")]
        CreditNote = 3012
    }

    /// <summary>
    /// InventoryTypes (3401 to 3403) and InventoryProductTypes (3411 to 3413) share the 34xx area
    /// and are split only by the tens digit.
    /// </summary>
    public enum InventoryTypes
    {
        Partial = 3401,
        Complete = 3402,
        ByWarehouse = 3403
    }

    public enum InventoryProductTypes
    {
        NormalCounting = 3411,
        RestartCounting = 3412,
        ResetToZero = 3413
    }

    /// <summary>
    /// Canceled takes 3309 and leaves a gap after Ended.
    /// </summary>
    public enum InventoryStates : int
    {
        /// <summary>
        /// New has no LocalizedDescription, unlike the other three members.
        /// </summary>
        New = 3301,
        [LocalizedDescription(nl: "Actief", fr: "Actif", en: "Active")]
        Active = 3302,
        [LocalizedDescription(nl: "Beeindigd", fr: "Terminé", en: "Ended")]
        Ended = 3303,
        /// <summary>
        /// With Canceled at 3309, the range test value &gt;= 3301 &amp;&amp; value &lt;= 3303
        /// covers New to Ended and leaves Canceled out.
        /// </summary>
        [LocalizedDescription(nl: "Geannuleerd", fr: "Annulé", en: "Cancelled")]
        Canceled = 3309,
    }

    /// <summary>
    /// ImageSources (8001 to 8003) and MoneyTypes (8011, 8012) share the 80xx area, one tens group
    /// each.
    /// </summary>
    public enum ImageSources
    {
        FromItem = 8001,
        ButtonDefinition = 8002,
        FromUri = 8003
    }

    /// <summary>
    /// LabelLayouts uses 3601 to 3603, while LabelTypes uses 6331 to 6334, so the two label lists
    /// are far apart in code space.
    /// </summary>
    public enum LabelLayouts
    {
        IndividualStandard = 3601,
        RayonStandard = 3602,
        Custom1 = 3603
    }

    public enum LabelTypes
    {
        NoLabel = 6331,
        IndividualLabel = 6332,
        RayonLabel = 6333,
        /// <summary>
        /// Both is a code of its own, not a flag combination. For example, 6332 | 6333 gives 6333,
        /// not 6334, so bitwise tests on these values do not work.
        /// </summary>
        Both = 6334
    }

    public enum MoneyTypes
    {
        Coin = 8011,
        Note = 8012
    }

    /// <summary>
    /// Open is 3111 here and 3121 in ReceptionStates, so equal member names across lists do not
    /// mean equal numbers.
    /// </summary>
    public enum MiscStockStates
    {
        [LocalizedDescription(nl: "Open", fr: "Ouvert", en: "Open")]
        Open = 3111,
        [LocalizedDescription(nl: "Geaccepteerd", fr: "Accepté", en: "Accepted")]
        Accepted = 3112,
        [LocalizedDescription(nl: "Geannuleerd", fr: "Annulé", en: "Cancelled")]
        Cancelled = 3113
    }

    public enum ReceptionStates
    {
        [LocalizedDescription(nl: "Open", fr: "Ouvert", en: "Open")]
        Open = 3121,
        [LocalizedDescription(nl: "Geaccepteerd", fr: "Accepté", en: "Accepted")]
        Accepted = 3122,
        [LocalizedDescription(nl: "Geannuleerd", fr: "Annulé", en: "Cancelled")]
        Cancelled = 3123
    }

    /// <summary>
    /// The codes run 3081 to 3087, and Deleted (3084) lies between Sent and Received. A numeric
    /// check such as value &gt;= Sent therefore also takes in Deleted.
    /// </summary>
    public enum TransferStates
    {
        [LocalizedDescription(nl: "Open", fr: "Ouvert", en: "Open")]
        Open = 3081,
        [LocalizedDescription(nl: "Klaar voor verzending", fr: "Prêt pour expédition", en: "Prepared")]
        Prepared = 3082,
        [LocalizedDescription(nl: "Verzonden", fr: "Envoyé", en: "Sent")]
        Sent = 3083,
        [LocalizedDescription(nl: "Gewist", fr: "Effacé", en: "Deleted")]
        Deleted = 3084,
        [LocalizedDescription(nl: "Ontvangen", fr: "Reçu", en: "Received")]
        Received = 3085,
        [LocalizedDescription(nl: "Geaccepteerd", fr: "Accepté", en: "Accepted")]
        Accepted = 3086,
        [LocalizedDescription(nl: "Verwerkt", fr: "Traité", en: "Processed")]
        Processed = 3087
    }
    #endregion COIDS

    #region Generic

    /// <summary>
    /// The codes 3501 to 3505 fill the 35xx block, between the 34xx inventory lists and the 36xx
    /// label layouts.
    /// </summary>
    public enum LabelRequestSources
    {
        Manual = 3501,
        Reception = 3502,
        FromMobile = 3503,
        FromImport = 3504,
        Generated = 3505
    }

    public enum PackagingTypes
    {
        Container = 6341,
        Palet = 6342,
        OuterCarton = 6343,
        InnerCarton = 6344,
        Unit = 6345,
        UnitMounted = 6346
    }

    /// <summary>
    /// RoundingModes takes the 637x group of the 63xx area. LabelTypes is 633x, PackagingTypes
    /// 634x, VoucherTypes 636x and VoucherTransactionTypes 638x.
    /// </summary>
    public enum RoundingModes
    {
        [LocalizedDescription(nl: "Niet afronden", fr: "Pas arrondir", en: "Do not round")]
        DoNotRound = 6371, 
        [LocalizedDescription(nl: "Afronden", fr: "Arrondir", en: "Round")]
        Round = 6372
    }

    /// <summary>
    /// Normal and NormalUndeleteable sit in the 61xx block while the others use 31xx; changing
    /// either breaks stored data.
    /// </summary>
    public enum SalesTransactionDetailStates
    {
        /// <summary>
        /// Enum.GetValues sorts by value, so it yields Deleted 3102, Corrected, Correction, then
        /// Normal 6101 and NormalUndeleteable 6102. Declaration order is lost.
        /// </summary>
        Normal = 6101,
        Deleted = 3102,
        Corrected = 3103,
        Correction = 3104,
        NormalUndeleteable = 6102
    }
    
    /// <summary>
    /// Parked transactions are set aside and can still be resumed, unlike Deleted ones.
    /// </summary>
    public enum SalesTransactionStates
    {
        /// <summary>
        /// The five states run 6001 to 6005. SalesTransactionProcessStates continues the 60xx area
        /// at 6011 and LoginModes at 6021.
        /// </summary>
        Normal = 6001,
        Parked = 6002,
        Deleted = 6003,
        CounterBookingForInvoicing = 6004,
        CounterBookedForInvoicing = 6005
    }

    public enum SalesTransactionProcessStates
    {
        [LocalizedDescription(nl: "Actief", fr: "Actif", en: "Active")]
        Active = 6011,
        /// <summary>
        /// LoggedOut and Locked carry no LocalizedDescription; only Active has one.
        /// </summary>
        LoggedOut = 6012,
        Locked = 6013
    }

    /// <summary>
    /// Undefined takes the first code of this list, 6311, rather than a code ending in 9.
    /// </summary>
    public enum TableShapes
    {
        Undefined = 6311,
        Square = 6312,
        Rectangle = 6313,
        Round = 6314
    }

    public enum VariableTypes
    {
        Numeric = 4001,
        String = 4002,
        Date = 4003,
        Lookup = 4004,
        YesNo = 4005
    }

    /// <summary>
    /// Local and Master are plain 0 and 1 rather than codes, so they are distinct from the COIDs.
    /// </summary>
    public enum WorkingEnvironments
    {
        Local = 0,
        Master = 1
    }
    #endregion Generic

    #region STATES

    /// <summary>
    /// LoginModes takes 6021 to 6023, one tens group above SalesTransactionProcessStates.
    /// </summary>
    public enum LoginModes
    {
        NoLoginRequired = 6021,
        LoginOnce = 6022,
        LoginForEachSale = 6023
    }

    #endregion STATES

    #region TYPES

    /// <summary>
    /// The codes 2801 to 2803 fill the 28xx block. PosSalesClosingDefaultDates uses 29xx next to
    /// it.
    /// </summary>
    public enum NegativePayments
    {
        Allow = 2801,
        OnlyWhenNoSales = 2802,
        Deny = 2803
    }

    /// <summary>
    /// Drives how a sales detail line is read; Undefined is 6209 and not a catch-all 9 code.
    /// </summary>
    public enum SalesTransactionDetailTypes
    {
        /// <summary>
        /// The run 6201 to 6217 has no gaps, so CommentLine (6210) and the later types follow
        /// Undefined directly. GlobalDiscountRate and GlobalDiscountAmount are separate codes, 6203
        /// and 6204.
        /// </summary>
        Product = 6201,
        Payment = 6202,
        GlobalDiscountRate = 6203,
        GlobalDiscountAmount = 6204,
        MoneyIN = 6205,
        MoneyOUT = 6206,
        BankTransfer = 6207,
        Voucher = 6208,
        Undefined = 6209,
        CommentLine = 6210,
        PaidOut = 6211,
        SalesTransactionShutdown = 6212,
        RoundingUnbalance = 6213,
        Service = 6214,
        LoyaltyPointsCollected = 6215,
        LoyaltyPointsUsed = 6216,
        CorrectionLine = 6217
    }

    /// <summary>
    /// The tens digit groups the dimension (weight, length, volume, area, time) and the last digit
    /// orders the scale within it; Piece stands alone.
    /// </summary>
    public enum Units
    {
       /// <summary>
       /// Piece is the only member in tens group 0. For example, KiloGram 7014 is group 1 position
       /// 4, and Litre 7034 is group 3 position 4. The position digit carries no conversion factor,
       /// so converting between units needs factors kept elsewhere.
       /// </summary>
       Piece = 7001, 
       Gram = 7011,
       DeciGram = 7012,
       HectoGram = 7013,
       KiloGram = 7014,
       Ton = 7015,
       MilliMetre = 7021,
       CentiMeter = 7022,
       DeciMeter = 7023,
       Metre = 7024,
       DecaMeter = 7025,
       HectoMeter = 7026,
       Kilometer = 7027,
       MilliLitre = 7031,
       CentiLitre = 7032,
       DeciLitre = 7033,
       Litre = 7034,
       DecaLitre = 7035,
       HectoLitre = 7036,
       SquareMilliMetre = 7041,
       SquareCentiMeter = 7042,
       SquareDeciMeter = 7043,
       SquareMetre = 7044,
       SquareDecaMeter = 7045,
       SquareHectoMeter = 7046,
       SquareKilometer = 7047,
       CubicMilliMetre = 7051,
       CubicCentiMeter = 7052,
       CubicDeciMeter = 7053,
       CubicMetre = 7054,
       CubicDecaMeter = 7055,
       CubicHectoMeter = 7056,
       CubicKilometer = 7057,
       /// <summary>
       /// Time units 7061 to 7067 follow the same group and position pattern. The steps from Second
       /// to Year are not one fixed factor, so only the order of the codes can be relied on.
       /// </summary>
       Second = 7061,
       Minute = 7062,
       Hour = 7063,
       Day = 7064,
       Week = 7065,
       Month = 7066,
       Year = 7067
    }
    #endregion TYPES

    #region More States

    /// <summary>
    /// 207 and 208 are unused; AllItems is 209.
    /// </summary>
    public enum LayoutProfileContainerButtonSources
    {
        /// <summary>
        /// These three-digit values do not overlap the SalesActions ids (101 to 167 and 701 to
        /// 704).
        /// </summary>
        SingleButton = 201,
        ProductCategory = 202,
        ProductFamily = 203,
        ProductDepartment = 204,
        ProductBrand = 205,
        ScaleDisplay = 206,
        AllItems = 209
    }

    public enum PosSalesClosingDefaultDates
    {
        /// <summary>
        /// Auto 2901, Today 2902 and Yesterday 2903 open the 29xx block.
        /// </summary>
        Auto = 2901,
        Today = 2902,
        Yesterday = 2903
    }

    public enum LoyaltyCardResultTypes
    {
        /// <summary>
        /// The loyalty lists each take a tens group of the 38xx block: states 380x, trigger types
        /// 381x, result types 382x and collect-sales states 383x.
        /// </summary>
        DiscountAmount = 3821,
        DiscountAmountPerPoint = 3822,
        DiscountRateOnCollectorSale = 3823,
        DiscountRateOnCollectedSales = 3824
    }

    /// <summary>
    /// Excluded (3808) is listed before Collector (3803), so declaration order does not follow
    /// value order.
    /// </summary>
    public enum LoyaltyCardStates
    {
        Open = 3801,
        Collected = 3802,
        Excluded = 3808,
        Collector = 3803,
        /// <summary>
        /// Enum.GetValues sorts by value, so it returns Open, Collected, Collector, Excluded, NA.
        /// </summary>
        NA = 3809
    }

    public enum LoyaltyCardCollectSalesStates
    {
        IncludeCollectSaleGrossAmount = 3831,
        IncludeCollectSaleNetAmount = 3832,
        ExcludeCollectSale = 3833
    }

    public enum LoyaltyCardTriggerTypes
    {
        /// <summary>
        /// NA is 3811 here, the first code of the list, while LoyaltyCardStates.NA is 3809. A test
        /// for NA must use the member of the list in question.
        /// </summary>
        NA = 3811,
        SalesCountTriggered = 3812,
        TotalAmountTriggered = 3813,
        TotalPointsTriggered = 3814
    }

    public enum RefundModes
    {
        /// <summary>
        /// Refund, Debt and Voucher take 2701 to 2703. Undefined at 2709 leaves 2704 to 2708 free.
        /// </summary>
        Refund = 2701,
        Debt = 2702,
        Voucher = 2703,
        Undefined = 2709
    }


    public enum ReportTypes
    {
        /// <summary>
        /// Report 8201 and Labels 8202 are the two codes in the 82xx block.
        /// </summary>
        Report = 8201,
        Labels = 8202
    }

    public enum RoleCategories
    {
        /// <summary>
        /// The codes 9901 to 9908 run consecutively in the 99xx block, just above the 98xx
        /// SystemAttributes.
        /// </summary>
        Product = 9901,
        Purchase = 9902, 
        Sales = 9903,
        Stock = 9904,
        MasterData = 9905,
        Accounting = 9906,
        Pos = 9907,
        System = 9908
    }

    /// <summary>
    /// PosSale is 3080, which is also TransferStates.Open; the code lists are read per list, not
    /// globally.
    /// </summary>
    public enum StockTransactionTypes
    {
        /// <summary>
        /// PurchaseOrder 3071 through PosSale 3080 form a gap-free run of ten codes.
        /// </summary>
        [LocalizedDescription(nl: "Aankooporder", fr: "Commande d'achat", en: "Purchase order")]
        PurchaseOrder = 3071,
        [LocalizedDescription(nl: "Ontvangst", fr: "Réception", en: "Reception")]
        Reception = 3072,
        [LocalizedDescription(nl: "Divers IN", fr: "Divers IN", en: "Misc IN")]
        MiscStockIn = 3073,
        [LocalizedDescription(nl: "Divers OUT", fr: "Divers OUT", en: "Misc OUT")]
        MiscStockOut = 3074,
        [LocalizedDescription(nl: "Transfert IN", fr: "Transfer IN", en: "Transfer IN")]
        TransferIn = 3075,
        [LocalizedDescription(nl: "Transfert OUT", fr: "Transfer OUT", en: "Transfer OUT")]
        TransferOut = 3076,
        [LocalizedDescription(nl: "Verkooporder", fr: "Commande de vente", en: "Salesorder")]
        SalesOrder = 3077,
        [LocalizedDescription(nl: "Levering", fr: "Livraison", en: "Delivery")]
        Delivery = 3078,
        [LocalizedDescription(nl: "Zet op leveringsbon", fr: "Créer livraison", en: "Create delivery")]
        PutOnDeliveryNote = 3079,
        /// <summary>
        /// The French text is kept exactly as it is shown to users.
        /// </summary>
        [LocalizedDescription(nl: "Kasverkoop", fr: "Vented de caisse", en: "Pos sale")]
        PosSale = 3080
    }
    #endregion More States

    #region support_types

    /// <summary>
    /// Zero-based values, unlike the COID lists.
    /// </summary>
    public enum SalesPriceCalculationMethods
    {
        /// <summary>
        /// With values 0 to 3, these can index a four-element array directly. An unset field of
        /// this type holds MarginOnSalesPrice.
        /// </summary>
        MarginOnSalesPrice = 0,
        MarginOnPurchasePrice = 1,
        MarkUpBeforeVat = 2,
        MarkUpAfterVat = 3
    }

    public enum VoucherTransactionTypes
    {
        /// <summary>
        /// Out is 6381 and In is 6382. VoucherTypes uses the 636x group just below.
        /// </summary>
        Out = 6381,
        In = 6382
    }

    public enum VoucherTypes
    {
        GiftVoucher = 6361,
        DebtVoucher = 6362
    }

    #endregion

    #region EIDS 

    /// <summary>
    /// Till button action ids; 132 to 134 are unused and the scale actions start at 701, so check
    /// the ranges before adding a value.
    /// </summary>
    public enum SalesActions
    {
        /// <summary>
        /// Apart from the gap, the ids rise one by one from Enter 101 to ApplyPriceExvat 167.
        /// TableManagement resumes the run at 135.
        /// </summary>
        Enter = 101,
        Plus = 102,
        Minus = 103,
        CustomFunction1 = 104,
        CloseSale = 105,
        CancelSale =106,
        DeleteLine = 107,
        ApplyQuantity = 108,
        ApplyPrice = 109,
        Product = 110,
        ProductSearch = 111,
        Payment = 112,
        Customer = 113,
        CustomerSearch = 114,
        ChangePage = 115,
        Undefined = 116,
        OpenDrawer = 117,
        Balance = 118,
        CashSpecial = 119,
        LineDiscountRate = 120,
        LineDiscountAmount = 121,
        GlobalDiscountRate = 122,
        GlobalDiscountAmount = 123,
        Logout = 124,
        Login = 125,
        MoneyInOut = 126,
        MoneyToBank = 127,
        ToggleDineInTakeAway = 128,
        ToggleInvoice = 129,
        LockPos = 130,
        SelectTable = 131,
        TableManagement = 135,
        ClockOn= 136,
        ClockOff = 137,
        ElectronicPayment = 138,
        PrintInvoice = 139,
        ToggleTraining = 140,
        XReportFinancial = 141,
        XReportUser = 142,
        ZReportFinancial = 143,
        ZReportUser = 144,
        LinkToXZReports = 145,
        ParkTable = 146,
        PrintProForma = 147,
        ProductDescription = 148,
        Refund = 149,
        Debt = 150,
        Voucher = 151,
        CommercialActionActivate  = 152,
        CommercialActionDeactivate  = 153,
        DeleteSale = 154,
        SalesTransactionSearch = 155,
        SalesOrderCreate = 156,
        SalesOrderGet = 157,
        KeyPress = 158,
        ElectronicPaymentReprintTicket = 159,
        GenerateDeliveryNote = 160,
        ToggleTicketLanguage = 161,
        AddComment = 162,
        ReprintLastTicket = 163,
        ShowCustomersCreditState = 164,
        BalanceMinusRemainingCredit = 165,
        ToggleCustomerDisplay = 166,
        ApplyPriceExvat = 167,
        /// <summary>
        /// All four scale actions are 701 or higher and every other member is at most 167, so value
        /// &gt;= 701 separates them.
        /// </summary>
        ScaleStart = 701,
        ScaleUseWeigth = 702,
        ScaleAddTare = 703,
        ScaleResetTare = 704
    }

    #endregion
}
