using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DraviNix.MasterData;

namespace DraviNix.BL.SalesInvoiceExporter
{
    /// <summary>
    /// Serializes the whole invoice list into a single XML file.
    /// </summary>
    public class SalesInvoiceExporterXml : SalesInvoiceExporterAbstract
    {

        public bool DoXsltTransform { get; set; }

        public override void ExportSalesInvoices(List<SalesInvoice> SalesInvoices)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<SalesInvoice>));
            // The serializer refuses EF's proxy types, so the invoices are read again as plain
            // entities with their lines and VAT, and their totals are calculated.
            List<int> salesInvoiceIds = SalesInvoices.Select(s => s.SalesInvoiceId).ToList();
            using (DraviNixMasterContext context = new DraviNixMasterContext())
            {
                context.Configuration.ProxyCreationEnabled = false;
                SalesInvoices = context.SalesInvoices.Include("SalesInvoiceDetails.Vat").Where(s => salesInvoiceIds.Contains(s.SalesInvoiceId)).ToList();
            }
            SalesInvoices.ForEach(s => s.CalculateTotals());

            // The output file is always named with the fixed number 123, so each run replaces the
            // previous XML file.
            using (FileStream sw = new FileStream(GetFileName(123), FileMode.Create))
            {
                serializer.Serialize(sw, SalesInvoices.ToList());
            }
        }

    }
}
