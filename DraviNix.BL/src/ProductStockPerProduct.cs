/*
 * Holds the physical and commercial stock quantities for one product id.
 */
namespace DraviNix.BL
{
    public class ProductStockPerProduct
    {
        public int ProductId { get; set; }
        public decimal PhysicalStockQuantity { get; set; }
        public decimal CommercialStockQuantity { get; set; }
    }


}
