/*
 * Maps an XML document whose root is eExact onto plain classes so that XmlSerializer can read or
 * write it: invoices, topics and messages under that root. Element and attribute names come only
 * from the attributes on each property, so the C# names can change freely while the XML names
 * cannot. Several small types (ExactCurrency, ExactForeignAmount, ExactPrice, ExactParty) are
 * reused at more than one place in the tree. The classes have no logic; all parsing and formatting
 * is done by the serializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DraviNix.BL
{
    /// <summary>
    /// The root element must be named exactly eExact, because XmlSerializer matches names
    /// case-sensitively; a document with any other root fails to deserialize.
    /// </summary>
    [XmlRoot("eExact")]
    public class EExact
    {
        /// <summary>
        /// Each list is wrapped: the serializer expects an Invoices container holding Invoice
        /// children, and if the container is absent the property stays null.
        /// </summary>
        [XmlArray("Invoices")]
        [XmlArrayItem("Invoice")]
        public List<ExactInvoice> Invoices { get;set; }
        [XmlArray("Topics")]
        [XmlArrayItem("Topic")]
        public List<ExactTopic> Topics { get; set; }
        [XmlArray("Messages")]
        [XmlArrayItem("Message")]
        public List<ExactMessage> Messages { get; set; }

    }
    /// <summary>
    /// Attributes such as ordernumber and status are kept as raw strings, so no number or code
    /// format is checked on reading.
    /// </summary>
    public class ExactInvoice
     {
        [XmlAttribute("type")]
        public string Type { get; set; }
        [XmlAttribute("ordernumber")]
        public string OrderNumber { get; set; }
        [XmlAttribute("invoicenumber")]
        public string InvoiceNumber { get; set; }
        [XmlAttribute("status")]
        public string Status { get; set; }

        [XmlElement("Journal")]
        public ExactJournal Journal { get; set; }
        /// <summary>
        /// DataType date makes the serializer read and write only the calendar part in yyyy-MM-dd
        /// form, so any time of day on a value is dropped when written.
        /// </summary>
        [XmlElement("InvoiceDate", DataType = "date")]
        public DateTime? InvoiceDate { get; set; }
        [XmlElement("DueDate", DataType = "date")]
        public DateTime? DueDate { get; set; }
        [XmlElement("OrderedBy")]
        public ExactParty OrderedBy { get; set; }
        [XmlElement("InvoiceTo")]
        public ExactParty InvoiceTo { get; set; }
        [XmlElement("Contact")]
        public ExactContact Contact { get; set; }
        [XmlElement("PaymentCondition")]
        public ExactPaymentCondition PaymentCondition { get; set; }
        [XmlElement("ForeignAmount")]
        public ExactForeignAmount ForeignAmount { get; set; }
        [XmlElement("SalesPerson")]
        public ExactSalesPerson SalesPerson { get; set; }
        [XmlElement("EntryDiscount")]
        public ExactEntryDiscount EntryDiscount { get; set; }
        /// <summary>
        /// Unlike the root lists, this uses XmlElement, so InvoiceLine elements sit directly inside
        /// Invoice with no wrapping container.
        /// </summary>
        [XmlElement("InvoiceLine")]
        public List<ExactInvoiceLine> InvoiceLines { get; set; }
    }
    public class ExactJournal
    {
        [XmlAttribute("code")]
        public string Code { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }
    }

    public class ExactContact
    {
        [XmlAttribute("number")]
        public string Number { get; set; }
        [XmlElement("LastName")]
        public string LastName { get; set; }
        [XmlElement("FirstName")]
        public string FirstName { get; set; }
        [XmlElement("BirthPlace")]
        public string BirthPlace { get; set; }
    }
    public class ExactPaymentCondition
    {
        [XmlAttribute("code")]
        public string Code { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }
    }
    /// <summary>
    /// Used both for a whole invoice and for a single line. Value and Rate are non-nullable, so a
    /// missing element reads as 0, and decimals are parsed in XML schema form with a dot separator.
    /// </summary>
    public class ExactForeignAmount
    {
        [XmlElement("Currency")]
        public ExactCurrency Currency { get; set; }
        [XmlElement("Value")]
        public decimal Value { get; set; }
        [XmlElement("Rate")]
        public decimal Rate { get; set; }
        [XmlElement("PaymentDiscountAmount")]
        public ExactPaymentDiscountAmount PaymentDiscountAmount { get; set; }
        /// <summary>
        /// These two are nullable, which keeps an absent VAT element distinct from a VAT amount of
        /// 0.
        /// </summary>
        [XmlElement("VATBaseAmount")]
        public decimal? VatBaseAmount { get; set; }
        [XmlElement("VATAmount")]
        public decimal? VatAmount { get; set; }
    }
    public class ExactCurrency
    {
        [XmlAttribute("code")]
        public string Code { get; set; }
    }
    public class ExactPaymentDiscountAmount
    {
        [XmlElement("Value")]
        public decimal Value { get; set; }
    }
    public class ExactEntryDiscount
    {
        [XmlElement("AmountInclVAT")]
        public decimal AmountInclVAT { get; set; }
        [XmlElement("AmountExclVAT")]
        public decimal AmountExclVAT { get; set; }
        [XmlElement("Percentage")]
        public decimal Percentage { get; set; }
    }
    /// <summary>
    /// The line attribute is parsed as an int, so non-numeric text there makes deserialization
    /// throw.
    /// </summary>
    public class ExactInvoiceLine
    {
        [XmlAttribute("line")]
        public int LineNumber { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }
        [XmlElement("Item")]
        public ExactItem Item { get; set; }
        [XmlElement("Quantity")]
        public decimal Quantity { get; set; }
        [XmlElement("Unit")]
        public ExactUnit Unit { get; set; }
        [XmlElement("UnitPrice")]
        public ExactPrice UnitPrice { get; set; }
        [XmlElement("NetPrice")]
        public ExactPrice NetPrice { get; set; }
        [XmlElement("ForeignAmount")]
        public ExactForeignAmount ForeignAmount { get; set; }
        [XmlElement("DiscountPercentage")]
        public decimal DiscountPercentage { get; set; }
        [XmlElement("GLAccount")]
        public ExactGLAccount GLAccount { get; set; }
    }

    public class ExactUnit
    {
        [XmlAttribute("code")]
        public string Code { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }
    }
    /// <summary>
    /// Shared by UnitPrice and NetPrice; VatPercentage is non-nullable and defaults to 0 when the
    /// element is missing.
    /// </summary>
    public class ExactPrice
    {
        [XmlElement("Currency")]
        public ExactCurrency Currency { get; set; }
        [XmlElement("Value")]
        public decimal Value { get; set; }
        [XmlElement("VAT")]
        public ExactVat Vat { get; set; }
        [XmlElement("VATPercentage")]
        public decimal VatPercentage { get; set; }
    }
    public class ExactVat
    {
        [XmlAttribute("code")]
        public string Code { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }
    }
    public class ExactGLAccount
    {
        [XmlAttribute("code")]
        public string Code { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// Count and pagesize are parsed as ints, while ts_d is kept as raw text.
    /// </summary>
    public class ExactTopic
    {
        [XmlAttribute("code")]
        public string Code { get; set; }
        [XmlAttribute("ts_d")]
        public string TsD { get; set; }
        [XmlAttribute("count")]
        public int Count { get; set; }
        [XmlAttribute("pagesize")]
        public int PageSize { get; set; }

    }
    /// <summary>
    /// Has no mapped members, so any content inside a Message element is ignored on reading and a
    /// non-null instance writes an empty element.
    /// </summary>
    public class ExactMessage
    {

    }
    /// <summary>
    /// Shared by OrderedBy and InvoiceTo; the ID attribute is upper case and the code attribute
    /// lower case, and both must match exactly.
    /// </summary>
    public class ExactParty
    {
        [XmlAttribute("ID")]
        public string Id { get; set; }
        [XmlAttribute("code")]
        public string Code { get; set; }
        [XmlElement("Name")]
        public string Name { get; set; }
    }
    /// <summary>
    /// Like ExactMessage, it maps no content, so only whether the element is present survives a
    /// round trip.
    /// </summary>
    public class ExactSalesPerson
    {

    }
    public class ExactItem
    {
        [XmlAttribute("code")]
        public string Code { get; set; }
        [XmlElement("Description")]
        public string Description { get; set; }
    }
   
}
