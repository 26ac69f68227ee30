using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;
using static DraviNix.MasterData.Tools;

namespace DraviNix.MasterData
{
    /// <summary>
    /// A cash denomination; Amount is its face value.
    /// </summary>
    public class Money : BaseEntity, ISyncable
    {
        [Key]
        public int MoneyId { get; set; }

        /// <summary>
        /// The description is used as it will presented in the user interface. 
        /// It is therefore possible to translate the description, depending on the 
        /// locale the user has as default.
        /// </summary>
        [MaxLength(50)]
        public string Description { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Controls whether this denomination is offered when paying and refunding.
        /// </summary>
        public bool ShowInPayAndRefund { get; set; }
        /// <summary>
        /// Codes in "Bank note, Coin"
        /// </summary>
        public int MoneyTypeCoid { get; set; }
        [MaxLength(200)]
        public string ImageUri { get; set; }

        /// <summary>
        /// Timestamp gives optimistic concurrency: a stale update fails instead of overwriting.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }
    }
}
