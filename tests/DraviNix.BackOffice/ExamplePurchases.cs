using System;
using System.Linq;
using DraviNix.BL;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.Testing
{
    /// <summary>
    /// The README's library example: the back office's jobs through DraviNix.BL's public calls,
    /// on the master database of the folder's profile.
    /// </summary>
    internal static partial class Example
    {
        /// <summary>
        /// Bread ordered from a supplier, received in the shop (18 of the 20 arrive), the order
        /// closed, and the shop's stock and stock situation read back.
        /// </summary>
        public static void Purchase()
        {
            using (var context = new DraviNixMasterContext())
            {
                ParameterBL.CurrentUser = context.Users.First();
                var shop = context.Warehouses.First(w => w.IsShop);
                var bread = context.Products.Single(p => p.ProductCode == "4001");
                var supplier = context.Companies.FirstOrDefault(c => c.Name == "Molens Gent" && c.IsSupplier);
                if (supplier == null)
                {
                    supplier = CompanyBL.New();
                    supplier.Name = "Molens Gent";
                    supplier.IsSupplier = true;
                    context.Companies.Add(supplier);
                    context.SaveChanges();
                }

                // The order: 20 loaves for the shop.
                var purchases = new PurchaseOrderBL(context);
                var order = PurchaseOrderBL.Create();
                order.SupplierId = supplier.CompanyId;
                order.WarehouseId = shop.WarehouseId;
                var line = PurchaseOrderBL.CreateDetail(order);
                line.ProductId = bread.ProductId;
                line.Description = bread.Description;
                line.QuantityOrdered = 20;
                var result = purchases.Save(order);
                if (result.HasErrors) throw new InvalidOperationException(result.Message);
                Console.WriteLine($"Bestelling #{order.PurchaseOrderNumber} bij {supplier.Name}: {line.QuantityOrdered:0} x {bread.Description} voor {shop.Name}");

                // The reception made from the order; 18 arrive and are accepted.
                result = purchases.Receive(order);
                if (result.HasErrors) throw new InvalidOperationException(result.Message);
                var reception = (Reception)result.AdditionalInfo;
                reception.ReceptionDetails.Single().QuantityReceived = 18;
                var receptions = new ReceptionBL(context);
                receptions.SetState(reception, ReceptionStates.Accepted);
                result = receptions.Save(reception);
                if (result.HasErrors) throw new InvalidOperationException(result.Message);
                Console.WriteLine($"Ontvangst #{reception.ReceptionNumber}: {line.QuantityReceived:0} van {line.QuantityOrdered:0} ontvangen");

                // The 2 missing loaves are not coming: the order is closed.
                result = purchases.Close(order);
                if (result.HasErrors) throw new InvalidOperationException(result.Message);
            }

            using (var context = new DraviNixMasterContext())
            {
                var stock = context.ProductStocks.Include(nameof(ProductStock.Product)).Include(nameof(ProductStock.Warehouse)).Single(ps => ps.Product.ProductCode == "4001" && ps.Warehouse.IsShop);
                Console.WriteLine($"Voorraad {stock.Product.Description} in {stock.Warehouse.Name}: in bestelling {stock.PurchaseOrderQuantity:0}, ontvangen {stock.ReceivedQuantity:0}, commercieel {stock.CommercialStockQuantity:0}, fysiek {stock.PhysicalStockQuantity:0}");
                foreach (var product in new InventoryBL(context).GetStockSituation(stock.WarehouseId, DateTime.Today))
                    Console.WriteLine($"Voorraad op {DateTime.Today:d}: {product.ProductCode} {product.Description} {product.QuantityStockAtSelectedDate:0}");
            }
        }
    }
}
