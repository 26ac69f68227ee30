/*
 * Records one bill-of-materials line: a child product and the quantity of it that goes into a
 * parent product.
 */
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class ProductBom : BaseEntity, ISyncable
    {
        #region Properties

        public int ProductBomId { get; set; }
        /// <summary>
        /// Both navigations point at Product, so explicit foreign key attributes tie the parent key
        /// and the child key each to its own navigation.
        /// </summary>
        [ForeignKey(nameof(ParentProduct))]
        public int ParentProductId { get; set; }
        public virtual Product ParentProduct { get; set; }
        [ForeignKey(nameof(ChildProduct))]
        public int ChildProductId { get; set; }
        public virtual Product ChildProduct { get; set; }
        public decimal Quantity { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }

        #endregion

        #region ToString Override

        public override string ToString()
        {
            return $"Samengesteld product - parent= {ParentProductId} child={ChildProductId}";
        }

        #endregion ToString Override

    }
}
