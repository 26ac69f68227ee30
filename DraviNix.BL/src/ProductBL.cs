using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DraviNix.MasterData;
using DraviNix.GenericData;
using System.Dynamic;
using System.Reflection;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Reflection;
using System.Net.Http;
using System.Net.Http.Headers;
using RazorEngine.Configuration;
using RazorEngine.Templating;
using RazorEngine.Text;
using RazorEngine;
using System.Text.RegularExpressions;
using System.Printing;
using System.Drawing.Printing;

namespace DraviNix.BL
{
    /// <summary>
    /// Mixes instance members, which need MasterContext or LocalContext set before use, with static
    /// helpers that can be called without an instance. Delete, RequestLabel and TryToRecover (when
    /// it reactivates a product) call SaveChanges on MasterContext themselves, so any other pending
    /// changes on that context are saved along with them.
    /// </summary>
    public class ProductBL
    {
        /// <summary>
        /// Log of the most recent landed cost or sales price calculation. CalculateLandedCost and
        /// CalculateSalesPrice replace it with a new builder at their start, and GetCostElements
        /// appends to whatever builder is current, so GetCostElements must not run before one of
        /// them has created it.
        /// </summary>
        public static StringBuilder clipboardText;

        /// <summary>
        /// Member names must match the entries of ParameterBL.PurchaseCostTypes exactly, because
        /// GetCostElements turns each entry into a member with Enum.Parse, which is case-sensitive
        /// in that call and throws on an unknown name. Rate adds a percentage of a base amount,
        /// PerVolume and PerWeight multiply the element by the outer carton volume or weight, and
        /// FixedAmount adds the element as it is.
        /// </summary>
        public enum CostTypes
        {
            Rate, PerVolume, PerWeight, FixedAmount
        }

        /// <summary>
        /// Marks the stage of the landed cost calculation at which a cost element is added.
        /// GetCostElements compares the member name, via ToString, with each entry of
        /// ParameterBL.PurchaseCostPositions, so renaming a member silently drops the elements
        /// configured for it.
        /// </summary>
        public enum CostInjectionPositions
        {
            PreDiscount, PreCurrencyConversion, PostCurrencyConversion
        }

        public enum ImportTypes
        {
            DirectImport,
            ToEntityPool
        }
        /// <summary>
        /// Only MasterContext is set here; LocalContext stays null until assigned, and the
        /// parameterless form leaves MasterContext null as well, which the second RequestLabel
        /// overload fills in but the other instance methods do not.
        /// </summary>
        public ProductBL(DraviNixMasterContext MasterContext = null)
        {             
            this.MasterContext = MasterContext;
        }

        public DraviNixMasterContext MasterContext { get; set; }
        /// <summary>
        /// Context on the Data model, read by GetProducts; the constructor never sets it.
        /// </summary>
        public Data.DraviNixContext LocalContext { get; set; }

        /// <summary>
        /// Soft delete: the row stays in the database and only DeleteCOID changes, so queries that
        /// filter on DeleteStates exclude it. The entity must be tracked by MasterContext for
        /// SaveChanges to write the change.
        /// </summary>
        public void Delete(Product currentEntity)
        {

            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            MasterContext.SaveChanges();
        }
        /// <summary>
        /// Find looks in the context's tracked entities before querying the database; when no
        /// product has this id it returns null and the next line throws a NullReferenceException.
        /// </summary>
        public void Delete(int ProductId)
        {
            var product = MasterContext.Products.Find(ProductId);
            product.DeleteCOID = (int)DeleteStates.Deleted;
            MasterContext.SaveChanges();

        }

        /// <summary>
        /// Checks a product and its child collections and returns every failure collected in one
        /// ActionResult instead of stopping at the first. It also mutates the product: empty
        /// language, supplier, packaging, price, collection, barcode, related and attribute lines
        /// are removed from their lists before the remaining lines are checked, so callers see the
        /// pruned collections afterwards even when validation fails.
        /// </summary>
        public static ActionResult Validate(Product currentEntity, DraviNixMasterContext context)
        {
            var ar = new ActionResult { IsSucces = true };

            if (string.IsNullOrEmpty(currentEntity.Description))
                ar.SetError("Description",TextBL.GetText("Description cannot be empty", "Omschrijving mag niet leeg zijn.",null,null));

            // Empty language lines are dropped first so that ValidateProductLanguage does not
            // report a missing language or short description for a line nobody filled in.
            currentEntity.ProductLanguages.RemoveAll(pl=>pl.IsEmpty);
            foreach (var pl in currentEntity.ProductLanguages)
            {
                ar.Combine( ValidateProductLanguage(pl));
            }

            // Lines marked as deleted are ignored, so a deleted self-reference does not block
            // saving.
            if (currentEntity.ProductBoms.Any(pb => !pb.IsDeleted && pb.ChildProductId == currentEntity.ProductId))
                ar.SetError("ChildProductId", TextBL.GetText("A BOM connat have itself as child", "Een BOM kan niet zichzelf hebben als 'child'.", null, null));

            // Groups active BOM lines by child product. Example: two active lines with
            // ChildProductId 42 form a group with Count 2, which triggers the error below; a
            // deleted third line with the same child is not counted.
            var childProductCount = from pb in currentEntity.ProductBoms.Where(pb => !pb.IsDeleted)
                                    group pb by pb.ChildProductId into grp
                                    select new { ChildProductId = grp.Key, Count = grp.Count() };
            if (childProductCount.Any(cpc => cpc.Count > 1))
                ar.SetError("ChildProductId", TextBL.GetText("A 'child' cannot only be used once per 'parent'", "Een 'child' product mag maar 1 keer per 'parent' product gebruikt worden voor een BOM", null, null));

            // More than one active picture flagged as main is an error; a product with no main
            // picture passes.
            if (currentEntity.ProductPictures.Count(pp => !pp.IsDeleted && pp.IsMainPicture) > 1)
                ar.SetError("", TextBL.GetText("Only 1 main image allowed", "Slechts 1 hoofd afbeelding toegelaten", null, null));

            // Supplier lines need a supplier and a currency; lines marked as deleted are ignored
            // by both checks.
            if (currentEntity.ProductSuppliers.Any(ps => !ps.IsDeleted && ps.SupplierId == 0))
                ar.SetError(TextBL.GetText("SupplierId", "SupplierId"), TextBL.GetText("Enter a supplier for each purchaseprice line", "Vul van alle aankoopprijs lijnen een leverancier in", null, null));
            currentEntity.ProductSuppliers.RemoveAll(ps => ps.IsEmpty);
            if (currentEntity.ProductSuppliers.Any(ps => !ps.IsDeleted && ps.CurrencyId == 0))
                ar.SetError("CurrencyId", TextBL.GetText("Enter a currency for each purchaseprice line", "Vul van alle aankoopprijs lijnen een munteenheid in", null, null));

            currentEntity.ProductPackagings.RemoveAll(pp => pp.IsEmpty);
            if (currentEntity.ProductPackagings.Any(pp => !pp.IsDeleted && pp.PackagingTypeCOID == 0))
                ar.SetError("PackagingTypeCOID", TextBL.GetText("Enter for all packaging lines at least the packaging type", "Vul voor alle verpakkingen minstens het type verpakking in", null, null));

            currentEntity.Prices.RemoveAll(pp => pp.IsEmpty);
            if (currentEntity.Prices.Any(plp => plp.PriceListId == 0))
                ar.SetError("PriceListId", TextBL.GetText("Enter for all pricelist lines at least the pricelist", "Vul voor alle verkoopprijzen op zijn minst de prijslijst in", null, null));

            currentEntity.ProductCollections.RemoveAll(pc => pc.IsEmpty);
            // Iterates over a copy made by ToList because the loop removes items from the
            // collection it would otherwise be enumerating. Removing a barcode from the navigation
            // list alone does not delete it, so entities the context already tracks are also
            // removed from the ProductBarcodes set, which makes SaveChanges delete them; untracked
            // ones are simply dropped from the list.
            foreach (var pb in currentEntity.ProductBarcodes.ToList())
            {
                if (pb.IsEmpty)
                {
                    currentEntity.ProductBarcodes.Remove(pb);
                    if (context.Entry(pb).State != EntityState.Detached) context.ProductBarcodes.Remove(pb);
                };
            }
            // A non-empty barcode line that survived the pruning above but has no barcode text is
            // an error unless it is marked as deleted.
            if (currentEntity.ProductBarcodes.Any(pb => !pb.IsDeleted && string.IsNullOrEmpty(pb.Barcode)))
                ar.SetError("Barcode", TextBL.GetText("Empty barcodes are not allowed", "Lege barcodes zijn niet toegestaan.", null, null));

            currentEntity.ProductRelateds.RemoveAll(pr => pr.IsEmpty);
            // A related line needs both a child product and a relation type; either being 0 makes
            // it incomplete.
            if (currentEntity.ProductRelateds.Any(pr => !pr.IsDeleted && (pr.ChildProductId == 0 || pr.RelationTypeCOID == 0)))
                ar.SetError("", TextBL.GetText("Related products contains incomplete lines", "Gerelateerde artikels bevat onvolledige lijnen.", null, null));

            currentEntity.ProductAttributes.RemoveAll(pa => pa.IsEmpty);
            if (currentEntity.ProductAttributes.Any(pa => !pa.IsDeleted && pa.CustomAttributeId == 0))
                ar.SetError("",TextBL.GetText("Attributes contains incomplete lines","Attributen bevat onvolledige lijnen", null, null));

            // Tolerance for the coherence checks below: a ratio up to 1.1 passes, anything above
            // it is reported.
            decimal factorToThink = 1.1M;

            // Only active packagings are checked, and each failing check adds its own error; the
            // message reads pp.PackagingType.Description, so that navigation must be loaded
            // whenever a check fails.
            foreach (var pp in currentEntity.ProductPackagings.Where(x=>x.DeleteCOID==(int)DeleteStates.Active))
            {
                // Compares the stored volume with width × height × depth. Example: Volume 0.5 with
                // 1 × 0.5 × 0.5 gives 0.5 / 0.25 = 2, above 1.1, so it is reported; Volume 0.25
                // gives exactly 1 and passes. The check is skipped when the volume is null or any
                // dimension is null or 0, which also keeps the divisions from hitting zero.
                if (pp.Volume.HasValue && (pp.Width ?? 0) != 0 && (pp.Height ?? 0) != 0 && (pp.Depth ?? 0) != 0
                    && Math.Abs(pp.Volume.Value / pp.Height.Value / pp.Width.Value / pp.Depth.Value) > factorToThink)
                    ar.SetError("", TextBL.GetText("Incoherent volume for packaging {0}", "Volume incoherent voor {0} (totaal tov LxBxD, beide in meter)", new string[] { pp.PackagingType.Description}));

                // Relates the packaging's calculated volume to the product volume; a product
                // volume of 0 skips the check so the division cannot fail. Example:
                // VolumeCalculated 0.012 against product Volume 0.01 gives 1.2 and is reported.
                if (currentEntity.Volume != 0 && Math.Abs(pp.VolumeCalculated / currentEntity.Volume) > factorToThink)
                    ar.SetError("", TextBL.GetText("Too high deviation for volume of packaging {0}", "Te grote afwijking van volume voor verpaking {0} (is alles in meter?)", new string[] { pp.PackagingType.Description }));

                // Here the ratio is product weight over packaging weight, the other way round from
                // the volume check above, and both operands must be non-zero. Example: product
                // Weight 2.4 against WeightCalculated 2 gives 1.2 and is reported.
                if (currentEntity.Weight != 0 && pp.WeightCalculated != 0 && Math.Abs(currentEntity.Weight / pp.WeightCalculated) > factorToThink)
                    ar.SetError("", TextBL.GetText("Too high deviation for weight of packaging {0}", "Te grote afwijking van gewicht voor verpaking {0} (is alles in kg?)", new string[] { pp.PackagingType.Description }));
            }

            return ar;
        }

