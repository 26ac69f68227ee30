/*
 * Runs each sales invoice export on one invoice built by NewInvoice and checks the file it leaves
 * in a private temporary folder. The constructor switches ParameterBL to the Master working
 * environment and points SalesInvoiceExportPath at that folder. Dispose sets Local back and
 * deletes the folder with anything left in it. Single reads and deletes the one file an export
 * wrote, so a test with several exports must read each before the next runs. The sales report test
 * instead sells at the till, synchronises, and exports the day's master sales per VAT rate into
 * its own report folder.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DraviNix.BL.SalesInvoiceExporter;
using DraviNix.GenericData;
using DraviNix.GenericData.Entity;
using DraviNix.MasterData;
using DraviNix.Ubl;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The back office's exports, each called as a back office would: the invoice exports on an
    /// invoice made through SalesInvoiceBL (2 x 10.00 at 6 % for a product, 4 x 3.50 at 21 % without
    /// one) and loaded as a back office loads it, the sales report on the till's synchronised sales.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class SalesInvoiceExportTests : IDisposable
    {
        private readonly BackOffice backOffice;
        /// <summary>
        /// A new GUID per instance keeps each test instance's export files apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dravinix_export_" + Guid.NewGuid().ToString("N"));

        public SalesInvoiceExportTests(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;
            ParameterBL.SalesInvoiceExportPath = folder;
        }

        public void Dispose()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        /// <summary>
        /// Saves the invoice through its own context, then reloads it through the caller's context
        /// with product, VAT, customer and journal book year included, so the exporters find those
        /// related rows loaded. The two lines give 2 x 10.00 = 20.00 at 6 % (VAT 1.20) and 4 x 3.50
        /// = 14.00 at 21 % (VAT 2.94). The result is a one-element list because the exporters take
        /// a list.
        /// </summary>
        private List<SalesInvoice> NewInvoice(DraviNixMasterContext context)
        {
            using (var master = new DraviNixMasterContext())
            {
                var bl = new SalesInvoiceBL(master);
                var invoice = (SalesInvoice)bl.Create(master.Warehouses.Find(backOffice.ShopId)).AdditionalInfo;
                invoice.CustomerId = backOffice.CustomerId;
                bl.AddDetail(invoice, "Grijs brood", 2, 10m, null, backOffice.VatLowId);
                // Only the first line gets a product; the coffee line stays without one, which the
                // Exact test checks.
                invoice.SalesInvoiceDetails[0].ProductId = backOffice.BreadId;
                bl.AddDetail(invoice, "Koffie", 4, 3.50m, null, backOffice.VatHighId);
                var result = bl.Save(invoice, "Factuur #");
                Assert.False(result.HasErrors, result.Message);
                return context.SalesInvoices.Include("SalesInvoiceDetails.Product").Include("SalesInvoiceDetails.Vat").Include("Customer").Include("Journal.BookYear")
                    .Where(si => si.SalesInvoiceId == invoice.SalesInvoiceId).ToList();
            }
        }

        /// <summary>
        /// Assert.Single fails if the export wrote no file or several. The file is then deleted so
        /// the next export in the same test again leaves exactly one.
        /// </summary>
        private static string Single(string folder)
        {
            var file = Assert.Single(Directory.GetFiles(folder));
            var text = File.ReadAllText(file);
            File.Delete(file);
            return text;
        }

        [Fact]
        public void TheXmlExportsWriteTheInvoiceWithItsLinesAndVat()
        {
            Directory.CreateDirectory(folder);
            using (var context = new DraviNixMasterContext())
            {
                var invoices = NewInvoice(context);
                foreach (var name in new[] { "xml", "xslt" })
                {
                    // Both exporters must give the same layout: the invoice number, one VatRate
                    // per detail in line order, and the totals 20.00 + 14.00 = 34.00 ex VAT and
                    // 1.20 + 2.94 = 4.14 VAT.
                    SalesInvoiceExporterFactory.GetSalesInvoiceExporter(name).ExportSalesInvoices(invoices);

                    var invoice = XDocument.Parse(Single(folder)).Root.Element("SalesInvoice");
                    Assert.Equal(invoices[0].InvoiceNo.ToString(), invoice.Element("InvoiceNo").Value);
                    Assert.Equal(new[] { "6.00", "21.00" }, invoice.Descendants("SalesInvoiceDetail").Select(d => d.Element("Vat").Element("VatRate").Value));
                    Assert.Equal(("34.00", "4.14"), (invoice.Element("TotalAmountExVat").Value, invoice.Element("TotalVat").Value));
                }
            }
        }

        [Fact]
        public void TheUblInvoiceKeepsEveryVatSubtotal()
        {
            using (var context = new DraviNixMasterContext())
            {
                // ToUbl returns the UBL text, and the assertion below requires the file in the
                // export folder to hold the same text.
                var written = new UblInvoiceService().ToUbl(NewInvoice(context)[0]);

                Assert.Equal(Single(folder), written);
                XNamespace cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2", cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
                // One TaxSubtotal per VAT rate, in line order: 6 % of 20.00 gives 1.20 and 21 % of
                // 14.00 gives 2.94. The amounts are parsed with the invariant culture so the
                // decimal point is read the same on any machine.
                var subtotals = XDocument.Parse(written).Root.Element(cac + "TaxTotal").Elements(cac + "TaxSubtotal");
                Assert.Equal(new[] { 1.20m, 2.94m }, subtotals.Select(s => decimal.Parse(s.Element(cbc + "TaxAmount").Value, System.Globalization.CultureInfo.InvariantCulture)));
            }
        }

        [Fact]
        public void TheExactExportWritesALineWithoutAProduct()
        {
            // The Exact Online settings are held as JSON in this parameter, which must be set
            // before ExportToExact runs.
            ParameterBL.SalesInvoiceExportExactOnline = @"{ ""MissingProductId"": 0, ""JournalCode"": ""700"", ""JournalName"": ""Verkopen"", ""GlAccount"": ""700000"",
                ""GlAccountDescription"": ""Omzet"", ""CustomerCodeAttributeId"": 0, ""InvoiceNumberMask"": ""{0}/{1}"" }";
            using (var context = new DraviNixMasterContext())
                new SalesInvoiceBL(context).ExportToExact(NewInvoice(context));

            var lines = XDocument.Parse(Single(folder)).Descendants("InvoiceLine").ToList();
            Assert.Equal(new[] { "Grijs brood", "Koffie" }, lines.Select(l => l.Element("Description").Value));
            // The bread line carries its product code 4001 in the Item code attribute. The coffee
            // line, without a product, has no Item element at all.
            Assert.Equal("4001", lines[0].Element("Item").Attribute("code").Value);
            Assert.Null(lines[1].Element("Item"));
        }

        [Fact]
        public void TheWinbooksExportWritesItsJournalInTheExportFolder()
        {
            using (var context = new DraviNixMasterContext())
            {
                // A cost type with the sales and VAT account numbers that appear in the export
                // rows. It is made the default before ValidateParameters, which must then report
                // no errors.
                var costType = new CostType { Description = "Verkopen", AccountNoSales = "700000", AccountNoVatSales = "451000", DeleteCOID = 2001 };
                context.CostTypes.Add(costType);
                context.SaveChanges();
                ParameterBL.DefaultCostTypeId = costType.CostTypeId;
                var exporter = SalesInvoiceExporterFactory.GetSalesInvoiceExporter("winbooks");
                Assert.False(exporter.ValidateParameters().HasErrors);

                exporter.ExportSalesInvoices(NewInvoice(context));
            }

            var lines = Single(folder).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.StartsWith("jnltype,jnl,number", lines[0]);
            // Fields 5, 11, 13, 14 and 16 give account, base amount, VAT account, rate and VAT:
            // 20.00 at 6 % gives 1.20 and 14.00 at 21 % gives 2.94.
            Assert.Equal(new[] { "\"700000\",20.00,\"451000\",6.00,1.20", "\"700000\",14.00,\"451000\",21.00,2.94" },
                lines.Skip(2).Select(l => l.Split(',')).Select(f => string.Join(",", f[5], f[11], f[13], f[14], f[16])));
        }

        [Fact]
        public void TheRazorExportFillsTheShippedTemplateOncePerMode()
        {
            using (var context = new DraviNixMasterContext())
            {
                var invoices = NewInvoice(context);
                var exporter = SalesInvoiceExporterFactory.GetSalesInvoiceExporter("razor");
                // FillInJobNumber sets ExportJobNumber on the invoices, which names the files
                // matched below.
                exporter.FillInJobNumber(invoices, context);
                // Exports twice, once combined and once per invoice. With a single invoice, both
                // files hold the same header and row.
                foreach (var each in new[] { false, true })
                {
                    ParameterBL.SalesInvoiceExportEachInvoiceIndividually = each;
                    exporter.ExportSalesInvoices(invoices);
                }

                // The combined file and the invoice's own file, both from the template that
                // parameter #4003 names by default.
                var line = $"{invoices[0].InvoiceNo};{DateTime.Today:dd-MM-yyyy};Brasserie De Linde;34.00;4.14;38.14";
                // The job number pattern must match exactly the two files just written.
                var files = Directory.GetFiles(folder, $"SalesInvoicesExport Job {invoices[0].ExportJobNumber}-*.txt");
                Assert.Equal(2, files.Length);
                // Blank lines are ignored; the row gives 34.00 ex VAT, 4.14 VAT and 34.00 + 4.14 =
                // 38.14 in total.
                Assert.All(files, f => Assert.Equal(new[] { "Factuur;Datum;Klant;Excl. btw;Btw;Incl. btw", line }, File.ReadAllLines(f).Where(l => l.Length > 0)));
            }
        }

        [Fact]
        public void TheSalesReportExportWritesTheDayPerVatRate()
        {
            // The sale is made in the Local environment and synchronised to the master before
            // switching back to Master to read it.
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
            Till.SellForCash(BackOffice.BreadBarcode);
            backOffice.SyncSales();
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;
            var reports = Path.Combine(Environment.CurrentDirectory, "Export", "Kassa rappporten");
            using (var context = new DraviNixMasterContext())
            {
                var today = DateTime.Today;
                // Every master sale from today's midnight on, so other sales of the day may be
                // included; the assertion only needs the 6 % row to be present.
                var sales = context.SalesTransactions.Include("SalesTransactionDetails.Vat").Where(st => st.TransactionDateTime >= today).ToList();

                SalesReportBL.ExportSalesReport(sales, new List<SalesReportDaySummaryItem>());

                // Parameters #4011 and #4012 keep their defaults under c:\DraviNix\.
                var day = SalesReportBL.GenerateSalesReportDtos(sales).Single().ExportSalesReportDetailDtos.Single(d => d.VatRate == 6m);
                var lines = File.ReadAllLines(Assert.Single(Directory.GetFiles(reports, "SalesReportExport *.csv")));
                Assert.Equal("Datum;Btw %;Excl. btw;Btw;Incl. btw", lines[0]);
                Assert.Contains($"{today:dd-MM-yyyy};6.00;{day.BaseAmount};{day.VatAmount};{day.TotalAmount}", lines);
                // The report folder is removed so the next run again finds a single csv in it.
                Directory.Delete(reports, true);
            }
        }
    }
}
