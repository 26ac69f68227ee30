/*
 * Writes sales invoices as one comma-separated accounting import file, with a header row and 34
 * values per line. Each invoice gives a customer line for its total. It then gives one
 * general-ledger line for each distinct mix of sales account, VAT account and VAT rate among its
 * active lines. ValidateParameters must run first, because it loads the default cost type that
 * fills in missing accounts. Without it, export fails on any line that has no profit type. The
 * file is named with the current time to the second.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DraviNix.MasterData;
using DraviNix.GenericData;

namespace DraviNix.BL.SalesInvoiceExporter
{
    public class SalesInvoiceExporterWinbooks : SalesInvoiceExporterAbstract
    {
        /// <summary>
        /// Created with the exporter and used only to look up the default cost type.
        /// </summary>
        DraviNixMasterContext draviNixMasterContext = new DraviNixMasterContext();

        /// <summary>
        /// Set only by ValidateParameters, and stays null until that runs or when the configured id
        /// matches no cost type.
        /// </summary>
        CostType defaultCostType;

        public override void ExportSalesInvoices(List<SalesInvoice> SalesInvoices)
        {
            StringBuilder exportResult = new StringBuilder();

            exportResult.AppendLine("jnltype,jnl,number,renumber,centaccid,accounttyp,accountid,date,duedate,cur,side,amountcur,amount,vattype,vatid,vatpc,vatamtcur,vatamt,ana1,ana2,ana3,ana4,ana5,ana6,ana7,ana8,ana9,matchjnl,matchnum,extnote,intnote,structcom,group,linked");

            foreach (SalesInvoice salesInvoice in SalesInvoices)
            {
                // Totals are recalculated first because TotalAmount decides both the sign and the
                // amount of the customer line.
                salesInvoice.CalculateTotals();

                // Header line of the invoice: customer account for the full total, written with
                // "?" when the customer has no external id. A negative total (a credit note) flips
                // debit and credit here and on the detail lines.
                AppendLine(exportResult, salesInvoice, salesInvoice.Customer.CompanyIdExternal ?? "?", salesInvoice.TotalAmount < 0 ? "D" : "C", "C", Math.Abs(salesInvoice.TotalAmount));

                // Lines without a profit type take the default cost type's accounts, and lines
                // without VAT count as rate 0. For example, two lines on the same accounts at 21%
                // (100 and 50 ex VAT, 121 and 60.50 inc VAT) merge into one group with base 150
                // and VAT-inclusive total 181.50.
                var temp = salesInvoice.ActiveSalesInvoiceDetails
                    .GroupBy(salesInvoiceDetail => new
                    {
                        AccountNumber = salesInvoiceDetail.ProfitType?.AccountNoSales ?? defaultCostType.AccountNoSales,
                        AccountNumberVat = salesInvoiceDetail.ProfitType?.AccountNoVatSales ?? defaultCostType.AccountNoVatSales,
                        VatRate = salesInvoiceDetail.Vat?.VatRate ?? 0
                    })
                    .Select(accountNumber => new
                    {
                        Key = accountNumber.Key,
                        TotalBase = accountNumber.Sum(s => s.AmountExVat),
                        TotalVatInc = accountNumber.Sum(an => an.AmountIncVat)
                    });

                foreach (var x in temp)
                {
                    // A group whose sums are both zero writes no line.
                    if (x.TotalBase == 0 && x.TotalVatInc == 0) continue;

                    // The side is the reverse of the customer line's, and the VAT amount is the
                    // difference of the two sums: in the example above, 181.50 - 150 = 31.50.
                    AppendLine(exportResult, salesInvoice, x.Key.AccountNumber ?? defaultCostType.AccountNoSales, salesInvoice.TotalAmount < 0 ? "C" : "D", "G", x.TotalBase, x.Key.AccountNumberVat, x.Key.VatRate, x.TotalVatInc - x.TotalBase);
                }
            }

            string xmlExportFullFileName = 
                Path.Combine(ParameterBL.SalesInvoiceExportPath, string.Format("SalesInvoicesExport Job {0:yyyyMMddHHmmss}", DateTime.Now));

            // The folder is created when missing, just before the whole file is written at once.
            if (!Directory.Exists(ParameterBL.SalesInvoiceExportPath)) Directory.CreateDirectory(ParameterBL.SalesInvoiceExportPath);

            File.WriteAllText(xmlExportFullFileName, exportResult.ToString());
        }

        /// <summary>
        /// Writes one row of 34 values in fixed order, with a comma as separator after each value
        /// and a newline after the last. The optional VAT arguments default to empty or zero, which
        /// is how the customer line leaves its VAT fields blank.
        /// </summary>
        private void AppendLine(StringBuilder exportResult, SalesInvoice salesInvoice, string AccountNumber, string DebitOrCredit, string AccountType, decimal TotalAmount, string AccountNumberVat = "", decimal VatRate = 0, decimal TotalVatAmount = 0)
        {

            AppendText(exportResult, "SAL", ",", "\"");
            AppendText(exportResult, "VENTES", ",", "\"");
            AppendNumber(exportResult, string.Format("{0}", salesInvoice.InvoiceNo), ",");
            AppendText(exportResult, "F", ",", "");
            AppendText(exportResult, AccountType, ",", "\"");
            AppendText(exportResult, AccountNumber, ",", "\"");
            AppendDate(exportResult, salesInvoice.InvoiceDate, ",");
            AppendDate(exportResult, salesInvoice.InvoiceDueDate, ",");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, DebitOrCredit, ",", "\"");
            AppendNumber(exportResult, 0, ",");
            AppendNumber(exportResult, TotalAmount, ",");
            AppendNumber(exportResult, 0, ",");
            AppendText(exportResult, AccountNumberVat, ",", "\"");
            AppendNumber(exportResult, VatRate, ",");
            AppendNumber(exportResult, 0, ",");
            AppendNumber(exportResult, TotalVatAmount, ",");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "", ",", "\"");
            AppendNumber(exportResult, 0, ",");//matchjnl
            AppendText(exportResult, "", ",", "\"");//matchnum
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "", ",", "\"");
            AppendText(exportResult, "F", ",", "");
            AppendText(exportResult, "F", Environment.NewLine ?? "", "");
        }

        /// <summary>
        /// Runs every check without returning early, so one result can hold several messages. As a
        /// side effect it loads the default cost type that the export depends on.
        /// </summary>
        public override ActionResult ValidateParameters()
        {
            ActionResult Result = new ActionResult();

            if (string.IsNullOrEmpty(ParameterBL.SalesInvoiceExportPath)) Result.SetError("", "Het export path voor verkoopfacturen is niet correct ingesteld (zie parameter #4002 - SalesInvoiceExportPath)");

            defaultCostType = draviNixMasterContext.CostTypes.FirstOrDefault(ct => ct.CostTypeId == ParameterBL.DefaultCostTypeId);
            if (defaultCostType == null) Result.SetError("", "Het default cost type is niet correct ingesteld (zie parameter #4101 - Default cost type id)");

            // Both account numbers are checked only when a cost type was found.
            if (defaultCostType != null && string.IsNullOrEmpty(defaultCostType.AccountNoSales)) Result.SetError("", "Het rekeningnummer van het kost type " + defaultCostType.Description + " is leeg");
            if (defaultCostType != null && string.IsNullOrEmpty(defaultCostType.AccountNoVatSales)) Result.SetError("", "Het rekeningnummer voor de BTW van het kost type " + defaultCostType.Description + " is leeg");

            return Result;
        }
    }
}
