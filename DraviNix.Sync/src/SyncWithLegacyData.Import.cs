/*
 * Imports data from an external legacy database into the master data model. GetExternalData runs
 * one query on connectionExternal and, for each row, opens a fresh DraviNixMasterContext in the
 * shared contextMaster field, calls a row handler and saves, so each row commits on its own. The
 * row handlers map shops, product descriptions, products, prices, reception details and headers,
 * and sales lines onto master entities. Several handlers rely on state kept across rows:
 * itemDesciptions must be filled before products are processed, receptionDetails before reception
 * headers, and salesTransaction collects consecutive lines of one ticket. Stock read through
 * loadStockFromV6 drives the IsStockManaged flags and is grouped per warehouse by
 * AddMiscStockDetail.
 */
using System;
using System.Linq;
using System.Data.Common;
using System.Data;
using System.Collections.Generic;
using DraviNix.MasterData;
using DraviNix.BL;
using log4net;

namespace DraviNix.Sync
{
    public partial class SyncWithLegacyData
    {
        /// <summary>
        /// Returns default(T) when the column is DBNull, otherwise unboxes the value, so T must
        /// match the provider's column type exactly; an int column read as long throws
        /// InvalidCastException. A nullable T such as int? yields null for DBNull.
        /// </summary>
        private T getValue<T>(DbDataReader Reader, string FieldName)
        {
            T result = default(T);
            if (!Reader.IsDBNull(Reader.GetOrdinal(FieldName)))
                result = (T)Reader[FieldName];
            return result;
        }

        /// <summary>
        /// Same as the reader overload, but a null row also yields default(T) instead of throwing.
        /// </summary>
        private T getValue<T>(DataRow row, string FieldName)
        {
            if (row == null || row[FieldName] == DBNull.Value)
                return default(T);
            else
                return (T)row[FieldName];
        }

        /// <summary>
        /// Every message goes to the log4net logger and, when a handler is attached to Log, to that
        /// handler as well.
        /// </summary>
        private void log(string logText)
        {
            logger.Info(logText);
            if (Log != null)
                Log(logText);
        }

        /// <summary>
        /// Keeps one MiscStock per warehouse in the caller's list, creating it with a fixed comment
        /// on first use. Calls for warehouses 3, 3 and 5 give two MiscStock entries, the first
        /// holding two details. The shared lookup field must be set before calling, because every
        /// detail takes its type id from it.
        /// </summary>
        private void AddMiscStockDetail(List<MiscStock> miscStocks, Product product, int WarehouseId, decimal quantityStockV6)
        {
            MiscStock miscStock = miscStocks.FirstOrDefault(x => x.WarehouseId == WarehouseId);
            if (miscStock == null)
            {
                miscStock = MiscStockBL.Create(WarehouseId);
                miscStock.Comment = "Overzetten van de voorraad vanuit V6";
                miscStocks.Add(miscStock);
            }
            MiscStockDetail msd = MiscStockBL.CreateDetail(product, quantityStockV6);
            msd.MiscStockTypeId = lookup.LookupId;
            miscStock.MiscStockDetails.Add(msd);

        }

