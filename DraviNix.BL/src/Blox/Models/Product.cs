/*
 * Holds an article as read from the external service, including a link to its parent article
 * through ParentId and Parent. SubLevelCount and ToString both walk up the Parent chain. The first
 * counts one level for each article that has a ParentId, and the second nests each parent's own
 * ToString after a ">". Both stop where Parent is null, so their results depend on how much of the
 * chain was loaded.
 */
using System;
using System.Collections.Generic;

namespace DraviNix.BL.Blox.Models
{
    /// <summary>
    /// Article from the external service; prices are nullable doubles, so a missing price differs
    /// from 0.
    /// </summary>
    public class Product
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public object ExternalLink { get; set; }
        public object ExternalId { get; set; }
        public string ExternalSupplierId { get; set; }
        public double? BasePrice { get; set; }
        public bool BaseNettoPriceLinked { get; set; }
        public double? RecyclingCost { get; set; }
        public double? BaseNettoPrice { get; set; }
        public double? DefaultPriceMarginPercentage { get; set; }
        public string Description { get; set; }
        public string Barcode { get; set; }
        public double? SupplierPrice { get; set; }
        public double? SupplierDiscountPercentage { get; set; }
        public int ArticleType { get; set; }
        public string Ean { get; set; }
        public string TechnicalDataSheetUrl { get; set; }
        public string TechnicalDataSheetFileName { get; set; }
        public UnitType UnitType { get; set; }
        public UnitType MeasureUnitType { get; set; }
        public ArticleNature ArticleNature { get; set; }
        public bool IsCommon { get; set; }

        /// <summary>
        /// ParentId alone decides whether the article counts as a child, and Parent may still be
        /// null when the parent was not loaded.
        /// </summary>
        public int? ParentId { get; set; }
        public Product Parent { get; set; }
        public object Supplier { get; set; }
        public object PreferredSupplier { get; set; }
        public object StockArticle { get; set; }

        /// <summary>
        /// Depth in the parent chain: a root gives 0, its child 1, a grandchild 2.
        /// </summary>
        public int SubLevelCount { get { return this.getSubLevelCount(this); } }
        /// <summary>
        /// count carries the levels found so far down the recursion, and the public property starts
        /// it at 0.
        /// </summary>
        private int getSubLevelCount(Product p, int count = 0)
        {
            // The chain is followed as far as Parent is loaded.
            if (p.ParentId.HasValue)
            {
                count = count + 1;
                // A grandchild whose Parent is loaded but whose parent's Parent is not gives 2. If
                // its own Parent is not loaded, it gives 1.
                if (p.Parent != null) count = getSubLevelCount(p.Parent, count);
            }

            return count;
        }
        public PostGroup PostGroup { get; set; }
        public List<object> Tags { get; set; }
        public List<Property> Properties { get; set; }
        public List<int> CategoryIds { get; set; }
        public DateTime? createDate { get; set; }
        public DateTime? updateDate { get; set; }

        public VatRegime VatRegime { get; set; }

        public override string ToString()
        {
            // Appends the parent chain, e.g. "Bolt #5>Parts #2".
            return string.Format( "{0} #{1}{2}",Name, Id, Parent!=null ? string.Format(">{0}",Parent ):"");
        }
    }
}
