/*
 * Holds a product family, which sits between categories and departments. Each family refers to
 * exactly one department through the non-nullable ProductDepartmentId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    public class ProductFamily : BaseEntity, DraviNix.GenericData.ISyncable
    {
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ProductFamilyId { get; set; }

        [Required]
        [MaxLength(50)]
        public string Description { get; set; }


        public int ProductDepartmentId { get; set; }
        public virtual ProductDepartment ProductDepartment { get; set; }

        [MaxLength(8)]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Not stored. ProductDepartment must be loaded before this is read, because the getter
        /// dereferences it directly.
        /// </summary>
        [NotMapped]
        public string ProductDepartmentDescription => ProductDepartment.Description;

        public override string ToString()
        {
            // For example, "Garden" with id 3 gives "Garden #3".
            return string.Format("{0} #{1}", Description, ProductFamilyId);
        }
    }
}
