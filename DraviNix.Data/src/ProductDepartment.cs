/*
 * Holds a product department, the level that families point to, with a required description of at
 * most 50 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    public class ProductDepartment : BaseEntity, DraviNix.GenericData.ISyncable
    {
        /// <summary>
        /// The key is set by the application, not generated by the database.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ProductDepartmentId { get; set; }

        [Required]
        [MaxLength(50)]
        public string Description { get; set; }

        [MaxLength(8)]
        public byte[] RowVersion { get; set; }
        public override string ToString()
        {
            return string.Format("{0} #{1}", Description, ProductDepartmentId);
        }
    }
}
