/*
 * One selectable value of a CustomAttribute, with optional suffixes for product codes and
 * descriptions. When a suffix is blank, a fallback is derived from the value's description.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class CustomAttributeValue : BaseEntity
    {
        public int CustomAttributeValueId
        { get; set; }

        [ForeignKey("CustomAttribute")]
        public int CustomAttributeId
        { get; set; }
        public CustomAttribute CustomAttribute
        { get; set; }


        [Required]
        [MaxLength(50)]
        public string Description
        { get; set; }



        [Timestamp]
        public byte[] RowVersion
        { get; set; }

        public static CachedEntity<CustomAttributeValue> Cached = new CachedEntity<CustomAttributeValue>();

        /// <summary>
        /// Takes the first two characters in upper case, so "red" gives "RE"; a one-character
        /// description is upper-cased whole.
        /// </summary>
        private string customAttributeCode => Description.Length > 1 ? Description.Substring(0, 2).ToUpper() : Description.ToUpper();

        public string ProductCodeSuffix
        { get; set; }

        public string ProductDescriptionSuffix
        { get; set; }


         public string ProductCodeSuffixActual => string.IsNullOrEmpty(ProductCodeSuffix) ? customAttributeCode : ProductCodeSuffix;

        /// <summary>
        /// Falls back to the code suffix, which may itself be the derived code. For example, "blue"
        /// with no suffixes gives "BL" for both.
        /// </summary>
        public string ProductDescriptionSuffixActual => string.IsNullOrEmpty(ProductDescriptionSuffix) ? ProductCodeSuffixActual : ProductDescriptionSuffix;


    }
}
