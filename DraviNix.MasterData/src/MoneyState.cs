/*
 * Counts how many of one Money denomination are held, with a row version timestamp for optimistic
 * concurrency on updates.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class MoneyState : BaseEntity
	{
		[Key]
		public int MoneyStateId { get; set; }
		public int MoneyId { get; set; }
		public Money Money { get; set; }
		public int Quantity { get; set; }

		[Timestamp]
		public byte[] RowVersion { get; set; }
	}
}
