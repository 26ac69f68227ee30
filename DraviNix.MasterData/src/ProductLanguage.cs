/*
 * Holds a product's short description, long description and details in one language, with helpers
 * that strip or unwrap <attr> markers inside the long description.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace DraviNix.MasterData
{
    public class ProductLanguage : BaseEntity
    {
        #region Properties

        public int ProductLanguageId { get; set; }
        public int ProductId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual Product Product { get; set; }
        public int LanguageId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public Language Language { get; set; }
        [Required, MaxLength(100)]
        public string DescriptionShort { get; set; }
        [MaxLength(500)]
        public string DescriptionLong { get; set; }
        public string Details { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }

        #endregion

        #region Properties READ ONLY

        public bool IsEmpty => LanguageId == 0 && string.IsNullOrEmpty(DescriptionShort) && string.IsNullOrEmpty(DescriptionLong) && string.IsNullOrEmpty(Details);

        /// <summary>
        /// Removes each &lt;attr&gt;...&lt;/attr&gt; block together with its content. Because .* is
        /// greedy, the match runs from the first &lt;attr&gt; to the last &lt;/attr&gt; on a line,
        /// so "a&lt;attr&gt;x&lt;/attr&gt;b&lt;attr&gt;y&lt;/attr&gt;c" becomes "ac".
        /// </summary>
        public string DescriptionLongWithoutAttributes => Regex.Replace(DescriptionLong, @"<attr>.*</attr>", "");
        /// <summary>
        /// Removes only the tags and keeps the text between them, so the same input gives "axbyc".
        /// </summary>
        public string DescriptionLongWithAttributes => Regex.Replace(DescriptionLong, @"<attr>|</attr>", "");

        #endregion Properties READ ONLY
    }
}