        /// <summary>
        /// Removes a label request physically, unlike Delete for products. A null request or one
        /// the context does not track is ignored without error, and nothing is saved in that case.
        /// </summary>
        public static void DeleteLabelRequest(ProductLabelRequest currentEntity,DraviNixMasterContext masterContext)
        {
            if (currentEntity != null)
            {
                if (masterContext.Entry(currentEntity).State != EntityState.Detached)
                {
                    masterContext.ProductLabelRequests.Remove(currentEntity);
                    masterContext.SaveChanges();
                }
            }
        }

        internal static ProductStock CreateProductStock(int warehouseId, int productId)
        {
            var productStock = new ProductStock();
            productStock.DeleteCOID = (int)DeleteStates.Active;
            return productStock;
        }

        /// <summary>
        /// Starts from Product.Clone and resets ProductId to 0 so that the copy is inserted as a
        /// new row instead of updating the original. The product code gets a suffix so it differs
        /// from the source, for example ABC12 becomes ABC12-CLONE.
        /// </summary>
        public static Product Clone(Product ProductToClone)
        {
            var newProduct = ProductToClone.Clone();
            newProduct.ProductId = 0;
            newProduct.BuyerId = ProductToClone.BuyerId;
            newProduct.CommentInternal = ProductToClone.CommentInternal;
            newProduct.Description = ProductToClone.Description;
            newProduct.IsNetPrice = ProductToClone.IsNetPrice;
            newProduct.IsStockManaged = ProductToClone.IsStockManaged;
            newProduct.LabelTypeCOID = ProductToClone.LabelTypeCOID;
            newProduct.ManufacturerId = ProductToClone.ManufacturerId;
            newProduct.MaximumStock = ProductToClone.MaximumStock;
            newProduct.MinimumStock = ProductToClone.MinimumStock;
            newProduct.ProductCategoryId = ProductToClone.ProductCategoryId;
            newProduct.ProductCode = ProductToClone.ProductCode + "-CLONE";
            newProduct.ProductStateCOID = ProductToClone.ProductStateCOID;
            newProduct.PurchaseCurrencyId = ProductToClone.PurchaseCurrencyId;
            newProduct.SalesStateCOID = ProductToClone.SalesStateCOID;
            newProduct.StockLocation = ProductToClone.StockLocation;
            newProduct.SupplierId = ProductToClone.SupplierId;
            newProduct.UnitCOID = ProductToClone.UnitCOID;
            newProduct.WebPublishFrom = ProductToClone.WebPublishFrom;
            newProduct.WebPublishTo = newProduct.WebPublishTo;
            return newProduct;            
        }

        /// <summary>
        /// Copies data from SourceProduct into DestinationProduct, one flag per group of data.
        /// Child lines are not moved or shared: each copied line is a new entity built by the
        /// matching factory method, so it starts active and without a key, and is appended to the
        /// destination list; existing destination lines are kept, so calling this twice duplicates
        /// them. Most child groups skip source lines marked as deleted.
        /// </summary>
        public static void Copy(Product SourceProduct, Product DestinationProduct, bool CopyBase = true, bool CopySuppliers = true, bool CopyPriceLists=true, bool CopyPackagings=true, bool CopyCountries=true, bool CopyCollections=true, bool CopyBarcodes=true, bool CopyAttributes=true, bool CopyRelated=true, bool CopyBoms=true, bool CopyPictures=true, bool CopyLanguages=true, bool CopyMeasuresAndColors=true)
        {
            // ProductCode is copied unchanged here, so with the default flags the destination ends
            // up with the same code as the source.
            if (CopyBase)
            {
                DestinationProduct.BuyerId = SourceProduct.BuyerId;
                DestinationProduct.CostTypeId = SourceProduct.CostTypeId;
                DestinationProduct.CommentInternal = SourceProduct.CommentInternal;
                DestinationProduct.DeleteCOID = SourceProduct.DeleteCOID;
                DestinationProduct.Description = SourceProduct.Description;
                DestinationProduct.IsNetPrice = SourceProduct.IsNetPrice;
                DestinationProduct.IsStockManaged = SourceProduct.IsStockManaged;
                DestinationProduct.LabelTypeCOID = SourceProduct.LabelTypeCOID;
                DestinationProduct.ManufacturerId = SourceProduct.ManufacturerId;
                DestinationProduct.MaximumStock = SourceProduct.MaximumStock;
                DestinationProduct.MinimumStock = SourceProduct.MinimumStock;
                DestinationProduct.ProductCategoryId = SourceProduct.ProductCategoryId;
                DestinationProduct.ProductCode = SourceProduct.ProductCode;
                DestinationProduct.ProductStateCOID = SourceProduct.ProductStateCOID;
                DestinationProduct.PurchaseCurrencyId = SourceProduct.PurchaseCurrencyId;
                DestinationProduct.SalesStateCOID = SourceProduct.SalesStateCOID;
                DestinationProduct.StockLocation = SourceProduct.StockLocation;
                DestinationProduct.SupplierId = SourceProduct.SupplierId;
                DestinationProduct.UnitCOID = SourceProduct.UnitCOID;
                DestinationProduct.WebPublishFrom = SourceProduct.WebPublishFrom;
                DestinationProduct.WebPublishTo = SourceProduct.WebPublishTo;
            }
            if (CopyMeasuresAndColors)
            {
                DestinationProduct.MeasAndColCustomerAttributeIdHorizontal = SourceProduct.MeasAndColCustomerAttributeIdHorizontal;
                DestinationProduct.MeasAndColCustomerAttributeIdVertical = SourceProduct.MeasAndColCustomerAttributeIdVertical;
            }

            // CreatePriceListProduct is called without a product, so it picks no default price
            // list; the PriceListId and VatId assigned below are the ones the new line keeps.
            if (CopyPriceLists)                
                SourceProduct.Prices.ForEach(pp =>
                {
                    var newPriceListProduct = CreatePriceListProduct();
                    newPriceListProduct.CostElement1 = pp.CostElement1;
                    newPriceListProduct.CostElement2 = pp.CostElement2;
                    newPriceListProduct.CostElement3 = pp.CostElement3;
                    newPriceListProduct.CostElement4 = pp.CostElement4;
                    newPriceListProduct.IsPriceNet = pp.IsPriceNet;
                    newPriceListProduct.Margin = pp.Margin;
                    newPriceListProduct.Price = pp.Price;
                    newPriceListProduct.PriceListId = pp.PriceListId;
                    newPriceListProduct.VatId = pp.VatId;
                    DestinationProduct.Prices.Add(newPriceListProduct);
                });

            // Both the key fields and the CustomAttribute and CustomAttributeValue navigations are
            // carried over, so the new line references the same attribute entities as the source
            // line.
            if (CopyAttributes)
                SourceProduct.ProductAttributes.Where(pa => !pa.IsDeleted).ToList().ForEach(pa =>
                {
                    var newProductAttribute = CreateProductAttribute();
                    newProductAttribute.CustomAttributeId = pa.CustomAttributeId;
                    newProductAttribute.CustomAttribute = pa.CustomAttribute;
                    newProductAttribute.CustomAttributeValue = pa.CustomAttributeValue;
                    newProductAttribute.CustomAttributeValue2 = pa.CustomAttributeValue2;
                    newProductAttribute.CustomAttributeValueId = pa.CustomAttributeValueId;
                    DestinationProduct.ProductAttributes.Add(newProductAttribute);
                });

            if (CopyBoms)
                SourceProduct.ProductBoms.Where(pb => !pb.IsDeleted).ToList().ForEach(pb =>
                {
                    var NewProductBom = CreateProductBom();
                    NewProductBom.ChildProductId = pb.ChildProductId;
                    NewProductBom.ParentProductId = pb.ParentProductId;
                    NewProductBom.Quantity = pb.Quantity;
                    DestinationProduct.ProductBoms.Add(NewProductBom);
                });

            if (CopyCollections)
                SourceProduct.ProductCollections.Where(pc => !pc.IsDeleted).ToList().ForEach(pc =>
                {
                    var NewProductCollection = CreateProductCollection();
                    NewProductCollection.CollectionId = pc.CollectionId;
                    DestinationProduct.ProductCollections.Add(NewProductCollection);
                });

            if (CopyCountries)
                SourceProduct.ProductCountries.Where(pc => !pc.IsDeleted).ToList().ForEach(pc =>
                {
                    // CreateProductCountry fills CountryId and VatId; the VAT comes from the
                    // source line's Vat navigation, and the CountryId it sets is overwritten on
                    // the next line. If pc.Vat is null, CreateProductCountry falls back to the
                    // default VAT through its own context.
                    var newProductCountry = CreateProductCountry(pc.Vat);
                    newProductCountry.CountryId = pc.CountryId;
                    DestinationProduct.ProductCountries.Add(newProductCountry);
                });

            if (CopyLanguages)
                SourceProduct.ProductLanguages.Where(pl => !pl.IsDeleted).ToList().ForEach(pl =>
                {
                    // Called without a product, so no default language is assigned and nothing is
                    // added automatically; the line is added explicitly below.
                    var NewProductLanguage = ProductBL.NewProductLanguage();
                    NewProductLanguage.DescriptionLong = pl.DescriptionLong;
                    NewProductLanguage.DescriptionShort = pl.DescriptionShort;
                    NewProductLanguage.Details = pl.Details;                    
                    NewProductLanguage.LanguageId = pl.LanguageId;
                    DestinationProduct.ProductLanguages.Add(NewProductLanguage);
                });

            if (CopyPackagings)
                SourceProduct.ProductPackagings.Where(pp => !pp.IsDeleted).ToList().ForEach(pp =>
                {
                    // NewProductPackaging is called without a product here, so it does not force
                    // the Unit type and PackagingTypeCOID comes from the source line.
                    var newProductPackaging = NewProductPackaging();
                    newProductPackaging.Depth = pp.Depth;
                    newProductPackaging.Height = pp.Height;
                    newProductPackaging.PackagingTypeCOID = pp.PackagingTypeCOID;
                    newProductPackaging.Quantity = pp.Quantity;
                    newProductPackaging.Volume = pp.Volume;
                    newProductPackaging.Weight = pp.Weight;
                    newProductPackaging.Width = pp.Width;
                    DestinationProduct.ProductPackagings.Add(newProductPackaging);
                });

            if (CopyPictures)
                SourceProduct.ProductPictures.Where(pp => !pp.IsDeleted).ToList().ForEach(pp =>
                {
                    // The new line points to the same Picture entity and PictureId as the source;
                    // the picture itself is not duplicated.
                    var newProductPicture = CreateProductPicture();
                    newProductPicture.Description = pp.Description;
                    newProductPicture.IsMainPicture = pp.IsMainPicture;
                    newProductPicture.PictureId = pp.PictureId;
                    newProductPicture.Picture = pp.Picture;
                    newProductPicture.UseOnWebsite = pp.UseOnWebsite;
                    DestinationProduct.ProductPictures.Add(newProductPicture);
                });


            if (CopyRelated)
                SourceProduct.ProductRelateds.Where(pr => !pr.IsDeleted).ToList().ForEach(pr =>
                {
                    var newProductRelated = NewProductRelated();
                    newProductRelated.ChildProductId = pr.ChildProductId;
                    newProductRelated.Description = pr.Description;
                    newProductRelated.RelationTypeCOID = pr.RelationTypeCOID;
                    DestinationProduct.ProductRelateds.Add(newProductRelated);
                });

            if (CopySuppliers)
                SourceProduct.ProductSuppliers.Where(ps => !ps.IsDeleted).ToList().ForEach(ps =>
                {
                    // NewProductSupplier without arguments creates an active line with no supplier
                    // defaults, so every price, discount and cost element is taken from the source
                    // line. LandedCostTheoretical is not copied; the call at the end recomputes
                    // it.
                    var newProductSupplier = NewProductSupplier();
                    newProductSupplier.CostElement1 = ps.CostElement1;
                    newProductSupplier.CostElement2 = ps.CostElement2;
                    newProductSupplier.CostElement3 = ps.CostElement3;
                    newProductSupplier.CostElement4 = ps.CostElement4;
                    newProductSupplier.CostElement5 = ps.CostElement5;
                    newProductSupplier.CostElement6 = ps.CostElement6;
                    newProductSupplier.CurrencyId = ps.CurrencyId;
                    newProductSupplier.CurrencyRate = ps.CurrencyRate;
                    newProductSupplier.Discount1 = ps.Discount1;
                    newProductSupplier.Discount2 = ps.Discount2;
                    newProductSupplier.Discount3 = ps.Discount3;
                    newProductSupplier.Price1 = ps.Price1;
                    newProductSupplier.Price2 = ps.Price2;
                    newProductSupplier.Price3 = ps.Price3;
                    newProductSupplier.Quantity1 = ps.Quantity1;
                    newProductSupplier.Quantity2 = ps.Quantity2;
                    newProductSupplier.Quantity3 = ps.Quantity3;
                    newProductSupplier.SupplierId = ps.SupplierId;
                    newProductSupplier.SuppliersReference = ps.SuppliersReference;
                    DestinationProduct.ProductSuppliers.Add(newProductSupplier);
                });

            // Recomputes landed costs for every supplier line and then the sales prices of the
            // destination, with clipboard copying off so a copy never touches the Windows
            // clipboard. Price lines with a non-zero PriceListId must reference price lists
            // present in PriceList.Cache, since CalculateSalesPrice looks them up there.
            RecalculateLandedCosts(DestinationProduct, false);

        }

              

