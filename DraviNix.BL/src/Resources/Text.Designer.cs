namespace DraviNix.BL.Resources {
    /// <summary>
    ///   Een sterk getypte resourceklasse, bedoeld voor het opzoeken van gelokaliseerde tekenreeksen, enz.
    /// </summary>
    // Deze klasse is automatisch gegenereerd door de klasse StronglyTypedResourceBuilder
    // met behulp van een hulpprogramma zoals ResGen of Visual Studio.
    // Als u een lid wilt toevoegen of verwijderen, bewerkt u het .ResX-bestand en voert u ResGen opnieuw uit
    // met de optie /str, of u herbouwt uw VS-project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Text {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Text() {
        }
        
        /// <summary>
        ///   Retourneert de in de cache opgeslagen ResourceManager-instantie die door deze klasse wordt gebruikt.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DraviNix.BL.Resources.Text", typeof(Text).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overschrijft de CurrentUICulture-eigenschap van de huidige thread voor alle
        ///   resourcezoekopdrachten die gebruikmaken van deze sterk getypte resourceklasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Accept {
            get {
                return ResourceManager.GetString("Accept", resourceCulture);
            }
        }
        
        internal static string Accept_reception {
            get {
                return ResourceManager.GetString("Accept reception", resourceCulture);
            }
        }
        
        internal static string Accounting {
            get {
                return ResourceManager.GetString("Accounting", resourceCulture);
            }
        }
        
        internal static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        
        internal static string Apply_VAT {
            get {
                return ResourceManager.GetString("Apply VAT", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string Cancel_reception {
            get {
                return ResourceManager.GetString("Cancel reception", resourceCulture);
            }
        }
        
        internal static string CannotCancelPartiallyReceivedPurchaseOrder {
            get {
                return ResourceManager.GetString("CannotCancelPartiallyReceivedPurchaseOrder", resourceCulture);
            }
        }
        
        internal static string CannotCancelReceivedPurchaseOrderThatAreNotOpen {
            get {
                return ResourceManager.GetString("CannotCancelReceivedPurchaseOrderThatAreNotOpen", resourceCulture);
            }
        }
        
        internal static string CannotDeliver_NoJournal {
            get {
                return ResourceManager.GetString("CannotDeliver_NoJournal", resourceCulture);
            }
        }
        
        internal static string CannotDeliverSalesQuote {
            get {
                return ResourceManager.GetString("CannotDeliverSalesQuote", resourceCulture);
            }
        }
        
        internal static string CannotReceivePurchaseOrder {
            get {
                return ResourceManager.GetString("CannotReceivePurchaseOrder", resourceCulture);
            }
        }
        
        internal static string CanOnlyAddProductToActiveOrder {
            get {
                return ResourceManager.GetString("CanOnlyAddProductToActiveOrder", resourceCulture);
            }
        }
        
        internal static string CanOnlyClosePartiallyReceivedPurchaseOrder {
            get {
                return ResourceManager.GetString("CanOnlyClosePartiallyReceivedPurchaseOrder", resourceCulture);
            }
        }
        
        internal static string CanOnlyOrderOpenOrCancelledPurchaseOrders {
            get {
                return ResourceManager.GetString("CanOnlyOrderOpenOrCancelledPurchaseOrders", resourceCulture);
            }
        }
        
        internal static string CaterTableModeNotActive {
            get {
                return ResourceManager.GetString("CaterTableModeNotActive", resourceCulture);
            }
        }
        
        internal static string CcvRequestingReprint {
            get {
                return ResourceManager.GetString("CcvRequestingReprint", resourceCulture);
            }
        }
        
        internal static string Clone {
            get {
                return ResourceManager.GetString("Clone", resourceCulture);
            }
        }
        
        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        internal static string CollectSalesInvoiceComment {
            get {
                return ResourceManager.GetString("CollectSalesInvoiceComment", resourceCulture);
            }
        }
        
        internal static string CollectSalesInvoiceCommentForCollectInvoice {
            get {
                return ResourceManager.GetString("CollectSalesInvoiceCommentForCollectInvoice", resourceCulture);
            }
        }
        
        internal static string CompanyIsNotMarkedAsSupplier {
            get {
                return ResourceManager.GetString("CompanyIsNotMarkedAsSupplier", resourceCulture);
            }
        }
        
        internal static string CustomAttributeProductCodeSuffixToolTip {
            get {
                return ResourceManager.GetString("CustomAttributeProductCodeSuffixToolTip", resourceCulture);
            }
        }
        
        internal static string CustomAttributeProductDescriptionSuffix {
            get {
                return ResourceManager.GetString("CustomAttributeProductDescriptionSuffix", resourceCulture);
            }
        }
        
        internal static string CustomerIsNotMarkedAsDropShipmentAllowed {
            get {
                return ResourceManager.GetString("CustomerIsNotMarkedAsDropShipmentAllowed", resourceCulture);
            }
        }
        
        internal static string Diversen {
            get {
                return ResourceManager.GetString("Diversen", resourceCulture);
            }
        }
        
        internal static string LanmetoWorkOrderAssignedMailBody {
            get {
                return ResourceManager.GetString("LanmetoWorkOrderAssignedMailBody", resourceCulture);
            }
        }
        
        internal static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        internal static string Export_selection {
            get {
                return ResourceManager.GetString("Export selection", resourceCulture);
            }
        }
        
        internal static string ExportToExcel {
            get {
                return ResourceManager.GetString("ExportToExcel", resourceCulture);
            }
        }
        
        internal static string FromImages {
            get {
                return ResourceManager.GetString("FromImages", resourceCulture);
            }
        }
        
        internal static string Generate_reception {
            get {
                return ResourceManager.GetString("Generate reception", resourceCulture);
            }
        }
        
        internal static string GlobalParameterCannotBeModifiedOnPos {
            get {
                return ResourceManager.GetString("GlobalParameterCannotBeModifiedOnPos", resourceCulture);
            }
        }
        
        internal static string Images {
            get {
                return ResourceManager.GetString("Images", resourceCulture);
            }
        }
        
        internal static string ImportNoProductCode {
            get {
                return ResourceManager.GetString("ImportNoProductCode", resourceCulture);
            }
        }
        
        internal static string Info {
            get {
                return ResourceManager.GetString("Info", resourceCulture);
            }
        }
        
        internal static string InventoryDeleteDetailNotAllowed {
            get {
                return ResourceManager.GetString("InventoryDeleteDetailNotAllowed", resourceCulture);
            }
        }
        
        internal static string InventoryFillInWarehouse {
            get {
                return ResourceManager.GetString("InventoryFillInWarehouse", resourceCulture);
            }
        }
        
        internal static string InventoryImportResult {
            get {
                return ResourceManager.GetString("InventoryImportResult", resourceCulture);
            }
        }
        
        internal static string InventoryIncompletDetails {
            get {
                return ResourceManager.GetString("InventoryIncompletDetails", resourceCulture);
            }
        }
        
        internal static string Invoice {
            get {
                return ResourceManager.GetString("Invoice", resourceCulture);
            }
        }
        
        internal static string Invoice_pos_sale {
            get {
                return ResourceManager.GetString("Invoice pos sale", resourceCulture);
            }
        }
        
        internal static string Invoice_pos_sale1 {
            get {
                return ResourceManager.GetString("Invoice pos sale1", resourceCulture);
            }
        }
        
        internal static string Mail {
            get {
                return ResourceManager.GetString("Mail", resourceCulture);
            }
        }
        
        internal static string Make_credit_note {
            get {
                return ResourceManager.GetString("Make credit note", resourceCulture);
            }
        }
        
        internal static string MeaAndColCanNotCreate {
            get {
                return ResourceManager.GetString("MeaAndColCanNotCreate", resourceCulture);
            }
        }
        
        internal static string MeaAndColCanNotOpen {
            get {
                return ResourceManager.GetString("MeaAndColCanNotOpen", resourceCulture);
            }
        }
        
        internal static string MeasuresAndColorsChooseWarehouse {
            get {
                return ResourceManager.GetString("MeasuresAndColorsChooseWarehouse", resourceCulture);
            }
        }
        
        internal static string MeasuresAndColorsCreated {
            get {
                return ResourceManager.GetString("MeasuresAndColorsCreated", resourceCulture);
            }
        }
        
        internal static string MeasuresAndColorsLabelRequestConfirmation {
            get {
                return ResourceManager.GetString("MeasuresAndColorsLabelRequestConfirmation", resourceCulture);
            }
        }
        
        internal static string MeasuresAndColorsLabelRequestEmpty {
            get {
                return ResourceManager.GetString("MeasuresAndColorsLabelRequestEmpty", resourceCulture);
            }
        }
        
        internal static string MeasuresAndColorsMiscStockComment {
            get {
                return ResourceManager.GetString("MeasuresAndColorsMiscStockComment", resourceCulture);
            }
        }
        
        internal static string MeasuresAndColorsPurchaseOrderCreated {
            get {
                return ResourceManager.GetString("MeasuresAndColorsPurchaseOrderCreated", resourceCulture);
            }
        }
        
        internal static string MeasuresAndColorsPurchaseOrderCreationFailed {
            get {
                return ResourceManager.GetString("MeasuresAndColorsPurchaseOrderCreationFailed", resourceCulture);
            }
        }
        
        internal static string MeasuresAndColorsReceptionCreated {
            get {
                return ResourceManager.GetString("MeasuresAndColorsReceptionCreated", resourceCulture);
            }
        }
        
        internal static string Misc {
            get {
                return ResourceManager.GetString("Misc", resourceCulture);
            }
        }
        
        internal static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        internal static string New_reception {
            get {
                return ResourceManager.GetString("New reception", resourceCulture);
            }
        }
        
        internal static string NewPosIdHasBeenCreated {
            get {
                return ResourceManager.GetString("NewPosIdHasBeenCreated", resourceCulture);
            }
        }
        
        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        internal static string NoPosIdYet {
            get {
                return ResourceManager.GetString("NoPosIdYet", resourceCulture);
            }
        }
        
        internal static string Nothing {
            get {
                return ResourceManager.GetString("Nothing", resourceCulture);
            }
        }
        
        internal static string Only_open_receptions_can_be_canceled {
            get {
                return ResourceManager.GetString("Only open receptions can be canceled", resourceCulture);
            }
        }
        
        internal static string OnlyOpenPurchaseOrderCanBeModified {
            get {
                return ResourceManager.GetString("OnlyOpenPurchaseOrderCanBeModified", resourceCulture);
            }
        }
        
        internal static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        internal static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        internal static string Place_order {
            get {
                return ResourceManager.GetString("Place order", resourceCulture);
            }
        }
        
        internal static string Pos {
            get {
                return ResourceManager.GetString("Pos", resourceCulture);
            }
        }
        
        internal static string PosSaleTicketInfo {
            get {
                return ResourceManager.GetString("PosSaleTicketInfo", resourceCulture);
            }
        }
        
        internal static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }
        
        internal static string Print_selection {
            get {
                return ResourceManager.GetString("Print selection", resourceCulture);
            }
        }
        
        internal static string Product {
            get {
                return ResourceManager.GetString("Product", resourceCulture);
            }
        }
        
        internal static string Purchase_order {
            get {
                return ResourceManager.GetString("Purchase order", resourceCulture);
            }
        }
        
        internal static string PurchaseOrderInfo {
            get {
                return ResourceManager.GetString("PurchaseOrderInfo", resourceCulture);
            }
        }
        
        internal static string QuantityDownNotAllowed {
            get {
                return ResourceManager.GetString("QuantityDownNotAllowed", resourceCulture);
            }
        }
        
        internal static string Reception {
            get {
                return ResourceManager.GetString("Reception", resourceCulture);
            }
        }
        
        internal static string ReloadProductDisplayData {
            get {
                return ResourceManager.GetString("ReloadProductDisplayData", resourceCulture);
            }
        }
        
        internal static string Request_labels {
            get {
                return ResourceManager.GetString("Request labels", resourceCulture);
            }
        }
        
        internal static string RequestLabels {
            get {
                return ResourceManager.GetString("RequestLabels", resourceCulture);
            }
        }
        
        internal static string SalesInvoiceMissingWarehouse {
            get {
                return ResourceManager.GetString("SalesInvoiceMissingWarehouse", resourceCulture);
            }
        }
        
        internal static string SalesInvoiceNotYetExported {
            get {
                return ResourceManager.GetString("SalesInvoiceNotYetExported", resourceCulture);
            }
        }
        
        internal static string SalesInvoiceReExportConfirm {
            get {
                return ResourceManager.GetString("SalesInvoiceReExportConfirm", resourceCulture);
            }
        }
        
        internal static string Selection {
            get {
                return ResourceManager.GetString("Selection", resourceCulture);
            }
        }
        
        internal static string Sure_ {
            get {
                return ResourceManager.GetString("Sure?", resourceCulture);
            }
        }
        
        internal static string ToBaseProduct {
            get {
                return ResourceManager.GetString("ToBaseProduct", resourceCulture);
            }
        }
        
        internal static string TranferDetailWithTooHighReceived {
            get {
                return ResourceManager.GetString("TranferDetailWithTooHighReceived", resourceCulture);
            }
        }
        
        internal static string TransferDetailWithEmptyProductId {
            get {
                return ResourceManager.GetString("TransferDetailWithEmptyProductId", resourceCulture);
            }
        }
        
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
    }
}
