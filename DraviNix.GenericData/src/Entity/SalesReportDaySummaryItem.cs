/*
 * A row of a daily sales summary, and a helper that appends a row for a signed amount.
 */
using System;
using System.Collections.Generic;

namespace DraviNix.GenericData.Entity
{
    public class SalesReportDaySummaryItem
    {
        public string Description { get; set; }

        public decimal? Debit { get; set; }

        public decimal? Credit { get; set; }

        public decimal TotalGrossAmount { get; set; }

        public decimal TotalNetAmount { get; set; }

        public decimal TotalNetAmountExVat { get; set; }

        public decimal TotalPurchaseValue { get; set; }

        public int PaymentMethodId { get; set; }

        public static void Add(List<Entity.SalesReportDaySummaryItem> Items, String Description, decimal Amount, bool Force = false)
        {

            if (Amount == 0 && !Force)
                return;

            Entity.SalesReportDaySummaryItem z = new Entity.SalesReportDaySummaryItem() { Description = Description };
            // Positive amounts go to Debit, the rest to Credit as a positive number: -12.50 gives
            // Credit 12.50, a forced 0 gives Credit 0, and the total fields stay 0.
            if (Amount > 0)
                z.Debit = Amount;
            else
                z.Credit = -Amount;
            Items.Add(z);

        }
    }
}
