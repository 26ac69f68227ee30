/*
 * Intrastat commodity code with a required description of at most 50 characters and an optional
 * supplemental unit taken from the custom attribute values.
 */
namespace DraviNix.MasterData
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public partial class IntraStatCode : BaseEntity
	{
		public int IntraStatCodeId { get; set; }


        [Required, MaxLength(50)]
        public string Description { get; set; }


        [ForeignKey("SupplementalUnit")]
        public int? SupplementalUnitId { get; set; }
        public CustomAttributeValue SupplementalUnit { get; set; }


        /// <summary>
        /// Concurrency token: an update made with a stale RowVersion fails instead of overwriting.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }
    }
}
