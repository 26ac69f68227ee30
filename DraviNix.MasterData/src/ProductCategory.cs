/*
 * Defines a product category under a product family, which in turn belongs to a department, with
 * an optional cost type and external id. The read-only description properties walk this chain and
 * fall back to an empty string when a link is not loaded. A static cache is shared by all
 * categories.
 */
using DraviNix.GenericData;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace DraviNix.MasterData
{
    public class ProductCategory : BaseEntity,ISyncable
    {
        #region Properties

        public int ProductCategoryId { get; set; }
        [Required, MaxLength(50)]
        public string Description { get; set; }
        public int ProductFamilyId { get; set; }
        public ProductFamily ProductFamily { get; set; }
        [MaxLength(30)]
        public string ProductCategoryIdExternal { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }
        public int? CostTypeId { get; set; }
        public CostType CostType { get; set; }
        public List<Product> Products { get; set; }

        #endregion

        #region ToString Override

        public override string ToString()
        {
            return $"{Description} #{ProductCategoryId}";
        }

        #endregion ToString Override

        #region FamilyDescription Read Only

        public string FamilyDescription => ProductFamily == null ? "" : ProductFamily.Description;

        #endregion FamilyDescription Read Only

        #region DepartmentDescription Read Only

        public string DepartmentDescription
        {
            get
            {
                // Both the family and its department must be present; a missing link at either
                // level yields an empty string instead of a null reference.
                return ProductFamily != null && ProductFamily.ProductDepartment != null
                       ? ProductFamily.ProductDepartment.Description
                       : "";
            }
        }

        #endregion DepartmentDescription Read Only

        #region ProductDepartment Cache

        /// <summary>
        /// Static, so one cache instance serves every category; the include path names the same
        /// family-to-department chain that the description properties read.
        /// </summary>
        public static CachedEntity<ProductCategory> Cache = new CachedEntity<ProductCategory>(new[] { "ProductFamily.ProductDepartment" });

        #endregion ProductDepartment Cache
    }
}
