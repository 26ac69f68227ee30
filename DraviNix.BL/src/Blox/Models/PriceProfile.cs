/*
 * Id and display value pair naming a price profile, referenced from PaymentPreferences.
 */
namespace DraviNix.BL.Blox.Models
{
    public class PriceProfile 
    {
        public long id { get; set; }
        public string value { get; set; }
    }
}