        /// <summary>
        /// Quantities from 0 to 999 pass. A null Quantity passes too, because lifted comparisons
        /// with null are false; a null or 0 ProductId is reported.
        /// </summary>
        public static ActionResult ValidateLabelRequest(ProductLabelRequest currentEntity)
        {
            var ar = new ActionResult();
            if ((currentEntity.ProductId ?? 0) == 0) ar.SetError(TextBL.GetText("Enter product", "Artikel invullen aub"));
            if (currentEntity.Quantity < 0 || currentEntity.Quantity > 999)
                ar.SetError(TextBL.GetText("Quantity is invalid", "Aantal is ongeldig"));
            return ar;
        }

        /// <summary>
        /// Starts with an empty counter list so callers can add counters without a null check.
        /// </summary>
        public static ProductSerialNumber NewProductSerialNumber()
        {
            var newPSN = new ProductSerialNumber();
            newPSN.IsDeleted = false;
            newPSN.LanmetoCounters = new List<LanmetoCounter>();
            return newPSN;
        }

        /// <summary>
        /// Builds an unsaved request marked as generated; without a product, ProductId stays null.
        /// </summary>
        public static ProductLabelRequest CreateLabelRequest(LabelLayouts LabelLayout, Product product = null, int Quantity = 0)
        {

            return new ProductLabelRequest
            {
                LabelRequestSource = LabelRequestSources.Generated,
                LabelLayout = LabelLayout,
                Quantity = Quantity,
                ProductId = product?.ProductId
            };
        }

        /// <summary>
        /// Replaced by a new list on each GenerateLabelRequests call and read by
        /// SaveGeneratedLabelRequests; null until the first generation.
        /// </summary>
        public List<ProductLabelRequest> GeneratedProductLabelRequests { get; private set; }

        /// <summary>
        /// Creates label requests for the selected products according to each product's label type
        /// and keeps them in GeneratedProductLabelRequests; they are saved only when SaveRequests
        /// is true. Example: a product with label type Both and physical stock 5 yields an
        /// individual request for 5 labels and a rayon request for 1; with stock 0 it yields only
        /// the rayon request.
        /// </summary>
        public void GenerateLabelRequests(List<ProductDto> SelectedProducts, bool SaveRequests = false)
        {
            GeneratedProductLabelRequests = new List<ProductLabelRequest>();
            int LabelCount = 0;
            foreach (var productDto in SelectedProducts)
            {
                    // Loads each product from MasterContext with its ProductView included; First
                    // throws if a selected id no longer exists, which stops the whole generation
                    // before anything is saved.
                    Product product = MasterContext.Products.Include(p => p.ProductView).First(p => p.ProductId == productDto.ProductId);
                    if (product.LabelTypeCOID == (int)LabelTypes.Both || product.LabelTypeCOID == (int)LabelTypes.IndividualLabel) //If product is a listprice label product, generate request for list price label
                    {
                        // Individual labels follow the physical stock, so products without
                        // positive stock get none.
                        if (product.QuantityPhysicalStock > 0)
                        {
                            var request = CreateLabelRequest(LabelLayouts.IndividualStandard, product, Convert.ToInt32(product.QuantityPhysicalStock));
                            GeneratedProductLabelRequests.Add(request);
                            LabelCount += request.Quantity ?? 0;
                        }
                    }
                    if (product.LabelTypeCOID == (int)LabelTypes.Both || product.LabelTypeCOID == (int)LabelTypes.RayonLabel) //If product has also a furniture label layout, generate request for furniture label
                    {
                        // Rayon requests are one label per product, whatever the stock.
                        var request = CreateLabelRequest(LabelLayouts.RayonStandard, product, 1);
                        GeneratedProductLabelRequests.Add(request);
                        LabelCount++;
                    }
            }
            if (SaveRequests) SaveGeneratedLabelRequests();
        }

        /// <summary>
        /// Must follow GenerateLabelRequests; before that the list is null and AddRange throws.
        /// </summary>
        public void SaveGeneratedLabelRequests()
        {
            MasterContext.ProductLabelRequests.AddRange(GeneratedProductLabelRequests);
            MasterContext.SaveChanges();
        }

        /// <summary>
        /// Saves one prepared request immediately, together with any other pending changes on
        /// MasterContext.
        /// </summary>
        public void RequestLabel(ProductLabelRequest Request)
        {
            MasterContext.ProductLabelRequests.Add(Request);
            MasterContext.SaveChanges();
        }

        /// <summary>
        /// Creates and saves a manual request, opening a MasterContext when none was supplied; the
        /// request goes to the default warehouse from ParameterBL.
        /// </summary>
        public void RequestLabel(Product SelectedProduct, int Quantity, int? LabelLayoutCOID = null)
        {
            if (MasterContext == null) MasterContext = new DraviNixMasterContext();
            var productLabelRequest = new ProductLabelRequest
            {
                LabelRequestSource = LabelRequestSources.Manual,
                // Without a layout, a product with rayon labels only gets a rayon label, any other an individual one.
                LabelLayoutCOID = LabelLayoutCOID ?? (int)(SelectedProduct.LabelTypeCOID == (int)LabelTypes.RayonLabel ? LabelLayouts.RayonStandard : LabelLayouts.IndividualStandard),
                ProductId = SelectedProduct.ProductId,
                Quantity = Quantity,
                WarehouseId = ParameterBL.DefaultWarehouseId
            };
            MasterContext.ProductLabelRequests.Add(productLabelRequest);
            MasterContext.SaveChanges();
        }

        /// <summary>
        /// Checks one language line: a language and a short description are required, the short
        /// description is limited to 100 characters and the long one to 500. Example: a
        /// 101-character short description produces the length error, while a null long description
        /// is accepted.
        /// </summary>
        public static ActionResult ValidateProductLanguage(ProductLanguage productLanguage)
        {
            ActionResult ar = new ActionResult();
            if (productLanguage.LanguageId == 0) ar.SetError("", TextBL.GetText("Language is empty","Taal is niet ingvuld."));
            if (string.IsNullOrEmpty(productLanguage.DescriptionShort))
                ar.SetError("", TextBL.GetText("Enter at least the short description", "Minstens de korte omschrijving invullen"));
            if (!string.IsNullOrEmpty(productLanguage.DescriptionShort) && productLanguage.DescriptionShort.Length > 100)
                ar.SetError("DescriptionShort", TextBL.GetText("Maxmimum length for short description is 100 characters", "Korte omschrijving mag maximum 100 tekens lang zijn."));
            if (!string.IsNullOrEmpty(productLanguage.DescriptionLong) && productLanguage.DescriptionLong.Length > 500)
                ar.SetError("DescriptionLong", TextBL.GetText("Maxmimum length for long description is 500 characters", "Lange omschrijving mag maximum 500 tekens lang zijn."));
            return ar;
        }


