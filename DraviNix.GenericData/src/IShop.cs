/*
 * Exposes a shop only through its warehouse identifier.
 */
namespace DraviNix.GenericData
{
    public interface IShop
    {
        int WarehouseId { get; set; }
    }
}
