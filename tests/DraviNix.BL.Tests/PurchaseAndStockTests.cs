/*
 * Follows purchasing and stock through the master database. Each test makes its own supplier and
 * stock-managed product with NewProduct, then drives PurchaseOrderBL, ReceptionBL and InventoryBL.
 * The first test reads the product's ProductStock back with Stock after each step and follows its
 * on-order, commercial and physical quantities through saving, receiving, closing and deleting,
 * and then through an order made from a sales order. The second test books receptions into two
 * warehouses and reads the stock situation of each, today and the day before. Each test passes a
 * different product code, so the two tests make different products and suppliers.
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
    /// The back office's purchases and stock through BL, as the library example calls them: a
    /// purchase order received into stock, closed and deleted, and the stock at a date.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class PurchaseAndStockTests : BackOfficeJobs
    {
        /// <summary>
        /// The fixture goes to BackOfficeJobs, whose backOffice member supplies the shop, the low
        /// VAT rate and AddProduct used below.
        /// </summary>
        public PurchaseAndStockTests(TillFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// A stock-managed product of a new supplier, saved in the master.
        /// </summary>
        private (int productId, int supplierId) NewProduct(string code)
        {
            // The supplier and the product are saved with one SaveChanges, and both ids are read
            // only after it.
            using (var context = new DraviNixMasterContext())
            {
                var supplier = CompanyBL.New();
                supplier.Name = "Molens " + code;
                supplier.IsSupplier = true;
                context.Companies.Add(supplier);
                // The barcode is built around the code: for "7001" it is "54123450" + "7001" + "1"
                // = "5412345070011".
                var product = backOffice.AddProduct(context, code, "Meel " + code, backOffice.VatLowId, 1.50m, "54123450" + code + "1");
                product.IsStockManaged = true;
                product.Supplier = supplier;
                context.SaveChanges();
                return (product.ProductId, supplier.CompanyId);
            }
        }

        /// <summary>
        /// Uses a context of its own, so each call reads what has been saved rather than what the
        /// test's context tracks. Single throws unless the product has exactly one stock row.
        /// </summary>
        private static ProductStock Stock(int productId)
        {
            using (var context = new DraviNixMasterContext())
                return context.ProductStocks.Single(ps => ps.ProductId == productId);
        }

        [Fact]
        public void APurchaseOrderIsReceivedIntoStockClosedAndDeleted()
        {
            // The product is made and saved before the test's own context opens.
            var (productId, supplierId) = NewProduct("7001");
            using (var context = new DraviNixMasterContext())
            {
                // One context serves the orders and the receptions of the whole first block, so
                // the order line object below is the one the reception updates.
                var purchases = new PurchaseOrderBL(context);
                // A new order, not added to the context, whose line names only the product id.
                var order = PurchaseOrderBL.Create();
                order.SupplierId = supplierId;
                order.WarehouseId = backOffice.ShopId;
                var line = PurchaseOrderBL.CreateDetail(order);
                (line.ProductId, line.Description, line.QuantityOrdered) = (productId, "Meel", 10);
                // Validate is static and is checked on the order before it is saved.
                Assert.True(PurchaseOrderBL.Validate(order).IsSucces);
                var saved = purchases.Save(order);
                Assert.True(saved.IsSucces, saved.Message);
                // Save gives the order a number other than 0.
                Assert.NotEqual(0, order.PurchaseOrderNumber);
                // Saving the order already moves the figures: 10 on order and 10 commercial, while
                // physical stays 0 until goods come in.
                Assert.Equal((10m, 10m, 0m), (Stock(productId).PurchaseOrderQuantity.Value, Stock(productId).CommercialStockQuantity, Stock(productId).PhysicalStockQuantity));

                // The reception made from the order; 8 of the 10 arrive and are accepted.
                var received = purchases.Receive(order);
                Assert.True(received.IsSucces, received.Message);
                // Receive returns the new reception in AdditionalInfo, with the order's 10 as the
                // quantity to receive.
                var reception = (Reception)received.AdditionalInfo;
                Assert.Equal(10m, reception.ReceptionDetails.Single().QuantityToReceive);
                reception.ReceptionDetails.Single().QuantityReceived = 8;
                var receptions = new ReceptionBL(context);
                // The reception is accepted before it is saved.
                receptions.SetState(reception, ReceptionStates.Accepted);
                Assert.True(receptions.Save(reception).IsSucces);
                // The 8 received shows on the order's own line.
                Assert.Equal(8m, line.QuantityReceived);
                // Commercial stays 10, the 8 on hand plus the 2 still expected, while physical is
                // the 8 received.
                Assert.Equal((10m, 8m), (Stock(productId).CommercialStockQuantity, Stock(productId).PhysicalStockQuantity));

                // Closing the order keeps what came in; the 2 missing are no longer on order.
                Assert.True(purchases.Close(order).IsSucces);
                // After the close, commercial drops from 10 to the 8 on hand.
                Assert.Equal((8m, 8m), (Stock(productId).CommercialStockQuantity, Stock(productId).PhysicalStockQuantity));

                // A deleted reception takes its goods off the stock.
                receptions.Delete(reception);
                // Physical goes from 8 back to 0.
                Assert.Equal(0m, Stock(productId).PhysicalStockQuantity);

                // A deleted order no longer counts as on order.
                var second = PurchaseOrderBL.Create();
                (second.SupplierId, second.WarehouseId) = (supplierId, backOffice.ShopId);
                var secondLine = PurchaseOrderBL.CreateDetail(second);
                (secondLine.ProductId, secondLine.QuantityOrdered) = (productId, 5);
                Assert.True(purchases.Save(second).IsSucces);
                // 13 is the 8 still counted from the closed first order plus the 5 of this one.
                Assert.Equal(13m, Stock(productId).PurchaseOrderQuantity);
                purchases.Delete(second);
                // Deleting the second order takes its 5 off again, leaving 8.
                Assert.Equal(8m, Stock(productId).PurchaseOrderQuantity);
            }

            // A sales order's lines are ordered from their product's supplier.
            using (var context = new DraviNixMasterContext())
            {
                // The sales line carries the loaded product, with its ProductSuppliers, as well as
                // its id.
                var product = context.Products.Include(nameof(Product.ProductSuppliers)).Single(p => p.ProductId == productId);
                // The sales order is not saved; its number 41 is what ties it to the purchase
                // order it produces.
                var salesOrder = new SalesOrder { SalesOrderNumber = 41, SalesOrderDetail = new List<SalesOrderDetail> { new SalesOrderDetail { ProductId = productId, Product = product, QuantityOrdered = 3, DeleteCOID = 2001 } } };
                var result = new PurchaseOrderBL(context).CreateFromSalesOrder(salesOrder);
                // The message names the supplier and the number of articles ordered from it.
                Assert.Contains("Molens 7001 - 1 artikels", result.Message);
                // The order made is found by its internal comment ending in the sales order's
                // number.
                var made = context.PurchaseOrders.Include("PurchaseOrderDetail").Single(po => po.CommentInternal.EndsWith("#41"));
                Assert.Equal((supplierId, 3m), (made.SupplierId, made.PurchaseOrderDetail.Single().QuantityOrdered.Value));
            }
            // Read outside the block through Stock's own context: 11 is the 8 from before plus the
            // 3 of the new order.
            Assert.Equal(11m, Stock(productId).PurchaseOrderQuantity);
        }

        [Fact]
        public void TheStockSituationAtADateCountsTheGoodsOnHandInTheWarehouse()
        {
            // The id of the new warehouse is kept in depot, so it can be used after its context
            // closes.
            var (productId, supplierId) = NewProduct("7002");
            int depot;
            using (var context = new DraviNixMasterContext())
            {
                // A second warehouse, so the stock of the shop and of the depot can be told apart.
                var warehouse = WarehouseBL.New();
                (warehouse.Name, warehouse.WarehouseCode, warehouse.CountryId, warehouse.LanguageId) = ("Depot", "DEPOT", backOffice.CountryId, backOffice.LanguageId);
                context.Warehouses.Add(warehouse);
                context.SaveChanges();
                depot = warehouse.WarehouseId;
            }
            // 12 go into the shop and 7 into the depot, each through a reception in a context of
            // its own.
            foreach (var (warehouseId, quantity) in new[] { (backOffice.ShopId, 12), (depot, 7) })
                using (var context = new DraviNixMasterContext())
                {
                    // A reception made without an order, with everything to receive already
                    // received.
                    var reception = ReceptionBL.Create();
                    (reception.SupplierId, reception.WarehouseId) = (supplierId, warehouseId);
                    var line = ReceptionBL.CreateDetail(reception);
                    (line.ProductId, line.QuantityToReceive, line.QuantityReceived) = (productId, quantity, quantity);
                    // Saved without SetState.
                    Assert.True(new ReceptionBL(context).Save(reception).IsSucces);
                }
            using (var context = new DraviNixMasterContext())
            {
                var inventory = new InventoryBL(context);
                // Each warehouse reports only its own reception: 12 in the shop.
                Assert.Equal(12m, inventory.GetStockSituation(backOffice.ShopId, DateTime.Today).Single(p => p.ProductId == productId).QuantityStockAtSelectedDate);
                Assert.Equal(7m, inventory.GetStockSituation(depot, DateTime.Today).Single(p => p.ProductId == productId).QuantityStockAtSelectedDate);
                // The day before, the goods had come in in neither.
                Assert.DoesNotContain(inventory.GetStockSituation(backOffice.ShopId, DateTime.Today.AddDays(-1)), p => p.ProductId == productId);
                // The same holds for the depot.
                Assert.DoesNotContain(inventory.GetStockSituation(depot, DateTime.Today.AddDays(-1)), p => p.ProductId == productId);
            }
        }
    }
}
