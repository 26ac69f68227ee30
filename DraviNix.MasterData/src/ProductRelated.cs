/*
 * Relates a product to another product. The kind of relation is given by a code, with an optional
 * description and comment.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class ProductRelated : BaseEntity
    {
        #region Properties

        public int ProductRelatedId { get; set; }
        /// <summary>
        /// Both keys point at Product, so each one is tied to its navigation explicitly.
        /// </summary>
        [ForeignKey(nameof(Product))]
        public int ProductId { get; set; }
        public Product Product { get; set; }
        [ForeignKey(nameof(ChildProduct))]
        public int ChildProductId { get; set; }
        public Product ChildProduct { get; set; }
        [ForeignKey(nameof(RelationType))]
        public int RelationTypeCOID { get; set; }
        public Code RelationType { get; set; }
        [MaxLength(50)]
        public string Description { get; set; }
        public string Comment { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }

        #endregion

        #region Properties READ ONLY

        /// <summary>
        /// The owning ProductId is not part of the check, so a row counts as empty when no child,
        /// no relation type and no text is set.
        /// </summary>
        public bool IsEmpty => ChildProductId == 0 && RelationTypeCOID == 0 && string.IsNullOrEmpty(Description) && string.IsNullOrEmpty(Comment);

        #endregion Properties READ ONLY

    }
}
