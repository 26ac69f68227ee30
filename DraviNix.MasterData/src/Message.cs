using System;
using System.ComponentModel.DataAnnotations;

namespace DraviNix.MasterData
{
	/// <summary>
	/// Not derived from BaseEntity, unlike most entities here.
	/// </summary>
	public class Message
	{
		public int MessageId { get; set; }
		public DateTime DateTime { get; set; }

		[MaxLength(100)]
		public string Sender { get; set; }

		/// <summary>
		/// It is possible to send a message during a POS session
		/// </summary>
		[MaxLength(100)]
		public string Destination { get; set; }

		[MaxLength(100)]
		public string Subject { get; set; }
		public string Body { get; set; }
	}
}
