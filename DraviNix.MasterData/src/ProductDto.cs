/*
 * Holds a flat, display-ready view of a product, filled by reflection from a Product. It also
 * derives net purchase price, web visibility and stock quantities from the stored values.
 * CopyProduct copies every writable property whose name matches one on Product, so the two types
 * must keep matching names. The computed properties are recalculated on each read, so they stay in
 * step with later edits to the copied values.
 */
using System;
using System.Linq;

namespace DraviNix.MasterData
{
    public class ProductDto
    {
        public ProductDto()
        { }

        public ProductDto(Product SourceProduct)
        {
            CopyProduct(SourceProduct);
        }

        /// <summary>
        /// For each property of this type whose name is not in the skip list, reads the same-named
        /// property from the source product and writes it here if the property is writable. Product
        /// must expose every such name, read-only ones included; otherwise GetProperty returns null
        /// and the call throws.
        /// </summary>
        public void CopyProduct(Product SourceProduct)
        {
            // These three properties are never copied, so they keep whatever value they had before
            // the call (null on a new instance).
            string[] SkipProperties = new[] { "Unit", "State", "SalesState" };
            foreach (var prop in this.GetType().GetProperties())
            {
                if (SkipProperties.Contains(prop.Name))
                    continue;
                var sourceValue = SourceProduct.GetType().GetProperty(prop.Name).GetValue(SourceProduct);
                if (prop.CanWrite)
                    prop.SetValue(this, SourceProduct.GetType().GetProperty(prop.Name).GetValue(SourceProduct));
            }


        }

        public int ProductId { get; set; }
        public string ProductCode { get; set; }
        public string ProductCodeShort { get; set; }
        public string Description { get; set; }
        public string Description2 { get; set; }
        public string Description3 { get; set; }
        public string DisplayColor { get; set; }
        public string DisplayMeasure { get; set; }
        public string DisplayAttribute1 { get; set; }
        public string DisplayAttribute2 { get; set; }
        public string DisplayAttribute3 { get; set; }
        public string DisplayAttribute4 { get; set; }
        public string DisplayAttribute5 { get; set; }
        public string DisplayCollections { get; set; }
        public string DisplayBarcodes { get; set; }
        public string DisplayProductDepartment { get; set; }
        public string DisplayProductFamily { get; set; }
        public string DisplayProductCategory { get; set; }

        public string DisplaySupplier { get; set; }
        public string DisplaySupplierReference { get; set; }
        public string DisplayManufacturer { get; set; }
        public string DisplayBuyer { get; set; }
        public decimal? DisplayPurchasePrice { get; set; }
        public string DisplayPurchaseCurrency { get; set; }
        public decimal? DisplayPurchaseDiscount { get; set; }
        /// <summary>
        /// Null when no purchase price is set; a missing discount counts as 0. Example: price 100
        /// and discount 15 give 100 × 0.85 = 85.00, rounded to two decimals.
        /// </summary>
        public decimal? DisplayPurchasePriceNet => DisplayPurchasePrice != null ? Math.Round((DisplayPurchasePrice ?? 0) * ((decimal)1 - ((DisplayPurchaseDiscount ?? 0) / 100)), 2) : (decimal?)null;
        public decimal? DisplayCostPrice { get; set; }
        public decimal? DisplaySalesPrice { get; set; }
        public string Unit { get; set; }
        public decimal? DisplayVatRate { get; set; }
        public string StockLocation { get; set; }
        public decimal? MinimumStock { get; set; }
        public decimal? MaximumStock { get; set; }
        public DateTime? WebPublishFrom { get; set; }
        public DateTime? WebPublishTo { get; set; }
        /// <summary>
        /// False when both dates are null; a single null date leaves that side open-ended. Example:
        /// From set to yesterday and To null gives true.
        /// </summary>
        public bool IsWebProduct =>
            (WebPublishFrom != null || WebPublishTo != null)
            && (DateTime.Today >= (WebPublishFrom ?? DateTime.MinValue) && DateTime.Today <= (WebPublishTo ?? DateTime.MaxValue));
        public string State { get; set; }
        public string SalesState { get; set; }
        
        public decimal? QuantityPurchased { get; set; }
        public decimal? QuantityReceived { get; set; }
        public decimal? QuantityMisc { get; set; }
        public decimal? QuantityTransferred { get; set; }
        public decimal? QuantitySold { get; set; }
        public decimal? QuantitySent { get; set; }
        /// <summary>
        /// Null quantities count as 0. Example: purchased 10, misc 2, transferred -1, sold 4 gives
        /// 7.
        /// </summary>
        public decimal QuantityCommercialStock => (QuantityPurchased ?? 0) + (QuantityMisc ?? 0) + (QuantityTransferred ?? 0) - (QuantitySold ?? 0);
        public decimal QuantityPhysicalStock => (QuantityReceived ?? 0) + (QuantityMisc ?? 0) + (QuantityTransferred ?? 0) - (QuantitySent ?? 0);
        public decimal QuantityToBeReceived => (QuantityPurchased ?? 0) - (QuantityReceived ?? 0);
        public decimal QuantityToBeDelivered => (QuantitySold ?? 0) - (QuantitySent ?? 0);


        /// <summary>
        /// MemberwiseClone copies every property value into a new instance. Strings are immutable,
        /// so the copy can be edited without changing the original.
        /// </summary>
        public ProductDto ShallowCopy()
        {
            return (ProductDto)this.MemberwiseClone();
        }
    }
}
