/*
 * Checks sales invoices and credit notes made through SalesInvoiceBL against the master database.
 * It covers the customer ledger rows they book, the PDF text of an invoice, the Winbooks export
 * rows and invoices built from till tickets. Booked finds a ledger row by its exact comment, and
 * PdfText turns PDF bytes into text through a temporary file so assertions can look for plain
 * strings. The ticket test sells at several Tills, synchronises with SyncSales and reads the
 * tickets from the master. Dispose sets the working environment back to Local.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DraviNix.BL.SalesInvoiceExporter;
using DraviNix.GenericData;
using DraviNix.MasterData;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The back office's sales invoices through SalesInvoiceBL as a back office calls it: invoices
    /// and credit notes in the customer's ledger and the Winbooks export, and invoices made from
    /// the till's tickets.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class SalesInvoiceTests : IDisposable
    {
        /// <summary>
        /// Kept for its Folder, under which the Winbooks export is written and then searched.
        /// </summary>
        private readonly TillFixture fixture;
        private readonly BackOffice backOffice;

        public SalesInvoiceTests(TillFixture fixture)
        {
            this.fixture = fixture;
            backOffice = BackOffice.Of(fixture);
        }

        public void Dispose()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        /// <summary>
        /// The text of a PDF as pdftotext reads it, its columns kept.
        /// </summary>
        internal static string PdfText(byte[] pdf)
        {
            // GetTempFileName creates an empty file, which is overwritten with the PDF bytes,
            // read, and deleted. SalesOrderTests uses this method too for quote, order and
            // delivery note PDFs.
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, pdf);
            var text = Testing.Tickets.PdfText(file);
            File.Delete(file);
            return text;
        }

        /// <summary>
        /// Single fails if no ledger row, or more than one, has this exact comment.
        /// </summary>
        private CompanyHistory Booked(DraviNixMasterContext master, string comment) => master.CompanyHistories.Single(h => h.Comment == comment);

        [Fact]
        public void AnInvoiceAndACreditNoteLandOnOppositeSidesOfTheLedgerAndTheWinbooksExport()
        {
            using (var master = new DraviNixMasterContext())
            {
                var salesInvoiceBL = new SalesInvoiceBL(master);
                var shop = master.Warehouses.Find(backOffice.ShopId);
                var customer = master.Companies.Find(backOffice.CustomerId);
                // Two documents from the same shop: a default invoice and one created as a
                // CreditNote, both for the same customer.
                SalesInvoice invoice = (SalesInvoice)salesInvoiceBL.Create(shop).AdditionalInfo, creditNote = (SalesInvoice)salesInvoiceBL.Create(shop, InvoiceTypes.CreditNote).AdditionalInfo;
                (invoice.Customer, invoice.CustomerId, creditNote.Customer, creditNote.CustomerId) = (customer, customer.CompanyId, customer, customer.CompanyId);
                // 2 x 10.00 ex VAT at 6 % and 4 x 3.50 inc VAT at 21 %: 21.20 + 14.00.
                salesInvoiceBL.AddDetail(invoice, "Grijs brood", 2, 10.00m, null, backOffice.VatLowId);
                // The amount sits in the inc-VAT position: 4 x 3.50 = 14.00 inc 21 % is 11.57 ex
                // VAT (2.89 a unit) with 2.43 VAT. With the bread's 20.00 + 1.20, that gives 31.57
                // ex VAT, 3.63 VAT and 35.20 in total.
                salesInvoiceBL.AddDetail(invoice, "Koffie", 4, null, 3.50m, backOffice.VatHighId);
                salesInvoiceBL.AddDetail(creditNote, "Koffie", 1, null, 3.50m, backOffice.VatHighId);

                // Save gets a comment with #, and the ledger lookups below expect the # replaced
                // by the invoice number.
                var saved = salesInvoiceBL.Save(invoice, "Factuur #");
                Assert.True(saved.IsSucces, saved.Message);
                saved = salesInvoiceBL.Save(creditNote, "Kredietnota #");
                Assert.True(saved.IsSucces, saved.Message);

                Assert.Equal((35.20m, 1.20m + 2.43m), (invoice.TotalAmount, invoice.TotalVat));
                var invoiceRow = Booked(master, "Factuur " + invoice.InvoiceNo);
                // The invoice books its full 35.20 as a debit with no credit; the credit note
                // books 3.50 as a credit with no debit.
                Assert.Equal((35.20m, (decimal?)null), (invoiceRow.Debit.Value, invoiceRow.Credit));
                var creditRow = Booked(master, "Kredietnota " + creditNote.InvoiceNo);
                Assert.Equal(((decimal?)null, 3.50m), (creditRow.Debit, creditRow.Credit.Value));

                // The invoice as a PDF: company, customer, number, the lines and the totals.
                var pdf = PdfText(salesInvoiceBL.ToPdf(invoice).ToArray());
                foreach (var text in new[] { "Bakkerij Peeters", "Brasserie De Linde", "Factuur", $"{invoice.InvoiceNo}", $"{DateTime.Today:dd-MM-yyyy}", "Grijs brood", "10.00", "6 %", "20.00", "Koffie", "2.89", "21 %", "11.57", "31.57", "3.63", "35.20" })
                    Assert.True(pdf.Contains(text), text + " not in\n" + pdf);

                // The Winbooks export: the customer line on one side, the revenue lines on the other.
                ParameterBL.SalesInvoiceExportPath = Path.Combine(fixture.Folder, "Winbooks");
                var exporter = SalesInvoiceExporterFactory.GetSalesInvoiceExporter("Winbooks");
                Assert.False(exporter.ValidateParameters().HasErrors);
                exporter.ExportSalesInvoices(new List<SalesInvoice> { invoice, creditNote });

                // The export file is found by name anywhere under the fixture folder, and there
                // must be exactly one.
                var file = Directory.GetFiles(fixture.Folder, "*SalesInvoicesExport Job*", SearchOption.AllDirectories).Single();
                // After the header, each row is split on commas. The helper and checks below read
                // field 2 as the invoice number, 5 as the quoted account, 9 as the quoted side and
                // 11 as the amount.
                var lines = File.ReadAllLines(file).Skip(1).Select(l => l.Split(',')).ToList();
                // side returns the one distinct side value for an invoice's rows on an account,
                // and Single fails if those rows disagree. The customer rows use the account ?.
                string side(int number, string account) => lines.Where(l => l[2] == number.ToString() && l[5] == "\"" + account + "\"").Select(l => l[9]).Distinct().Single();
                // The invoice puts the customer on C and revenue on D; the credit note swaps them.
                Assert.Equal(("\"C\"", "\"D\""), (side(invoice.InvoiceNo, "?"), side(invoice.InvoiceNo, "700000")));
                Assert.Equal(("\"D\"", "\"C\""), (side(creditNote.InvoiceNo, "?"), side(creditNote.InvoiceNo, "700000")));
                // The credit note's customer row carries its 3.50 inc VAT.
                Assert.Equal("3.50", lines.Single(l => l[2] == creditNote.InvoiceNo.ToString() && l[5] == "\"?\"")[11]);
                File.Delete(file);
            }
        }

        [Fact]
        public void TicketsOfACustomerBecomeACollectInvoiceOrAnInvoiceOfTheirOwn()
        {
            var numbers = new List<int>();
            // Three tills, one after another, each sell one coffee to the customer paid by card.
            // The highest ticket number after each sale is kept as that sale's number.
            for (int i = 0; i < 3; i++)
                using (var till = new Till())
                {
                    Assert.True(till.Sale.TryAssignCustomer(backOffice.CustomerId).IsSucces);
                    till.Sale.ProcessEntry(BackOffice.CoffeeCode);
                    Assert.False(till.Sale.TryAddPayment("", backOffice.CardId).HasErrors);
                    numbers.Add(till.Context.SalesTransactions.Max(st => st.SalesTicketNumber));
                }
            // Sends the three tickets to the master so they can be invoiced there.
            backOffice.SyncSales();

            using (var master = new DraviNixMasterContext())
            {
                // Single fails unless each number matches exactly one synced ticket of the active
                // profile's till.
                var tickets = numbers.Select(n => SalesTransactionBL.GetSalesTransactionQuery(true, master).Single(st => st.SalesTicketNumber == n && st.PosGuid == Settings.ActiveProfile.PosGuid)).ToList();
                // The existing 3.50 cash-sale credit rows are counted first, so the check below
                // compares against a value taken before rather than a fixed count.
                int salesBefore = master.CompanyHistories.Count(h => h.CompanyId == backOffice.CustomerId && h.Comment == "Kasverkopen" && h.Credit == 3.50m);
                var salesInvoiceBL = new SalesInvoiceBL(master);

                // The first two in one collect invoice: each ticket is counterbooked with its sale.
                var result = salesInvoiceBL.GenerateCollectSalesInvoices(tickets.Take(2).ToList(), DateTime.Today);

                Assert.True(result.IsSucces, result.Message);
                // Both tickets must point at the same invoice, which books 2 x 3.50 = 7.00 as a
                // debit under its Verzamelfactuur comment.
                var collect = master.SalesInvoices.Find(tickets[0].SalesInvoiceId);
                Assert.Equal(collect.SalesInvoiceId, tickets[1].SalesInvoiceId);
                Assert.Equal(7.00m, Booked(master, "Verzamelfactuur " + collect.InvoiceNo).Debit);
                // Each collected ticket also gets its own 3.50 credit row, so the count grows by
                // two.
                Assert.Equal(salesBefore + 2, master.CompanyHistories.Count(h => h.CompanyId == backOffice.CustomerId && h.Comment == "Kasverkopen" && h.Credit == 3.50m));

                // The third on an invoice of its own, with the comment the invoice wizard gives it.
                var invoice = (SalesInvoice)salesInvoiceBL.FromSalesTransaction(SalesTransactionBL.GetSalesTransactionByNumber(numbers[2], Settings.ActiveProfile.PosGuid.Value, master)).AdditionalInfo;
                Assert.True(salesInvoiceBL.Save(invoice, $"Factuur # van kasverkoop ticket #{numbers[2]}").IsSucces);
                Assert.Equal(3.50m, Booked(master, $"Factuur {invoice.InvoiceNo} van kasverkoop ticket #{numbers[2]}").Debit);
            }
        }
    }
}
