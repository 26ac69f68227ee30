/*
 * Defines a stored language with a unique code of at most two characters, a required name, an
 * external id, a row version for concurrency checks, and one static cache shared by every
 * Language.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public partial class Language : BaseEntity, ISyncable
    {
        [Key]
        public int LanguageId { get; set; }

        /// <summary>
        /// Only a maximum is set, so codes shorter than two characters pass validation, while the
        /// unique index rejects a repeated code.
        /// </summary>
        [MaxLength(2), Index(IsUnique = true)]
        public string LanguageCode { get; set; }

        [Required, MinLength(2), MaxLength(50)]
        public string Name { get; set; }

        [MaxLength(20)]
        public string LanguageIdExternal { get; set; }


        [Timestamp]
        public byte[] RowVersion { get; set; }


        public static CachedEntity<Language> Cache = new CachedEntity<Language>();
    }
}
