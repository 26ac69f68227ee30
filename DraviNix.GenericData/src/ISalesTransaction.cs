/*
 * Describes a sale's header: timestamp, net total, balance and an optional customer id.
 */
using System;

namespace DraviNix.GenericData
{
    public interface ISalesTransaction
    {
        DateTime TransactionDateTime { get; set; }
        decimal TotalAmountNet { get; set; }
        int? CustomerId { get; set; }
        decimal TotalBalance { get; set; }
    }
}