        /// <summary>
        /// Reports a packaging line without a type, and one with no barcode, dimensions, volume or
        /// weight when it is a Unit packaging or has quantity 0. Example: an OuterCarton line with
        /// only Quantity 12 passes; the same line with Quantity 0 is reported as all empty.
        /// </summary>
        public static ActionResult ValidateProductPackaging(ProductPackaging productPackaging)
        {
            ActionResult ar = new ActionResult();
            if (productPackaging.PackagingTypeCOID == 0)
                ar.SetError("PackagingTypeCOID",TextBL.GetText("Packaging type must be filled in","Type verpakking moet ingevuld zijn"));
            if (string.IsNullOrEmpty(productPackaging.Barcode) && (productPackaging.Depth ?? 0) == 0 && (productPackaging.Height ?? 0) == 0
                && (productPackaging.Volume ?? 0) == 0 && (productPackaging.Weight ?? 0) == 0 && (productPackaging.Width ?? 0) == 0)
                if (productPackaging.PackagingTypeCOID == (int)PackagingTypes.Unit || productPackaging.Quantity==0) 
                    ar.SetError("",TextBL.GetText("All data is empty","Alle gegevens zijn leeg"));
            return ar;
        }

        
        /// <summary>
        /// Writes one spreadsheet row per product using the column layout of the standard import
        /// definition, so an exported file has the layout that definition describes. Field names go
        /// into row 1 and product data starts in row 2, matching its FirstDataRow. The include
        /// paths load every navigation the export reads, because the products come back from a
        /// context that is already disposed.
        /// </summary>
        public static void ExportToExcel(List<ProductDto> productDtosToExport, string FileName)
        {
            List<Product> productsToExport=ProductDtoListToProductList(productDtosToExport, new string[] { "ProductLanguages.Language", "ProductSuppliers", "ProductAttributes.CustomAttribute", "ProductAttributes.CustomAttributeValue", "ProductPackagings", "Prices", "Unit", "ProductCategory.ProductFamily.ProductDepartment" });


            var spreadsheetControl = new DevExpress.XtraSpreadsheet.SpreadsheetControl();
            var importDefinition = ImportDefinition.LoadStandard();
            foreach (var importField in importDefinition.ImportFields)
            {
                // Header cells hold the technical field names of the definition, not its
                // Description texts.
                spreadsheetControl.ActiveWorksheet.Cells[1, importField.ColumnIndex].SetValue(importField.FieldName);
            }

            var ExportRowIndex = 2;

            foreach (var product in productsToExport)
            {
                // Fields are written in definition order, and two pairs share a column: column 5
                // receives the product Description and then the NL short description, column 7 the
                // NL details and then CommentInternal. The later write replaces the earlier one
                // whenever its entity is found.
                foreach (ImportField importField in importDefinition.ImportFields)
                {
                    object EntityToUpdate = null;
                    object UpdateValue=null;
                    // Resolves the entity that holds the field. Table names without a case here,
                    // such as ProductBarcode, leave EntityToUpdate null, so their cells stay
                    // empty.
                    switch (importField.TableName)
                    {
                        case "Product":
                            EntityToUpdate = product;
                            break;
                        case "ProductLanguage":
                            // Matches language lines by the language code stored in
                            // ForeignKeyValue; this reads Language, which the include list loads.
                            EntityToUpdate = product.ProductLanguages.FirstOrDefault(pl => pl.Language.LanguageCode == importField.ForeignKeyValue.ToString());
                            break;
                        case "ProductFamily":
                            EntityToUpdate = product.ProductCategory?.ProductFamily;                            
                            break;
                        case "ProductDepartment":
                            EntityToUpdate = product.ProductCategory?.ProductFamily.ProductDepartment;
                            break;
                        case "ProductSupplier":
                            // Only the line of the product's main supplier is exported; a product
                            // without SupplierId leaves the supplier columns empty.
                            if (product.SupplierId != null)
                            {
                                EntityToUpdate = product.ProductSuppliers.FirstOrDefault(ps => ps.SupplierId == product.SupplierId);
                            }
                            break;
                        case "ProductAttribute":
                            // Compares the upper-cased attribute description with ForeignKeyValue,
                            // so the value in the definition must be written in upper case to
                            // match.
                            EntityToUpdate = product.ProductAttributes.FirstOrDefault(pa => pa.CustomAttribute.Description.ToUpper() == importField.ForeignKeyValue.ToString());
                            break;

                            case "ProductPackaging":
                            // ForeignKeyValue holds a PackagingTypes value; the first packaging of
                            // that type supplies the cell.
                            EntityToUpdate = product.ProductPackagings.FirstOrDefault(pp => pp.PackagingTypeCOID == (int)importField.ForeignKeyValue);
                            break;
                        case "PriceListProduct":
                            // Only the price line of the default price list is exported.
                            EntityToUpdate = product.Prices.FirstOrDefault(pp => pp.PriceListId == ParameterBL.DefaultPriceListId);
                            break;

                    }

                    if (EntityToUpdate != null)
                    {

                        // Fields that store a key are written as readable text: UnitCOID as the
                        // unit description, ProductCategoryId as the category description and
                        // CustomAttributeValueId as the attribute value description, while a null
                        // FieldName yields an empty cell. Any other field is read through
                        // reflection by its property name, which throws if the entity type has no
                        // such property.
                        switch (importField.FieldName)
                        {
                            case null:
                                UpdateValue = "";
                                break;
                            case "UnitCOID":
                                UpdateValue = product.Unit.Description;
                                break;
                            case "ProductCategoryId":
                                UpdateValue = product.ProductCategory?.Description??"";
                                break;
                            case "CustomAttributeValueId":
                                UpdateValue = ((ProductAttribute)EntityToUpdate).CustomAttributeValue?.Description??"";
                                break;
                            default:
                                UpdateValue = EntityToUpdate.GetType().GetProperty(importField.FieldName).GetValue(EntityToUpdate);
                                break;
                        }
                        spreadsheetControl.ActiveWorksheet.Cells[ExportRowIndex, importField.ColumnIndex].SetValue(UpdateValue);

                    }



                }
                // The row advances for every product even when none of its fields had a value, so
                // rows stay aligned with the product list.
                ExportRowIndex++;
            }
            spreadsheetControl.SaveDocument(FileName);
        }

        /// <summary>
        /// Resolves the cost type from the product, then its category, then the ParameterBL
        /// default; a null product gets the default directly. Example: a product without CostTypeId
        /// in a category with CostTypeId 3 returns 3.
        /// </summary>
        public static int? GetCostType(Product product)
        {
            int? returnValue = ParameterBL.DefaultCostTypeId;
            if (product != null)
                returnValue = product.CostTypeId ?? product.ProductCategory?.CostTypeId ?? ParameterBL.DefaultCostTypeId;
            return returnValue;
        }

        public ActionResult TryToRecover(Product CurrentEntity)
        {
            var ar = new ActionResult { IsSucces = true };
            // Searches all products, deleted or not, because recovery only applies to a row that
            // is no longer active.
            var existingDuplicate = MasterContext.Products.FirstOrDefault(c => c.ProductCode == CurrentEntity.ProductCode);
            // No product with this code: there is nothing to recover. An active match is reported
            // as a duplicate. An inactive match is reactivated and takes the new description.
            if (existingDuplicate == null) return ar;
            if (existingDuplicate.DeleteCOID == (int)DeleteStates.Active) ar.SetError("Product", TextBL.GetText("A product with this code already exists: {0}","Product met deze code bestaat reeds: {0}", existingDuplicate));
            else
            {
                existingDuplicate.DeleteCOID = (int)DeleteStates.Active;
                existingDuplicate.Description = CurrentEntity.Description;
                // Saves only in the reactivation path; the reactivated product keeps its other
                // stored fields and takes only the new description.
                MasterContext.SaveChanges();
            }
            return ar;
        }

        /// <summary>
        /// Picks a packaging volume with fallbacks, each time taking the first active packaging
        /// with a non-zero VolumeCalculated: first of the requested type, then of type Unit, then
        /// of any type; 0 when none qualifies. Example: asking for OuterCarton when only a Unit
        /// packaging has a volume returns the Unit volume.
        /// </summary>
        public static decimal GetVolume(Product SelectedProduct, PackagingTypes SelectedPackagingType = PackagingTypes.Unit)
        {
            var selectedProductPackaging = SelectedProduct.ProductPackagings.FirstOrDefault(pp => pp.DeleteCOID == (int)DeleteStates.Active && pp.PackagingTypeCOID == (int)SelectedPackagingType && pp.VolumeCalculated!=0);
            // The Unit fallback is skipped when Unit was requested, since the first query already
            // covered it.
            if (selectedProductPackaging==null && SelectedPackagingType != PackagingTypes.Unit) selectedProductPackaging = SelectedProduct.ProductPackagings.FirstOrDefault(pp => pp.DeleteCOID == (int)DeleteStates.Active && pp.PackagingTypeCOID == (int)PackagingTypes.Unit && pp.VolumeCalculated != 0);
            if (selectedProductPackaging == null) selectedProductPackaging = SelectedProduct.ProductPackagings.FirstOrDefault(pp => pp.DeleteCOID == (int)DeleteStates.Active && pp.VolumeCalculated != 0);
            return selectedProductPackaging != null ? selectedProductPackaging.VolumeCalculated : 0;
        }
        /// <summary>
        /// Same fallback order as GetVolume, but a packaging qualifies by a non-zero stored Weight
        /// while the value returned is its WeightCalculated.
        /// </summary>
        public static decimal GetWeigth(Product SelectedProduct, PackagingTypes SelectedPackagingType = PackagingTypes.Unit)
        {
            var selectedProductPackaging = SelectedProduct.ProductPackagings.FirstOrDefault(pp => pp.DeleteCOID == (int)DeleteStates.Active && pp.PackagingTypeCOID == (int)SelectedPackagingType && (pp.Weight ?? 0) != 0);
            if (selectedProductPackaging == null && SelectedPackagingType!= PackagingTypes.Unit) selectedProductPackaging = SelectedProduct.ProductPackagings.FirstOrDefault(pp => pp.DeleteCOID == (int)DeleteStates.Active && pp.PackagingTypeCOID ==  (int)PackagingTypes.Unit && (pp.Weight ?? 0) != 0);
            if (selectedProductPackaging == null) selectedProductPackaging = SelectedProduct.ProductPackagings.FirstOrDefault(pp => pp.DeleteCOID == (int)DeleteStates.Active && (pp.Weight ?? 0) != 0);
            return selectedProductPackaging != null ? selectedProductPackaging.WeightCalculated : 0;
        }

        /// <summary>
        /// Creates an active language line; with a product, the line is added to ProductLanguages
        /// and takes the default language only if the product has no line for it yet, otherwise
        /// LanguageId stays 0.
        /// </summary>
        public static ProductLanguage NewProductLanguage(Product SelectedProduct = null)
        {
            var newProductLanguage = new ProductLanguage { DeleteCOID = (int)DeleteStates.Active };
            if (SelectedProduct != null)
                if (!SelectedProduct.ProductLanguages.Any(pl => pl.LanguageId == ParameterBL.DefaultLanguageId))
                    newProductLanguage.LanguageId = ParameterBL.DefaultLanguageId;
            SelectedProduct?.ProductLanguages.Add(newProductLanguage);
            return newProductLanguage;
        }

