/*
 * One line of a miscellaneous stock movement, linked to its parent through MiscStockId: a product,
 * a quantity and a movement type taken from Lookup.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
	public class MiscStockDetail : BaseEntity
	{
		public int MiscStockDetailId { get; set; }
		public int MiscStockId { get; set; }
		public MiscStock MiscStock { get; set; }
		public int ProductId { get; set; }
		public virtual Product Product { get; set; }
		/// <summary>
		/// A decimal allows fractional quantities.
		/// </summary>
		public decimal Quantity { get; set; }
		[ForeignKey("MiscStockType")]
		public int MiscStockTypeId { get; set; }
		public Lookup MiscStockType { get; set; }
		[MaxLength(100)]
		public string Comment { get; set; }

	}
}
