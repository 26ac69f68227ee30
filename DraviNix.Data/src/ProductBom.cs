/*
 * Links a parent product to a child product and the quantity of the child it contains, as one row
 * of a bill of materials.
 */
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    [Table("ProductBoms")]
    public class ProductBom : BaseEntity, ISyncable
    {
        /// <summary>
        /// Keys are assigned by the caller, not the database.
        /// </summary>
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key] // Specify the primary key attribute
        public int ProductBomId { get; set; }
        /// <summary>
        /// Both foreign keys point at Product, so each attribute names its navigation property to
        /// keep the two relationships apart.
        /// </summary>
        [ForeignKey("ParentProduct")]
        public int ParentProductId { get; set; }
        public virtual Product ParentProduct { get; set; }
        [ForeignKey("ChildProduct")]
        public int ChildProductId { get; set; }
        public virtual Product ChildProduct { get; set; }
        public decimal Quantity { get; set; }
        [MaxLength(8)]
        public byte[] RowVersion { get; set; }
        public override string ToString()
        {
            return ($"Samengesteld product - parent= {ParentProductId} child={ChildProductId}");
        }

    }
}
