using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DraviNix.BL;
using DraviNix.BL.SalesInvoiceExporter;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.Testing
{
    /// <summary>
    /// The README's library example: DraviNix.BL's calls on the back office of a prepared folder.
    /// </summary>
    internal static partial class Example
    {
        /// <summary>
        /// An invoice for the customer Brasserie De Linde, booked in its ledger, printed as a PDF
        /// into the folder and exported for the accountant (Winbooks) into the folder's Export.
        /// </summary>
        public static void Sales(string folder)
        {
            // The accounting application and its export folder, as the settings screen saves them.
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;
            ParameterBL.AccountingApplicationName = "Winbooks";
            ParameterBL.SalesInvoiceExportPath = Settings.LocalPath(@"c:\DraviNix\Export");
            ParameterBL.Save();

            using (var context = new DraviNixMasterContext())
            {
                ParameterBL.CurrentUser = context.Users.First();
                var customer = context.Companies.First(c => c.IsCustomer && c.Name == "Brasserie De Linde");
                var shop = context.Warehouses.First(w => w.IsShop);
                var salesInvoiceBL = new SalesInvoiceBL(context);
                var invoice = (SalesInvoice)salesInvoiceBL.Create(shop).AdditionalInfo;
                invoice.Customer = customer;
                invoice.CustomerId = customer.CompanyId;
                // Prices including VAT: 6 % on bread, 21 % on coffee.
                salesInvoiceBL.AddDetail(invoice, "Grijs brood", 10, null, 2.95m, context.Vats.First(v => v.VatRate == 6).VatId);
                salesInvoiceBL.AddDetail(invoice, "Koffie", 20, null, 3.50m, context.Vats.First(v => v.VatRate == 21).VatId);
                var saved = salesInvoiceBL.Save(invoice, "Factuur #");
                if (saved.HasErrors) throw new InvalidOperationException(saved.Message);
                Console.WriteLine($"Factuur {invoice.InvoiceNo} voor {customer.Name}: {invoice.TotalAmountExVat:0.00} + btw {invoice.TotalVat:0.00} = {invoice.TotalAmount:0.00}");
                foreach (var row in context.CompanyHistories.Where(h => h.CompanyId == customer.CompanyId).OrderBy(h => h.CompanyHistoryId).ToList())
                    Console.WriteLine($"  klantenrekening: {row.DateTime:dd-MM-yyyy} {row.Comment}: debet {row.Debit:0.00} credit {row.Credit:0.00}");

                var pdf = Path.Combine(folder, $"Factuur {invoice.InvoiceNo}.pdf");
                using (var stream = salesInvoiceBL.ToPdf(invoice))
                    File.WriteAllBytes(pdf, stream.ToArray());
                Console.WriteLine(pdf);

                var exporter = SalesInvoiceExporterFactory.GetSalesInvoiceExporter(ParameterBL.AccountingApplicationName);
                var valid = exporter.ValidateParameters();
                if (valid.HasErrors) throw new InvalidOperationException(valid.Message);
                exporter.ExportSalesInvoices(new List<SalesInvoice> { invoice });
                Console.WriteLine($"Export naar {ParameterBL.SalesInvoiceExportPath}");
            }
        }
    }
}
