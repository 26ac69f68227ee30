using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
	/// <summary>
	/// Generic lookup entry; LookupGroup separates the lists, and MiscStockDetail uses one as its
	/// stock type.
	/// </summary>
	public class Lookup : BaseEntity
	{
		public int LookupId { get; set; }

		[MaxLength(30)]
		public string LookupGroup { get; set; }
		/// <summary>
		/// The description is used as it will presented in the user interface. 
		/// It is therefore possible to translate the description, depending on the 
		/// locale the user has as default.
		/// </summary>
		public string Description { get; set; }
		public string Comment { get; set; }
		public string AdditionalInfo { get; set; }
	}
}
