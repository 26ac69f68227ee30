/*
 * Payment settings of a company or contact: price profile and payment condition references plus
 * whole-number credit, cash-discount and invoice-due values. defaultVatRegimeId is a decimal,
 * unlike the int VatRegime.id.
 */
namespace DraviNix.BL.Blox.Models
{
    public class PaymentPreferences
    {
        public PriceProfile priceProfile { get; set; }
        public PaymentCondition paymentCondition { get; set; }
        public decimal defaultVatRegimeId { get; set; }
        public int maximumOpenCredit { get; set; }
        public int cashDiscountPercentage { get; set; }
        public int cashDiscountPaymentTermDays { get; set; }
        public int invoiceDueDays { get; set; }
        public bool invoiceDueDaysEndOfMonth { get; set; }
        
    }
}
