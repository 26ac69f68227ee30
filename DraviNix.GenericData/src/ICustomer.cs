/*
 * Exposes a customer through a single company identifier property.
 */
namespace DraviNix.GenericData
{
    public interface ICustomer
    {
        int CompanyId { get; set; }
    }
}
