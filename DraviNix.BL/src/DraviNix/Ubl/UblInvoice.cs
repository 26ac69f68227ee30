/*
 * Declares the classes that XmlSerializer turns into a UBL invoice document, with the root Invoice
 * in the invoice namespace. Each child element goes into either the aggregate (Cac) or the basic
 * (Cbc) namespace through its XmlElement attribute. XmlSerializer writes elements in the order the
 * properties are declared, so moving a property moves its element. A property left null is left
 * out of the output, while decimal and DateTime values are always written, as 0 or the default
 * date when unset.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DraviNix.Ubl
{
    // The UBL 2 invoice elements that UblInvoiceService fills, in the order of the schema.

    internal static class UblNamespaces
    {
        public const string Invoice = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2";
        /// <summary>
        /// Aggregates that contain other elements use Cac, and single values use Cbc, following the
        /// UBL layout.
        /// </summary>
        public const string Cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        public const string Cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
    }

    [XmlRoot("Invoice", Namespace = UblNamespaces.Invoice)]
    public class Invoice
    {
        public Invoice()
        {
            // Only AdditionalDocumentReference is created here, so references can be added to it
            // directly, while InvoiceLine stays null until a list is assigned.
            AdditionalDocumentReference = new List<AdditionalDocumentReference>();
        }

        [XmlElement(Namespace = UblNamespaces.Cbc)] public string ID { get; set; }
        /// <summary>
        /// DataType "date" writes only the date part, as yyyy-MM-dd, so any time of day is dropped.
        /// </summary>
        [XmlElement(Namespace = UblNamespaces.Cbc, DataType = "date")] public DateTime IssueDate { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc, DataType = "date")] public DateTime DueDate { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string DocumentCurrencyCode { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string BuyerReference { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public OrderReference OrderReference { get; set; }
        /// <summary>
        /// With XmlElement on a list, each entry becomes its own repeated element directly under
        /// Invoice, with no wrapping element.
        /// </summary>
        [XmlElement(Namespace = UblNamespaces.Cac)] public List<AdditionalDocumentReference> AdditionalDocumentReference { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public AccountingSupplierParty AccountingSupplierParty { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public AccountingCustomerParty AccountingCustomerParty { get; set; }
        /// <summary>
        /// The element name comes from the property, so this ClassifiedTaxCategory object is
        /// written as cac:TaxTotal.
        /// </summary>
        [XmlElement(Namespace = UblNamespaces.Cac)] public ClassifiedTaxCategory TaxTotal { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public LegalMonetaryTotal LegalMonetaryTotal { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public List<InvoiceLineEntry> InvoiceLine { get; set; }
    }

    public class OrderReference
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string ID { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string SalesOrderID { get; set; }
    }

    public class AccountingSupplierParty
    {
        /// <summary>
        /// Supplier and customer share the Party type, so both parties are written with the same
        /// name, address and tax layout.
        /// </summary>
        [XmlElement(Namespace = UblNamespaces.Cac)] public Party Party { get; set; }
    }

    public class AccountingCustomerParty
    {
        [XmlElement(Namespace = UblNamespaces.Cac)] public Party Party { get; set; }
    }

    public class Party
    {
        [XmlElement(Namespace = UblNamespaces.Cac)] public PartyName PartyName { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public PostalAddress PostalAddress { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public PartyTaxScheme PartyTaxScheme { get; set; }
    }

    public class PartyName
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string Name { get; set; }
    }

    public class PartyTaxScheme
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string CompanyID { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public TaxScheme TaxScheme { get; set; }
    }

    /// <summary>
    /// TaxScheme is used both under a party and under a tax category, so one ID element serves both
    /// places.
    /// </summary>
    public class TaxScheme
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string ID { get; set; }
    }

    public class PostalAddress
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string StreetName { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string CityName { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string PostalZone { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public Country Country { get; set; }
    }

    public class Country
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string IdentificationCode { get; set; }
    }

    public class InvoiceLineEntry
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string ID { get; set; }
        /// <summary>
        /// InvoicedQuantity is a decimal written as a plain value, with no unit attribute.
        /// </summary>
        [XmlElement(Namespace = UblNamespaces.Cbc)] public decimal InvoicedQuantity { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc)] public Amount LineExtensionAmount { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public Item Item { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public Price Price { get; set; }
    }

    public class Item
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string Description { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string Name { get; set; }
        /// <summary>
        /// The property named ClassifiedTaxCategory is of type TaxCategory and writes
        /// cac:ClassifiedTaxCategory, whereas the class named ClassifiedTaxCategory is the
        /// invoice's TaxTotal.
        /// </summary>
        [XmlElement(Namespace = UblNamespaces.Cac)] public TaxCategory ClassifiedTaxCategory { get; set; }
    }

    public class TaxCategory
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string ID { get; set; }
        /// <summary>
        /// Percent is a decimal and is always written, so an unset rate appears as 0.
        /// </summary>
        [XmlElement(Namespace = UblNamespaces.Cbc)] public decimal Percent { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cac)] public TaxScheme TaxScheme { get; set; }
    }

    public class Price
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public Amount PriceAmount { get; set; }
    }

    public class LegalMonetaryTotal
    {
        /// <summary>
        /// Each of the four totals is an Amount and is left out when null.
        /// </summary>
        [XmlElement(Namespace = UblNamespaces.Cbc)] public Amount LineExtensionAmount { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc)] public Amount TaxExclusiveAmount { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc)] public Amount TaxInclusiveAmount { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc)] public Amount PayableAmount { get; set; }
    }

    /// <summary>
    /// The tax total of the invoice.
    /// </summary>
    public class ClassifiedTaxCategory
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public Amount TaxAmount { get; set; }
        /// <summary>
        /// The list starts empty, so each added entry becomes one cac:TaxSubtotal element and an
        /// empty list writes none.
        /// </summary>
        [XmlElement(Namespace = UblNamespaces.Cac)] public List<TaxSubtotalEntry> TaxSubtotal { get; set; } = new List<TaxSubtotalEntry>();
    }

    public class TaxSubtotalEntry
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public Amount TaxableAmount { get; set; }
        [XmlElement(Namespace = UblNamespaces.Cbc)] public Amount TaxAmount { get; set; }
        /// <summary>
        /// This is the same TaxCategory type as on the lines, so a subtotal names its category with
        /// the same ID, percent and scheme.
        /// </summary>
        [XmlElement(Namespace = UblNamespaces.Cac)] public TaxCategory TaxCategory { get; set; }
    }

    public class AdditionalDocumentReference
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public string ID { get; set; }
        /// <summary>
        /// The attachment nests one level deeper, so the binary object sits inside cac:Attachment
        /// under each reference.
        /// </summary>
        [XmlElement(Namespace = UblNamespaces.Cac)] public Attachment Attachment { get; set; }
    }

    public class Attachment
    {
        [XmlElement(Namespace = UblNamespaces.Cbc)] public EmbeddedDocumentBinaryObject EmbeddedDocumentBinaryObject { get; set; }
    }
}
