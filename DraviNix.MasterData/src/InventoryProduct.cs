/*
 * One counted line of an inventory: a product's quantity in one warehouse zone, with a line type
 * stored as an integer code.
 */
namespace DraviNix.MasterData
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using GenericData;

    public partial class InventoryProduct : BaseEntity
	{
		public int InventoryProductId { get; set; }


		public int InventoryId { get; set; }
		public Inventory Inventory { get; set; }


		public int ProductId { get; set; }
		public Product Product { get; set; }


		public int WarehouseZoneId { get; set; }
		public WarehouseZone WarehouseZone { get; set; }


		public decimal Quantity { get; set; }


        /// <summary>
        /// Only the integer column is stored. InventoryProductType just casts to and from the enum
        /// and is not mapped, so queries must filter on InventoryProductTypeCOID.
        /// </summary>
        public int InventoryProductTypeCOID { get; set; }
        [NotMapped]
        public InventoryProductTypes InventoryProductType
        {
            get { return (InventoryProductTypes)this.InventoryProductTypeCOID; }
            set { this.InventoryProductTypeCOID = (int)value; }
        }


        /// <summary>
        /// A line is empty only when no product is chosen (ProductId 0) and the quantity is 0. A
        /// product counted at zero is not empty.
        /// </summary>
        public bool IsEmpty { get { return this.ProductId == 0 && this.Quantity == 0; } }


		/// <summary>
		/// Processed-DateTime
		/// 
		/// After processing the Inventory ok, the inventory-effect is processed step-wise
		/// </summary>
		public DateTime? ProcessedDateTime { get; set; }
	}
}
