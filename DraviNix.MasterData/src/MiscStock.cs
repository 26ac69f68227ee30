/*
 * Records a miscellaneous stock movement for one warehouse: a state code, who created it and when,
 * and who accepted it and when. Detail lines and stock history entries hang off it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
	public class MiscStock : BaseEntity
	{
		public int MiscStockId { get; set; }

		/// <summary>
		/// Codes in Opent, Accepted, Cancelled
		/// </summary>
		[ForeignKey("MiscStockState")]
		public int MiscStockStateCOID { get; set; }
		public Code MiscStockState { get; set; }
		public int WarehouseId { get; set; }
		public Warehouse Warehouse { get; set; }
		public DateTime CreationDate { get; set; }
		[ForeignKey("CreationUser")]
		public int CreationUserId { get; set; }
		public User CreationUser { get; set; }
		/// <summary>
		/// Acceptance date and user are nullable, so a movement that is not yet accepted leaves
		/// them empty, while the creation fields must be filled.
		/// </summary>
		public DateTime? AcceptedDate { get; set; }
		[ForeignKey("AcceptUser")]
		public int? AcceptUserId { get; set; }
		public User AcceptUser { get; set; }
		public string Comment { get; set; }
		public virtual List<MiscStockDetail> MiscStockDetails { get; set; }
		public virtual List<ProductStockHistory> ProductStockHistories { get; set; }
	}
}