        /// <summary>
        /// New BOM lines are active with quantity 1; parent and child are left to the caller.
        /// </summary>
        public static ProductBom CreateProductBom()
        {
            var productBom = new ProductBom() { DeleteCOID = (int)DeleteStates.Active, Quantity = 1 };
            return productBom;
        }

        /// <summary>
        /// Builds an unsaved product with defaults: one country line for the company's country,
        /// development state, sales allowed, stock managed, the current user as buyer and the
        /// default label type.
        /// </summary>
        public static Product New(Vat vat=null)
        {

            return new Product()
            {
                Description = "Nieuw Product",
                ProductPictures = new List<ProductPicture>(),
                ProductCountries = new List<ProductCountry> { CreateProductCountry(vat) },
                ProductPackagings = new List<ProductPackaging>(),
                ProductSuppliers = new List<ProductSupplier>(),
                ProductAttributes = new List<ProductAttribute>(),
                ProductStateCOID = (int)ProductStates.Development,
                SalesStateCOID = (int)SalesStates.AllowSales,
                IsStockManaged = true,
                BuyerId = ParameterBL.CurrentUserId,
                LabelTypeCOID = ParameterBL.DefaultProductLabelTypeCOID
            };
        }

        /// <summary>
        /// Without a VAT argument it opens a short-lived MasterContext and loads the default VAT.
        /// The result has only VatId set, not the Vat navigation. If no VAT row matches the default
        /// id, vat is null and reading VatId throws.
        /// </summary>
        public static ProductCountry CreateProductCountry(Vat vat = null)
        {
            if (vat == null)
            {
                using (var masterDataContext=new DraviNixMasterContext())
                {
                    vat = masterDataContext.Vats.FirstOrDefault(x => x.VatId == ParameterBL.DefaultVatId);
                }
            }
            var productCounty = new ProductCountry
            {
                DeleteCOID = (int)DeleteStates.Active,
                CountryId = ParameterBL.CompanyCountryId,
                VatId =vat.VatId
            };
            return productCounty;
        }


        /// <summary>
        /// Lines are marked for website use by default; when a Picture is given, both the
        /// navigation and its key are set.
        /// </summary>
        public static ProductPicture CreateProductPicture(Picture picture = null)
        {
            var newProductPicture = new ProductPicture { DeleteCOID = (int)DeleteStates.Active, UseOnWebsite = true };
            if (picture != null)
            {
                newProductPicture.Picture = picture;
                newProductPicture.PictureId = picture.PictureId;
            }
            return newProductPicture;
        }

        /// <summary>
        /// Without a value, CustomAttributeId is 0 and the value id is null; Validate reports such
        /// a line as incomplete unless it counts as empty and is pruned first.
        /// </summary>
        public static ProductAttribute CreateProductAttribute(CustomAttributeValue CustomAttributeValue = null)
        {
            var newProductAttribute = new ProductAttribute { 
                CustomAttributeId =CustomAttributeValue?.CustomAttributeId??0,
                CustomAttributeValueId = CustomAttributeValue?.CustomAttributeValueId
            };
            newProductAttribute.DeleteCOID = (int)DeleteStates.Active;
            return newProductAttribute;
        }

        public static ProductBarcode CreateProductBarcode()
        {
            var productBarcode = new ProductBarcode() { DeleteCOID = (int)DeleteStates.Active };
            return productBarcode;
        }

        /// <summary>
        /// Prepares a PriceListProduct for use in a Product, if a Product is supplied
        /// </summary>
        public static PriceListProduct CreatePriceListProduct(Product SelectedProduct = null)
        {
            // Every new line starts with the default VAT. The product, when given, is only
            // inspected and not modified: the default price list is assigned only if no existing
            // line already uses it, otherwise PriceListId stays 0, which Validate reports.
            var newPriceListProduct = new PriceListProduct { VatId = ParameterBL.DefaultVatId };
            if (SelectedProduct != null)
            {
                if (!SelectedProduct.Prices.Any(pp => pp.PriceListId == ParameterBL.DefaultPriceListId))
                    newPriceListProduct.PriceListId = ParameterBL.DefaultPriceListId;
            }
            return newPriceListProduct;
        }

        public static ProductCollection CreateProductCollection()
        {
            var newProductCollection = new ProductCollection { DeleteCOID = (int)DeleteStates.Active };
            return newProductCollection;
        }

        public static ProductRelated NewProductRelated()
        {
            return new ProductRelated { DeleteCOID = (int)DeleteStates.Active };
        }

        /// <summary>
        /// Builds an active supplier line. With a supplier company, its currency, the currency's
        /// rate and the six default cost elements from the company's JSON data are copied, and a
        /// missing currency or rate becomes 0. SupplierId is used only when no company is given.
        /// With a product, the line is appended to its ProductSuppliers.
        /// </summary>
        public static ProductSupplier NewProductSupplier(Company SelectedSupplier = null, int? SupplierId = null, Product SelectedProduct=null)
        {
            var newProductSupplier = new ProductSupplier { DeleteCOID = (int)DeleteStates.Active };

            if (SelectedSupplier != null)
            {
                newProductSupplier.SupplierId = SelectedSupplier.CompanyId;
                newProductSupplier.CurrencyId = SelectedSupplier.CurrencyId ?? 0;
                newProductSupplier.CurrencyRate = SelectedSupplier.Currency?.Rate ?? 0;
                // JSONDataAsDynamic is dynamic, so these member reads and conversions are resolved
                // at run time and type mismatches surface only when this code runs.
                newProductSupplier.CostElement1 = SelectedSupplier.JSONDataAsDynamic.DefaultCostElement1;
                newProductSupplier.CostElement2 = SelectedSupplier.JSONDataAsDynamic.DefaultCostElement2;
                newProductSupplier.CostElement3 = SelectedSupplier.JSONDataAsDynamic.DefaultCostElement3;
                newProductSupplier.CostElement4 = SelectedSupplier.JSONDataAsDynamic.DefaultCostElement4;
                newProductSupplier.CostElement5 = SelectedSupplier.JSONDataAsDynamic.DefaultCostElement5;
                newProductSupplier.CostElement6 = SelectedSupplier.JSONDataAsDynamic.DefaultCostElement6;

            }
            else if (SupplierId != null) newProductSupplier.SupplierId = SupplierId.Value;

            if (SelectedProduct != null)
            {
                SelectedProduct.ProductSuppliers.Add(newProductSupplier);
            }
            return newProductSupplier;
        }

        /// <summary>
        /// Prepares a ProductPackaging for use, if a product is supplied, the newly created ProductPackaging is also added to the product
        /// </summary>
        public static ProductPackaging NewProductPackaging(Product SelectedProduct = null, PackagingTypes? PackagingType = null)
        {
            var newProductPackaging = new ProductPackaging { DeleteCOID = (int)DeleteStates.Active };
            if (PackagingType!=null) newProductPackaging.PackagingTypeCOID = (int)PackagingType.Value;

            if (SelectedProduct != null)
            {
                // If the product has no Unit packaging yet, the new line becomes Unit regardless
                // of the PackagingType argument; the check counts lines marked as deleted too.
                if (!SelectedProduct.ProductPackagings.Any(pp => pp.PackagingTypeCOID == (int)PackagingTypes.Unit)) newProductPackaging.PackagingTypeCOID = (int)PackagingTypes.Unit;
                SelectedProduct.ProductPackagings.Add(newProductPackaging);
            }
            return newProductPackaging;
        }

        /// <summary>
        /// Computes LandedCostTheoretical of one supplier line in stages, adding the cost elements
        /// configured for each stage: price plus pre-discount costs, reduced by Discount1 percent,
        /// plus pre-currency costs, times CurrencyRate, plus post-currency costs. Example without
        /// post costs: Price1 100 with a fixed pre-discount cost of 10 gives 110; Discount1 10
        /// gives 99; a rate cost of 2 before conversion adds 1.98 for 100.98; CurrencyRate 1.5
        /// gives 151.47.
        /// </summary>
        public static void CalculateLandedCost(ProductSupplier productSupplier, Product Product, bool CopyDebugInfoToClipboard = true)
        {
            // Resets the shared log first; GetCostElements below appends its per-element lines to
            // this builder.
            clipboardText = new StringBuilder();
            clipboardText.AppendLine("Landed cost calculation");
            clipboardText.AppendLine($"Purchaseprice {productSupplier.Price1}");
            var costForDiscount = productSupplier.Price1 + GetCostElements(productSupplier, Product, CostInjectionPositions.PreDiscount, productSupplier.Price1);
            clipboardText.AppendLine($"Subtotal costs prediscount {costForDiscount}");
            // A null Discount1 counts as 0; the discount applies to the price and the pre-discount
            // costs together.
            var costForCurrencyConversion = costForDiscount * (1 - (productSupplier.Discount1 ?? 0) / 100);
            clipboardText.AppendLine($"Discount applied ({productSupplier.Discount1 ?? 0}%): {costForCurrencyConversion}");
            var costPostDiscount = costForCurrencyConversion + GetCostElements(productSupplier, Product, CostInjectionPositions.PreCurrencyConversion, costForCurrencyConversion);
            clipboardText.AppendLine($"Subtotal costs pre currency: {costPostDiscount}");
            // A null CurrencyRate counts as 0, so the converted amount is then 0 and only
            // post-conversion costs remain.
            var costPostCurrencyConversion = costPostDiscount * (productSupplier.CurrencyRate ?? 0);
            clipboardText.AppendLine($"Currency conversion ({DraviNix.MasterData.Currency.Cache.Entities.FirstOrDefault(c=>c.CurrencyId== productSupplier.CurrencyId)?.CurrencyCode??"-"} at {productSupplier.CurrencyRate}): {costPostCurrencyConversion}");
            productSupplier.LandedCostTheoretical = costPostCurrencyConversion + GetCostElements(productSupplier, Product, CostInjectionPositions.PostCurrencyConversion, costPostDiscount);
            clipboardText.AppendLine($"Landed cost: {productSupplier.LandedCostTheoretical}");
            clipboardText.AppendLine("");
            // The clipboard is written only on request; Clipboard.SetText needs a single-threaded
            // apartment thread such as the WinForms UI thread.
            if (CopyDebugInfoToClipboard)
                System.Windows.Forms.Clipboard.SetText(clipboardText.ToString());
        }


