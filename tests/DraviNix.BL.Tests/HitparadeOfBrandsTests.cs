/*
 * Runs the HitparadeOfBrands report end to end. A product tagged with a brand is added in the
 * master, synced to the till, sold there and its sales synced back. The report is then exported to
 * PDF for today, and the PDF's text is searched for the brand name and the net sales value.
 * Dispose puts the static working environment back to Local for the other tests of the collection.
 */
using System;
using System.IO;
using DraviNix.GenericData;
using DraviNix.MasterData;
using DraviNix.Report;
using DraviNix.Report.Report;
using DraviNix.Testing;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The SQL report of the back office's sales per brand, exported for a period as PDF.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class HitparadeOfBrandsTests : IDisposable
    {
        private readonly BackOffice backOffice;

        public HitparadeOfBrandsTests(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
        }

        public void Dispose()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        [Fact]
        public void TheHitparadeListsTheBrandsWithTheirSalesOfThePeriod()
        {
            using (var context = new DraviNixMasterContext())
            {
                var brand = CustomAttributeBL.Create();
                brand.Description = "Merk";
                brand.AttributeType = AttributeTypes.Brand;
                var value = CustomAttributeBL.CreateValue();
                value.Description = "Bakkerij Verhaeghe";
                brand.CustomAttributeValues.Add(value);
                var croissant = backOffice.AddProduct(context, "4011", "Croissant", backOffice.VatLowId, 1.20m, "5412345000051");
                // One ProductAttribute row links the croissant to both the brand attribute and its
                // value.
                croissant.ProductAttributes.Add(new ProductAttribute { CustomAttribute = brand, CustomAttributeValue = value, DeleteCOID = 2001 });
                context.SaveChanges();
            }
            backOffice.Sync();
            // Three sales of code 4011 at 1.20 each give the 3.60 the report is expected to show.
            Till.SellForCash("4011", "4011", "4011");
            backOffice.SyncSales();

            var report = new HitparadeOfBrands();
            // Both bounds of the period are today, the day of the till sale.
            ReportHelper.SetParameters(report, new[] { Tuple.Create("FromDate", (object)DateTime.Today), Tuple.Create("ToDate", (object)DateTime.Today) });
            ReportDefinitionBL.ForceCredentials(report);
            var file = Path.GetTempFileName();
            using (var stream = File.Create(file))
                report.ExportToPdf(stream);
            var text = Tickets.PdfText(file);
            File.Delete(file);

            Assert.Contains("BrandName: Bakkerij Verhaeghe", text);
            // The expected number is turned into text by string concatenation, so it follows the
            // current culture's decimal separator.
            Assert.Contains("salesNetValue: " + 3.60m, text);
        }
    }
}
