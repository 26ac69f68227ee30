/*
 * Builds a UBL invoice XML document for one sales invoice and returns it as a string. The invoice
 * is reloaded from the master context together with its lines, products, journal, book year,
 * customer country and VAT data. Its PDF is rendered, Peppol totals are computed, and the data is
 * mapped onto serializable Invoice objects. Supplier details come from BL.ParameterBL settings and
 * customer details from the loaded customer. The XML is written to a file under the export path
 * and then read back, so the file and the returned string always match.
 */
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace DraviNix.Ubl
{
    public class UblInvoiceService
    {
        /// <summary>
        /// Only SalesInvoiceId is read from SourceInvoice; every other value is taken from the
        /// freshly loaded copy.
        /// </summary>
        public string ToUbl(SalesInvoice SourceInvoice)
        {
            SalesInvoice salesInvoice = null;
            MasterData.Country ourCountry = null;
            // Every Amount below carries this fixed currency code; the invoice record's own data
            // is not consulted for it.
            string currency = "EUR";

            using (DraviNixMasterContext context = new DraviNixMasterContext())
            {
                var service = new BL.SalesInvoiceBL(context);
                ourCountry = context.Countries.FirstOrDefault(c => c.CountryId == BL.ParameterBL.CompanyCountryId);
                // The context is disposed when the using block ends, so every navigation property
                // read later (lines, Vat, journal, book year, customer country) must be included
                // here.
                salesInvoice = context.SalesInvoices.Include(nameof(MasterData.SalesInvoice.SalesInvoiceDetails) + ".Product").Include(nameof(MasterData.SalesInvoice.Journal) + ".BookYear").Include(nameof(MasterData.SalesInvoice.Customer) + ".Country").Include(nameof(MasterData.SalesInvoice.SalesInvoiceDetails) + ".Vat").FirstOrDefault(x => x.SalesInvoiceId == SourceInvoice.SalesInvoiceId);
                // The PDF is rendered while the context is still open, and its bytes are kept on
                // the entity for the attachment built further down.
                salesInvoice.Pdf = service.ToPdf(salesInvoice, false).ToArray();

                // This runs before anything reads VatSummaries, which supply the monetary totals
                // and the tax subtotals below.
                salesInvoice.CalculateTotalsForPeppol();
            }

            // With no mask set, a book year starting in year Y and invoice number 15 give the ID
            // "Y/15"; a custom mask gets the same two arguments.
            string no = salesInvoice.Journal.DocumentNoMask == null ? "{0}/{1}" : salesInvoice.Journal.DocumentNoMask;
            string invoiceId = string.Format(no, salesInvoice.Journal.BookYear.FromDate.Year, salesInvoice.InvoiceNo);

            // The same invoiceId fills ID, BuyerReference and both order reference IDs. The due
            // date falls back to the invoice date. LineExtension and TaxExclusive amounts both sum
            // AmountExVat, and TaxInclusive and Payable both sum TotalAmount, all taken from the
            // VAT summaries rather than the emitted lines.
            Invoice invoice = new Invoice()
            {
                ID = invoiceId,
                IssueDate = salesInvoice.InvoiceDate,
                DueDate = salesInvoice.InvoiceDueDate ?? salesInvoice.InvoiceDate,
                DocumentCurrencyCode = currency,

                BuyerReference = invoiceId,
                OrderReference = new OrderReference() { ID = invoiceId, SalesOrderID = invoiceId }, // invoice "number" is the ID of the customer pst.

                AccountingSupplierParty = new AccountingSupplierParty
                {
                    // we are the supplier
                    Party = new Party
                    {
                        PartyName = new PartyName { Name = BL.ParameterBL.CompanyName },
                        PartyTaxScheme = new PartyTaxScheme()
                        {
                            CompanyID = BL.ParameterBL.CompanyVAT,
                            TaxScheme = new TaxScheme { ID = "VAT" }
                        },
                        PostalAddress = new PostalAddress()
                        {
                            StreetName = BL.ParameterBL.CompanyAddress,
                            CityName = BL.ParameterBL.CompanyCity,
                            PostalZone = BL.ParameterBL.CompanyZip,
                            Country = new Country { IdentificationCode = ourCountry.CountryCode }
                        }
                    }
                },

                AccountingCustomerParty = new AccountingCustomerParty
                {
                    // the invoice is for the customer
                    Party = new Party
                    {
                        PartyName = new PartyName { Name = salesInvoice.Customer.Name },
                        PartyTaxScheme = new PartyTaxScheme()
                        {
                            CompanyID = salesInvoice.Customer.VatNumber,
                            TaxScheme = new TaxScheme { ID = "VAT" }
                        },
                        PostalAddress = new PostalAddress()
                        {
                            StreetName = salesInvoice.Customer.Address,
                            CityName = salesInvoice.Customer.City,
                            PostalZone = salesInvoice.Customer.Zip,
                            Country = new Country { IdentificationCode = salesInvoice.Customer.Country.CountryCode }
                        }
                    }
                },

                // these are the lines on the invoice
                InvoiceLine = new List<InvoiceLineEntry>(),

                // these are the total amounts for the invoice
                LegalMonetaryTotal = new LegalMonetaryTotal()
                {
                    LineExtensionAmount = new Amount(salesInvoice.VatSummaries.Sum(vs => vs.AmountExVat), currency),
                    TaxExclusiveAmount = new Amount(salesInvoice.VatSummaries.Sum(vs => vs.AmountExVat), currency),
                    TaxInclusiveAmount = new Amount(salesInvoice.VatSummaries.Sum(vs => vs.TotalAmount), currency),
                    PayableAmount = new Amount(salesInvoice.VatSummaries.Sum(vs => vs.TotalAmount), currency),
                }
            };
            // Line IDs count only the lines that pass the filter, so they stay consecutive from 1.
            int lineNo = 1;
            // Lines with no quantity, or with an amount excluding VAT of zero or less, are left
            // out of the XML, but they still count in the totals built from VatSummaries.
            foreach (SalesInvoiceDetail sid in salesInvoice.SalesInvoiceDetails.Where(sid => sid.Quantity.HasValue && sid.AmountExVat > 0))
            {
                // Amounts use the six-decimal rounded values. The category is always "S", and only
                // the percent varies with the line's Vat rate.
                invoice.InvoiceLine.Add(new InvoiceLineEntry()
                {
                    ID = lineNo.ToString(), // just an incrementing number, doesn't need to be unique globally

                    InvoicedQuantity = Convert.ToDecimal(sid.Quantity),
                    LineExtensionAmount = new Amount(sid.AmountExVatRounded6, currency),

                    Item = new Item()
                    {
                        Name = sid.Description,
                        Description = sid.Description,

                        // this describes the VAT rules for the line
                        ClassifiedTaxCategory = new TaxCategory()
                        {
                            ID = "S", // standard VAT rate
                            Percent = sid.Vat.VatRate,
                            TaxScheme = new TaxScheme { ID = "VAT" }
                        }
                    },

                    Price = new Price()
                    {
                        // this is the price, excluding VAT, for 1 unit of the Item
                        PriceAmount = new Amount(sid.PriceExVatActualRounded6, currency)
                    }
                });
                lineNo++;
            }

            // One tax total holds the sum of VAT over all summaries, plus one subtotal per
            // summary; for example, an invoice with two VAT rates produces two subtotals.
            ClassifiedTaxCategory taxCategory = new ClassifiedTaxCategory();

            // total invoice VAT for the invoice.
            taxCategory.TaxAmount = new Amount(salesInvoice.VatSummaries.Sum(vs => vs.AmountVat), currency);
            foreach (SalesInvoice.VatSummary vs in salesInvoice.VatSummaries)
            {
                taxCategory.TaxSubtotal.Add(new TaxSubtotalEntry()
                {
                    // the total invoice excl VAT for the invoice
                    TaxableAmount = new Amount(vs.AmountExVat, currency),
                    TaxAmount = new Amount(vs.AmountVat, currency),
                    TaxCategory = new TaxCategory()
                    {
                        ID = "S", // standard VAT rate
                        Percent = vs.Vat.VatRate,
                        TaxScheme = new TaxScheme { ID = "VAT" }
                    }
                });
            }
            invoice.TaxTotal = taxCategory;

            // just like the original PDF invoice, this is an additional document reference, attachment, pdf in base64
            // the IDs ("InvoicePDF") are very important and need to be exactly like this, colliberate.
            string pdfBase64 = Convert.ToBase64String(salesInvoice.Pdf);
            // The PDF rendered earlier is embedded as base64 text; its MIME code comes from the
            // EmbeddedDocumentBinaryObject default.
            invoice.AdditionalDocumentReference.Add(new AdditionalDocumentReference()
            {
                ID = "InvoicePDF",

                Attachment = new Attachment { EmbeddedDocumentBinaryObject = new EmbeddedDocumentBinaryObject() { FileName = "invoice.pdf", Value = pdfBase64 } }
            });

            // Creates the export folder if it is missing and does nothing if it already exists, so
            // the file write below does not fail on a fresh path.
            System.IO.Directory.CreateDirectory(BL.ParameterBL.SalesInvoiceExportPath);

            // next we write the invoice as an XML file
            // this is just some object serialization, no rocket science
            XmlSerializer xSer = new XmlSerializer(typeof(Invoice));
            // the invoice we send to colliberate does not need the xsd namespaces, all other elements do need them
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // UTF8Encoding(false) writes the file without a byte order mark; Indent only affects
            // layout.
            System.Xml.XmlWriterSettings xws = new System.Xml.XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            // The file name uses the book year and invoice number ("Y 15.xml") regardless of
            // DocumentNoMask. Exporting the same invoice again overwrites the earlier file.
            string fileName = System.IO.Path.Combine(BL.ParameterBL.SalesInvoiceExportPath, string.Format("{0} {1}.xml", salesInvoice.Journal.BookYear.FromDate.Year, salesInvoice.InvoiceNo));
            // Disposing the writer flushes and closes the file before it is read back; reading
            // inside this block could return incomplete XML.
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(fileName, xws))
            {
                // The empty namespace set keeps the serializer from adding its default xsi and xsd
                // declarations.
                xSer.Serialize(writer, invoice, ns); // glue XmlSerializer cast to XmlWriter
            }
            // The returned string is exactly what was written to disk.
            return System.IO.File.ReadAllText(fileName);
        }
    }

    // these are classes which map to the needed XSD from collliberate

    [XmlType(Namespace = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2")]
    public class Amount
    {
        /// <summary>
        /// Serializes as an element whose text is the number and whose currencyID attribute is the
        /// code, e.g. currencyID="EUR" with text 12.50.
        /// </summary>
        [XmlAttribute("currencyID")] public string CurrencyID { get; set; }
        [XmlText] public decimal Value { get; set; }

        /// <summary>
        /// The parameterless constructor is required by XmlSerializer.
        /// </summary>
        public Amount() { }
        /// <summary>
        /// Shortcut used throughout ToUbl to pair a value with the invoice currency.
        /// </summary>
        public Amount(decimal v, string cur) { Value = v; CurrencyID = cur; }
    }

    /// <summary>
    /// Places the element in the UBL common basic components namespace, like Amount.
    /// </summary>
    [XmlType(Namespace = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2")]
    public class EmbeddedDocumentBinaryObject
    {
        [XmlAttribute("filename")] public string FileName { get; set; }
        [XmlText] public string Value { get; set; }
        /// <summary>
        /// Defaults to application/pdf, matching the only attachment ToUbl creates.
        /// </summary>
        [XmlAttribute("mimeCode")] public string MimeCode { get; set; } = "application/pdf";
    }
}
