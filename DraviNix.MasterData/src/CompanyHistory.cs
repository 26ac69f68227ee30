/*
 * One ledger line of a company account: a timestamped debit or credit that may point to the sales
 * transaction, sales invoice or payment method behind it, with a comment and a check-off text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class CompanyHistory
    {
        public int CompanyHistoryId
        { get; set; }

        [ForeignKey("Company")]
        public int CompanyId
        { get; set; }
        public Company Company
        { get; set; }

        public DateTime DateTime
        { get; set; }

        public decimal? Debit
        { get; set; }

        public decimal? Credit
        { get; set; }

        public int? SalesTransactionId
        { get; set; }
        public SalesTransaction SalesTransaction
        { get; set; }


        public int? SalesInvoiceId
        { get; set; }
        public SalesInvoice SalesInvoice
        { get; set; }

        public int? PaymentMethodId
        { get; set; }
        public PaymentMethod PaymentMethod
        { get; set; }

        public string Comment
        { get; set; }

        /// <summary>
        /// Missing amounts count as zero. For example, Debit 100 with no Credit gives 100, and
        /// Credit 30 alone gives -30. The value is computed on each read.
        /// </summary>
        public decimal Balance => Debit.GetValueOrDefault() - Credit.GetValueOrDefault();

   
        /// <summary>
        /// Not mapped, so the selection lives only in memory and is not saved.
        /// </summary>
        [NotMapped]
        public bool IsSelected
        { get; set; }

        public string CheckOff
        { get; set; }
    }
}
