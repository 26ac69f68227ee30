using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using DraviNix.GenericData;

namespace DraviNix.Data
{
    /// <summary>
    /// Product keys, codes and state links mirror the synced product record; the static members
    /// hold shop-wide settings and caches shared by every instance.
    /// </summary>
    public class Product : BaseEntity, DraviNix.GenericData.ISyncable, DraviNix.GenericData.IProduct
    {
        /// <summary>
        /// Keys are assigned outside the database, so inserts must supply ProductId themselves.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ProductId { get; set; }

        /// <summary>
        /// ProductCode is required, at most 20 characters and unique across all products; a
        /// duplicate code fails on insert.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Index(IsUnique = true)]
        public string ProductCode { get; set; }

        public string ProductCodeShort { get; set; }


        // Geeft aan of het artikel nog door de winkel gebruikt wordt.
        [ForeignKey("ProductState")]
        public int ProductStateCOID { get; set; }
        public virtual Code ProductState { get; set; }




        // De ruwe omschrijving is niet printbaar. Artikel formatteren
        // kan op basis van deze omschrijving.
        [Required]
        [MaxLength(50)]
        public string Description { get; set; }



        public int? BrandId { get; set; }

        public int? ProductCategoryId { get; set; }
        public virtual ProductCategory ProductCategory { get; set; }


        [ForeignKey("Unit")]
        public int UnitCOID { get; set; }
        public virtual Code Unit { get; set; }




        [ForeignKey("SalesState")]
        public int SalesStateCOID { get; set; }
        public virtual Code SalesState { get; set; }



        // We hebben op dit moment maar één verkoopprijs. Het prijsbeleid kan
        // (bij wijze van spreken) op termijn 12 verkoopprijzen opleveren, soort B2B,
        // soort B2C, soort BTW,
        // e.d.., ...

        public decimal Price { get; set; }

        public bool IsNetPrice { get; set; }


        // Geeft aan hoe interne commentaarregel bij dit artikel

        public string CommentInternal { get; set; }


        // Geeft aan tot welke BTW groep het artikel toebehoort.
        // De Vat relatie zal bij het samenstellen van een facutuur gebruikt worden
        // om dan bv. BTW percentage te bepalen, omschrijving etc..

        public int VatId { get; set; }

        [NotSynced]
        public Vat Vat { get; set; }


        // Geeft aan welke type product. Die informatie wordt gebruikt om te bepalen welke
        // bonnen er gegenereerd kunnen worden

        [ForeignKey("BomTypeForPurchase")]
        public int? BomTypeForPurchaseCOID { get; set; }
        [NotSynced]
        public Code BomTypeForPurchase { get; set; }

        [ForeignKey("BomTypeForSales")]
        public int? BomTypeForSalesCOID { get; set; }
        [NotSynced]
        public Code BomTypeForSales { get; set; }

        [NotSynced]
        public List<ProductBom> ProductBoms { get; set; }


        /// <summary>
        /// Eight bytes matches a SQL Server rowversion value.
        /// </summary>
        [MaxLength(8)]
        public byte[] RowVersion { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1} #{2}", ProductCode, Description, ProductId);
        }

        [NotSynced]
        public List<PriceListProduct> PriceListProducts { get; set; }

        [NotSynced]
        public List<ProductStock> ProductStocks { get; set; }

        /// <summary>
        /// Shared by all products; QuantityStock reads only the warehouse whose id equals this
        /// value, so it must be set before stock is read.
        /// </summary>
        public static int LocalShopId { get; set; }


        // Static cached

        public static CachedEntity<Product> Cache = new CachedEntity<Product>(
            new string[] {
                                                            "Vat",
                                                            "ProductStocks",
                                                            "ProductCategory.ProductFamily.ProductDepartment",
                                            },
            p => p.DeleteCOID == (int)DeleteStates.Active);

        public int? ProductFamilyId { get; set; }
        public int? ProductDepartmentId { get; set; }
        public int? SupplierId { get; set; }
        public int? ManufacturerId { get; set; }
        public int? BuyerId { get; set; }
        public DateTime? WebPublishFrom { get; set; }
        public DateTime? WebPublishTo { get; set; }
        public string Measure { get; set; }
        public string Color { get; set; }
        [NotSynced]
        public string CollectionsJSON { get; set; }
        [NotSynced]
        public string AttributesJSON { get; set; }
        public string Attribute1 { get; set; }
        public string Attribute2 { get; set; }
        public string Attribute3 { get; set; }
        public string Attribute4 { get; set; }
        public string Attribute5 { get; set; }

        /// <summary>
        /// A product with neither date set is never a web product. With only one bound set, the
        /// other side is open, so From = today and To = null counts from today onward. Both bounds
        /// are inclusive and compared to the date without time.
        /// </summary>
        public bool IsWebProduct => (WebPublishFrom != null || WebPublishTo != null) &&
                                    DateTime.Today >= (WebPublishFrom ?? DateTime.MinValue) &&
                                    DateTime.Today <= (WebPublishTo ?? DateTime.MaxValue);


        [NotMapped]
        public decimal? QuantityStock
        {
            get
            {
                // WarehouseId is matched against LocalShopId. With no stock rows loaded this gives
                // 0, not null, and negative stock for that warehouse lowers the total.
                return ProductStocks?.Where(x => x.WarehouseId == Product.LocalShopId)
                                              .Sum(x => x.PhysicalStockQuantity) ?? 0;
            }
        }

        // Totalen voor alle vestigingen samen
        [NotMapped]
        public decimal QuantityStockAllWarehouses =>
            ProductStocks?.Where(x => x.PhysicalStockQuantity > 0)
                          .Sum(x => x.PhysicalStockQuantity) ?? 0;

        /// <summary>
        /// Unlike Cache, this one is not initialised here and stays null until assigned elsewhere.
        /// </summary>
        public static CachedEntity<ProductDto> SearchCache;
    }
}
