/*
 * Holds one account record as a plain data shape for System.Xml.Serialization. An XmlSerializer
 * built for this type maps it to a root element named Account in no namespace, each object-typed
 * property to a child element of the same name, and the five string properties at the end to
 * attributes on that root. No member validates, converts or links values: every getter returns
 * exactly what the setter last stored. Any rule about which fields are set, or what they hold,
 * lives with the code that fills or reads the object.
 */
using System;
using System.Xml.Serialization;

/// <remarks/>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public class Account {
    
    /// <summary>
    /// Element-backed fields are typed object, so a field may hold a string, a number, a date, a
    /// nested object or null. Nothing here narrows that, and readers must check the runtime type
    /// before casting.
    /// </summary>
    private object nameField;
    
    private object phoneField;
    
    private object phoneExtField;
    
    private object faxField;
    
    private object emailField;
    
    private object homePageField;
    
    private object addressesField;
    
    private object contactsField;
    
    private object managerField;
    
    private object resellerField;
    
    private object parentField;
    
    private object imageField;
    
    private object noteField;
    
    private object accountCodeField;
    
    /// <summary>
    /// Debtor and Creditor are separate fields with no link between them, so an Account may have
    /// both, either or neither set.
    /// </summary>
    private object debtorField;
    
    private object creditorField;
    
    private object vATField;
    
    private object vATFixedField;
    
    private object vATServicesField;
    
    private object vATNumberField;
    
    private object vATCheckDateField;
    
    private object vATLiabilityField;
    
    private object fiscalCodeField;
    
    private object isTaxExemptedField;
    
    private object exemptNumberField;
    
    private object showAttentionField;
    
    private object chamberOfCommerceField;
    
    private object federalCategoryField;
    
    private object federalIDNumberField;
    
    private object federalIDTypeField;
    
    private object paymentMethodField;
    
    private object paymentConditionField;
    
    private object deliveryMethodField;
    
    private object incoTermCodeField;
    
    private object incoTermConfirmPricesField;
    
    private object incoTermAcknowledgeOrderField;
    
    private object priceListField;
    
    private object selectionField;
    
    private object extraTextField;
    
    private object companySizeField;
    
    private object companyOriginField;
    
    private object companyRatingField;
    
    private object sectorField;
    
    private object accountCategoryField;
    
    private object categoriesField;
    
    private object payeeNameField;
    
    private object dunsNumberField;
    
    private object freeFieldsField;
    
    private object gLNField;
    
    /// <summary>
    /// These five string fields back the XML attributes. They start as null, and XmlSerializer
    /// leaves a null attribute out of the output, so an Account with no ID serializes without an ID
    /// attribute.
    /// </summary>
    private string codeField;
    
    private string iDField;

    private string typeField;
    
    private string statusField;
    
    private string codetypeField;
    
    /// <remarks/>
    public object Name {
        // Name and the other object properties carry no XmlElement attribute, so the element name
        // is the property name as written. Renaming a property changes the XML and stops documents
        // made with the old name from reading back into it.
        get {
            // If the Name element was deserialized without an xsi:type hint, this returns an array
            // of XmlNode objects holding the element's content rather than a string.
            return this.nameField;
        }
        set {
            // The setter stores the reference as given, so a mutable object placed here is shared
            // with the caller, and later changes to it show up in the next serialization.
            this.nameField = value;
        }
    }
    
    /// <remarks/>
    public object Phone {
        get {
            return this.phoneField;
        }
        set {
            this.phoneField = value;
        }
    }
    
    /// <remarks/>
    public object PhoneExt {
        get {
            return this.phoneExtField;
        }
        set {
            this.phoneExtField = value;
        }
    }
    
    /// <remarks/>
    public object Fax {
        get {
            return this.faxField;
        }
        set {
            this.faxField = value;
        }
    }
    
    /// <remarks/>
    public object Email {
        get {
            return this.emailField;
        }
        set {
            this.emailField = value;
        }
    }
    
    /// <remarks/>
    public object HomePage {
        get {
            return this.homePageField;
        }
        set {
            this.homePageField = value;
        }
    }
    
    /// <remarks/>
    public object Addresses {
        // Addresses and Contacts are object, so a list or custom class assigned here is not part
        // of the declared type graph. Serialize then throws InvalidOperationException unless that
        // type is made known to the serializer, for example through XmlInclude or the extraTypes
        // constructor argument.
        get {
            return this.addressesField;
        }
        set {
            this.addressesField = value;
        }
    }
    
    /// <remarks/>
    public object Contacts {
        get {
            return this.contactsField;
        }
        set {
            this.contactsField = value;
        }
    }
    
    /// <remarks/>
    public object Manager {
        get {
            return this.managerField;
        }
        set {
            this.managerField = value;
        }
    }
    
    /// <remarks/>
    public object Reseller {
        get {
            return this.resellerField;
        }
        set {
            this.resellerField = value;
        }
    }
    
    /// <remarks/>
    public object Parent {
        // Parent holds whatever the caller stores. Nothing stops an Account from referring to
        // itself or forming a cycle, and XmlSerializer, which follows references, throws on a
        // circular graph.
        get {
            return this.parentField;
        }
        set {
            this.parentField = value;
        }
    }
    
    /// <remarks/>
    public object Image {
        // Image may hold a byte array, which XmlSerializer writes in an object member as base64
        // text with an xsi:type hint.
        get {
            return this.imageField;
        }
        set {
            this.imageField = value;
        }
    }
    
    /// <remarks/>
    public object Note {
        get {
            return this.noteField;
        }
        set {
            this.noteField = value;
        }
    }
    
    /// <remarks/>
    public object AccountCode {
        get {
            return this.accountCodeField;
        }
        set {
            this.accountCodeField = value;
        }
    }
    
    /// <remarks/>
    public object Debtor {
        get {
            return this.debtorField;
        }
        set {
            this.debtorField = value;
        }
    }
    
    /// <remarks/>
    public object Creditor {
        get {
            return this.creditorField;
        }
        set {
            this.creditorField = value;
        }
    }
    
    /// <remarks/>
    public object VAT {
        get {
            return this.vATField;
        }
        set {
            this.vATField = value;
        }
    }
    
    /// <remarks/>
    public object VATFixed {
        get {
            return this.vATFixedField;
        }
        set {
            this.vATFixedField = value;
        }
    }
    
    /// <remarks/>
    public object VATServices {
        get {
            return this.vATServicesField;
        }
        set {
            this.vATServicesField = value;
        }
    }
    
    /// <remarks/>
    public object VATNumber {
        get {
            return this.vATNumberField;
        }
        set {
            this.vATNumberField = value;
        }
    }
    
    /// <remarks/>
    public object VATCheckDate {
        // VATCheckDate can hold a DateTime. When an object member holds a primitive such as
        // DateTime or string, XmlSerializer writes an xsi:type hint on the element, so the value
        // can be read back as the same type.
        get {
            return this.vATCheckDateField;
        }
        set {
            this.vATCheckDateField = value;
        }
    }
    
    /// <remarks/>
    public object VATLiability {
        get {
            return this.vATLiabilityField;
        }
        set {
            this.vATLiabilityField = value;
        }
    }
    
    /// <remarks/>
    public object FiscalCode {
        get {
            return this.fiscalCodeField;
        }
        set {
            this.fiscalCodeField = value;
        }
    }
    
    /// <remarks/>
    public object IsTaxExempted {
        // A flag stored as object: a bool true round-trips typed, but a value such as the string
        // "1" is kept as text and is not turned into true here.
        get {
            return this.isTaxExemptedField;
        }
        set {
            this.isTaxExemptedField = value;
        }
    }
    
    /// <remarks/>
    public object ExemptNumber {
        get {
            return this.exemptNumberField;
        }
        set {
            this.exemptNumberField = value;
        }
    }
    
    /// <remarks/>
    public object ShowAttention {
        get {
            return this.showAttentionField;
        }
        set {
            this.showAttentionField = value;
        }
    }
    
    /// <remarks/>
    public object ChamberOfCommerce {
        get {
            return this.chamberOfCommerceField;
        }
        set {
            this.chamberOfCommerceField = value;
        }
    }
    
    /// <remarks/>
    public object FederalCategory {
        get {
            return this.federalCategoryField;
        }
        set {
            this.federalCategoryField = value;
        }
    }
    
    /// <remarks/>
    public object FederalIDNumber {
        get {
            return this.federalIDNumberField;
        }
        set {
            this.federalIDNumberField = value;
        }
    }
    
    /// <remarks/>
    public object FederalIDType {
        get {
            return this.federalIDTypeField;
        }
        set {
            this.federalIDTypeField = value;
        }
    }
    
    /// <remarks/>
    public object PaymentMethod {
        get {
            return this.paymentMethodField;
        }
        set {
            this.paymentMethodField = value;
        }
    }
    
    /// <remarks/>
    public object PaymentCondition {
        get {
            return this.paymentConditionField;
        }
        set {
            this.paymentConditionField = value;
        }
    }
    
    /// <remarks/>
    public object DeliveryMethod {
        get {
            return this.deliveryMethodField;
        }
        set {
            this.deliveryMethodField = value;
        }
    }
    
    /// <remarks/>
    public object IncoTermCode {
        // IncoTermCode, IncoTermConfirmPrices and IncoTermAcknowledgeOrder are stored
        // independently, and nothing ties the two flags to a code being present.
        get {
            return this.incoTermCodeField;
        }
        set {
            this.incoTermCodeField = value;
        }
    }
    
    /// <remarks/>
    public object IncoTermConfirmPrices {
        get {
            return this.incoTermConfirmPricesField;
        }
        set {
            this.incoTermConfirmPricesField = value;
        }
    }
    
    /// <remarks/>
    public object IncoTermAcknowledgeOrder {
        get {
            return this.incoTermAcknowledgeOrderField;
        }
        set {
            this.incoTermAcknowledgeOrderField = value;
        }
    }
    
    /// <remarks/>
    public object PriceList {
        get {
            return this.priceListField;
        }
        set {
            this.priceListField = value;
        }
    }
    
    /// <remarks/>
    public object Selection {
        get {
            return this.selectionField;
        }
        set {
            this.selectionField = value;
        }
    }
    
    /// <remarks/>
    public object ExtraText {
        get {
            return this.extraTextField;
        }
        set {
            this.extraTextField = value;
        }
    }
    
    /// <remarks/>
    public object CompanySize {
        get {
            return this.companySizeField;
        }
        set {
            this.companySizeField = value;
        }
    }
    
    /// <remarks/>
    public object CompanyOrigin {
        get {
            return this.companyOriginField;
        }
        set {
            this.companyOriginField = value;
        }
    }
    
    /// <remarks/>
    public object CompanyRating {
        get {
            return this.companyRatingField;
        }
        set {
            this.companyRatingField = value;
        }
    }
    
    /// <remarks/>
    public object Sector {
        get {
            return this.sectorField;
        }
        set {
            this.sectorField = value;
        }
    }
    
    /// <remarks/>
    public object AccountCategory {
        get {
            return this.accountCategoryField;
        }
        set {
            this.accountCategoryField = value;
        }
    }
    
    /// <remarks/>
    public object Categories {
        get {
            return this.categoriesField;
        }
        set {
            this.categoriesField = value;
        }
    }
    
    /// <remarks/>
    public object PayeeName {
        get {
            return this.payeeNameField;
        }
        set {
            this.payeeNameField = value;
        }
    }
    
    /// <remarks/>
    public object DunsNumber {
        get {
            return this.dunsNumberField;
        }
        set {
            this.dunsNumberField = value;
        }
    }
    
    /// <remarks/>
    public object FreeFields {
        // FreeFields is a single object like the rest, so storing a collection of values here
        // needs the same known-type rule as Addresses.
        get {
            return this.freeFieldsField;
        }
        set {
            this.freeFieldsField = value;
        }
    }
    
    /// <remarks/>
    public object GLN {
        get {
            return this.gLNField;
        }
        set {
            this.gLNField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string code {
        // code, ID, type, status and codetype keep their exact spelling, including lowercase, in
        // the XML because no attribute name is given.
        get {
            return this.codeField;
        }
        set {
            this.codeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string ID {
        // ID is a free string. The class neither requires it nor checks that two Accounts differ
        // in it, so uniqueness, where needed, is up to the caller.
        get {
            return this.iDField;
        }
        set {
            this.iDField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string status {
        get {
            return this.statusField;
        }
        set {
            this.statusField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string codetype {
        // codetype, like the other attributes, is independent of code, and setting one never
        // changes the other.
        get {
            return this.codetypeField;
        }
        set {
            this.codetypeField = value;
        }
    }
}
