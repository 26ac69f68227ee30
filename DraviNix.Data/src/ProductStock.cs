/*
 * Records the stock of one product in one warehouse, with a commercial and a physical quantity
 * side by side. The product and warehouse navigation properties are marked NotSynced, unlike their
 * id fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    public class ProductStock : BaseEntity, DraviNix.GenericData.ISyncable
    {
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ProductStockId { get; set; }


        public int ProductId { get; set; }

        [NotSynced]
        public Product Product { get; set; }

        public int WarehouseId { get; set; }

        [NotSynced]
        public Warehouse Warehouse { get; set; }

        public decimal CommercialStockQuantity { get; set; }
        /// <summary>
        /// Product sums this value, either for the warehouse equal to Product.LocalShopId or over
        /// all warehouses where it is above zero.
        /// </summary>
        public decimal PhysicalStockQuantity { get; set; }

        [MaxLength(8)]
        public byte[] RowVersion { get; set; }

        public override string ToString()
        {
            // For example, product 5 in warehouse 2 with 3.5 on hand gives "ProductId 5 -
            // WarehouseId 2 - Stock 3.5".
            return string.Format("ProductId {0} - WarehouseId {1} - Stock {2}",
                                 ProductId, WarehouseId, PhysicalStockQuantity);
        }
    }
}
