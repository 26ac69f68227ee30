/*
 * Runs ProductBL jobs on the master database through the shared BackOfficeJobs base. The first
 * test recovers product codes that are taken, free or held by a deleted product. It then computes
 * a supplier's landed cost and carries it into a copy. The second test stores products and stock,
 * asks for labels and reads the label requests back from a new context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The back office's product jobs through BL: recovering a product code, the landed cost of a
    /// supplier's price and the label requests.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class ProductTests : BackOfficeJobs
    {
        public ProductTests(TillFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void AProductCodeIsRecoveredAndASupplierPriceGivesItsLandedCost()
        {
            using (var context = new DraviNixMasterContext())
            {
                var products = new ProductBL(context);
                // Code 4001 belongs to the base's bread product, so recovery fails with a message
                // naming that product's code, description and id.
                var taken = products.TryToRecover(new Product { ProductCode = "4001", Description = "Wit brood" });
                Assert.Contains("Product met deze code bestaat reeds: 4001 Grijs brood #" + backOffice.BreadId, taken.Message);
                Assert.True(products.TryToRecover(new Product { ProductCode = "7101", Description = "Spelt" }).IsSucces);

                var old = backOffice.AddProduct(context, "7102", "Rogge", backOffice.VatLowId, 3.10m, "5412345071021");
                // The product is stored with DeleteCOID 2002. Recovering its code is expected to
                // set it back to 2001 and give the product the new description.
                old.DeleteCOID = 2002;
                context.SaveChanges();
                Assert.True(products.TryToRecover(new Product { ProductCode = "7102", Description = "Roggebrood" }).IsSucces);
                Assert.Equal((2001, "Roggebrood"), (old.DeleteCOID, old.Description));

                // A supplier's price in the company's currency, without cost elements, lands at
                // that price; the calculation leaves the clipboard alone when asked to.
                var supplier = ProductBL.CreateProductSupplier();
                (supplier.SupplierId, supplier.Price1, supplier.Discount1) = (backOffice.CustomerId, 10m, 20m);
                old.ProductSuppliers.Add(supplier);
                ProductBL.RecalculateLandedCosts(old, false);
                // A price of 10.00 less the 20 % discount lands at 8.00.
                Assert.Equal(8m, supplier.LandedCostTheoretical);
                var copy = ProductBL.New(context.Vats.Find(backOffice.VatLowId));
                ProductBL.Copy(old, copy);
                // Copy carries the supplier line, with its computed landed cost, into the new
                // product.
                Assert.Equal(8m, copy.ProductSuppliers.Single().LandedCostTheoretical);
            }
        }

        [Fact]
        public void LabelsAreRequestedForTheStockAndTheRayon()
        {
            int productId, rayonOnlyId;
            using (var context = new DraviNixMasterContext())
            {
                var product = backOffice.AddProduct(context, "7201", "Koekjes", backOffice.VatLowId, 2.40m, "5412345072011");
                // LabelTypes.Both is expected to give one individual request per stock unit and
                // one rayon request.
                product.LabelTypeCOID = (int)LabelTypes.Both;
                var rayonOnly = backOffice.AddProduct(context, "7202", "Wafels", backOffice.VatLowId, 3.20m, "5412345072028");
                rayonOnly.LabelTypeCOID = (int)LabelTypes.RayonLabel;
                // A stock of 3 in the shop warehouse sets the quantity of individual labels.
                context.ProductStocks.Add(new ProductStock { Product = product, WarehouseId = backOffice.ShopId, MiscInQuantity = 3, DeleteCOID = 2001 });
                context.SaveChanges();
                (productId, rayonOnlyId) = (product.ProductId, rayonOnly.ProductId);
            }
            using (var context = new DraviNixMasterContext())
            {
                var products = new ProductBL(context);
                products.GenerateLabelRequests(new List<ProductDto> { new ProductDto { ProductId = productId } }, true);
                // Asks directly for 2 rayon labels for the product set to rayon labels only.
                products.RequestLabel(context.Products.Find(rayonOnlyId), 2);
            }
            using (var context = new DraviNixMasterContext())
            {
                var requests = context.ProductLabelRequests.Where(r => r.ProductId == productId || r.ProductId == rayonOnlyId).ToList();
                // Three individual labels match the stock of 3, while the rayon label is requested
                // once for the same product.
                Assert.Equal(3, requests.Single(r => r.ProductId == productId && r.LabelLayout == LabelLayouts.IndividualStandard).Quantity);
                Assert.Equal(1, requests.Single(r => r.ProductId == productId && r.LabelLayout == LabelLayouts.RayonStandard).Quantity);
                Assert.Equal(2, requests.Single(r => r.ProductId == rayonOnlyId && r.LabelLayout == LabelLayouts.RayonStandard).Quantity);
            }
        }
    }
}