        /// <summary>
        /// Runs the stock query on the external connection and keeps only rows with StockQty above
        /// zero. A null result means the read failed, while an empty list means no positive stock;
        /// callers rely on this difference.
        /// </summary>
        private List<V6Stock> loadStockFromV6()
        {
            List<V6Stock> v6Stock = new List<V6Stock>();

            DbCommand sql = connectionExternal.CreateCommand();
            sql.CommandText = getStockQuery();

            DbDataReader Reader = null;
            try
            {
                Reader = sql.ExecuteReader();
                while (Reader.Read())
                {
                    // A DBNull stock reads as 0 and is skipped, so only rows with positive stock
                    // ever reach the list.
                    double Stock = getValue<double>(Reader, "StockQty");
                    if (Stock > 0)
                    {
                        v6Stock.Add(new V6Stock()
                        {
                            QuantityStock = Convert.ToDecimal(Stock),
                            ProductCode = getValue<string>(Reader, "ItemExtCode"),
                            V6WarehouseId = getValue<int>(Reader, "WareHouseId")
                        });
                    }

                }
                Reader.Close();
            }
            catch (Exception ex)
            {
                log("   Fout tijdens het ophalen van de voorraad: " + ex.Message);
                if (ex.InnerException != null)
                {
                    log("     Inner exception: " + ex.InnerException.Message);
                }
                // Rows collected before the failure are discarded, so a partial stock list is
                // never returned.
                v6Stock = null;
            }
            finally
            {
                // Closes the reader when an exception was thrown before the normal Close in the
                // try block.
                if (Reader != null && !Reader.IsClosed) Reader.Close();
            }
            return v6Stock;
        }
        /// <summary>
        /// All flags are reset with one raw SQL update, then set to true for each distinct product
        /// code with positive stock that exists in the master data. If loading fails, the method
        /// returns before the reset, so the existing flags stay as they are.
        /// </summary>
        private void SetStockIsManaged()
        {
            List<V6Stock> v6Stock = loadStockFromV6();
            if (v6Stock == null) return;
            contextMaster.Database.ExecuteSqlCommand("update products set IsStockManaged=0");
            foreach (string productCode in v6Stock.Where(x => x.QuantityStock > 0).Select(x => x.ProductCode).Distinct())
            {
                MasterData.Product product = contextMaster.Products.FirstOrDefault(x => x.ProductCode == productCode);
                // Codes with no matching product are skipped silently.
                if (product == null) continue;
                product.IsStockManaged = true;
                // Saving inside the loop commits each product separately, so an exception partway
                // through keeps the flags already written.
                contextMaster.SaveChanges();
            }
        }
        /// <summary>
        /// The per-row pattern is: new context, handler, save. A failed save is logged and rolled
        /// back, and the loop moves on to the next row. An exception thrown by the handler itself,
        /// or by reading, reaches the outer catch and ends the pass.
        /// </summary>
        private void GetExternalData(string SqlCommand, processDataFromReader processDelegate, string LogText)
        {
            log("Started " + LogText);
            DbCommand sql = connectionExternal.CreateCommand();
            sql.CommandText = SqlCommand;
            // Timeout in seconds for running the query.
            sql.CommandTimeout = 120;
            DbDataReader reader = null;
            try
            {
                reader = sql.ExecuteReader();
                while (reader.Read())
                {
                    // The context is replaced and disposed on every row, so handlers must not keep
                    // tracked entities from one row to use with the next row's context.
                    using (contextMaster = new DraviNixMasterContext())
                    {
                        // Runs outside the inner try, so any exception the handler throws stops
                        // the remaining rows.
                        processDelegate(reader);
                        try
                        {
                            contextMaster.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            log("   Kan entiteit niet bewaren: " + ex.Message);
                            // Validation failures are expanded into one line per entity and per
                            // failing property, because the exception message alone does not name
                            // them.
                            if (ex is System.Data.Entity.Validation.DbEntityValidationException)
                            {
                                System.Data.Entity.Validation.DbEntityValidationException dbEx =
                                    ex as System.Data.Entity.Validation.DbEntityValidationException;
                                foreach (var validationErrors in dbEx.EntityValidationErrors)
                                {
                                    log("Entity validation error - entity "
                                        + validationErrors.Entry.Entity.ToString());
                                    foreach (var validationError in validationErrors.ValidationErrors)
                                    {
                                        log($"   {validationError.PropertyName} - {validationError.ErrorMessage}");
                                    }
                                }
                            }
                            // RollBack runs on the failed context before it is disposed; the next
                            // row gets a new context either way.
                            contextMaster.RollBack();
                        }
                    }
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                log("   Fout tijdens het ophalen van de gegevens: " + ex.Message);
                if (ex.InnerException != null)
                {
                    log("     Inner exception: " + ex.InnerException.Message);
                }
                // A read failure ends the whole pass; rows already saved stay saved, and the failed
                // row's context is already disposed.
            }
            finally
            {
                if (reader != null && !reader.IsClosed) reader.Close();
            }
            // Logged even when the pass ended early because of an error.
            log("Einde " + LogText);
        }


        /// <summary>
        /// Builds one accepted reception for a legacy delivery header and attaches the details
        /// collected earlier by processReceptionDetails. Headers whose supplier cannot be matched
        /// as a supplier company by external id are logged and skipped.
        /// </summary>
        private void processReceptionHeaders(DbDataReader reader)
        {
            string HeaderDocument = getValue<string>(reader, "HeaderDocument");

            var externalSupplierId = getValue<int>(reader, "SupplierId");
            var supplier =
                contextMaster.Companies.FirstOrDefault(x => x.CompanyIdExternal == externalSupplierId.ToString() && x.IsSupplier);
            if (supplier == null)
            {
                log($"Ontvangst #{HeaderDocument} overgeslagen: leverancier onbekend");
                return;
            }

            // The POS found by ColRoot supplies the warehouse through its ShopId.
            Pos pos = PosBL.GetPosByGuid(getValue<int>(reader, "ColRoot"), contextMaster);
            Reception reception = ReceptionBL.Create();
            reception.ReceivedDate = getValue<DateTime>(reader, "HeaderDateCreate");
            reception.ReceptionStateCOID = (int)GenericData.ReceptionStates.Accepted;
            reception.WarehouseId = pos.ShopId;
            reception.SupplierId = supplier.CompanyId;
            reception.Comment = $"V6 levering {HeaderDocument}";
            // Composite key, also built in processReceptionDetails: HeaderNumber 57, ColRoot 3 and
            // WsRoot 1 give 570301. The key stays distinct only for ColRoot and WsRoot values from
            // 0 to 99.
            int receptionId = getValue<int>(reader, "HeaderNumber") * 10000 + getValue<int>(reader, "ColRoot") * 100 + getValue<int>(reader, "WsRoot");
            // Details are picked from the in-memory list by that key; a header with no matching
            // details is saved with an empty detail list.
            reception.ReceptionDetails = receptionDetails.Where(x => x.ExternalId == receptionId).ToList();
            // Each detail's Product is loaded again from the current row's context, because the
            // details were created while a different per-row context was active.
            reception.ReceptionDetails.ForEach(x => x.Product = contextMaster.Products.FirstOrDefault(y => y.ProductId == x.ProductId));

            ReceptionBL receptionBL = new ReceptionBL(contextMaster);
            receptionBL.Save(reception, true);
        }

        /// <summary>
        /// Only collects a detail in the receptionDetails list, keyed by the same composite id as
        /// its header; nothing is saved here. Unknown product codes and quantities above 10000 are
        /// logged and skipped.
        /// </summary>
        private void processReceptionDetails(DbDataReader reader)
        {
            double quantity = getValue<double>(reader, "DetailQuantity");
            string productCode = getValue<string>(reader, "ItemCode");
            Product product = contextMaster.Products.FirstOrDefault(x => x.ProductCode == productCode);
            if (product == null)
            {
                log($"Artikel {productCode} in ontvangst overgeslagen: onbekend");
                return;
            }
            if (quantity > 10000)
            {
                log($"Artikel {productCode} in ontvangst overgeslagen: aantal te groot: {quantity}");
                return;
            }

            ReceptionDetail receptionDetail = ReceptionBL.CreateDetail(null);
            receptionDetail.ProductId = product.ProductId;
            receptionDetail.Description = product.Description;
            // Convert.ToInt32 rounds to the nearest even integer, so 2.5 becomes 2 and 3.5 becomes
            // 4.
            receptionDetail.QuantityToReceive = Convert.ToInt32(quantity);
            receptionDetail.QuantityReceived = Convert.ToInt32(quantity);
            receptionDetail.UnitCOID = (int)GenericData.Units.Piece;
            receptionDetail.ExternalId = getValue<int>(reader, "HeaderNumber") * 10000 + getValue<int>(reader, "ColRoot") * 100 + getValue<int>(reader, "WsRoot");

            receptionDetails.Add(receptionDetail);
        }


        /// <summary>
        /// Rows must arrive grouped by v1_docid: a row with a new ticket number saves the
        /// transaction built so far and starts a new one, and every row adds one detail line.
        /// Lookups use a separate short-lived context, not contextMaster.
        /// </summary>
        private void processSalesTransactions(DbDataReader reader)
        {
            using (DraviNixMasterContext context = new DraviNixMasterContext())
            {
                int externalId = getValue<int>(reader, "v1_docid");
                if (salesTransaction == null || salesTransaction.SalesTicketNumber != externalId)
                {
                    if (salesTransaction != null)
                    {
                        saveSalesTransaction(salesTransaction);
                    }
                    // The time of day comes from a string column and is added to v1_date;
                    // "14:05:30" adds 14 hours, 5 minutes and 30 seconds. A null or unparsable
                    // string throws, which ends the pass.
                    DateTime time = DateTime.Parse(getValue<string>(reader, "v1_time"));
                    DateTime transactionDateTime;
                    DateTime t = getValue<DateTime>(reader, "v1_date");
                    t = t.AddHours(time.Hour);
                    t = t.AddMinutes(time.Minute);
                    transactionDateTime = t.AddSeconds(time.Second);
                    salesTransaction = new Data.SalesTransaction()
                    {
                        SalesTicketNumber = externalId,
                        SalesTransactionStateCOID = (int)GenericData.SalesTransactionStates.Normal,
                        SalesTransactionDetails = new List<Data.SalesTransactionDetail>(),
                        TransactionDateTime = transactionDateTime,
                        TransactionStartedDateTime = transactionDateTime,
                        PosNumber = getValue<int>(reader, "v1_DocCol"),
                        LoyaltyCardState = GenericData.LoyaltyCardStates.Open
                    };
                    // -1 means no customer. Otherwise the same composite scheme as reception keys
                    // is built and compared as text with the external id of a customer company.
                    int customerExternalId = getValue<int>(reader, "headerCustSuppl");
                    if (customerExternalId != -1)
                    {
                        int customerCol = getValue<int>(reader, "headerCustSupplCol");
                        int customerWs = getValue<int>(reader, "headerCustSupplWs");
                        int customerId = (customerExternalId * 10000) + (customerCol * 100) + customerWs;
                        Company customer = context.Companies.FirstOrDefault(x => x.CompanyIdExternal == customerId.ToString() && x.IsCustomer);
                        if (customer != null)
                            salesTransaction.CustomerId = customer.CompanyId;
                    }
                }

                // Composite key for VAT, matched as text against VatIdExternal.
                int externalVatId = getValue<int>(reader, "DetailVat") * 10000 + getValue<int>(reader, "DetailVatCol") * 100 + getValue<int>(reader, "DetailVatWs");
                Vat vat = context.Vats.FirstOrDefault(x => x.VatIdExternal == externalVatId.ToString());
                string productCode = getValue<string>(reader, "ItemMainCode");
                Product product = context.Products.FirstOrDefault(x => x.ProductCode == productCode);
                Data.Product genProduct = null;
                // A product reference is built only when both VAT and product are found. Otherwise
                // the line keeps a null ProductId, plus any VatId or Description that was found.
                if (vat != null && product != null)
                {
                    genProduct = new Data.Product()
                    {
                        ProductId = product.ProductId,
                        VatId = vat.VatId,
                        Vat = new Data.Vat()
                        {
                            VatId = vat.VatId,
                            VatCode = vat.VatCode,
                            VatRate = vat.VatRate
                        }
                    };
                }
                var salesTransactionDetail = new Data.SalesTransactionDetail()
                {
                    ProductId = genProduct?.ProductId,
                    Product = genProduct,
                    VatId = vat?.VatId,
                    Description = product?.Description,
                    Price = Convert.ToDecimal(getValue<double>(reader, "v1_brut")),
                    Quantity = Convert.ToDecimal(getValue<double>(reader, "v1_qtys")),
                    DiscountRate = Convert.ToDecimal(getValue<double>(reader, "v1_itemDisc"))
                };
                salesTransaction.SalesTransactionDetails.Add(salesTransactionDetail);
            }
        }

        /// <summary>
        /// Hands the collected transaction to SalesTransactionBL in its own context, then logs its
        /// time and id.
        /// </summary>
        private void saveSalesTransaction(Data.SalesTransaction SalesTransaction)
        {
            using (DraviNixMasterContext context = new DraviNixMasterContext())
            {
                SalesTransactionBL salesTransactionBL = new SalesTransactionBL(null, context);
                salesTransactionBL.SendSalesTransactionToMaster(SalesTransaction, true);
            }
            log($"{SalesTransaction.TransactionDateTime} - {SalesTransaction.SalesTransactionId}");
        }

        /// <summary>
        /// Matches a legacy shop to a warehouse by external id, with the fallback described below,
        /// and overwrites the warehouse's name and city. The per-row save in GetExternalData stores
        /// the result.
        /// </summary>
        private void ProcessShops(DbDataReader reader)
        {
            // A direct cast, so a DBNull ShopId throws and ends the pass.
            int shopIdExternal = (int)reader["ShopId"];
            // A warehouse without an external id is matched when no linked one exists, so an
            // unlinked warehouse gets claimed by the first shop read and receives that shop's id below.
            var warehouse = contextMaster.Warehouses.FirstOrDefault(s => s.WarehouseIdExternal == shopIdExternal.ToString()) ??
                contextMaster.Warehouses.FirstOrDefault(s => s.WarehouseIdExternal == null);
            // A new warehouse is created only when neither a linked nor an unlinked warehouse
            // exists; its code is the external shop id.
            if (warehouse == null)
            {
                warehouse = new Warehouse();
                warehouse.WarehouseCode = shopIdExternal.ToString();
                contextMaster.Warehouses.Add(warehouse);
            }

            warehouse.Name = getValue<string>(reader, "Name");
            warehouse.City = getValue<string>(reader, "City");
            warehouse.WarehouseIdExternal = shopIdExternal.ToString();

            log(indentForLog + warehouse);
        }


        /// <summary>
        /// Keeps an in-memory tuple of item id, language id and description, passed through
        /// truncate with a limit of 50. processProducts reads language 1 from this list, so this
        /// pass must run first.
        /// </summary>
        private void processProductDescriptions(DbDataReader reader)
        {
            int itemId = (int)reader["ItemId"];
            int languageId = (int)reader["languageId"];
            string description = truncate(getValue<string>(reader, "Description"), 50);

            itemDesciptions.Add(new Tuple<int, int, string>(itemId, languageId, description));
        }

        /// <summary>
        /// Creates or updates one product from a legacy item row, including description, sales and
        /// delete states, brand attribute, category, VAT for the company country, picture and
        /// season collection. Related collections are loaded eagerly so the checks for existing
        /// children see them.
        /// </summary>
        private void processProducts(DbDataReader reader)
        {
            string productCode = (string)reader["ItemMainCode"];
            int itemId = (int)reader["ItemId"];

            // Search for product code in db context. It may already be there. It will lead to faults if a
            // product is added to the context twice.
            Product product = contextMaster.Products.Include("Prices")
                                                    .Include("ProductCountries")
                                                    .Include("ProductPictures")
                                                    .Include("ProductAttributes")
                                                    .Include("ProductCollections.Collection")
                                                    .FirstOrDefault(i => i.ProductCode == productCode);

            if (product == null)
            {
                // Check local context to see if it's there
                if (contextMaster.Products.Local.Any(p => p.ProductCode == productCode)) return;

                product = ProductBL.New();
                product.ProductCode = productCode;
                // The web-publish date is set only for newly created products; existing products
                // keep theirs.
                if (getValue<bool>(reader, "ItemMainInternet"))
                {
                    product.WebPublishFrom = new DateTime(2000, 1, 1);
                }
                contextMaster.Products.Add(product);
            }
            // Only the language-1 description is used. A missing or empty one becomes "Diversen".
            Tuple<int, int, string> itemDescription = itemDesciptions.FirstOrDefault(id => id.Item1 == itemId && id.Item2 == 1);
            product.Description = itemDescription?.Item3 ?? "";
            product.Description2 = getValue<string>(reader, "ItemMainDesc2");
            product.Description3 = getValue<string>(reader, "ItemMainDesc3");
            if (string.IsNullOrEmpty(product.Description))
                product.Description = "Diversen";
            // A null flag reads as false, so missing values mean sales allowed and an active
            // product.
            product.SalesStateCOID = getValue<bool>(reader, "IsLocked")
                ? (int)GenericData.SalesStates.RefuseSales
                : (int)GenericData.SalesStates.AllowSales;
            product.DeleteCOID = getValue<bool>(reader, "IsDeleted")
                ? (int)GenericData.DeleteStates.Deleted
                : (int)GenericData.DeleteStates.Active;

            // Brand => ProductAttribute
            int? brandIdExternal = getValue<int?>(reader, "BrandId");
            // The brand is resolved through a lookup whose Description equals the brand id. The
            // attribute is added only when that exact attribute value is missing, and existing
            // brand attributes are never removed.
            if (brandIdExternal != null)
            {
                Lookup lookup = contextMaster.Lookups.FirstOrDefault(x => x.Description == brandIdExternal.ToString());
                if (lookup != null)
                {
                    if (!brandCustomAttributeHasBeenRead)
                    {
                        // The brand attribute is looked up once per run and cached, even when not
                        // found. Only its CustomAttributeId is used afterwards, because the
                        // context it came from is disposed after the row.
                        brandAttribute = contextMaster.CustomAttributes.FirstOrDefault(x => x.Description == brandAttributeDescription);
                        brandCustomAttributeHasBeenRead = true;
                    }
                    if (brandAttribute != null)
                    {
                        // Brand contains id of CustomAttributeValueId
                        int customAttributeValueId = Convert.ToInt32(lookup.AdditionalInfo);
                        if (!product.ProductAttributes.Any(x => x.CustomAttributeId == brandAttribute.CustomAttributeId && x.CustomAttributeValueId == customAttributeValueId))
                        {
                            ProductAttribute productAttribute = ProductBL.CreateProductAttribute();
                            productAttribute.CustomAttributeId = brandAttribute.CustomAttributeId;
                            productAttribute.CustomAttributeValueId = customAttributeValueId;
                            product.ProductAttributes.Add(productAttribute);
                        }
                    }
                }
            }

            // Category
            string itemCategoryIDExternal = getValue<string>(reader, "CategoryId");
            // An empty category clears the link, and an unknown category id clears it too, through
            // the null-conditional.
            if (!string.IsNullOrEmpty(itemCategoryIDExternal))
            {
                ProductCategory category = contextMaster.ProductCategories.FirstOrDefault(ic => ic.ProductCategoryIdExternal == itemCategoryIDExternal);
                product.ProductCategoryId = category?.ProductCategoryId;
            }
            else product.ProductCategoryId = null;

            // Vat
            int? itemBookVat = getValue<int?>(reader, "VatID");
            // An unknown or missing VAT id leaves the product's existing country VAT untouched. A
            // known one updates or creates the entry for the company country.
            if (itemBookVat != null)
            {
                Vat vat = contextMaster.Vats.FirstOrDefault(v => v.VatIdExternal == itemBookVat.ToString());
                if (vat != null)
                {
                    ProductCountry productCountry = product.ProductCountries.FirstOrDefault(pc => pc.CountryId == BL.ParameterBL.CompanyCountryId);
                    if (productCountry == null)
                    {
                        productCountry = ProductBL.CreateProductCountry(vat);
                        product.ProductCountries.Add(productCountry);
                    }
                    productCountry.VatId = vat.VatId;
                }
            }


            // Picture 
            String pictureName = (string)reader["ItemMainPicture"];
            var path = System.IO.Path.Combine(pictureLocation, pictureName);
            // A picture is attached once per file name, with the name stored in Description as the
            // key. A failure while creating it is logged and the rest of the product is still
            // processed.
            if (!String.IsNullOrEmpty(pictureName) && System.IO.File.Exists(path))
            {
                if (!product.ProductPictures.Any(pp => pp.Description == pictureName))
                {
                    try
                    {
                        MasterData.Picture picture = PictureBL.Create(path);
                        ProductPicture productPicture = ProductBL.CreateProductPicture(picture);
                        productPicture.Description = pictureName;
                        product.ProductPictures.Add(productPicture);
                    }
                    catch (Exception ex)
                    {
                        log("Fout: kan foto niet ophalen - " + ex.Message);
                    }
                }
            }

            // Collection
            int? seasonId = getValue<int?>(reader, "SeasonId");
            // Collections are matched by description equal to SeasonCode. Because each row is
            // saved before the next, a collection created for one product is found by the query
            // for later products.
            if (seasonId != null)
            {
                string seasonCode = getValue<string>(reader, "SeasonCode");
                ProductCollection productCollection =
                    product.ProductCollections.FirstOrDefault(x => x.Collection.Description == seasonCode);
                if (productCollection == null)
                {
                    Collection collection = contextMaster.Collections.FirstOrDefault(x =>
                        x.Description == seasonCode);
                    if (collection == null)
                    {
                        collection = CollectionBL.Create();
                        collection.Description = seasonCode;
                        contextMaster.Collections.Add(collection);
                    }

                    productCollection = ProductBL.CreateProductCollection();
                    productCollection.Collection = collection;
                    product.ProductCollections.Add(productCollection);
                }
            }
            // Runs after every property and child collection above has been set.
            product.SerializeJSONData();
            log(indentForLog + product);
        }


        /// <summary>
        /// Updates one product price in a price list identified by TarifId. Rows for unknown
        /// products are ignored, and zero prices never create a list or a price entry. A price list
        /// that does not exist yet is created as VAT-inclusive, named with the legacy id.
        /// </summary>
        private void processProductPrices(DbDataReader reader)
        {
            string itemMainCode = (string)reader["ItemMainCode"];
            int priceListExternalId = getValue<int>(reader, "TarifId");
            decimal price = Convert.ToDecimal(reader["price"]);

            Product product = contextMaster.Products.Include("Prices").FirstOrDefault(p => p.ProductCode == itemMainCode);
            if (product == null) return;

            PriceList priceList = contextMaster.PriceLists.FirstOrDefault(pl => pl.PriceListExternalId == priceListExternalId.ToString());
            if (priceList == null) priceList = contextMaster.PriceLists.Local.FirstOrDefault(pl => pl.PriceListExternalId == priceListExternalId.ToString());

            // Returns without creating an empty price list when there is nothing to store.
            if (priceList == null && price == 0) return;

            PriceListProduct priceListProduct = null;
            // Find the current price and check whether it has to be changed. Can be
            // null so check it for that.
            if (priceList != null)
                priceListProduct = product.Prices.FirstOrDefault(plp => plp.PriceListId == priceList.PriceListId);
            if (priceListProduct != null)
            {
                // The incoming price is rounded to 2 decimals, away from zero, only for this
                // comparison. A stored 12.35 against an incoming 12.345 counts as unchanged.
                if (priceListProduct.Price == decimal.Round(price, 2, MidpointRounding.AwayFromZero)) return;
            }
            // A zero price never creates a new price entry, although it does overwrite an existing
            // one.
            if (priceListProduct == null && price == 0) return;
            if (priceList == null)
            {
                priceList = PriceListBL.New();
                priceList.Description = string.Format("Legacy {0}", priceListExternalId);
                priceList.PriceListExternalId = priceListExternalId.ToString();
                priceList.IsVatIncluded = true;
                priceList.PriceListProducts = new List<PriceListProduct>();
                contextMaster.PriceLists.Add(priceList);
            }
            if (priceListProduct == null)
            {
                priceListProduct = PriceListBL.NewPrice();
                priceListProduct.ProductId = product.ProductId;
                // For a list added in this context, the price is attached through its collection
                // so the list id is assigned on save. For an existing list, the known PriceListId
                // is set directly.
                if (contextMaster.Entry(priceList).State == System.Data.Entity.EntityState.Added)
                    priceList.PriceListProducts.Add(priceListProduct);
                else
                {
                    priceListProduct.PriceListId = priceList.PriceListId;
                    contextMaster.PriceListProducts.Add(priceListProduct);
                }
            }
            // The unrounded price is stored.
            priceListProduct.Price = price;

            log($"{indentForLog}{itemMainCode} => {price}");
        }


    }
}
