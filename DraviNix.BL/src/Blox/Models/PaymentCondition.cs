/*
 * Id and display value pair naming a payment condition.
 */
namespace DraviNix.BL.Blox.Models
{
    public class PaymentCondition 
    {
        public long id { get; set; }
        public string value { get; set; }
    }
}
