/*
 * Keeps a counter value per Group and Reference pair. The unique composite index allows only one
 * row per pair, and Group is required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
	public class NextNumber
	{
		[Key]
		public int NextNumberId { get; set; }

		[MaxLength(20), Required]
		[Index("IX_GroupAndReference", 0, IsUnique = true)]
		public string Group { get; set; }

		[MaxLength(20)]
		[Index("IX_GroupAndReference", 1, IsUnique = true)]
		public string Reference { get; set; }
		public int Value { get; set; }
	}
}
