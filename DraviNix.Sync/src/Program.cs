/*
 * Copies data between a legacy external database and the local databases in stages, each switched
 * by a flag in a JSON parameter. Most stages pass a query and a processing delegate to
 * GetExternalData, which reads the rows over one external connection that is opened first and
 * closed at the end. The contexts, the parsed settings, the external connection and
 * salesTransaction are fields that the stages share. The stock stage compares each warehouse's
 * physical stock with the legacy quantities and books the differences as misc stock documents,
 * each saved in its own context and then accepted. Any exception stops the remaining stages and is
 * only logged.
 */
using log4net.Config;
using Newtonsoft.Json.Linq;
using DraviNix.BL;
using DraviNix.GenericData;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;

namespace DraviNix.Sync
{
    public partial class SyncWithLegacyData
    {
        public void Sync()
        {

            log("Sync started");
            try
            {
                //General preparation
                contextMaster = new MasterData.DraviNixMasterContext();
                contextLocal = new Data.DraviNixContext();

                //preparation for standard synchronisation
                DraviNix.BL.CodeBL.LoadCodes(contextMaster);
                int priceListReference = DraviNix.BL.ParameterBL.LegacyPriceListIDForPosPrices;
                // The settings come from a JSON parameter, and each flag below is read from this
                // object.
                syncSettings = JObject.Parse(ParameterBL.LegacySyncParameters);
                colRoot = syncSettings.ColRoot;
                wsRoot = syncSettings.WsRoot;
                pictureLocation = syncSettings.PictureLocation;

                //open the connection with the external database
                connectionExternal = Database.DefaultConnectionFactory.CreateConnection(Security.DecryptPasswordInString(ConnectionStringExternalData, ""));
                connectionExternal.Open();

                #region shops/brands/categories/countries
                // When SyncMasterData is missing, master data is skipped. When it is on,
                // departments, families, categories and VAT rates are always read, while shops and
                // brands depend on their own flags.
                if (syncSettings.SyncMasterData != null && (bool)syncSettings.SyncMasterData)
                {
                    //shops
                    if ((bool)syncSettings.SyncShops)
                        GetExternalData(getShopQuery(), new processDataFromReader(ProcessShops), "Shops");

                    //brands
                    if ((bool)syncSettings.SyncBrands)
                        GetExternalData(getBrandQuery(), new processDataFromReader(ProcessBrands), "Brands");

                    //instead of reading from item_family, item_family_item_category please read from item_department, item_family, item_category
                    GetExternalData(getItemDepartmentQuery(), new processDataFromReader(processDepartments), "departmenten");
                    GetExternalData(getItemFamilyQuery(), new processDataFromReader(processFamilies), "families");
                    GetExternalData(getItemCategoryQuery(), new processDataFromReader(processCategories), "categoriën");
                    GetExternalData(getVatQuery(), new processDataFromReader(processVats), "btw tarieven");
                }
                #endregion shops/brands/categories/countries

                #region customers/supliers
                //customers
                if (syncSettings.SyncCustomers != null && (bool)syncSettings.SyncCustomers)
                {
                    // Customers and suppliers go through the same ProcessCompanies handler, and
                    // only the query differs.
                    GetExternalData(getCustomerQuery(), new processDataFromReader(ProcessCompanies), "Klanten");
                }

                //suppliers
                if (syncSettings.SyncSuppliers != null && (bool)syncSettings.SyncSuppliers)
                {
                    GetExternalData(getSupplierQuery(), new processDataFromReader(ProcessCompanies), "Leveranciers");
                }

                //payment options
                if (syncSettings.SyncPaymentMethods != null && (bool)syncSettings.SyncPaymentMethods)
                    GetExternalData(getPaymentQuery(), new processDataFromReader(processPayments), "betalingen");

                #endregion customers/suppliers

                #region products/descriptions/barcodes/prices/suppliers

                if (syncSettings.SyncProducts != null && (bool)syncSettings.SyncProducts)
                {
                    // Products are synchronised only when SyncBL.CheckParameters reports no
                    // errors; otherwise the third item of each message is logged and the product
                    // steps are skipped.
                    ActionResult syncParameterCheck = DraviNix.BL.SyncBL.CheckParameters();
                    if (!syncParameterCheck.HasErrors)
                    {
                        // This list and flag are reset before the descriptions are read, so a
                        // repeated Sync on the same instance starts empty.
                        itemDesciptions = new List<Tuple<int, int, string>>();
                        brandCustomAttributeHasBeenRead = false;
                        GetExternalData(getItemDescriptionQuery(false), new processDataFromReader(processProductDescriptions), "artikel omschrijvingen");
                        GetExternalData(getItemQuery(false), new processDataFromReader(processProducts), "items");
                        GetExternalData(getItemPriceQuery(false), new processDataFromReader(processProductPrices), "prijzen");
                        GetExternalData(getItemBarcodeQuery(false), new processDataFromReader(processProductBarcodes), "barcodes");
                        GetExternalData(getItemSupplierQuery(), new processDataFromReader(processProductSuppliers), "leveranciers");
                    }
                    else
                    {
                        log("De synchronisatie van artikels is niet mogelijk:");
                        syncParameterCheck.Messages.ForEach(message => log($"    {message.Item3}"));
                    }
                }
                else if (syncSettings.SyncProductSuppliers != null && (bool)syncSettings.SyncProductSuppliers)
                    GetExternalData(getItemSupplierQuery(), new processDataFromReader(processProductSuppliers), "leveranciers");
                #endregion products/descriptions/barcodes/prices/suppliers

                #region Sales
                // Unlike the other flags, a missing GetSales counts as on. SendSales is looked at
                // only when GetSales is explicitly false.
                if (syncSettings.GetSales == null || (bool)syncSettings.GetSales)
                {
                    DateTime lastTransactionDate = new DateTime(1900, 1, 1);
                    using (MasterData.DraviNixMasterContext context = new MasterData.DraviNixMasterContext())
                    {
                        // Casting to a nullable DateTime makes Max return null on an empty table
                        // instead of throwing, so an empty table falls back to 1 January 1900 and
                        // all sales are fetched.
                        lastTransactionDate = context.SalesTransactions.Max(x => (DateTime?)x.TransactionDateTime) ?? new DateTime(1900, 1, 1);
                    }
                    GetExternalData(getSalesTransactions(lastTransactionDate), new processDataFromReader(processSalesTransactions), "Ophalen verkopen");
                    // A transaction still held in the salesTransaction field after the reader is
                    // processed is saved here.
                    if (salesTransaction != null)
                    {
                        saveSalesTransaction(salesTransaction);
                    }
                }
                else if ((bool)syncSettings.SendSales)
                    SendSales();
                #endregion Sales

                #region Receptions
                if (syncSettings.GetReceptions != null && (bool)syncSettings.GetReceptions)
                {
                    // Reception details are read before the reception headers.
                    GetExternalData(getReceptionDetailQuery(), new processDataFromReader(processReceptionDetails), "Ophalen ontvangsten");
                    GetExternalData(getReceptionQuery(), new processDataFromReader(processReceptionHeaders), "Ophalen ontvangsten");
                }
                #endregion Receptions

                #region Stock
                if (syncSettings.GetStock != null && (bool)syncSettings.GetStock)
                {
                    using (MasterData.DraviNixMasterContext context = new MasterData.DraviNixMasterContext())
                    {
                        log("Ophalen voorraad");
                        lookup = LookupBL.GetStockSyncV6Lookup(context);
                        List<V6Stock> v6stock = loadStockFromV6();
                        List<MasterData.MiscStock> miscStocks = new List<MasterData.MiscStock>();

                        log("Verwerking voorraad");
                        // ToList finishes the product query before the loop runs further queries
                        // on the same context. Include loads each product's stock rows in that
                        // same query.
                        foreach (MasterData.Product product in context.Products.Include("ProductStocks").ToList())
                        {

                            List<V6Stock> productV6Stock = v6stock.Where(x => x.ProductCode == product.ProductCode).ToList();

                            foreach (MasterData.ProductStock stock in product.ProductStocks.ToList())
                            {
                                // A ProductStock is matched to a POS through the POS's ShopId, and
                                // warehouses without a POS are skipped.
                                MasterData.Pos pos = context.Pos.FirstOrDefault(x => x.ShopId == stock.WarehouseId);
                                if (pos == null) continue; // a warehouse without a pos has no stock in v6
                                // The legacy warehouse id is parsed from the trailing digits of
                                // the POS Guid. For id 7, the Guid
                                // 00000000-0000-0000-0000-000000000007 gives 00000000007, which
                                // converts to 7.
                                int v6WarehouseId = Convert.ToInt32(pos.PosGuid.ToString().Substring(25));
                                V6Stock v6StockForWarehouse = productV6Stock.FirstOrDefault(x => x.V6WarehouseId == v6WarehouseId);
                                // A missing legacy row counts as 0 and a negative legacy quantity
                                // is clamped to 0. For example, a legacy stock of -3 with a
                                // physical stock of 5 gives a change of -5.
                                decimal v6Quantity = v6StockForWarehouse != null ? v6StockForWarehouse.QuantityStock < 0 ? 0 : v6StockForWarehouse.QuantityStock : 0;

                                if (stock.PhysicalStockQuantity != v6Quantity)
                                {
                                    //check movements, actually make them happen
                                    decimal change = v6Quantity - stock.PhysicalStockQuantity;
                                    // The change is the legacy quantity minus the physical
                                    // quantity. For example, a legacy stock of 10 and a physical
                                    // stock of 7 add a detail of +3.
                                    AddMiscStockDetail(miscStocks, product, stock.WarehouseId, change);
                                }
                                // The matched legacy row is removed so that the loop below only
                                // sees legacy warehouses with no ProductStock row for this
                                // product.
                                if (v6StockForWarehouse != null)
                                    productV6Stock.Remove(v6StockForWarehouse);
                            }
                            // The Guid built here has the legacy warehouse id zero-padded to 12
                            // digits in its last group, which is the reverse of the parse above.
                            // Only positive legacy quantities are booked, and only for warehouses
                            // that have a matching POS.
                            foreach (V6Stock stockNotYetHandled in productV6Stock.Where(x => x.QuantityStock > 0)) //in v6 has stock, but nothing in v7. Create misc stock
                            {
                                Guid posGuid = new Guid($"00000000-0000-0000-0000-{stockNotYetHandled.V6WarehouseId:000000000000}");
                                MasterData.Pos pos = context.Pos.FirstOrDefault(x => x.PosGuid == posGuid);
                                if (pos != null)
                                {
                                    AddMiscStockDetail(miscStocks, product, pos.ShopId, stockNotYetHandled.QuantityStock);
                                }
                            }
                        }
                        MiscStockBL miscStockBL = new MiscStockBL();
                        // Each misc stock document is added and saved in a fresh context before
                        // MiscStockBL.Accept runs, so Accept works on an entity already stored in
                        // that same context.
                        foreach (MasterData.MiscStock miscStock in miscStocks)
                        {
                            //save changes
                            log($"Wegschrijven bewegingen magazijn #{miscStock.WarehouseId}");
                            using (MasterData.DraviNixMasterContext context1 = new MasterData.DraviNixMasterContext())
                            {
                                context1.MiscStocks.Add(miscStock);
                                context1.SaveChanges();

                                //then accept it
                                MiscStockBL.Accept(miscStock, context1);
                            }
                        }
                    }
                }
                #endregion Stock

                // close the connection with the external database
                connectionExternal.Close();
            }
            catch (Exception ex)
            {
                // Any failure ends all remaining stages. The log gets the exception message and
                // only the first inner exception.
                log($"Fout tijdens de synchronisatie - {ex.Message}");

                if (ex.InnerException != null)
                    log($"   Inner exception: - {ex.InnerException.Message}");
            }
            // This line is logged whether or not the run failed.
            log($"Sync ended");
        }
    }
}
