/*
 * Exposes a product id and a read-only price with its net-price flag.
 */
namespace DraviNix.GenericData
{
    public interface IProduct
    {
        int ProductId { get; set; }
        decimal Price { get; }
        bool IsNetPrice { get; }
    }
}
