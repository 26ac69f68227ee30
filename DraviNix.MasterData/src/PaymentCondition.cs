using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
	public class PaymentCondition : BaseEntity
	{
		[Key]
		public int PaymentConditionId { get; set; }

		[StringLength(50)]
		public string Description { get; set; }
		/// <summary>
		/// Both periods are nullable; null means that part adds nothing to the due date.
		/// </summary>
		public int? NumberOfDays { get; set; }
		public int? NumberOfMonths { get; set; }
		/// <summary>
		/// When true, and months > 0; then we'll round up to the end of that month. Days are taken into account for that end of month
		/// </summary>
		public bool ForceEndOfMonth { get; set; }
		/// <summary>
		/// When possible, this discount percentage applies when the due date is shortened in another sales handling mask that applies a new payment focused on discount
		/// </summary>
		public decimal? PaymentDiscount { get; set; }
		/// <summary>
		/// One sales invoice using a due date dependent on this payment condition, should automatically create a domiciliation entry upon posting.
		/// </summary>
		public bool IsDomiciliation { get; set; }

		/// <summary>
		/// Timestamp gives optimistic concurrency on edits.
		/// </summary>
		[Timestamp]
		public byte[] RowVersion { get; set; }
	}
}
