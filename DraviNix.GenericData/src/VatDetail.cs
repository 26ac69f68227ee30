/*
 * Splits the VAT-inclusive share of one VAT rate: the assigned discounts come off AmountNet, the
 * ex-VAT base is rounded to two decimals, and VAT is the remainder, so base plus VAT equals
 * AmountNetNet. Example: 121.00 at rate 21 with no discounts gives a base of 100.00 and VAT of
 * 21.00.
 */
using System;

namespace DraviNix.GenericData
{
    /// <summary>
    /// GENERIC CLASS USED TO REPRESENT THE VAT BREAKDOWN OF AN ORDERR OR TRANSACTION
    /// </summary>
    public class VatDetail
    {
        public string VatCode {get;set;}

        public string VatCodeFDM { get; set; }
        public decimal VatRate {get;set;}

        public decimal AmountNet { get; set; }

        public decimal DiscountAmountAssignedFromDiscountAmount { get; set; }

        public decimal DiscountAmountAssignedFromDiscountRate { get; set; }

        public decimal AmountNetNet
        {
            get
            {
                return AmountNet - DiscountAmountAssignedFromDiscountAmount - DiscountAmountAssignedFromDiscountRate;
            }
        }

        public decimal VatAmount
        {
            get
            {
                return AmountNetNet-AmountExVat; 
            }
        }

        public decimal AmountExVat
        {
            get
            {
                return Math.Round(AmountNetNet/(1+VatRate/100), 2, MidpointRounding.AwayFromZero);
            }
        }
    }
}
