/*
 * Represents one product as an Entity Framework entity: mapped columns, foreign-key links to Code,
 * Company, Currency and User rows, and child collections for attributes, prices, suppliers,
 * packaging, barcodes, stock and order lines. Read-only properties compute from those collections:
 * stock quantities come from ProductView, sales quantities from ProductStockHistories, purchase
 * prices from the active ProductSuppliers row of SupplierId, and sales prices from the Prices row
 * of the default price list. BeforeSave copies many of these values, plus names from static entity
 * caches, into the Display* columns. Static settings (DefaultPriceListId,
 * AttributeIdCustomField1-5, TargetStockRotation, ReferencePeriodeInDays) are shared by every
 * instance and must be assigned before the getters that read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class Product : BaseEntity, ISyncable, IProduct
    {
        /// <summary>
        /// Backing store for JSONCachedData. SerializeAdditionalJSON writes here directly, so the
        /// setter's re-parse into JSONCachedDataAsDynamic does not run again.
        /// </summary>
        private string _JSONCachedData;

        public int ProductId { get; set; }

        /// <summary>
        /// The unique index plus Required and MaxLength(20) mean two products cannot share a code,
        /// and a code longer than 20 characters fails validation.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Index(IsUnique = true)]
        public string ProductCode { get; set; }

        public string ProductCodeShort { get; set; }

        /// <summary>
        /// Each *COID column holds the key of a Code row. The constructor gives ProductState, Unit,
        /// SalesState, LabelType and both BOM types a default, so a new product never starts at 0
        /// for these.
        /// </summary>
        [ForeignKey("ProductState")]
        public int ProductStateCOID { get; set; }
        public virtual Code ProductState { get; set; }

        [MaxLength(50)]
        [Required]
        public string Description { get; set; }

        public int? ProductCategoryId { get; set; }
        public virtual ProductCategory ProductCategory { get; set; }

        public bool IsStockManaged { get; set; }

        [ForeignKey("Unit")]
        public int UnitCOID { get; set; }
        public virtual Code Unit { get; set; }


        [ForeignKey("SalesState")]
        public int SalesStateCOID { get; set; }
        public virtual Code SalesState { get; set; }

        public bool IsNetPrice { get; set; } = false;

        [ForeignKey("LabelType")]
        public int LabelTypeCOID { get; set; }
        public virtual Code LabelType { get; set; }

        [ForeignKey("Supplier")]
        public int? SupplierId { get; set; }
        public virtual Company Supplier { get; set; }

        [ForeignKey("Manufacturer")]
        public int? ManufacturerId { get; set; }
        public Company Manufacturer { get; set; }

        [ForeignKey("PurchaseCurrency")]
        public int? PurchaseCurrencyId { get; set; }
        public Currency PurchaseCurrency { get; set; }

        public decimal? PurchaseCurrencyRate { get; set; }

        public decimal? PurchasePrice { get; set; }

        public decimal? PurchaseDiscount { get; set; }

        [ForeignKey("Buyer")]
        public int? BuyerId { get; set; }
        public User Buyer { get; set; }

        public string CommentInternal { get; set; }

        /// <summary>
        /// Both bounds are read only by IsWebProduct. A null bound there means no limit on that
        /// side.
        /// </summary>
        public DateTime? WebPublishFrom { get; set; }

        public DateTime? WebPublishTo { get; set; }

        [ForeignKey("BomTypeForPurchase")]
        public int? BomTypeForPurchaseCOID { get; set; }
        public Code BomTypeForPurchase { get; set; }

        [ForeignKey("BomTypeForSales")]
        public int? BomTypeForSalesCOID { get; set; }
        public Code BomTypeForSales { get; set; }

        /// <summary>
        /// Standard Location of physical stock
        /// </summary>
        public string StockLocation { get; set; }

        /// <summary>
        /// Min. Stock
        /// </summary>
        public decimal? MinimumStock { get; set; }

        /// <summary>
        /// Max. Stock
        /// </summary>
        public decimal? MaximumStock { get; set; }

        #region Display*  fields

        /// <summary>
        /// The Display* columns are flat copies filled by BeforeSave, and they only change when
        /// BeforeSave runs. Most text values there are truncated to 30 characters to fit these
        /// lengths.
        /// </summary>
        [MaxLength(20)]
        public string DisplayColor { get; set; }

        [MaxLength(20)]
        public string DisplayMeasure { get; set; }

        [MaxLength(30)]
        public string DisplayAttribute1 { get; set; }

        [MaxLength(30)]
        public string DisplayAttribute2 { get; set; }

        [MaxLength(30)]
        public string DisplayAttribute3 { get; set; }

        [MaxLength(30)]
        public string DisplayAttribute4 { get; set; }

        [MaxLength(30)]
        public string DisplayAttribute5 { get; set; }

        [MaxLength(30)]
        public string DisplayCollections { get; set; }

        [MaxLength(30)]
        public string DisplayBarcodes { get; set; }

        [MaxLength(50)]
        public string DisplayProductDepartment { get; set; }

        [MaxLength(50)]
        public string DisplayProductFamily { get; set; }

        [MaxLength(50)]
        public string DisplayProductCategory { get; set; }

        [MaxLength(30)]
        public string DisplaySupplier { get; set; }

        [MaxLength(30)]
        public string DisplaySupplierReference { get; set; }

        [MaxLength(30)]
        public string DisplayManufacturer { get; set; }

        [MaxLength(30)]
        public string DisplayBuyer { get; set; }

        public decimal? DisplayPurchasePrice { get; set; }

        public decimal? DisplayPurchasePriceNet
        {
            get
            {
                // Applies the discount as a percentage and rounds to 2 decimals with the default
                // midpoint mode, which is to-even; PurchasePriceNet uses away-from-zero instead.
                // Example: price 100 with discount 15 gives 100 * 0.85 = 85.00. A null discount
                // counts as 0, and a null price gives null.
                return DisplayPurchasePrice == null ? (decimal?)null : Math.Round((decimal)DisplayPurchasePrice * (1 - (DisplayPurchaseDiscount ?? 0) / 100), 2);
            }
        }

        [MaxLength(3)]
        public string DisplayPurchaseCurrency { get; set; }

        public decimal? DisplayPurchaseDiscount { get; set; }

        public decimal? DisplayCostPrice { get; set; }

        public decimal? DisplaySalesPrice { get; set; }

        public decimal? DisplayVatRate { get; set; }

        #endregion
        public int? MeasAndColParentProductId { get; set; }

        public int? MeasAndColCustomerAttributeIdHorizontal { get; set; }

        public int? MeasAndColCustomerAttributeIdVertical { get; set; }


        #region Navigation Properties

        /// <summary>
        /// Timestamp marks this as the Entity Framework concurrency token. An update made from a
        /// stale row version fails instead of overwriting a newer change.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Supplies the aggregated quantities read by the Quantity* properties. When ProductView is
        /// not loaded, each of those properties falls back to 0.
        /// </summary>
        public ProductView ProductView { get; set; }
        public virtual List<ProductAttribute> ProductAttributes { get; set; }
        public virtual List<ProductPicture> ProductPictures { get; set; }
        public virtual List<ProductCollection> ProductCollections { get; set; }
        public virtual List<PriceListProduct> Prices { get; set; }
        public virtual List<ProductSupplier> ProductSuppliers { get; set; }
        public virtual List<ProductPackaging> ProductPackagings { get; set; }
        public virtual List<ProductBarcode> ProductBarcodes { get; set; }
        public List<ProductStock> ProductStocks { get; set; }
        public List<ProductStockHistory> ProductStockHistories { get; set; }
        public virtual List<ProductCountry> ProductCountries { get; set; }
        public virtual List<ProductLanguage> ProductLanguages { get; set; }
        public List<PurchaseOrderDetail> PurchaseOrderDetails { get; set; }
        public List<ReceptionDetail> ReceptionDetails { get; set; }
        public List<DeliveryDetail> DeliveryDetails { get; set; }
        public List<SalesOrderDetail> SalesOrderDetails { get; set; }
        public List<SalesTransactionDetail> SalesTransactionDetails { get; set; }

        /// <summary>
        /// ProductRelated rows join back to this product through their ProductId column.
        /// </summary>
        [ForeignKey("ProductId")]
        public virtual List<ProductRelated> ProductRelateds { get; set; }

        /// <summary>
        /// BOM rows point to this product as their parent through ParentProductId, so ProductBoms
        /// lists the components of this product.
        /// </summary>
        [ForeignKey("ParentProductId")]
        public virtual List<ProductBom> ProductBoms { get; set; }

        /// <summary>
        /// Every assignment re-parses the string into JSONCachedDataAsDynamic, so the string and
        /// its dynamic view match right after a set.
        /// </summary>
        public string JSONCachedData
        {
            get { return _JSONCachedData; }
            set
            {
                _JSONCachedData = value;
                JSONCachedDataAsDynamic = JSONStringToDynamic(_JSONCachedData);
            }
        }

        /// <summary>
        /// Code may change this object directly. Such edits reach the JSONCachedData string only
        /// after SerializeAdditionalJSON runs.
        /// </summary>
        public dynamic JSONCachedDataAsDynamic { get; set; }

        internal override void SerializeAdditionalJSON()
        {
            // Writes to the field rather than the property, so the dynamic object is not rebuilt
            // from the string it was just turned into.
            _JSONCachedData = JSONDynamicToString(JSONCachedDataAsDynamic);
        }
        #endregion

        #region Setters and Getters

        /// <summary>
        /// Creates the child lists so that getters such as Barcode, MainPicture, GetDescriptions
        /// and the sales-quantity properties, which do not check for null, work on a new product.
        /// PurchaseOrderDetails and the other order-line lists are left null.
        /// </summary>
        public Product()
        {
            ProductAttributes = new List<ProductAttribute>();
            ProductPictures = new List<ProductPicture>();
            ProductCollections = new List<ProductCollection>();
            Prices = new List<PriceListProduct>();
            ProductSuppliers = new List<ProductSupplier>();
            ProductPackagings = new List<ProductPackaging>();
            ProductBarcodes = new List<ProductBarcode>();
            ProductStockHistories = new List<ProductStockHistory>();
            ProductCountries = new List<ProductCountry>();
            ProductBoms = new List<ProductBom>();
            ProductLanguages = new List<ProductLanguage>();
            ProductStocks = new List<ProductStock>();
            ProductRelateds = new List<ProductRelated>();

            // Default codes: active, sales allowed, unit Piece, no BOM for purchase or sales, and
            // the RayonLabel label type.
            LabelTypeCOID = (int)LabelTypes.RayonLabel;
            DeleteCOID = (int)DeleteStates.Active;
            ProductStateCOID = (int)ProductStates.Active;
            BomTypeForPurchaseCOID = (int)BomTypes.NA;
            BomTypeForSalesCOID = (int)BomTypes.NA;
            SalesStateCOID = (int)SalesStates.AllowSales;
            UnitCOID = (int)Units.Piece;
        }

        /// <summary>
        /// Reads Price1 from the first active ProductSuppliers row whose SupplierId equals this
        /// product's SupplierId. It returns null when SupplierId is unset, the list is null, or no
        /// such row exists.
        /// </summary>
        [NotMapped]
        public decimal? PurchasePriceStandard
        {
            get {
                if (!SupplierId.HasValue || ProductSuppliers == null) return null;
                return ProductSuppliers.FirstOrDefault(ps => ((ps.SupplierId == SupplierId.Value) && (ps.DeleteCOID == (int)DeleteStates.Active)))?.Price1; 
            }
            set
            {
                // The setter only updates an existing matching row and never creates one, so a
                // value set without a matching row is dropped. A null value is stored as 0.
                if (SupplierId.HasValue && ProductSuppliers != null) //try to find specific productsupplier
                {
                    var ps = ProductSuppliers.FirstOrDefault(p => p.SupplierId == SupplierId.Value && p.DeleteCOID == (int)DeleteStates.Active);

                    if (ps != null)
                        ps.Price1 = value.GetValueOrDefault();
                }
            }
        }

        /// <summary>
        /// Same row lookup as PurchasePriceStandard, returning Discount1 instead of Price1.
        /// </summary>
        [NotMapped]
        public decimal? PurchaseDiscountStandard 
        {
            get 
            { 
                if (!SupplierId.HasValue || ProductSuppliers == null) return null;
                return ProductSuppliers.FirstOrDefault(ps => ((ps.SupplierId == SupplierId.Value) && (ps.DeleteCOID == (int)DeleteStates.Active)))?.Discount1; 
            } 
        }

        public Byte[] MainPicture
        {
            get
            {
                // Prefers the active picture flagged as main and otherwise takes the first active
                // one. It returns null when no active picture exists. The linked Picture must be
                // loaded for the data to be read.
                var pp = ProductPictures.FirstOrDefault(p => p.DeleteCOID == (int)DeleteStates.Active && p.IsMainPicture) ??
                    ProductPictures.FirstOrDefault(p => p.DeleteCOID == (int)DeleteStates.Active);
                return pp?.Picture.PictureData;
            }
        }

        public decimal QuantityPurchased { get { return this.ProductView?.PurchaseOrderQuantity ?? 0m; } }

        /// <summary>
        /// Net miscellaneous movement: misc-in minus misc-out. Transfers below work the same way
        /// with transfer-in minus transfer-out.
        /// </summary>
        public decimal QuantityMisc { get { return (this.ProductView?.MiscInQuantity ?? 0m) - (this.ProductView?.MiscOutQuantity ?? 0m); } }

        public decimal QuantityTransferred { get { return (this.ProductView?.TransferInQuantity ?? 0m) - (this.ProductView?.TransferOutQuantity ?? 0m); } }

        public decimal QuantitySold { get { return this.ProductView?.SalesOrderQuantity ?? 0m; } }

        public decimal QuantityReceived { get { return this.ProductView?.ReceivedQuantity ?? 0m; } }

        public decimal QuantitySent { get { return this.ProductView?.SentQuantity ?? 0m; } }

        public decimal QuantityOnDeliveryNote { get { return this.ProductView?.QuantityOnDeliveryNote ?? 0m; } }

        /// <summary>
        /// Commercial stock counts ordered quantities. Example: purchased 100, misc +5/-2, no
        /// transfers, sold 40 gives 100 + 3 + 0 - 40 = 63.
        /// </summary>
        public decimal QuantityCommercialStock { get { return QuantityPurchased + QuantityMisc + QuantityTransferred - QuantitySold; } }
        /// <summary>
        /// Physical stock counts goods actually moved. Example: received 80, misc net 3, sent 30
        /// gives 80 + 3 - 30 = 53.
        /// </summary>
        public decimal QuantityPhysicalStock { get { return QuantityReceived + QuantityMisc + QuantityTransferred - QuantitySent; } }
        /// <summary>
        /// Open purchase quantity. For example, 100 purchased and 80 received leaves 20 to receive.
        /// QuantityToBeDelivered works the same way for sold minus sent.
        /// </summary>
        public decimal QuantityToBeReceived { get { return QuantityPurchased - QuantityReceived; } }
        public decimal QuantityToBeDelivered { get { return QuantitySold - QuantitySent; } }


        /// <summary>
        /// Walks the packagings in ascending PriorityForWeightAndVolume. It returns the first one
        /// that is active, has a positive Quantity or is of the Unit type, and passes the caller's
        /// filter. It returns null when the list is null or nothing matches.
        /// </summary>
        private ProductPackaging getBestSuitedProductPacking(Func<ProductPackaging, bool> filter)
        {
            return ProductPackagings?.OrderBy(x => x.PriorityForWeightAndVolume).FirstOrDefault(x => ((x.DeleteCOID == (int)DeleteStates.Active) && (x.Quantity > 0 || x.PackagingTypeCOID == (int)PackagingTypes.Unit) && filter(x)));
        }

        /// <summary>
        /// Uses the calculated weight of the best-suited packaging that has a Weight value, or 0
        /// when none qualifies. Volume below follows the same pattern with Volume values.
        /// </summary>
        public decimal Weight
        {
            get
            {
                var productPacking = getBestSuitedProductPacking(pp => pp.Weight != null);
                return productPacking?.WeightCalculated ?? 0;
            }
        }
        public decimal Volume
        {
            get
            {
                var productPacking = getBestSuitedProductPacking(pp => pp.Volume != null);
                return productPacking?.VolumeCalculated ?? 0;
            }
        }
        /// <summary>
        /// Height, Depth and Width come from the first active Unit packaging in list order, without
        /// the priority ordering used for Weight and Volume. Each returns 0 when no such packaging
        /// exists.
        /// </summary>
        public decimal Heigth
        {
            get
            {
                return ProductPackagings?.FirstOrDefault(pp => pp.DeleteCOID == (int)DeleteStates.Active && pp.PackagingTypeCOID == (int)PackagingTypes.Unit)?.Height ?? 0;
            }
        }
        public decimal Depth
        {
            get
            {
                return ProductPackagings?.FirstOrDefault(pp => pp.DeleteCOID == (int)DeleteStates.Active && pp.PackagingTypeCOID == (int)PackagingTypes.Unit)?.Depth ?? 0;
            }
        }
        public decimal Width
        {
            get
            {
                return ProductPackagings?.FirstOrDefault(pp => pp.DeleteCOID == (int)DeleteStates.Active && pp.PackagingTypeCOID == (int)PackagingTypes.Unit)?.Width ?? 0;
            }
        }

        /// <summary>
        /// Sums POS-sale and sales-order quantities from stock history whose calendar year equals
        /// the current year. YearMin1 uses the year before.
        /// </summary>
        public decimal SalesQuantityYear0 { get { return ((ProductStockHistories.Where(psh => (psh.StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale || psh.StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder) && (psh.DateTime.Year == DateTime.Now.Year)).Sum(psh => psh.Quantity))); } }
        public decimal SalesQuantityYearMin1 { get { return ((ProductStockHistories.Where(psh => (psh.StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale || psh.StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder) && (psh.DateTime.Year == DateTime.Now.Year - 1)).Sum(psh => psh.Quantity))); } }
        /// <summary>
        /// (Month - 1) / 3 maps months to quarter indexes 0-3, so May gives 4 / 3 = 1, which is Q2.
        /// These filters check only the month, so matching months from every year in the history
        /// are summed.
        /// </summary>
        public decimal SalesQuantityYearQ1 { get { return ((ProductStockHistories.Where(psh => (psh.StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale || psh.StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder) && ((psh.DateTime.Month - 1) / 3 == 0)).Sum(psh => psh.Quantity))); } }
        public decimal SalesQuantityYearQ2 { get { return ((ProductStockHistories.Where(psh => (psh.StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale || psh.StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder) && ((psh.DateTime.Month - 1) / 3 == 1)).Sum(psh => psh.Quantity))); } }
        public decimal SalesQuantityYearQ3 { get { return ((ProductStockHistories.Where(psh => (psh.StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale || psh.StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder) && ((psh.DateTime.Month - 1) / 3 == 2)).Sum(psh => psh.Quantity))); } }
        public decimal SalesQuantityYearQ4 { get { return ((ProductStockHistories.Where(psh => (psh.StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale || psh.StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder) && ((psh.DateTime.Month - 1) / 3 == 3)).Sum(psh => psh.Quantity))); } }

        /// <summary>
        /// Counts sales from the start of the current week as returned by Week.StartOfWeek, with no
        /// upper bound, so later-dated entries are included too.
        /// </summary>
        public decimal SalesQuantityWeek0 { get { var startOfCurrentWeek = GenericData.Week.StartOfWeek(DateTime.Today); return ProductStockHistories.Where(psh => (psh.StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale || psh.StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder) && (psh.DateTime >= startOfCurrentWeek)).Sum(psh => psh.Quantity); } }
        /// <summary>
        /// Counts sales from the start of the previous week up to, but excluding, one second before
        /// seven days later.
        /// </summary>
        public decimal SalesQuantityWeekMin1 { get { var startOfPreviousWeek = GenericData.Week.StartOfWeek(DateTime.Today.AddDays(-7)); return ProductStockHistories.Where(psh => (psh.StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale || psh.StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder) && (psh.DateTime >= startOfPreviousWeek) && (psh.DateTime < startOfPreviousWeek.AddDays(7).AddSeconds(-1))).Sum(psh => psh.Quantity); } }

        /// <summary>
        /// Counts sales dated on or after the first day of the current month.
        /// </summary>
        public decimal SalesQuantityMonth0 { get { var firstDayOfCurrentMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1); return ProductStockHistories.Where(psh => (psh.StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale || psh.StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder) && (psh.DateTime >= firstDayOfCurrentMonth)).Sum(psh => psh.Quantity); } }
        /// <summary>
        /// Counts sales in the half-open range from the first of the previous month up to the first
        /// of this month. AddMonths also handles the January rollover to December.
        /// </summary>
        public decimal SalesQuantityMonthMin1 { get { var firstDayOfCurrentMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1); return ProductStockHistories.Where(psh => (psh.StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale || psh.StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder) && (psh.DateTime >= firstDayOfCurrentMonth.AddMonths(-1)) && (psh.DateTime < firstDayOfCurrentMonth)).Sum(psh => psh.Quantity); } }

        /// <summary>
        /// Counts sales on or after today minus the static ReferencePeriodeInDays. With 0 days,
        /// only sales from today onward count. StockRotation and PurchaseOrderPoposedQuantity are
        /// built on this value.
        /// </summary>
        public decimal SalesQuantityReferencePeriod { get { return ProductStockHistories.Where(psh => (psh.StockTransactionTypeCOID == (int)StockTransactionTypes.PosSale || psh.StockTransactionTypeCOID == (int)StockTransactionTypes.SalesOrder) && (psh.DateTime >= DateTime.Today.AddDays(-ReferencePeriodeInDays))).Sum(psh => psh.Quantity); } }

        public int? CostTypeId { get; set; }

        public CostType CostType { get; set; }

        /// <summary>
        /// Returns short text, long text and details. The default is (Description, empty string,
        /// CommentInternal). A ProductLanguages row for the given language replaces all three, and
        /// a null or untranslated language keeps the defaults.
        /// </summary>
        public Tuple<string, string, string> GetDescriptions(int? LanguageId)
        {
            var descriptions = new Tuple<string, string, string>(Description, "", CommentInternal);

            if (LanguageId != null)
            {
                var productLanguage = ProductLanguages.FirstOrDefault(pl => pl.LanguageId == (int)LanguageId);
                if (productLanguage != null)
                {
                    descriptions = new Tuple<string, string, string>(productLanguage.DescriptionShort, productLanguage.DescriptionLong,
                        productLanguage.Details);
                }
            }
            return descriptions;
        }

        public override string ToString()
        {
            return String.Format("{0} {1} #{2}", ProductCode, Description, ProductId);
        }

        public string ProductCodeAndDescription
        {
            get
            {
                // Avoids repeating the code when the description equals it. For example, code "A1"
                // with description "A1" gives "A1", and with description "Chair" gives "A1 Chair".
                var add = ProductCode.Equals(Description) ? "" : " " + Description;
                return ProductCode + add;
            }
        }

        public Product Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone shares every child list and
            // navigation object with the original. Adding to the clone's Prices also changes the
            // original's.
            return (Product) this.MemberwiseClone();
        }

        public string GetAttribute(string AttributeName)
        {
            // Matches the attribute by the Description of its CustomAttribute, not by id. It
            // returns "" when nothing active matches, and the free-text CustomAttributeValue2 when
            // no lookup value is linked.
            var pa = ProductAttributes?.FirstOrDefault(att => att.CustomAttribute.Description == AttributeName && att.DeleteCOID == (int)DeleteStates.Active);
            if (pa == null) return "";
            else if (pa.CustomAttributeValue == null) return pa.CustomAttributeValue2;
            else return pa.CustomAttributeValue.Description??"";
        }

        [NotMapped]
        public decimal? DefaultSalesPrice
        {
            get { return SalesPriceStandard; }
        }

        [NotMapped]
        public decimal? SalesPriceStandard
        {
            get
            {
                // Uses the Prices row for the static DefaultPriceListId. It returns null when
                // Prices is null or that list has no row.
                decimal? value = Prices?.FirstOrDefault(pp => pp.PriceListId == DefaultPriceListId)?.Price;
                return value;
            }
        }

        /// <summary>
        /// Updates the default price list row, or adds one when it is missing. Adding casts
        /// DefaultPriceListId to int, so it must be set first. Adding also needs a non-null Prices
        /// list, which the constructor provides.
        /// </summary>
        public void SetSalesPrice(decimal value)
        {
            var plp = Prices?.FirstOrDefault(pp => pp.PriceListId == DefaultPriceListId);
            if (plp != null) plp.Price = value;
            else
            {
                plp = new PriceListProduct() { PriceListId = (int) DefaultPriceListId, Price = value };
                Prices.Add(plp);
            }
        }

        public string InternalBarcode
        {
            // Pads ProductId to 8 digits between a fixed prefix and a trailing 0. For example,
            // ProductId 123 gives "2801000001230", 13 characters. Ids longer than 8 digits make
            // the string longer.
            get { return String.Format("2801{0:00000000}0", this.ProductId); }
        }

        /// <summary>
        /// Get OrSet first bcarcode (not deleted) that is not deleted if they are deleted 
        /// </summary>
        [NotMapped]
        public string Barcode
        {
            get { return ProductBarcodes.Where(pb => !pb.IsDeleted).FirstOrDefault()?.Barcode; }
            set
            {
                // An existing barcode with the same value, even a deleted one, is reactivated
                // instead of being duplicated. Other barcodes are left untouched, so the getter
                // may still return an earlier active one.
                var productBarcode = ProductBarcodes.FirstOrDefault(pb => pb.Barcode == value);
                if (productBarcode == null)
                    ProductBarcodes.Add(new ProductBarcode
                    {
                        Barcode = value,
                        DeleteCOID = (int)DeleteStates.Active
                    });
                else productBarcode.IsDeleted = false;
            }
        }


        /// <summary>
        /// Get The reference of the product for the selected supplier
        /// </summary>
        [NotMapped]
        public string SuppliersReference
        {
            get
            {
                // Returns null when no active supplier row matches SupplierId.
                return ProductSuppliers?.FirstOrDefault(x => x.SupplierId == SupplierId && x.DeleteCOID == (int)DeleteStates.Active)?.SuppliersReference;
            }
        }

        /// <summary>
        /// Used for Measures and Colors inidcate the sum of the quantities in the children products
        /// </summary>
        [NotMapped]
        public decimal? QuantityForMeasuresAndColors { get; set; }

        /// <summary>
        /// Property that determines if a Producti is to be visible in a webAPP on this given moment
        /// </summary>
        public bool IsWebProduct
        {
            get
            {
                // With neither bound set, the product is never a web product. With one bound set,
                // the other side is open. For example, From set and To null makes the product
                // visible from that day on.
                if (WebPublishFrom == null && WebPublishTo == null) return false;

                return (DateTime.Today >= WebPublishFrom.GetValueOrDefault(DateTime.MinValue)) && (DateTime.Today <= WebPublishTo.GetValueOrDefault(DateTime.MaxValue));

            }
        }

        /// <summary>
        /// To be set during calculations, if present quantity will be set and this value reflects to default sales price excl vat
        /// </summary>
        [NotMapped]
        public decimal Price { get; set; }

        public string Measure
        {
            get
            {
                // Takes the code suffix of the first active attribute whose type is Measure. Color
                // below does the same for the Color type. Both return null when there is no such
                // attribute or value.
                return ProductAttributes.FirstOrDefault(pa => ((pa.CustomAttribute.AttributeTypeCOID == (int)AttributeTypes.Measure) && (pa.DeleteCOID == (int)DeleteStates.Active)))?.CustomAttributeValue?.ProductCodeSuffixActual;
            }
        }

        public string Color
        {
            get
            {
                return ProductAttributes.FirstOrDefault(pa => ((pa.CustomAttribute.AttributeTypeCOID == (int)AttributeTypes.Color) && (pa.DeleteCOID == (int)DeleteStates.Active)))?.CustomAttributeValue?.ProductCodeSuffixActual;
            }
        }

        #region Json 

        public string CollectionsJSON
        {
            get
            {
                return "";
            }
        }

        public string AttributesJSON
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Static, so one mapping of attribute ids to CustomField1-5 applies to every product. An
        /// unset mapping is null.
        /// </summary>
        public static int? AttributeIdCustomField1 { get; set; }
        public static int? AttributeIdCustomField2 { get; set; }
        public static int? AttributeIdCustomField3 { get; set; }
        public static int? AttributeIdCustomField4 { get; set; }
        public static int? AttributeIdCustomField5 { get; set; }

        public string CustomField1 { get { return getCustomField(AttributeIdCustomField1); } }
        public string CustomField2 { get { return getCustomField(AttributeIdCustomField2); } }
        public string CustomField3 { get { return getCustomField(AttributeIdCustomField3); } }
        public string CustomField4 { get { return getCustomField(AttributeIdCustomField4); } }
        public string CustomField5 { get { return getCustomField(AttributeIdCustomField5); } }

        private string getCustomField(int? attributeId)
        {
            // An id of 0 is treated as no field. A null id still goes on to the attribute search.
            if (attributeId != 0)
            {
                var pa = ProductAttributes.FirstOrDefault(x => !x.IsDeleted && (x.CustomAttributeId == attributeId));
                if (pa != null)
                {
                    // Lookup attributes resolve their value's Description through the static
                    // CustomAttributeValue cache. Other types return the free-text
                    // CustomAttributeValue2.
                    if (pa.CustomAttribute.VariableTypeCOID == (int)VariableTypes.Lookup)
                        return CustomAttributeValue.Cached.Entities.FirstOrDefault(x => x.CustomAttributeValueId == pa.CustomAttributeValueId)?.Description;
                    return pa?.CustomAttributeValue2;
                }
            }
            return null;
        }

        public void BeforeSave()
        {
            // Recomputes every Display* column from current data and the static caches, so it has
            // to run after the related rows and ids are final for the copies to match.
            DisplayAttribute1 = getCustomField(AttributeIdCustomField1);
            DisplayAttribute2 = getCustomField(AttributeIdCustomField2);
            DisplayAttribute3 = getCustomField(AttributeIdCustomField3);
            DisplayAttribute4 = getCustomField(AttributeIdCustomField4);
            DisplayAttribute5 = getCustomField(AttributeIdCustomField5);
            // Joins the active barcodes with commas and truncates to 30 characters. For example,
            // three 13-digit barcodes (41 characters with commas) are cut to 30.
            DisplayBarcodes = Extensions.Truncate(string.Join(",", ProductBarcodes.Where(x => !x.IsDeleted).Select(x => x.Barcode)), 30);
            DisplayBuyer = !BuyerId.HasValue ? "" : Extensions.Truncate(User.Cache.Entities.FirstOrDefault(x => x.UserId == BuyerId).FullName, 30) ?? "";
            // Maps active collection links to collection descriptions through the static
            // Collection cache. Links with no cached collection are dropped by the join.
            DisplayCollections = Extensions.Truncate(string.Join(",", ProductCollections.Where(x => !x.IsDeleted).Join(Collection.Cache.Entities, x => x.CollectionId, x => x.CollectionId, (pc, c) => c.Description)), 30);
            DisplayCostPrice = PurchasePriceNet;
            DisplayManufacturer = !ManufacturerId.HasValue ? "" : Extensions.Truncate(Company.Cache.Entities.FirstOrDefault(x => x.CompanyId == ManufacturerId).DisplayName, 30) ?? "";
            // Category, family and department names come from the cached category and its parent
            // chain. Each is "" when the category is not found.
            var productCategory = ProductCategory.Cache.Entities.FirstOrDefault(x => x.ProductCategoryId == ProductCategoryId);
            DisplayProductCategory = productCategory?.Description ?? "";
            DisplayProductFamily = productCategory?.ProductFamily.Description ?? "";
            DisplayProductDepartment = productCategory?.ProductFamily.ProductDepartment.Description ?? "";
            DisplaySupplier = !SupplierId.HasValue ? "" : Extensions.Truncate(Company.Cache.Entities.FirstOrDefault(x => x.CompanyId == SupplierId.Value).DisplayName, 30) ?? "";
            DisplaySupplierReference = SuppliersReference;
            DisplayColor = Color;
            DisplayMeasure = Measure;
            DisplayPurchaseCurrency = PurchaseCurrency?.CurrencyCode ?? "";
            DisplayPurchaseDiscount = PurchaseDiscountStandard;
            DisplayPurchasePrice = PurchasePriceStandard;
            DisplaySalesPrice = SalesPriceStandard;
            // The VAT rate comes from the first ProductCountries row only. It stays null when the
            // product has no country rows.
            var productCountry = ProductCountries.FirstOrDefault();
            DisplayVatRate = null;
            if (productCountry != null)
            {
                DisplayVatRate = Vat.Cache.Entities.FirstOrDefault(v => v.VatId == productCountry.VatId).VatRate;
            }
        }

        /// <summary>
        /// Static id of the price list used by SalesPriceStandard, DefaultSalesPrice and
        /// SetSalesPrice.
        /// </summary>
        public static int? DefaultPriceListId { get; set; }

        /// <summary>
        /// Enkel ter test testproduct bevat enkel JSONSAT
        /// </summary>
        public decimal? PriceExperimental { get { return JSONCachedDataAsDynamic.Price; } }

        public string SupplierNameExperimental { get { return SupplierName; } }
        /// <summary>
        /// Description2, Description3, ColorDescription, MeasureDescription, Attributes and Test
        /// read and write JSONDataAsDynamic. SupplierName and PriceExperimental use the separate
        /// JSONCachedDataAsDynamic store.
        /// </summary>
        [NotMapped]
        public string Description2 { get { return JSONDataAsDynamic.Description2; } set { JSONDataAsDynamic.Description2 = value; } }
        [NotMapped]
        public string Description3 { get { return JSONDataAsDynamic.Description3; } set { JSONDataAsDynamic.Description3 = value; } }

        [NotMapped]
        public string ColorDescription { get { return JSONDataAsDynamic.ColorDescription; } set { JSONDataAsDynamic.ColorDescription = value; } }
        [NotMapped]
        public string MeasureDescription { get { return JSONDataAsDynamic.MeasureDescription; } set { JSONDataAsDynamic.MeasureDescription = value; } }

        public Dictionary<string, string> Attributes { get { return JSONDataAsDynamic.Attributes; } set { JSONDataAsDynamic.Attributes = value; } }

        [NotMapped]
        public string Test { get { return JSONDataAsDynamic.Test; } set { JSONDataAsDynamic.Test = value; } }
        [NotMapped]
        public string SupplierName { get { return JSONCachedDataAsDynamic.SupplierName; } set { JSONCachedDataAsDynamic.SupplierName = value; } }
        #endregion 

        #region Stockordering

        public decimal StockRotation
        {
            get
            {
                // Returns 0 when there are no reference sales and no commercial stock, when
                // physical stock is negative, or when reference sales are negative. The checks run
                // in that order, before the other rules.
                if (((SalesQuantityReferencePeriod == 0) && (QuantityCommercialStock == 0)) || (QuantityPhysicalStock < 0) || (SalesQuantityReferencePeriod <0))
                    return 0;
                // With no positive commercial stock left but sales present, rotation is capped at
                // the sentinel 9999.
                if (QuantityCommercialStock <= 0)
                    return 9999;
                // Example: 30 sold in the reference period with 10 in commercial stock gives (30 +
                // 10) / 10 = 4.
                return (SalesQuantityReferencePeriod + QuantityCommercialStock) / QuantityCommercialStock;
            }
        }

        public static decimal TargetStockRotation { get; set; }

        public static int ReferencePeriodeInDays { get; set; }

        public decimal PurchaseOrderPoposedQuantity
        {
            get
            {
                // Proposes the top-up that brings rotation down to TargetStockRotation. Example
                // with target 3: 30 sold and stock 10 (rotation 4) gives 30 / 2 - 10 = 5, and
                // stock 15 then yields (30 + 15) / 15 = 3. When rotation does not exceed the
                // target, the result is 0.
                return StockRotation > TargetStockRotation ? SalesQuantityReferencePeriod / (TargetStockRotation - 1) - QuantityCommercialStock : 0;
            }
        }
        #endregion

        public decimal? PurchasePriceNet
        {
            get
            {
                if (!SupplierId.HasValue || ProductSuppliers == null) return null;
                var ps = ProductSuppliers.FirstOrDefault(x => ((x.SupplierId == SupplierId.Value) && (x.DeleteCOID == (int)DeleteStates.Active))); 
                // Applies Discount1 as a percentage to Price1 and rounds away from zero. Example:
                // 19.99 with discount 10 gives 17.991, which rounds to 17.99. It returns null when
                // SupplierId, the list, or a matching active row is missing.
                return ps == null ? (decimal?)null : Math.Round(ps.Price1 * (1 - ps.Discount1.GetValueOrDefault() / 100), 2, MidpointRounding.AwayFromZero);
            }
        }

        ///STOCK TAKING SITIUATION
        [NotMapped]
        public decimal QuantityTheoreticalStock { get; set; }
        /// <summary>
        /// The multiplication binds before ??, so a null net price makes the whole value 0.
        /// </summary>
        public decimal ValueTheoreticalStock { get { return this.QuantityTheoreticalStock * this.PurchasePriceNet ?? 0; } }

        [NotMapped]
        public decimal? QuantityTotalCounted { get; set; }
        public decimal ValueTotalCounted { get { return (this.QuantityTotalCounted ?? 0) * (this.PurchasePriceNet ?? 0); } }

        [NotMapped]
        public decimal QuantityTransactionsAfterInventoryStart { get; set; }
        /// <summary>
        /// Counted minus theoretical stock, with an uncounted product treated as 0. Example:
        /// counted 8 against theoretical 10 gives -2.
        /// </summary>
        public decimal QuantityDelta { get { return ((this.QuantityTotalCounted ?? 0) - this.QuantityTheoreticalStock); } }
        public decimal ValueDelta { get { return QuantityDelta * this.PurchasePriceNet ?? 0; } }

        /// <summary>
        /// Splits the delta by sign, so -2 gives 0 here and -2 in QuantityDeltaNegative. The
        /// matching Value* properties multiply these by the net purchase price, or give 0 when that
        /// price is null.
        /// </summary>
        public decimal QuantityDeltaPositive { get { return QuantityDelta > 0 ?  QuantityDelta : 0; } }
        public decimal QuantityDeltaNegative { get { return QuantityDelta < 0 ? QuantityDelta : 0; } }

        public decimal ValueDeltaPositive { get { return QuantityDeltaPositive * this.PurchasePriceNet ?? 0; } }
        public decimal ValueDeltaNegative { get { return QuantityDeltaNegative * this.PurchasePriceNet ?? 0; } }


        [NotMapped]
        public decimal QuantityCurrentStock { get; set; }
        /// <summary>
        /// Values stock at the net purchase price rounded to 2 decimals away from zero, or 0
        /// without a price. ValueStockAtSelectedDate does the same for its quantity.
        /// </summary>
        public decimal ValueCurrentStock { get { return Math.Round(this.QuantityCurrentStock * this.PurchasePriceNet ?? 0, 2, MidpointRounding.AwayFromZero); } }

        [NotMapped]
        public decimal QuantityStockAtSelectedDate { get; set; }
        public decimal ValueStockAtSelectedDate { get { return Math.Round(this.QuantityStockAtSelectedDate * this.PurchasePriceNet ?? 0, 2, MidpointRounding.AwayFromZero); } }
        #endregion

    }
}
