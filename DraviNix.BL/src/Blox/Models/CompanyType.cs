/*
 * Id and display value pair naming the type of a company or contact.
 */
namespace DraviNix.BL.Blox.Models
{
    public class CompanyType 
    {
        public long id { get; set; }
        public string value { get; set; }
    }
}
