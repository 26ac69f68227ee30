/*
 * Links a sales invoice to a LanmetoContract and a LanmetoContractProduct, both optional. It
 * records the invoiced period from and to and an optional counter cut-off date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class LanmetoContractInvoice
    {
        public int LanmetoContractInvoiceId { get; set; }

        public Nullable<int> LanmetoContractId { get; set; }
        public LanmetoContract LanmetoContract { get; set; }

        public Nullable<int> LanmetoContractProductId { get; set; }
        public LanmetoContractProduct LanmetoContractProduct { get; set; }

        public int SalesInvoiceId { get; set; }
        public SalesInvoice SalesInvoice { get; set; }

        public Nullable<System.DateTime> CounterCutOffDate { get; set; }

        public DateTime InvoicedPeriodeFrom { get; set; }

        public DateTime InvoicedPeriodeTo { get; set; }
    }
}
