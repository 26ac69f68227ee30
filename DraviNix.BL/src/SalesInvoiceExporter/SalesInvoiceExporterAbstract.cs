/*
 * Base for sales invoice exporters. Each concrete exporter implements ExportSalesInvoices, and the
 * shared helpers do three jobs: build delimited rows field by field, name the output file inside
 * the configured export path, and stamp invoices with one export job number. Each Append helper
 * writes its value followed by the delimiter, so a row ends with a trailing delimiter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL.SalesInvoiceExporter
{
    public abstract class SalesInvoiceExporterAbstract
    {
        public abstract void ExportSalesInvoices(List<SalesInvoice> SalesInvoices);

        /// <summary>
        /// The default accepts any configuration; an exporter overrides this when its parameters
        /// must be checked before exporting.
        /// </summary>
        public virtual ActionResult ValidateParameters()
        {
            ActionResult actionResult = new ActionResult();
            actionResult.IsSucces = true;
            return actionResult;
        }

        /// <summary>
        /// Text fields can contain quotes, semi colons and commas.
        /// For this reason all text is enclosed in text delimiters and double quotes are replaced with single quotes.
        /// </summary>
        public virtual void AppendText(StringBuilder stringBuilder, string Text, string delimiter = ",", string TextDelimiter = "\"")
        {
            // Example: the text say "hi" is written as "say 'hi'", so a value can never close its
            // own delimiters.
            string clearText = Text.Replace("\"", "'");
            stringBuilder.Append(TextDelimiter + clearText + TextDelimiter + delimiter);
        }

        public virtual void AppendNumber(StringBuilder stringBuilder, object Number, string delimiter = ",")
        {
            // A comma decimal separator from the current culture becomes a dot; for example, 12,5
            // is written as 12.5 followed by the delimiter.
            string decimalNumber = Number.ToString().Replace(",", ".");
            stringBuilder.Append(decimalNumber + delimiter);
        }

        public virtual void AppendDate(StringBuilder stringBuilder, DateTime? dateTime, string delimiter = ",")
        {
            // A null date writes an empty field, which is only the delimiter.
            string stringDate = dateTime?.ToString("yyyy/MM/dd") ?? "";
            stringBuilder.Append(stringDate + delimiter);
        }

        public string GetFileName(int ExportJobNumber, string suffix ="")
        {
            return System.IO.Path.Combine(ParameterBL.SalesInvoiceExportPath, String.Format("SalesInvoicesExport Job {0}{1} - {2:yyyyMMddHHmmss}", ExportJobNumber, suffix, DateTime.Now));
        }

        public void FillInJobNumber(List<SalesInvoice> SalesInvoices, DraviNixMasterContext draviNixMasterContext)
        {
            // The method returns here only when every invoice already has a job number, and an
            // empty list also returns here. Otherwise all invoices, including any that were
            // already numbered, get one newly drawn number.
            if (SalesInvoices.All(s => s.ExportJobNumber != 0)) return;
            int exportJobNumber = NextNumberBL.GetNextNumber(draviNixMasterContext, "ExportJoBSalInvoice", null, 1);

            SalesInvoices.ForEach(s => s.ExportJobNumber = exportJobNumber);
            draviNixMasterContext.SaveChanges();
        }
    }
}
