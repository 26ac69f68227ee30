/*
 * Defines the middle level of the product hierarchy: a family belongs to one department and groups
 * categories. A static cache shared by all families is set up with the department navigation as
 * its include path, and ProductDepartmentDescription reads that navigation.
 */
using DraviNix.GenericData;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class ProductFamily : BaseEntity,ISyncable
    {
        #region Properties

        public int ProductFamilyId { get; set; }
        [Required, MaxLength(50)]
        public string Description { get; set; }
        public int ProductDepartmentId { get; set; }
        public ProductDepartment ProductDepartment { get; set; }
        [MaxLength(30)]
        public string ProductFamilyIdExternal { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }

        #endregion

        #region Properties READ ONLY
        /// <summary>
        /// Not mapped, so it is computed on read and never stored. It reads Description directly
        /// from ProductDepartment, which must therefore be loaded.
        /// </summary>
        [NotMapped]
        public string ProductDepartmentDescription => ProductDepartment.Description;

        #endregion Proprties READ ONLY

        #region CategoryRelation

        public List<ProductCategory> ProductCategories { get; set; }

        #endregion CategoryRelation

        #region ToString Override

        public override string ToString()
        {
            return $"{Description} #{ProductFamilyId}";
        }

        #endregion ToString Override

        #region ProductFamily Cache

        /// <summary>
        /// The include path is built with nameof, so renaming the ProductDepartment navigation
        /// keeps the path in step.
        /// </summary>
        public static CachedEntity<ProductFamily> Cache = new CachedEntity<ProductFamily>(new string[] { nameof(ProductDepartment) });

        #endregion ProductFamily Cache
    }
}