        /// <summary>
        /// Supplier landed costs are computed before sales prices because CalculateSalesPrice reads
        /// LandedCostTheoretical; reversing the order would price with the previous costs. Each
        /// calculation replaces clipboardText and, with copying on, writes its own log to the
        /// clipboard, so the last write wins.
        /// </summary>
        public static void RecalculateLandedCosts(Product Product, bool CopyDebugInfoToClipboard = true)
        {
            foreach (var productSupplier in Product.ProductSuppliers)
            {
                CalculateLandedCost(productSupplier, Product, CopyDebugInfoToClipboard);
            }
            CalculateSalesPrices(Product, CopyDebugInfoToClipboard);
        }

        /// <summary>
        /// Sums the cost elements assigned to one stage. The six elements of the supplier line are
        /// matched by index to the semicolon-separated entries of ParameterBL.PurchaseCostPositions
        /// and ParameterBL.PurchaseCostTypes, so both settings need at least six entries or
        /// indexing throws. Example: with positions starting PreDiscount;PreCurrencyConversion and
        /// types starting FixedAmount;Rate, CostElement1 is added as a fixed amount before the
        /// discount and CostElement2 as a percentage before conversion.
        /// </summary>
        private static decimal GetCostElements(ProductSupplier productSupplier, Product Product, CostInjectionPositions CostInjectionPosition, decimal BaseForRateTypeCost)
        {
            decimal returnValue = 0;
            var costInjectionPositions = ParameterBL.PurchaseCostPositions.Split(';');
            var costTypes = ParameterBL.PurchaseCostTypes.Split(';');
            var costElements = new decimal?[] { productSupplier.CostElement1, productSupplier.CostElement2, productSupplier.CostElement3, productSupplier.CostElement4, productSupplier.CostElement5, productSupplier.CostElement6 };
            for (int costElementIndex = 0; costElementIndex < 6; costElementIndex++)
            {
                // Elements configured for another stage are skipped, so each element contributes
                // in at most one of the three calls per landed cost.
                if (costInjectionPositions[costElementIndex] != CostInjectionPosition.ToString()) continue;
                var rateType = (CostTypes)Enum.Parse(typeof(CostTypes), costTypes[costElementIndex]);
                switch (rateType)
                {
                    case CostTypes.Rate:
                        clipboardText.AppendLine($"    Rate: {(costElements[costElementIndex] ?? 0) / 100} op {BaseForRateTypeCost} = {(costElements[costElementIndex] ?? 0) * BaseForRateTypeCost}");
                        // Rate elements are percentages of the stage's base amount: base 200 with
                        // element 5 adds 10. A null element adds 0.
                        returnValue += BaseForRateTypeCost * (costElements[costElementIndex] ?? 0) / 100;
                        break;
                    case CostTypes.PerVolume:
                        // Volume and weight costs use the outer carton measures, with the
                        // fallbacks of GetVolume and GetWeigth; without any measured packaging
                        // they add 0.
                        var volume = GetVolume(Product, PackagingTypes.OuterCarton);
                        var costFactorForVolume = costElements[costElementIndex]??0;
                        returnValue += volume * costFactorForVolume;
                        clipboardText.AppendLine($"    Volume: {costFactorForVolume} op {volume} = {volume * costFactorForVolume}");
                        break;
                    case CostTypes.PerWeight:
                        var weigth = GetWeigth(Product, PackagingTypes.OuterCarton);
                        var costFactorForWeight = costElements[costElementIndex]??0;
                        returnValue += weigth * costFactorForWeight;
                        clipboardText.AppendLine($"    Weigth: {costFactorForWeight} op {weigth} = {weigth * costFactorForWeight}");
                        break;
                    case CostTypes.FixedAmount:
                        clipboardText.AppendLine($"    Fixed cost: {costElements[costElementIndex]??0}");
                        returnValue += costElements[costElementIndex]??0;
                        break;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Sets PriceSuggested and RealMargin of one price line, and fills Price with the
        /// suggestion when it is 0. The base is the lowest landed cost among the product's lines
        /// for its main supplier, divided by the price list's currency rate and, for price lists
        /// that include VAT, raised by the VAT rate before the margin method from ParameterBL is
        /// applied.
        /// </summary>
        public static void CalculateSalesPrice(PriceListProduct priceListProduct, Product SelectedProduct, bool CopyDebugInfoToClipboard = true)
        {
            clipboardText = new StringBuilder();
            clipboardText.AppendLine("Salesprice calculation");
            // Without a price list nothing is calculated, the line keeps its previous values and
            // the clipboard is not written.
            if (priceListProduct.PriceListId == 0)
            {
                clipboardText.AppendLine("No pricelist selected");
                return;
            }
            // Price lists come from the in-memory cache; First throws if the id is not cached.
            var pricelist = PriceList.Cache.Entities.First(pl => pl.PriceListId == priceListProduct.PriceListId);
            // A price list with VAT included needs a VAT on the line because the VAT rate is
            // applied below. The VAT is then looked up in the cache and is null if the id is
            // unknown there, in which case the VAT steps throw.
            if (pricelist.IsVatIncluded && priceListProduct.VatId == null)
            {
                clipboardText.AppendLine("No vat for pricelist with vat included");
                return;
            }
            var vat = Vat.Cache.Entities.FirstOrDefault(v => v.VatId == priceListProduct.VatId);
            // Sorting before filtering picks the cheapest landed cost among lines for the
            // product's main supplier, with a null cost sorting as 0. With no matching line the
            // landed cost is 0.
            var productSupplier = SelectedProduct.ProductSuppliers.OrderBy(ps => ps.LandedCostTheoretical ?? 0).FirstOrDefault(ps => ps.SupplierId == SelectedProduct.SupplierId);
            var landedCostTheoretical = productSupplier?.LandedCostTheoretical ?? 0; 
            var sales = landedCostTheoretical + GetSalesPriceElements(priceListProduct, salesInjectionPositions.PreCurrencyConversion);
            var currencyRate = pricelist?.CurrencyRate ?? 1;
            // Divides by the price list's currency rate, treating a rate of 0 as 1. Example: 120
            // at rate 1.2 gives 100.
            var salesPostCurrencyConversion = sales / (currencyRate != 0 ? currencyRate : 1);
            var salesPostVatCalculation = salesPostCurrencyConversion + GetSalesPriceElements(priceListProduct, salesInjectionPositions.PreVatCalculation);
            var salesPostVatCalculationVatInclusive = salesPostVatCalculation;
            clipboardText.AppendLine($"Landed cost used: {landedCostTheoretical}");
            if (pricelist.IsVatIncluded)
            {
                // Example: 100 with a VAT rate of 21 becomes 121.
                salesPostVatCalculationVatInclusive = salesPostVatCalculation * (1 + vat.VatRate / 100);
            }
            // Turns the base into a suggested price, rounded to 2 decimals with midpoints away
            // from zero. With base 80 and Margin 20, margin on sales price gives 80 / 0.8 = 100
            // and margin on purchase price gives 80 × 1.2 = 96. The markup methods treat Margin as
            // a factor, so Margin 2.5 gives 200, taken before or after VAT. A null Margin counts
            // as 0; Margin 100 with margin on sales price divides by zero and throws.
            switch (ParameterBL.SalesPriceCalculationMethod)
            {
                case SalesPriceCalculationMethods.MarginOnSalesPrice:
                    priceListProduct.PriceSuggested = Math.Round(salesPostVatCalculationVatInclusive / (1 - (priceListProduct.Margin ?? 0) / 100), 2, MidpointRounding.AwayFromZero);
                    break;
                case SalesPriceCalculationMethods.MarginOnPurchasePrice:
                    priceListProduct.PriceSuggested = Math.Round(salesPostVatCalculationVatInclusive * (1 + (priceListProduct.Margin ?? 0) / 100), 2, MidpointRounding.AwayFromZero);
                    break;
                case SalesPriceCalculationMethods.MarkUpBeforeVat:
                    priceListProduct.PriceSuggested = Math.Round(salesPostVatCalculation * (priceListProduct.Margin ?? 0), 2, MidpointRounding.AwayFromZero);
                    break;
                case SalesPriceCalculationMethods.MarkUpAfterVat:
                    priceListProduct.PriceSuggested = Math.Round(salesPostVatCalculationVatInclusive * (priceListProduct.Margin ?? 0), 2, MidpointRounding.AwayFromZero);
                    break;
            }
            clipboardText.AppendLine($"Suggested sales price: {priceListProduct.PriceSuggested}");
            // A price of 0 is taken as not set and replaced by the suggestion, so a price of 0
            // cannot remain after calculation.
            if (priceListProduct.Price == 0) priceListProduct.Price = priceListProduct.PriceSuggested;
            // For price lists with VAT included the price is brought back to its amount without
            // VAT for the methods that compare with the landed cost. Example: 121 with VAT 21
            // gives 100.
            var price = pricelist.IsVatIncluded ? priceListProduct.Price / (1 + vat.VatRate / 100) : priceListProduct.Price;
            //calculate real margin
            switch (ParameterBL.SalesPriceCalculationMethod)
            {
                // Margin on the net price: landed cost 80 and net price 100 give (100 − 80) / 100
                // × 100 = 20. A Price of 0 gives 0 instead of dividing by zero.
                case SalesPriceCalculationMethods.MarginOnSalesPrice:
                    priceListProduct.RealMargin = priceListProduct.Price != 0 ? Math.Round((price - landedCostTheoretical) / price * 100, 2, MidpointRounding.AwayFromZero) : 0;
                    break;
                case SalesPriceCalculationMethods.MarginOnPurchasePrice:
                    // Margin on cost: net price 96 over landed cost 80 gives 96 / 80 × 100 − 100 =
                    // 20; a landed cost of 0 gives 0.
                    priceListProduct.RealMargin = landedCostTheoretical != 0 ? Math.Round((price / landedCostTheoretical) * 100 - 100, 2, MidpointRounding.AwayFromZero) : 0;
                    break;
                case SalesPriceCalculationMethods.MarkUpBeforeVat:
                    // The markup methods divide Price as stored by the same base used for the
                    // suggestion, so a price equal to the suggestion returns the configured factor
                    // up to rounding.
                    priceListProduct.RealMargin = salesPostVatCalculation != 0 ? Math.Round((priceListProduct.Price / salesPostVatCalculation), 2, MidpointRounding.AwayFromZero) : 0;
                    break;
                case SalesPriceCalculationMethods.MarkUpAfterVat:
                    priceListProduct.RealMargin = salesPostVatCalculationVatInclusive != 0 ? Math.Round((priceListProduct.Price / salesPostVatCalculationVatInclusive), 2, MidpointRounding.AwayFromZero) : 0;
                    break;
            }
            if (CopyDebugInfoToClipboard)
                System.Windows.Forms.Clipboard.SetText(clipboardText.ToString());
        }

        /// <summary>
        /// Uses the default of CalculateSalesPrice, so each line that gets calculated copies its
        /// log to the clipboard; unlike RecalculateLandedCosts it leaves the supplier landed costs
        /// as they are.
        /// </summary>
        public static void RecalculateSalesPrices(Product SelectedProduct)
        {
            SelectedProduct.Prices.ForEach(p => CalculateSalesPrice(p, SelectedProduct));
        }

        /// <summary>
        /// Starts a supplier line in the company currency from ParameterBL, with the rate from the
        /// currency cache; the rate is null if that currency is not cached.
        /// </summary>
        public static ProductSupplier CreateProductSupplier()
        {
            var newProductSupplier = new ProductSupplier() { DeleteCOID = (int)DeleteStates.Active };
            newProductSupplier.CurrencyId = ParameterBL.CurrencyId;
            newProductSupplier.CurrencyRate = DraviNix.MasterData.Currency.Cache.Entities.FirstOrDefault(c => c.CurrencyId == ParameterBL.CurrencyId)?.Rate;

            return newProductSupplier;
        }

        public static void CalculateSalesPrices(Product product, bool CopyDebugInfoToClipboard)
        {
            foreach (var priceListProduct in product.Prices)
            {
                CalculateSalesPrice(priceListProduct, product, CopyDebugInfoToClipboard);
            }
        }
        /// <summary>
        /// Each line's Product must be reachable through its navigation, together with that
        /// product's suppliers, because the calculation reads them.
        /// </summary>
        public static void CalculateSalesPrices(PriceList PriceList, bool CopyDebugInfoToClipboard)
        {
            foreach (var priceListProduct in PriceList.PriceListProducts)
            {
                CalculateSalesPrice(priceListProduct, priceListProduct.Product, CopyDebugInfoToClipboard);
            }
        }

        enum salesInjectionPositions
        {
            PreCurrencyConversion, PreVatCalculation
        }


        private static decimal GetSalesPriceElements(PriceListProduct priceListProduct, salesInjectionPositions preCurrencyConversion)
        {
            decimal returnValue = 0;

            return returnValue;
        }

        /// <summary>
        /// Json.NET throws on malformed text and returns null for the literal null.
        /// </summary>
        public static Product FromJSON(string ProductJSON)
        {
            Product Product = JsonConvert.DeserializeObject<Product>(ProductJSON);
            return Product;
        }

        public static string ToJSON(Product SelectedProduct)
        {
            //Specifically not serializing self reference to avoid reference loop. The DataLayer makes sure the self reference is present on the generated product.
            return JsonConvert.SerializeObject(SelectedProduct, Formatting.None, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        }

        /// <summary>
        /// Recognizes internal barcodes by ParameterBL.ProductIdBarcodeRegex and reads the product
        /// id from the eight characters after the first four, so for a 12-character code characters
        /// 5 to 12 are parsed. Text that matches but has fewer than 12 characters makes Substring
        /// throw, and non-digits there make int.Parse throw. Returns null when the pattern does not
        /// match or no product has that id.
        /// </summary>
        internal static Data.Product GetByInternalBarcode(string ScannedText, Data.DraviNixContext LocalContext)
        {
            DraviNix.Data.Product returnValue = null;
            if (Regex.Match(ScannedText, ParameterBL.ProductIdBarcodeRegex).Success)
            {
                var productId = int.Parse(ScannedText.Substring(4, 8));
                returnValue = LocalContext.Products.Include(p => p.Vat).Include(p => p.ProductCategory.ProductFamily.ProductDepartment).FirstOrDefault(p => p.ProductId == productId);
            }
            return returnValue;
        }

        /// <summary>
        /// Builds an HTML table of the product's active spare parts. The header waits in str and is
        /// written only before the first spare part, and the closing tag is written only when the
        /// header was, so a product without spare parts yields an empty string. Each child product
        /// is loaded explicitly through the context, which must be tracking the related lines.
        /// </summary>
        public static string RelatedProductsToTableHtml(Product SelectedProduct, DraviNixMasterContext draviNixMasterContext)
        {
            StringBuilder toHTML = new StringBuilder();
            string str = $"<strong>Wisselstukken voor deze machine</strong><br/><table><tr><td>Code</td>Omschrijving<td></td><td>Locatie</td></tr>";
            foreach (var productRelated in SelectedProduct.ProductRelateds.Where(pr => !pr.IsDeleted && pr.RelationTypeCOID == (int)ProductRelationTypes.SparePart))
            {
                if (!string.IsNullOrEmpty(str))
                {
                    toHTML.AppendLine(str);
                    str = "";
                }
                draviNixMasterContext.Entry(productRelated).Reference(pr => pr.ChildProduct).Load();
                toHTML.AppendLine("<tr><td>" + productRelated.ChildProduct.ProductCode + "</td>" + productRelated.ChildProduct.Description + "<td></td><td>" + productRelated.ChildProduct.StockLocation + "</td></tr>");
            }
            if (string.IsNullOrEmpty(str))
            {
                toHTML.AppendLine("</table>");
            }
            return toHTML.ToString();
        }

        /// <summary>
        /// Reads from LocalContext, which must be set; soft-deleted products are excluded and VAT
        /// and stock rows are loaded eagerly.
        /// </summary>
        public List<Data.Product> GetProducts()
        {
            return LocalContext.Products
                .Include(p => p.Vat)
                .Include(p => p.ProductStocks)
                .Where(i => i.DeleteCOID != (int)DeleteStates.Deleted)
                .ToList();
        }

        /// <summary>
        /// Resolves a scanned text: text matching ParameterBL.ProductIdBarcodeRegex is read as a
        /// product id, any other text is tried as a product code and then as a barcode of a product
        /// barcode line. A context is created when none is passed. Returns null when nothing
        /// matches.
        /// </summary>
        public static Product GetProductFromScan(string ScannedText, DraviNixMasterContext draviNixMasterContext=null)
        {
            if (draviNixMasterContext == null) draviNixMasterContext = new DraviNixMasterContext();
            Product returnValue;
            if (Regex.Match(ScannedText, ParameterBL.ProductIdBarcodeRegex).Success)
            {
                // Same id extraction as GetByInternalBarcode; when that id is not found, the code
                // and barcode lookups are not tried.
                var productId = int.Parse(ScannedText.Substring(4, 8));
                returnValue = draviNixMasterContext.Products.FirstOrDefault(p => p.ProductId == productId);
            }
            else
            {
                returnValue = draviNixMasterContext.Products.FirstOrDefault(p => p.ProductCode == ScannedText);
                // The barcode lookup includes the product so the navigation is loaded when it is
                // returned.
                if (returnValue == null) returnValue = draviNixMasterContext.ProductBarcodes.Include(b => b.Product).FirstOrDefault(b => b.Barcode == ScannedText)?.Product;
            }
            return returnValue;
        }

        public void GetStocks(List<Data.Product> SelectedProducts)
        {
        }

        /// <summary>
        /// Returns a deferred query that sums each product's stock rows into two totals; it runs
        /// only when enumerated, so the context must still be open then. Physical stock uses
        /// received and sent quantities, commercial stock uses purchase and sales order quantities
        /// instead, and both add misc and transfer movements, with nulls as 0. Example: received
        /// 10, misc out 1 and sent 3 give physical 6; purchase order 4, misc out 1 and sales order
        /// 2 give commercial 1.
        /// </summary>
        public static IQueryable<ProductStockPerProduct> ProductStockQuery(DraviNixMasterContext draviNixMasterContext)
        {
            var productStocks = draviNixMasterContext.ProductStocks.GroupBy(ps => ps.ProductId);
            var productStockPerProduct = productStocks.Select(grp => new ProductStockPerProduct
            {
                ProductId = grp.Key,
                PhysicalStockQuantity = grp.Sum(ps => (ps.ReceivedQuantity ?? 0) +
                                        (ps.MiscInQuantity ?? 0) - (ps.MiscOutQuantity ?? 0) +
                                        (ps.TransferInQuantity ?? 0) - (ps.TransferOutQuantity ?? 0) - (ps.SentQuantity ?? 0)
                                        ),   
                CommercialStockQuantity = grp.Sum(ps => (ps.PurchaseOrderQuantity ?? 0) +
                                        (ps.MiscInQuantity ?? 0) - (ps.MiscOutQuantity ?? 0) +
                                        (ps.TransferInQuantity ?? 0) - (ps.TransferOutQuantity ?? 0) - (ps.SalesOrderQuantity ?? 0))
            });
            return productStockPerProduct;
        }

        /// <summary>
        /// Rewrites the display columns of all products from ProductView and the lookup tables with
        /// one SQL update. The optional Condition is appended verbatim after the joins, so it must
        /// be valid SQL continuing that statement, for example a where clause on
        /// Products.ProductId.
        /// </summary>
        public static void ReloadProductDisplayData(string Condition = null)
        {
            using (var masterContext = new DraviNixMasterContext())
            {
                string command = GetReloadProductDisplayDataCommand();
                if (!string.IsNullOrEmpty(Condition)) command += " " + Condition;
                // ExecuteSqlCommand bypasses change tracking, so products already loaded in other
                // contexts keep their old display values until reloaded.
                masterContext.Database.ExecuteSqlCommand(command);
            }
        }

        /// <summary>
        /// Renders a Razor template file with the product list as its model and writes the result
        /// to ExportFileName. RawStringFactory turns off HTML encoding of output values, and
        /// assigning Engine.Razor replaces the process-wide static engine. A new template key per
        /// call means the template is compiled again on every export.
        /// </summary>
        public static void CustomExport(List<ProductDto> ProductDtosToExport, string TemplateFileName, string ExportFileName)
        {

            var conf = new TemplateServiceConfiguration();
            conf.EncodedStringFactory = new RawStringFactory();
            var service = RazorEngineService.Create(conf);
            Engine.Razor = service;

            var razorFile = File.ReadAllText(TemplateFileName);
            var templateId = Guid.NewGuid().ToString();
            string result = null;
            result = Engine.Razor.RunCompile(razorFile, templateId, null, ProductDtosToExport);
            File.WriteAllText(ExportFileName, result);
        }

        /// <summary>
        /// Because of the inner join, the update only touches products with a matching ProductView
        /// row; the left joins leave display fields null when a buyer, manufacturer, category,
        /// family, department or supplier is missing. Several text fields are cut to their first 30
        /// characters with left().
        /// </summary>
        static string GetReloadProductDisplayDataCommand()
        {
            const string c = @"
update Products set 
            DisplayAttribute1=left(ProductView.Attribute1Value,30), 
            DisplayAttribute2=left(ProductView.Attribute2Value,30),
            DisplayAttribute3=left(ProductView.Attribute3Value,30), 
            DisplayAttribute4=left(ProductView.Attribute4Value,30), 
            DisplayAttribute5=left(ProductView.Attribute5Value,30),
            DisplayBarcodes=left(ProductView.Barcode,30),
            DisplayBuyer=buyers.Name,
            DisplayCollections=left(ProductView.Collections,30),
            DisplayColor=ProductView.Color,
            DisplayManufacturer=left(manufacturers.Name,30),
            DisplayProductCategory=ProductCategories.Description,
            DisplayProductFamily=ProductFamilies.Description,
            DisplayProductDepartment=ProductDepartments.Description,
            DisplaySupplier=left(supplier.Name,30),
            DisplaySupplierReference=ProductView.SuppliersReference,
            DisplayPurchaseCurrency=ProductView.PurchaseCurrencyCode,
            DisplayPurchaseDiscount=ProductView.PurchaseDiscount,
            DisplayPurchasePrice=ProductView.PurchasePrice,
            DisplaySalesPrice=ProductView.Price,
            DisplayVatRate=ProductView.VatRate
    from Products 
            inner join productview on products.productId=productView.ProductViewId
            left outer join Users buyers on Products.BuyerId=buyers.userid
            left outer join companies manufacturers on Products.ManufacturerId=manufacturers.CompanyId
            left outer join ProductCategories on Products.ProductCategoryId=ProductCategories.ProductCategoryId
            left outer join ProductFamilies on ProductCategories.ProductFamilyId=ProductFamilies.ProductFamilyId
            left outer join ProductDepartments on ProductFamilies.ProductDepartmentId=ProductDepartments.ProductDepartmentId
            left outer join Companies supplier on Products.SupplierId=supplier.CompanyId
";            

            return c;
        }

        /// <summary>
        /// Loads the full products for the given DTOs in one query, eagerly including the given
        /// navigation paths. The context is disposed before returning, so navigations not listed in
        /// Includes cannot be loaded afterwards. An empty DTO list returns an empty list.
        /// </summary>
        public static List<Product> ProductDtoListToProductList(List<ProductDto> ProductDtos, string[] Includes = null)
        {
            var productIds = ProductDtos.Select(x => x.ProductId).ToArray();
            using (var masterContext = new DraviNixMasterContext())
            {
                var query = masterContext.Products.AsQueryable();
                if (Includes!=null)
                {
                    foreach (var include in Includes)
                    {
                        // Each string is an include path such as ProductCategory.ProductFamily; an
                        // unknown path throws when the query runs.
                        query = query.Include(include);
                    }
                }
                // Contains on the id array is translated into an IN list in SQL.
                var products = query.Where(x => productIds.Contains(x.ProductId)).ToList();
                return products;

             }
        }

        /// <summary>
        /// Column layout for product spreadsheets. KeyFields and ImportFields hold column
        /// definitions, each ImportFields entry naming a table, a field and a worksheet column, and
        /// the remaining properties give column numbers and the first data row. Save and Load store
        /// it as XML.
        /// </summary>
        public class ImportDefinition
        {


            /// <summary>
            /// XmlSerializer needs a public parameterless constructor to create instances in Load.
            /// </summary>
            public ImportDefinition()
            {
            }
            public List<ImportField> KeyFields { get; set; }
            public List<ImportField> ImportFields { get; set; }
            public int FirstDataRow { get; set; }
            public int? ImportTypeColumnIndex { get; set; }
            public int? SupplierColumnIndex { get; set; }
            public int? ColumnForImportStatus { get; set; }

            /// <summary>
            /// FileMode.Create overwrites an existing file.
            /// </summary>
            public void Save(string FileName)
            {
                var Serializer = new XmlSerializer(typeof(ImportDefinition));

                using (FileStream fs = new FileStream(FileName, FileMode.Create))
                {
                    Serializer.Serialize(fs, this);
                }
            }

            /// <summary>
            /// Throws if the file does not exist or its XML does not match the type.
            /// </summary>
            public static ImportDefinition Load(string Filename)
            {
                var Serializer = new XmlSerializer(typeof(ImportDefinition));
                using (FileStream fs = new FileStream(Filename, FileMode.Open))
                {
                    return (ImportDefinition)Serializer.Deserialize(fs);
                }
            }

            /// <summary>
            /// Single-sheet layout read by ExportToExcel. ImportTypeColumnIndex is 0,
            /// ColumnForImportStatus is 1, data starts in row 2, SupplierColumnIndex is 16, and
            /// column 17 is both the key field and the supplier reference column. The color and
            /// measure columns 3 and 4 have no FieldName and are flagged with IsColorCode and
            /// IsMeasureCode instead. Packaging fields are keyed by PackagingTypes: columns 21 to
            /// 25 for Unit and 27 to 33 for OuterCarton.
            /// </summary>
            public static ImportDefinition LoadStandard()
            {
                var importDefinition = new ImportDefinition()
                {
                    FirstDataRow = 2,
                    ColumnForImportStatus = 1,
                    ImportTypeColumnIndex = 0,
                    SupplierColumnIndex = 16,
                    KeyFields = new List<ImportField>()
                    {
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=17}
                    },
                    ImportFields = new List<ImportField>()
                    {
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=2,TableName="Product" ,FieldName="ProductCode",Description="Product code"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=3,TableName="Product" , Description="Kleur", IsColorCode=true},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=4,TableName="Product", Description="Maat", IsMeasureCode=true},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=5,TableName="Product" ,FieldName="Description",Description="Product omschrijving"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=5,TableName="ProductLanguage" ,FieldName="DescriptionShort",ForeignKeyValue="NL"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=6,TableName="ProductLanguage" ,FieldName="DescriptionLong",ForeignKeyValue="NL"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=7,TableName="ProductLanguage" ,FieldName="Details",ForeignKeyValue="NL"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=7,TableName="Product" ,FieldName="CommentInternal"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=8,TableName="Product" ,FieldName="ProductCategoryId",Description="Product category"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=9,TableName="ProductFamily" ,FieldName="Description",Description="Product family"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=10,TableName="ProductDepartment" ,FieldName="Description",Description="Product department"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=11,TableName="ProductSupplier" ,FieldName="Price1",Description="Aankoop prijs"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=12,TableName="ProductSupplier" ,FieldName="Discount1",Description="Aankoop korting"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=13,TableName="PriceListProduct" ,FieldName="Price",Description="Verkoop prijs"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=14,TableName="PriceListProduct" ,FieldName="PriceListId",Description="Prijslijst"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=15,TableName="PriceListProduct" ,FieldName="VatId",Description="BTW tarief"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=17,TableName="ProductSupplier" ,FieldName="SuppliersReference",Description="Referentie leverancier"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=18,TableName="ProductAttribute", FieldName="CustomAttributeValueId", Description="Merk",ForeignKeyValue="MERK"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=19,TableName="Product" ,FieldName="StockLocation",Description="Stock locatie"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=20,TableName="Product" ,FieldName="UnitCOID",Description="Unit"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=21, TableName="ProductPackaging",FieldName="Width", ForeignKeyValue = PackagingTypes.Unit},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=22, TableName="ProductPackaging",FieldName="Depth", ForeignKeyValue = PackagingTypes.Unit},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=23, TableName="ProductPackaging",FieldName="Height", ForeignKeyValue = PackagingTypes.Unit},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=24, TableName="ProductPackaging",FieldName="Weight", ForeignKeyValue = PackagingTypes.Unit},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=25, TableName="ProductPackaging",FieldName="Volume", ForeignKeyValue = PackagingTypes.Unit},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=26,TableName="ProductBarcode" ,FieldName="Barcode",Description="Barcode - unit"},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=27, TableName="ProductPackaging",FieldName="Quantity", ForeignKeyValue = PackagingTypes.OuterCarton},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=28, TableName="ProductPackaging",FieldName="Width", ForeignKeyValue = PackagingTypes.OuterCarton},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=29, TableName="ProductPackaging",FieldName="Depth", ForeignKeyValue = PackagingTypes.OuterCarton},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=30, TableName="ProductPackaging",FieldName="Height", ForeignKeyValue = PackagingTypes.OuterCarton},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=31, TableName="ProductPackaging",FieldName="Weight", ForeignKeyValue = PackagingTypes.OuterCarton},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=32, TableName="ProductPackaging",FieldName="Volume", ForeignKeyValue = PackagingTypes.OuterCarton},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=33,TableName="ProductPackaging" ,FieldName="Barcode", Description="Barcode - inner",ForeignKeyValue=PackagingTypes.OuterCarton}
       }
                };
                return importDefinition;
            }

            /// <summary>
            /// Layout with data from row 1 and three key columns, the third carrying mappings from
            /// patterns ending in an asterisk to short codes, with a lone asterisk as the last
            /// entry. Two fields have no column and only a DefaultValue, and the pallet dimensions
            /// carry a Multiplier of 0.001.
            /// </summary>
            public static ImportDefinition LoadPalmberg()
            {
                var importDefinition = new ImportDefinition()
                {
                    FirstDataRow = 1,
                    KeyFields = new List<ImportField>()
                    {
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=0},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=1},
                        new ImportField(){WorkSheetIndex=0,ColumnIndex=4, Mappings= new List<ImportMapping>(){
                            new ImportMapping("Grundpreis Dekor*","DEK"),
                            new ImportMapping("Grundpreis MDF*","MDF"),
                            new ImportMapping("Grundpreis Kompakt*","KOM"),
                            new ImportMapping("Grundpreis Furniergruppe A*","FGA"),
                            new ImportMapping("Grundpreis Furniergruppe B*","FGB"),
                            new ImportMapping("*","DIV")
                        }}
                    },
                    ImportFields = new List<ImportField>()
                    {
                        new ImportField(){Description="Product omschrijving",TableName="Product" ,FieldName="Description",WorkSheetIndex=0,ColumnIndex=2},
                        new ImportField(){TableName="Product",FieldName="BuyerId",DefaultValue=4},
                        new ImportField(){TableName="Product",FieldName="CommentInternal",WorkSheetIndex=0,ColumnIndex=8},
                        new ImportField(){Description="Aankoop prijs",TableName="ProductSupplier" ,FieldName="Price1",WorkSheetIndex=0,ColumnIndex=3},
                        new ImportField(){TableName="ProductPackaging",FieldName="Width", WorkSheetIndex=0, ColumnIndex=5, ForeignKeyValue = PackagingTypes.Palet, Multiplier=0.001},
                        new ImportField(){TableName="ProductPackaging",FieldName="Depth", WorkSheetIndex=0, ColumnIndex=6, ForeignKeyValue = PackagingTypes.Palet, Multiplier=0.001},
                        new ImportField(){TableName="ProductPackaging",FieldName="Height", WorkSheetIndex=0, ColumnIndex=7, ForeignKeyValue = PackagingTypes.Palet, Multiplier=0.001},
                        new ImportField(){TableName="ProductPackaging", FieldName="Quantity", ForeignKeyValue = PackagingTypes.Palet, DefaultValue=1M},
                    }
                };
                return importDefinition;
            }
        }
    }

}
