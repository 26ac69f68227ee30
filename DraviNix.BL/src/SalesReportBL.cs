    /*
     * Builds a per-day sales report from transactions and writes it to disk by rendering Razor
     * templates. ExportSalesReport fills a view bag with company info, the given VAT totals and
     * the day DTOs from GenerateSalesReportDtos, then renders each configured template and writes
     * it to a timestamped file. The DTO totals are computed on read.
     */
    using RazorEngine;
using RazorEngine.Templating;
using DraviNix.GenericData;
using DraviNix.GenericData.Entity;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraviNix.BL
{
    public class SalesReportBL
    {
        public static void ExportSalesReport(List<SalesTransaction> salesTransactions, List<SalesReportDaySummaryItem> totalsPerVat)
        {
            DynamicViewBag bag = ParameterBL.GetCompanyInfoAsDynamicViewBag();
            bag.AddValue("TotalsPerVat", totalsPerVat);
            bag.AddValue("SalesReportDtos", GenerateSalesReportDtos(salesTransactions));
            string extension = ParameterBL.SalesReportExportFileExtension;
            // Template names are listed one per line, separated by CRLF; blank entries, such as a
            // trailing empty line, are skipped below.
            foreach (var templateFileName in ParameterBL.SalesReportExportTemplateFileName.Split(new string[] { "\r\n" }, StringSplitOptions.None))
            {
                if (string.IsNullOrEmpty(templateFileName))
                {
                    continue;
                }
                string template = System.IO.File.ReadAllText(Settings.LocalPath(templateFileName));
                // A new GUID per render gives RazorEngine a fresh cache key, so the template is
                // compiled each time.
                string key = Guid.NewGuid().ToString();
                string result = null;
                // The model is the raw transaction list; templates reach the per-day DTOs only
                // through the bag.
                result = Engine.Razor.RunCompile(template, key, null, salesTransactions, bag);
                string filename = System.IO.Path.Combine(Settings.LocalPath(ParameterBL.SalesReportExportPath), string.Format("SalesReportExport {0:yyyyMMddHHmmss}.{1}", DateTime.Now, ParameterBL.SalesReportExportFileExtension));
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filename));
                System.IO.File.WriteAllText(filename, result);
            }
        }
        public static List<ExportSalesReportDto> GenerateSalesReportDtos(List<SalesTransaction> salesTransactions)
        {
            List<ExportSalesReportDto> reportDtos = new List<ExportSalesReportDto>();
            // Grouping on the Date part drops the time, so sales at 09:00 and 17:30 on one day
            // share one DTO.
            var query = from x in salesTransactions
                        group x by x.TransactionDateTime.Date into g
                        select new { Date = g.Key, SalesTransactions = from y in g select y };
            foreach (var item in query)
            {
                ExportSalesReportDto dto = new ExportSalesReportDto() { SalesDate = item.Date };
                reportDtos.Add(dto);
                var details = item.SalesTransactions.SelectMany(x => x.SalesTransactionDetails).ToList();
                // Only lines with a ProductId count. Base is rounded per line before summing: net
                // 121 at VatRate 21 gives 121 / 1.21 = 100.00.
                dto.ExportSalesReportDetailDtos = details.Where(x => x.ProductId.HasValue).GroupBy(x => x.Vat).Select(x => new ExportSalesReportDetailDto()
                {
                    VatRate = x.Key.VatRate,
                    BaseAmount = x.Sum(y => (y.LineTotalNetNet / (decimal.One + x.Key.VatRate / 100)).Afronden(2)),
                    TotalAmount = x.Sum(y => y.LineTotalNetNet)
                }).ToList();
            }
            return reportDtos;
        }
    }

    public class ExportSalesReportDto
    {
        public DateTime SalesDate { get; set; }

        public List<ExportSalesReportDetailDto> ExportSalesReportDetailDtos { get; set; }

        /// <summary>
        /// GenerateSalesReportDtos always sets the detail list; a DTO whose list is null throws
        /// here.
        /// </summary>
        public decimal TotalBaseAmount => ExportSalesReportDetailDtos.Sum(x => x.BaseAmount);

        public decimal TotalVatAmount => ExportSalesReportDetailDtos.Sum(x => x.VatAmount);

        public decimal TotalAmount => ExportSalesReportDetailDtos.Sum(x => x.TotalAmount);
    }

    public class ExportSalesReportDetailDto
    {
        public decimal VatRate { get; set; }

        public decimal BaseAmount { get; set; }

        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Taken as a difference, so base plus VAT always equals the total exactly despite
        /// rounding.
        /// </summary>
        public decimal VatAmount => TotalAmount - BaseAmount;
    }
}
