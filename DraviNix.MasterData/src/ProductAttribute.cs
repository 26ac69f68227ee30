/*
 * Links a product to one custom attribute. The value is held either as a reference to a predefined
 * attribute value or as free text in CustomAttributeValue2.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DraviNix.MasterData
{
    public class ProductAttribute : BaseEntity
    {
        public int ProductAttributeId { get; set; }
        public int ProductId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual Product Product { get; set; }
        public int CustomAttributeId { get; set; }
        public virtual CustomAttribute CustomAttribute { get; set; }
        public int? CustomAttributeValueId { get; set; }
        public virtual CustomAttributeValue CustomAttributeValue { get; set; }
        public string CustomAttributeValue2 { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Counts as empty only when no attribute is chosen, the value id is null or 0, and the
        /// free text is null or empty.
        /// </summary>
        public bool IsEmpty => CustomAttributeId == 0 && CustomAttributeValueId.GetValueOrDefault() == 0 && string.IsNullOrEmpty(CustomAttributeValue2);
    }
}
