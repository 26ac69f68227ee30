/*
 * Holds one supplier's purchase terms for a product: the supplier's reference, the currency and
 * rate, up to three quantity-price-discount tiers, six cost elements and a theoretical landed
 * cost. Only the first price is required; the other tiers and all extra figures are nullable.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    [Tools.Audit]
    public class ProductSupplier : BaseEntity
    {
        #region Properties

        public int ProductSupplierId { get; set; }
        public int ProductId { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public virtual Product Product { get; set; }

        [ForeignKey(nameof(Supplier))]
        public int SupplierId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual Company Supplier { get; set; }

        [MaxLength(20)]
        public string SuppliersReference { get; set; }

        public int CurrencyId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public Currency Currency { get; set; }

        public decimal? CurrencyRate { get; set; }

        public decimal? Quantity1 { get; set; }

        public decimal Price1 { get; set; }

        public decimal? Discount1 { get; set; }

        public decimal? Quantity2 { get; set; }

        public decimal? Price2 { get; set; }

        public decimal? Discount2 { get; set; }

        public decimal? Quantity3 { get; set; }

        public decimal? Price3 { get; set; }

        public decimal? Discount3 { get; set; }

        public decimal? CostElement1 { get; set; }

        public decimal? CostElement2 { get; set; }

        public decimal? CostElement3 { get; set; }

        public decimal? CostElement4 { get; set; }

        public decimal? CostElement5 { get; set; }

        public decimal? CostElement6 { get; set; }

        public decimal? LandedCostTheoretical { get; set; }

        [Timestamp]
        public byte[] RowVersion { get; set; }

        #endregion

        #region Properties READ ONLY

        /// <summary>
        /// Always false, so a supplier row is never treated as empty.
        /// </summary>
        public bool IsEmpty => false;

        #endregion Properties READ ONLY

        #region Clone

        /// <summary>
        /// Maak een clone.
        /// </summary>
        public ProductSupplier Clone()
        {
            // Calls the generic Clone with ProductSupplier as the type argument, so the copy comes
            // back already typed.
            return this.Clone<ProductSupplier>();
        }

        #endregion Clone

        #region ToString Override

        public override string ToString()
        {
            // Reads Product.ProductCode, so Product must be loaded before this is called. The
            // supplier appears by id only, for example "Prod: A100 - Supp: 7".
            return string.Format("Prod: {0} - Supp: {1}", Product.ProductCode, SupplierId);
        }

        #endregion ToString Override
    }
}
