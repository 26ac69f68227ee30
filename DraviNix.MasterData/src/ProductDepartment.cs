/*
 * Defines the top level of the product hierarchy, a department that holds product families. It has
 * a required description of at most 50 characters and an optional external id.
 */
using DraviNix.GenericData;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DraviNix.MasterData
{
    public class ProductDepartment : BaseEntity,ISyncable
    {
        #region Properties

        public int ProductDepartmentId { get; set; }
        [Required, MaxLength(50)]
        public string Description { get; set; }
        [MaxLength(30)]
        public string ProductDepartmentIdExternal { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }
        public virtual List<ProductFamily> ProductFamilies { get; set; }

        #endregion

        #region ToString Override

        public override string ToString()
        {
            // Formats as the description followed by the id, for example "Garden #4".
            return $"{Description} #{ProductDepartmentId}";
        }

        #endregion ToString Override

        #region ProductDepartment Cache

        /// <summary>
        /// Unlike the family and category caches, this one is created with no include path.
        /// </summary>
        public static CachedEntity<ProductDepartment> Cache = new CachedEntity<ProductDepartment>();

        #endregion ProductDepartment Cache
    }
}
