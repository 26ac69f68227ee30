using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using static DraviNix.MasterData.Tools;

using DraviNix.GenericData;

namespace DraviNix.MasterData
{
	/// <summary>
	/// Changes to payment methods are audited.
	/// </summary>
	[Audit]
	public class PaymentMethod : BaseEntity, ISyncable
	{
		[Key]
		public int PaymentMethodId { get; set; }

		/// <summary>
		/// The description is used as it will presented in the user interface. 
		/// It is therefore possible to translate the description, depending on the 
		/// locale the user has as default, see ItemTemplate
		/// </summary>
		[Required, MaxLength(50)]
		public string Description { get; set; }

		[Required]
		public bool OpenDrawer { get; set; }

		[Required]
		public bool AllowRefund { get; set; }

		[Required]
		public bool AllowCumul { get; set; }

		public decimal DefaultAmount { get; set; }

		/// <summary>
		/// Regular expressions kept as strings; they are not validated here.
		/// </summary>
		public string TriggerBarcodeRegex { get; set; }

		public string AmountRegex { get; set; }
		public string PaymentTerminalIdentifier { get; set; }

		public bool IsDiscount { get; set; }

		[MaxLength(20)]
		public string PaymentMethodIdExternal { get; set; }

		[ForeignKey("RoundingModeCode")]
		public int RoundingModeCOID { get; set; }
		public Code RoundingModeCode { get; set; }

		public string GLAccountNumber { get; set; }

		/// <summary>
		/// Not stored; maps the stored code id directly to the RoundingModes enum, so the code ids
		/// must equal the enum values.
		/// </summary>
		[NotMapped]
		public RoundingModes RoundingMode { get { return (RoundingModes)RoundingModeCOID; } set { RoundingModeCOID = (int)value; } }

		[Timestamp]
		public byte[] RowVersion { get; set; }

		public override string ToString()
		{
			// Gives for example "Cash #3", used to identify the method in text output.
			return string.Format("{0} #{1}", Description, PaymentMethodId);
		}
	}
}
