/*
 * Holds a product category, the lowest level of the category, family and department tree. Each
 * category needs one family, because ProductFamilyId is a non-nullable int.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    public class ProductCategory : BaseEntity, DraviNix.GenericData.ISyncable
    {
        /// <summary>
        /// The id is assigned by the application, not generated by the database.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ProductCategoryId { get; set; }

        [Required]
        [MaxLength(50)]
        public string Description { get; set; }


        public int ProductFamilyId { get; set; }
        public virtual ProductFamily ProductFamily { get; set; }
        
        [MaxLength(8)]
        public byte[] RowVersion { get; set; }


        public override string ToString()
        {
            // For example, Description "Tools" with id 7 gives "Tools #7".
            return string.Format("{0} #{1}", Description, ProductCategoryId);
        }
    }
}
