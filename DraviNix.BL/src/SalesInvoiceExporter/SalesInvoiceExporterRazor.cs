/*
 * Renders sales invoices to files through one or more Razor templates listed in a parameter, and
 * passes company details to the templates in a view bag. Each template is compiled under a fresh
 * random name. It runs either once per invoice or once for the whole list, and each run writes one
 * file named by GetFileName. A static counter, shared by all instances and calls, gives every file
 * a distinct numeric suffix.
 */
using RazorEngine;
using RazorEngine.Configuration;
using RazorEngine.Templating;
using DraviNix.MasterData;
using System.Collections.Generic;
using System.IO;

namespace DraviNix.BL.SalesInvoiceExporter
{
    public class SalesInvoiceExporterRazor : SalesInvoiceExporterAbstract
    {
        /// <summary>
        /// Starts at 1 and only grows for the life of the process, so suffixes keep rising from one
        /// export to the next.
        /// </summary>
        private static int SalesInvoiceCount = 1;

        public override void ExportSalesInvoices(List<SalesInvoice> SalesInvoices)
        {

            DynamicViewBag viewBag = new DynamicViewBag();
            viewBag.AddValue("CompanyName", ParameterBL.CompanyName);
            viewBag.AddValue("CompanyAddress", ParameterBL.CompanyAddress);
            viewBag.AddValue("CompanyZip", ParameterBL.CompanyZip);
            viewBag.AddValue("CompanyCity", ParameterBL.CompanyCity);
            // The country is a fixed value, not read from a parameter.
            viewBag.AddValue("CompanyCountry", "BE");
            viewBag.AddValue("CompanyVAT", ParameterBL.CompanyVAT);
            viewBag.AddValue("CompanyPhone", ParameterBL.CompanyPhone);
            viewBag.AddValue("CompanyEmail", ParameterBL.CompanyEmail);
            viewBag.AddValue("CompanyWebsite", ParameterBL.CompanyWebsite);

            TemplateServiceConfiguration config = new TemplateServiceConfiguration();

            // Raw strings make templates write values without HTML encoding, so characters such as
            // & and < reach the file unchanged.
            config.EncodedStringFactory = new RazorEngine.Text.RawStringFactory();

            IRazorEngineService razorEngineService = RazorEngineService.Create(config);

            // Replaces the static engine for the whole process, so the RunCompile calls below use
            // this configured service.
            Engine.Razor = razorEngineService;

            string exportFileExtension = ParameterBL.SalesInvoiceExportFileExtension;
            // Template names are split on CRLF, one per line, and blank lines, such as one left by
            // a trailing newline, are skipped below.
            string[] templateFiles = ParameterBL.SalesInvoiceExportTemplateFileName.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);

            bool splitExportPerFile = ParameterBL.SalesInvoiceExportEachInvoiceIndividually;
            foreach (string templateFileName in templateFiles)
            {
                if (string.IsNullOrEmpty(templateFileName)) continue;

                string exportTemplateData = File.ReadAllText(Settings.LocalPath(templateFileName));
                // In the per-invoice loop the same name is reused, so the template is compiled
                // once and then served from the engine's cache.
                string templateName = System.Guid.NewGuid().ToString();
                string exportResult = null;


                if (splitExportPerFile)
                {
                    foreach (SalesInvoice salesInvoice in SalesInvoices)
                    {
                        List<SalesInvoice> SingleSalesInvoicelist = new List<SalesInvoice>() { salesInvoice };


                        exportResult = Engine.Razor.RunCompile(exportTemplateData, templateName, null, SingleSalesInvoicelist, viewBag);
                        // Every file in this loop is named from the first invoice's export job
                        // number, with a running suffix that is shared across all templates, so
                        // names never repeat (e.g. -1, -2, -3 for three invoices, then -4 onwards
                        // for the next template).
                        string xmlExportFullFileName = GetFileName(SalesInvoices[0].ExportJobNumber, string.Format("-{0}", SalesInvoiceCount++)) + "." + exportFileExtension;
                        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(xmlExportFullFileName));
                        File.WriteAllText(xmlExportFullFileName, exportResult);

                    }

                }
                else
                {
                    exportResult = Engine.Razor.RunCompile(exportTemplateData, templateName, null, SalesInvoices, viewBag);
                    // An empty invoice list throws here, because the first invoice is read for the
                    // job number.
                    string xmlExportFullFileName = GetFileName(SalesInvoices[0].ExportJobNumber, string.Format("-{0}", SalesInvoiceCount++)) + "." + exportFileExtension;
                    System.IO.Directory.CreateDirectory(Path.GetDirectoryName(xmlExportFullFileName));
                    File.WriteAllText(xmlExportFullFileName, exportResult);
                }
            }
        }
        
    }
}
