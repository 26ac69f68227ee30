/*
 * Describes a timestamped money amount with a free-text comment.
 */
using System;

namespace DraviNix.GenericData.Entity
{
    public interface IMoneyInOut
    {
        DateTime TransactionDateTime { get; set; }
        decimal Amount { get; set; }
        string Comment { get; set; }
    }
}
