/*
 * Audited accounting journal within one book year. It carries the next document number and the
 * mask used to number its documents.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using static DraviNix.MasterData.Tools;

namespace DraviNix.MasterData
{
    [Audit]
    public class Journal : BaseEntity
    {
        [Key]
        public int JournalId { get; set; }

        [Required, StringLength(50)]
        public string Description { get; set; }


        [ForeignKey("BookYear")]
        public int BookYearId { get; set; }

        public virtual BookYear BookYear { get; set; }

        public int NextDocumentNo { get; set; }

        [StringLength(20)]
        public string DocumentNoMask { get; set; }

        /// <summary>
        /// Concurrency token, so two users taking the same NextDocumentNo cannot both save.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Shows the description with the key. A journal 3 described as Sales prints "Sales (#3)".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} (#{1})", Description, JournalId);
        }
    }
}
