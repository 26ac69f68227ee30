/*
 * Named zone inside one warehouse, with a description of up to 100 characters. Inventory lines
 * refer to it to place counted stock.
 */
using System.ComponentModel.DataAnnotations;
namespace DraviNix.MasterData
{
    public partial class WarehouseZone
    {
        public int WarehouseZoneId { get; set; }

        public int WarehouseId { get; set; }

        public Warehouse Warehouse { get; set; }

        [MaxLength(100)]
        public string Description { get; set; }
    }
}
