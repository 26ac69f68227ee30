/*
 * Keeps local master data in step with the Blox REST API: it pulls products and companies or
 * contacts into the local database, pushes cash sales out as work orders, and lets the point of
 * sale pull a work order into a sale and later mark it paid. Sync takes a named lock, then runs
 * the chosen steps in order; each step first re-checks the required parameters. The product and
 * company pulls page through results sorted newest first until they reach items older than the
 * stored sync point. They then save oldest first, so the sync point moves forward with each
 * successful save and is stored at the end. Categories fetched during a product pull are cached in
 * a static list that outlives a single run, and every request signs in with the application id as
 * user name and the API token as password.
 */
using log4net;
using Newtonsoft.Json;
using DraviNix.BL.Blox.Models;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace DraviNix.BL {
    public class BloxService {

        /// <summary>
        /// Cache for getCategory, keyed by Id; categories arrive as article records and so use the
        /// Product model. Being static, it lasts for the life of the process and is shared by every
        /// run, and nothing in this class removes entries from it.
        /// </summary>
        private static List<DraviNix.BL.Blox.Models.Product> bloxCategories = new List<DraviNix.BL.Blox.Models.Product>();
        /// <summary>
        /// Trace lines gathered while products sync; they are written to the log only when an
        /// exception aborts SyncProducts. Entries are only ever added, so such a dump also holds
        /// lines from earlier runs in the same process.
        /// </summary>
        private static List<string> logInCaseOfError = new List<string>();



        private class companySearchResult {
            public DraviNix.BL.Blox.Models.Company[] items { get; set; }
        }

        /// <summary>
        /// Shape of the work order search response; only its items array is read.
        /// </summary>
        private class workOrdersResult {
            public workOrderResult[] items { get; set; }
        }

        /// <summary>
        /// One work order from the search response. workOrderDetails is not part of that response:
        /// getWorkOrder fills it from the used-articles call afterwards.
        /// </summary>
        private class workOrderResult {
            public int id { get; set; }
            public string workOrderSerial { get; set; }
            public DateTime createDate { get; set; }

            public workOrderDetail[] workOrderDetails { get; set; }

            public string name { get; set; }
            public decimal totalExVat {
                get {
                    // Sums Amount × OutputPrice − Discount per line and rounds to 2 decimals, so
                    // the discount counts once per line, not per unit. For example, 2 × 10.00 −
                    // 1.00 = 19.00 and 3 × 4.50 − 0 = 13.50 give 32.50. workOrderDetails must
                    // already be filled, because Sum throws on a null source.
                    return workOrderDetails.Sum(x => x.Amount * x.OutputPrice - x.Discount).Afronden(2);
                }
            }
        }


        /// <summary>
        /// One used-article line of a work order. Product is fetched separately per articleId, and
        /// only its basePrice is kept.
        /// </summary>
        private class workOrderDetail {
            public int articleId { get; set; }
            public productResult Product { get; set; }

            public decimal Amount { get; set; }
            public decimal OutputPrice { get; set; }
            public decimal Discount { get; set; }
        }

        private class productResult {
            public decimal basePrice { get; set; }
        }



        /// <summary>
        /// Runs the selected steps one after another, always in the order products, companies,
        /// sales, awaiting each before the next starts. With every flag false it only takes and
        /// releases the lock.
        /// </summary>
        public static async System.Threading.Tasks.Task Sync(Action<string> log, bool doProducts = false, bool doCompanies = false, bool doSales = false) {
        // The lock is held for at most one hour so that a crashed run cannot block later syncs for
        // ever. Only the run that took it releases it.
        var lockResult = ObjectLockBL.PutLock("BloxSync", null, new TimeSpan(1, 0, 0));
            // If the lock cannot be placed, for example because another run still holds it, the
            // message is logged and no step runs.
            if (lockResult.HasErrors) {
                log.Invoke(lockResult.Message);
            } else {
                if (doProducts) await SyncProducts(log);
                if (doCompanies) await SyncCompanies(log);
                if (doSales) await SyncSales(log);

                // The release sits after the steps rather than in a finally, so an exception that
                // escapes a step leaves the lock in place until its one-hour expiry.
                ObjectLockBL.ReleaseLock("BloxSync", null);
            }
        }

        /// <summary>
        /// Checks every setting the sync steps depend on and reports all failures in one go rather
        /// than stopping at the first. The result starts as a success, and each failed check adds
        /// an error with SetError. On failure it logs each message text (Item3 of a Messages entry)
        /// plus an abort line, and the caller returns without syncing.
        /// </summary>
        private static bool validateParameters(Action<string> log) {
            var result = new ActionResult() { IsSucces = true };

            if (ParameterBL.CompanyCountryId == 0) {
                result.SetError("Landcode is niet ingesteld");
            }

            if (ParameterBL.BloxApiApplicationId == 0 || string.IsNullOrEmpty(ParameterBL.BloxApiBaseAddress) || string.IsNullOrEmpty(ParameterBL.BloxApiToken)) {
                result.SetError("Api parameters niet ingesteld");
            }

            if (ParameterBL.BloxTemplateId == 0 || ParameterBL.BloxWorkOrderTypeId == 0) {
                result.SetError("TemplateId of WorkOrderTypeId niet ingesteld");
            }

            if (ParameterBL.DefaultPriceListId == 0) {
                result.SetError("Default prijslijst niet ingesteld");
            }

            if (ParameterBL.DefaultVatId == 0) {
                result.SetError("Default btw is niet ingesteld");
            } else {
                // A non-zero default VAT id is not enough: it must also exist in the cached VAT
                // table, because new prices are created with this id.
                var vat = Vat.Cache.Entities.FirstOrDefault(x => x.VatId == ParameterBL.DefaultVatId);
                if (vat == null) {
                    result.SetError($"Default btw id {ParameterBL.DefaultVatId} bestaat niet");
                }
            }

            if (result.HasErrors) {
                result.Messages.ForEach(x => log.Invoke(x.Item3));
                log.Invoke("Sync afgebroken, corrigeer eerst de foutieve parameters");
            }
            return result.IsSucces;
        }

        /// <summary>
        /// Checks the settings used by the point-of-sale work order flow: pulling a work order into
        /// a sale and marking it paid. Unlike validateParameters, it logs nothing and hands the
        /// errors back to the caller.
        /// </summary>
        public static DraviNix.GenericData.ActionResult ValidatePosParameters() {
            var result = new ActionResult();

            if (ParameterBL.BloxApiApplicationId == 0 || string.IsNullOrEmpty(ParameterBL.BloxApiBaseAddress) || string.IsNullOrEmpty(ParameterBL.BloxApiToken)) {
                result.SetError("Api parameters niet ingesteld");
            }

            if (ParameterBL.BloxProductIdWorkOrderToSalesTransaction == 0) {
                result.SetError("Werkbon artikel niet ingesteld (parameter #4307)");
            }

            if (string.IsNullOrEmpty(ParameterBL.BloxWorkOrderNumberFormat)) {
                result.SetError("Werkbon nummer formaat niet ingesteld (parameter #4306)");
            }

            if (ParameterBL.BloxWorkOrderPayedStatusId == 0) {
                result.SetError("Werkbon StatusId na kassaverkoop niet ingesteld (parameter #4308)");
            }

            // Here the check fails when the parameter is switched on; the rest of the checks fail
            // when a value is missing.
            if (ParameterBL.AllowAutoCloseSaleWithZeroBalance) {
                result.SetError("Parameter 'Sluit ticket automatisch als saldo te betalen 0 is' mag niet true zijn om werkbonnen te kunnen afrekenen (parameter #1024)");
            }

            return result;
        }

        private static async System.Threading.Tasks.Task SyncProducts(Action<string> log) {
            log.Invoke("Sync producten");
            if (validateParameters(log) == false) return;

            var handler = new HttpClientHandler();
            // Basic credentials: the application id is the user name and the API token is the
            // password. The same pattern is repeated for every Blox call in this class.
            handler.Credentials = new NetworkCredential(ParameterBL.BloxApiApplicationId.ToString(), ParameterBL.BloxApiToken);

            // currentStep names the stage in progress so that the catch block can report where an
            // exception happened.
            var currentStep = "Ophalen btw regimes";

            try {
                var lastProductSyncAsString = ParameterBL.GetValue(ParameterBL.ValueNames.BloxLastProductSync, new DraviNixMasterContext());
                // A missing sync point becomes DateTime.MinValue, so every product passes the date
                // filter and the whole catalogue is downloaded. A stored value is parsed with the
                // current culture by Convert.ToDateTime.
                var lastProductSync = !string.IsNullOrEmpty(lastProductSyncAsString) ? Convert.ToDateTime(lastProductSyncAsString) : DateTime.MinValue;
                logInCaseOfError.Add($"{DateTime.Now} lastproductsync: {lastProductSync}");

                var allBloxProducts = new List<Blox.Models.Product>();

                using var httpClient = new HttpClient(handler);

                // VAT regimes are loaded once per run and are used below to turn the base price
                // into a VAT-inclusive price.
                var vatRegimeData = await httpClient.GetStringAsync(ParameterBL.BloxApiBaseAddress + "/VatRegime/Search");
                var vatRegimes = JsonConvert.DeserializeObject<List<Blox.Models.VatRegime>>(vatRegimeData);
                logInCaseOfError.Add($"{DateTime.Now} downloaded {vatRegimes.Count} vat regimes");

                int skip = 0;
                int take = 100;

                // Pages are sorted by updateDate, newest first. Each page keeps items at or after
                // the sync point, and the loop stops on an empty page or when a page's last,
                // oldest item is older than that point. Example: with the sync point at 10:00, a
                // page from 12:00 to 10:30 is kept in full. The next page, from 10:20 to 09:50,
                // keeps only its items down to 10:00, and because 09:50 < 10:00 the loop ends.
                while (true) {
                    logInCaseOfError.Add($"{DateTime.Now} download products skip {skip} take {take}");

                    var requestUrl = $"{ParameterBL.BloxApiBaseAddress}/article/Search?onlyCommon=false&includeSingle=true&includeComposed=true&includeCategories=false&includeSupplierArticles=false&skip={skip}&take={take}&sortBy=updateDate&sortOrder=desc";

                    currentStep = $"Ophalen artikels #{skip + 1}: {requestUrl}";
                    var productData = await httpClient.GetStringAsync(requestUrl);

                    currentStep = $"Converteren json #{skip + 1}";
                    var bloxProducts = JsonConvert.DeserializeObject<List<Blox.Models.Product>>(productData);

                    // A null updateDate counts as MinValue, so such products are kept only on a
                    // full sync. Because the test is >=, the product saved last time sits exactly
                    // at the sync point and is processed again.
                    allBloxProducts.AddRange(bloxProducts.Where(x => (x.updateDate ?? DateTime.MinValue) >= lastProductSync));

                    if (bloxProducts.Count == 0 || (bloxProducts.Last().updateDate ?? DateTime.MinValue) < lastProductSync) break;
                    skip += take;
                }

                currentStep = $"Verwerken {allBloxProducts.Count } ontvangen producten";

             var priceListId = ParameterBL.DefaultPriceListId;
                logInCaseOfError.Add($"{DateTime.Now} pricelistid: {priceListId}");

                using var context = new DraviNixMasterContext();

                var productCategorien = context.ProductCategories.Include("ProductFamily.ProductDepartment").ToList();

                // After the reverse the list runs oldest first, so each successful save moves
                // lastProductSync forward in time.
                allBloxProducts.Reverse();
                foreach (var bloxProduct in allBloxProducts) {

                    // Codes longer than 20 characters are logged and skipped without touching the
                    // sync point.
                    if (bloxProduct.Code.Length > 20) {
                        log.Invoke($"Product met code {bloxProduct.Code} niet verwekt. Lengte code: {bloxProduct.Code.Length} - maximum is 20");
                        continue;
                    }

                    logInCaseOfError.Add($"{DateTime.Now} process blox product {bloxProduct.Code}");

                    // Products are matched on ProductCode equal to the Blox code. Prices and
                    // barcodes are loaded with the product because both are updated below; a new
                    // product gets empty collections so the lookups on them work.
                    var priravexProduct = context.Products.Include("Prices").Include("ProductBarcodes").FirstOrDefault(x => x.ProductCode == bloxProduct.Code);

                    if (priravexProduct == null) {
                        logInCaseOfError.Add($"{DateTime.Now} new priravex product");

                        priravexProduct = ProductBL.New();
                        priravexProduct.ProductCode = bloxProduct.Code;
                        priravexProduct.Prices = new List<MasterData.PriceListProduct>();
                        priravexProduct.ProductBarcodes = new List<ProductBarcode>();
                        context.Products.Add(priravexProduct);
                    } else {
                        logInCaseOfError.Add($"{DateTime.Now} camelon product exists");
                    }

                    // The name is cut to 50 characters, and an empty name falls back to the code.
                    // CommentInternal is set again below to the category list.
                    priravexProduct.Description = !string.IsNullOrEmpty(bloxProduct.Name) ? bloxProduct.Name.Truncate(50) : bloxProduct.Code;
                    priravexProduct.CommentInternal = bloxProduct.Description;

                    // The Blox article id is kept in the product's JSON data; SyncSales reads it
                    // back to post used articles. It is persisted by SerializeJSONData before the
                    // save.
                    priravexProduct.JSONDataAsDynamic.BloxArticleId = bloxProduct.Id;
                    priravexProduct.ProductCodeShort = bloxProduct.ExternalSupplierId;

                    logInCaseOfError.Add($"{DateTime.Now} process product category");

                    // This reverses the model's CategoryIds list in place. After the reversal, the
                    // first three usable ids become department, family and category, in that
                    // order.
                    bloxProduct.CategoryIds.Reverse();

                    // This local list, which hides the static cache of the same name, holds only
                    // this product's categories. getCategory still reads and fills the static
                    // cache.
                    var bloxCategories = new List<DraviNix.BL.Blox.Models.Product>();
                    foreach (var categoryId in bloxProduct.CategoryIds) {
                        // Id 0 is skipped, and a category that getCategory could not fetch (null)
                        // is left out, so a later id takes its place.
                        if (categoryId == 0) continue;
                        var bloxCategory = await getCategory(categoryId, httpClient);
                        if (bloxCategory != null) {
                            bloxCategories.Add(bloxCategory);
                        }
                        if (bloxCategories.Count == 3) break;
                    }
                    // Pads to exactly three levels with "Diversen" entries of id 0. Example: if
                    // only category 57 resolves, the levels are [57, Diversen, Diversen].
                    while (bloxCategories.Count < 3) {
                        bloxCategories.Add(new DraviNix.BL.Blox.Models.Product() { Name = "Diversen", Id = 0 });
                    }

                    // string.Join calls ToString on each of the three category models, and the
                    // result replaces the description stored above.
                    priravexProduct.CommentInternal = string.Join(" ; ", bloxCategories);

                    var id = bloxCategories[0].Id;
                    var name = bloxCategories[0].Name;
                    // A non-zero id matches on the external id. Id 0, the padding, matches on
                    // description, so every "Diversen" level reuses one record per level.
                    var productDepartment = context.ProductDepartments.FirstOrDefault(x => (id != 0 && x.ProductDepartmentIdExternal == id.ToString() || (id == 0 && x.Description == name)));
                    if (productDepartment == null) {
                        // The new department is not added to the context directly. It is only
                        // reachable through a family created below, which references it.
                        productDepartment = new ProductDepartment() { DeleteCOID=(int)DeleteStates.Active, Description = name, ProductDepartmentIdExternal = id.ToString() };
                    }
                    
                    id = bloxCategories[1].Id;
                    name = bloxCategories[1].Name;
                    var productFamily = context.ProductFamilies.FirstOrDefault(x => (id != 0 && x.ProductFamilyIdExternal == id.ToString()) || (id == 0 && x.Description == name));
                    if (productFamily == null) {
                        productFamily = new ProductFamily() { DeleteCOID = (int)DeleteStates.Active, Description = name, ProductDepartment = productDepartment, ProductFamilyIdExternal = id.ToString() };
                    }
                    
                    id = bloxCategories[2].Id;
                    name = bloxCategories[2].Name;
                    // An existing category found here keeps its own family; the family chosen
                    // above is attached only to a newly created category.
                    var productCategory = context.ProductCategories.FirstOrDefault(x => (id != 0 && x.ProductCategoryIdExternal == id.ToString() || (id == 0 && x.Description == name)));
                    if (productCategory == null) {
                        productCategory = new ProductCategory() { DeleteCOID = (int)DeleteStates.Active, Description = name, ProductFamily = productFamily, ProductCategoryIdExternal = id.ToString() };
                    }

                    priravexProduct.ProductCategory = productCategory;

                    // Only the default price list is updated. An existing price keeps its VatId,
                    // and only a newly created price gets the default VAT id.
                    if (priceListId != 0) {
                        var price = priravexProduct.Prices.FirstOrDefault(x => x.PriceListId == priceListId);
                        logInCaseOfError.Add($"{DateTime.Now} existing price id {price?.PriceListProductId}");

                        if (price == null) {
                            price = new MasterData.PriceListProduct() {
                                PriceListId = priceListId,
                                VatId = ParameterBL.DefaultVatId,
                            };
                            priravexProduct.Prices.Add(price);
                        }

                        var bloxVatRegime = vatRegimes.FirstOrDefault(x => x.id == (bloxProduct.VatRegime?.id ?? 0));
                        // An unknown or missing VAT regime counts as 0 %. Example: a base price of
                        // 10 with a 21 % rate gives 10 × 1.21 = 12.10, rounded to 2 decimals.
                        price.Price = Convert.ToDecimal((bloxProduct.BasePrice ?? 0) * (1 + (bloxVatRegime?.vatRate ?? 0) / 100)).Afronden(2);
                    }

                    if (!string.IsNullOrEmpty(bloxProduct.Ean)) {
                        logInCaseOfError.Add($"{DateTime.Now} add ean {bloxProduct.Ean}");

                        // The EAN is added only if no barcode with the same value exists. Existing
                        // barcodes are never removed.
                        if (!priravexProduct.ProductBarcodes.Exists(x => x.Barcode == bloxProduct.Ean)) {
                            priravexProduct.ProductBarcodes.Add(new ProductBarcode() { Barcode = bloxProduct.Ean, DeleteCOID = (int)DeleteStates.Active });
                        }
                    }

                    logInCaseOfError.Add($"{DateTime.Now} save to priravex {priravexProduct}");

                    // The JSON data is serialized and BeforeSave runs before each product is saved
                    // on its own, so a failed save does not undo the products saved before it.
                    priravexProduct.SerializeJSONData();
                    priravexProduct.BeforeSave();
                    var result = context.SaveChangesExtended(priravexProduct);

                    if (result.IsSucces) {
                        // Only a successful save moves the sync point to this product's
                        // updateDate.
                        lastProductSync = bloxProduct.updateDate ?? DateTime.MinValue;
                    }

                    log?.Invoke((result.IsSucces ? "Saved" : "Error") + " " + priravexProduct.ToString());

                    if (!result.IsSucces) log?.Invoke(result.Message.Replace("\r\n", " | "));

                    Debug.WriteLine($"{ DateTime.Now} {priravexProduct}");
                }

                // The sync point is stored only after the whole loop. An exception jumps to the
                // catch, which returns without storing it, so the next run starts from the old
                // point again.
                ParameterBL.SetGlobalValue(ParameterBL.ValueNames.BloxLastProductSync, lastProductSync, new DraviNixMasterContext());
            } catch (Exception ex) {
                log.Invoke("Fout opgetreden: " + ex.Message);
                if (ex.InnerException != null) log.Invoke(ex.InnerException.Message ?? "");
                log.Invoke("Stap: " + currentStep);
                // The whole trace list is written out, including any lines from earlier runs.
                logInCaseOfError.ForEach( x => log.Invoke(x));
                log.Invoke($"Sync is afgebroken");
                return;
            }

            log.Invoke("Producten afgewerkt");
        }

        /// <summary>
        /// Companies and contacts are pulled by the same generic method, each with its own sync
        /// point.
        /// </summary>
        private static async System.Threading.Tasks.Task SyncCompanies(Action<string> log) {
            log.Invoke("Sync bedrijven");
            if (validateParameters(log) == false) return;

            var handler = new HttpClientHandler();
            handler.Credentials = new NetworkCredential(ParameterBL.BloxApiApplicationId.ToString(), ParameterBL.BloxApiToken);

            var lastCompanySyncAsString = ParameterBL.GetValue(ParameterBL.ValueNames.BloxLastCompanySync, new DraviNixMasterContext());
            var lastCompanySync = !string.IsNullOrEmpty(lastCompanySyncAsString) ? Convert.ToDateTime(lastCompanySyncAsString) : DateTime.MinValue;
            var lastContactSyncAsString = ParameterBL.GetValue(ParameterBL.ValueNames.BloxLastContactSync, new DraviNixMasterContext());
            var lastContactSync = !string.IsNullOrEmpty(lastContactSyncAsString) ? Convert.ToDateTime(lastContactSyncAsString) : DateTime.MinValue;

            using var httpClient = new HttpClient(handler);
            lastCompanySync = await getCompanies<Blox.Models.Company>(log, lastCompanySync, httpClient);
            lastContactSync = await getCompanies<Blox.Models.Contact>(log, lastContactSync, httpClient);
            // getCompanies returns the incoming sync point when a page request fails, so storing
            // both values here leaves a failed pull where it was.
            ParameterBL.SetGlobalValue(ParameterBL.ValueNames.BloxLastCompanySync, lastCompanySync, new DraviNixMasterContext());
            ParameterBL.SetGlobalValue(ParameterBL.ValueNames.BloxLastContactSync, lastContactSync, new DraviNixMasterContext());

            log.Invoke("Bedrijven afgewerkt");
        }

        /// <summary>
        /// T's type name serves twice: as the URL segment and as the prefix of CompanyIdExternal.
        /// Example: Company id 42 is stored as "Company42", and Contact id 42 as "Contact42".
        /// SyncSales later splits these strings.
        /// </summary>
        private static async System.Threading.Tasks.Task<DateTime> getCompanies<T>(Action<string> log, DateTime lastCompanySync, HttpClient httpClient) where T : Blox.Models.ICompany {
            var companyOrContact = typeof(T).Name;

            var page = 0;
            var allBloxCompanies = new List<T>();
            while (true) {
                // Pages start at 1, because page is incremented before the first request.
                page++;
                var requestUrl = $"{ParameterBL.BloxApiBaseAddress}/{companyOrContact}/search?page={page}&pageSize=25&sortBy=updateDate&sortOrder=desc";
                try {
                    var companyData = await httpClient.GetStringAsync(requestUrl);
                    var bloxCompanies = JsonConvert.DeserializeObject<CompanyItems<T>>(companyData).items.ToList();

                    allBloxCompanies.AddRange(bloxCompanies.Where(x => (x.updateDate ?? DateTime.MinValue) >= lastCompanySync));

                    // The paging stops the same way as for products, but by page number with pages
                    // of 25. A failed request, as for products, processes nothing and keeps the
                    // sync point, so the next run fetches the same pages again.
                    if (bloxCompanies.Count == 0 || (bloxCompanies.Last().updateDate ?? DateTime.MinValue) < lastCompanySync) break;
                } catch (Exception ex) {
                    log.Invoke($"Onverwachte fout bij het ophalen van {companyOrContact}");
                    log.Invoke(ex.Message);
                    if (ex.InnerException != null) log.Invoke(ex.InnerException.Message);
                    return lastCompanySync;
                }
            }

            allBloxCompanies.Reverse();
            // Items are saved oldest first, each with its own context and try block. A failing
            // item is logged, the loop goes on, and the sync point is not moved for that item.
            foreach (var bloxCompany in allBloxCompanies) {
                try {
                    using var context = new DraviNixMasterContext();
                    var externalId = $"{companyOrContact}{bloxCompany.id}";
                    var PriravexCompany = context.Companies.Include("CompanyAddresses.AddressCompany").FirstOrDefault(x => x.CompanyIdExternal == externalId);
                    if (PriravexCompany == null) {
                        PriravexCompany = CompanyBL.New();
                        PriravexCompany.CompanyIdExternal = externalId;
                        context.Companies.Add(PriravexCompany);
                    }
                    PriravexCompany.Name = bloxCompany.name.Truncate(50);
                    PriravexCompany.Email = bloxCompany.email?.Truncate(50);
                    PriravexCompany.EmailInvoicing = bloxCompany.accountingEmail?.Truncate(50);
                    // Phone and mobile are joined with " | " after empty values are dropped, then
                    // cut to 50 characters. Example: "0123" and "" give "0123", and "0123" and
                    // "0456" give "0123 | 0456".
                    var phonenumbers = new string[] { bloxCompany.phone.MakeNullIfEmpty(), bloxCompany.mobile.MakeNullIfEmpty()};
                    PriravexCompany.Phone = string.Join(" | ", phonenumbers.Where(x => x != null)).Truncate(50);
                    PriravexCompany.VatNumber = bloxCompany.vatNumber?.Truncate(20);
                    PriravexCompany.IsSupplier = bloxCompany.type.id == 3;
                    // Only type id 3 sets IsSupplier and only type id 1 sets IsCustomer; any other
                    // type id leaves both false.
                    PriravexCompany.IsCustomer = bloxCompany.type.id == 1;

                    // The main address is the primary one if there is one; otherwise the first
                    // with the invoicing flag, then the contact flag, then the site flag, and
                    // finally simply the first address.
                    var bloxMainAddress = bloxCompany.addresses.FirstOrDefault(x => x.isPrimary);
                    if (bloxMainAddress == null) bloxMainAddress = bloxCompany.addresses.FirstOrDefault(x => x.flags.Any(y => y == "InvoicingAddress"));
                    if (bloxMainAddress == null) bloxMainAddress = bloxCompany.addresses.FirstOrDefault(x => x.flags.Any(y => y == "ContactAddress"));
                    if (bloxMainAddress == null) bloxMainAddress = bloxCompany.addresses.FirstOrDefault(x => x.flags.Any(y => y == "SiteAddress"));
                    if (bloxMainAddress == null) bloxMainAddress = bloxCompany.addresses.FirstOrDefault();

                    if (bloxMainAddress != null) {
                        PriravexCompany.Address = bloxMainAddress.street?.Truncate(50);
                        PriravexCompany.HouseNumber = bloxMainAddress.streetNumber;
                        PriravexCompany.Zip = bloxMainAddress.zipCode?.Truncate(15);
                        PriravexCompany.City = bloxMainAddress.city?.Truncate(50);
                        // The country is matched by name, ignoring case. With no match, the
                        // company keeps its current CountryId.
                        var country = context.Countries.FirstOrDefault(x => x.Name.ToLower() == bloxMainAddress.country.ToLower());
                        if (country != null) PriravexCompany.CountryId = country.CountryId;
                    }

                    PriravexCompany.SerializeJSONData();
                    // This first save stores the company before its extra addresses are attached.
                    // The save below decides the logged result and the sync point.
                    var r = context.SaveChangesExtended(PriravexCompany);

                    // extra addresses

                    foreach (var bloxAddress in bloxCompany.addresses) {
                        if (bloxAddress == bloxMainAddress) continue;
                        if (bloxAddress.IsEmpty) continue;

                        var companyAddress = PriravexCompany.CompanyAddresses.FirstOrDefault(x => (x.AddressCompany.Address ?? "") == (bloxAddress.street ?? "") && (x.AddressCompany.Zip ?? "") == (bloxAddress.zipCode ?? ""));
                        if (companyAddress == null) {
                            companyAddress = CompanyBL.CreateAddress();
                            companyAddress.AddressCompany = CompanyBL.New();
                            companyAddress.AddressCompany.Name = bloxCompany.name?.Truncate(50);
                            companyAddress.AddressCompany.Address = bloxAddress.street?.Truncate(50);
                            companyAddress.AddressCompany.HouseNumber = bloxAddress.streetNumber;
                            companyAddress.AddressCompany.Zip = bloxAddress.zipCode?.Truncate(15);
                            companyAddress.AddressCompany.City = bloxAddress.city?.Truncate(50);
                            companyAddress.SerializeJSONData();
                            PriravexCompany.CompanyAddresses.Add(companyAddress);
                        }
                    }

                    var result = context.SaveChangesExtended(PriravexCompany);
                    log.Invoke((result.IsSucces ? "Saved" : "Error") + " " + PriravexCompany.ToString());
                    if (!result.IsSucces) log.Invoke(result.Message.Replace("\r\n", " | "));
                    else {
                        // The sync point moves only when this second save succeeds.
                        lastCompanySync = bloxCompany.updateDate ?? DateTime.MinValue;
                    }
                } catch (Exception ex) {
                    log.Invoke("Fatale fout bij het wegschrijven van " + bloxCompany.name);
                    log.Invoke($"Message: " + ex.Message);
                    if (ex.InnerException != null) log.Invoke($"Inner exception: " + ex.InnerException.Message);
                    log.Invoke($"Stack trace: " + ex.StackTrace);
                }
            }
            return lastCompanySync;
        }


        /// <summary>
        /// Returns the category from the static cache, or fetches it as an article and caches it.
        /// Any failure in the request is swallowed and gives null, and nothing is cached then, so a
        /// later call tries again. Parents are resolved recursively only on the first fetch, and
        /// each parent is cached on the way.
        /// </summary>
        private static async System.Threading.Tasks.Task<Blox.Models.Product> getCategory(int categoryId, HttpClient httpClient) {
            var bloxCategory = bloxCategories.FirstOrDefault(x => x.Id == categoryId);

            if (bloxCategory == null) {
                var requestUrlCategory = $"{ParameterBL.BloxApiBaseAddress}/article/{categoryId}";
                try {
                    var categoryData = await httpClient.GetStringAsync(requestUrlCategory);
                    bloxCategory = JsonConvert.DeserializeObject<Blox.Models.Product>(categoryData);
                    bloxCategories.Add(bloxCategory);
                } catch (Exception) {
                }

                if (bloxCategory != null && bloxCategory.ParentId.HasValue) {
                    bloxCategory.Parent = await getCategory(bloxCategory.ParentId.Value, httpClient);
                }
            }

            return bloxCategory;
        }

        /// <summary>
        /// Sends each local sales transaction with an id above the stored one, in ascending order,
        /// as a Blox work order. It then adds the Blox-linked lines as used articles and sets a
        /// paid or unpaid status.
        /// </summary>
        private static async System.Threading.Tasks.Task SyncSales(Action<string> log) {
            if (validateParameters(log) == false) return;

            log.Invoke($"Start sync verkopen");

            var handler = new HttpClientHandler();
            handler.Credentials = new NetworkCredential(ParameterBL.BloxApiApplicationId.ToString(), ParameterBL.BloxApiToken);

            var httpClient = new HttpClient(handler);
            using var context = new DraviNixMasterContext();
            // Convert.ToInt32 turns a null value into 0, so without a stored id every transaction
            // is selected.
            var lastSalesTransactionIdSent = Convert.ToInt32(ParameterBL.GetValue(ParameterBL.ValueNames.BloxLastSalesTransactionSent, context));
            var salesTransactionToSend = context.SalesTransactions.Include("SalesTransactionDetails.Product").Include("Customer")
                .Where(x => x.SalesTransactionId > lastSalesTransactionIdSent).OrderBy(x => x.SalesTransactionId).ToList();

            if (salesTransactionToSend.Count == 0) {
                log.Invoke($"Geen verkopen");
                return;
            }

            foreach (var salesTransaction in salesTransactionToSend) {
                // Counter-bookings for invoicing are skipped, and the sync point is not stored for
                // them.
                if (salesTransaction.SalesTransactionStateCOID == (int)SalesTransactionStates.CounterBookingForInvoicing) continue;

                log.Invoke($"Kasverkoop {salesTransaction}");

                var workOrder = new WorkOrder() {
                    ExternalReference = salesTransaction.ToString(),
                    TypeId = ParameterBL.BloxWorkOrderTypeId,
                    TemplateId = ParameterBL.BloxTemplateId,
                    Description = "Kasverkopen",
                    Name = $"Winkelverkoop #{salesTransaction}",

                    Date = salesTransaction.TransactionDateTime,
                    Time = salesTransaction.TransactionDateTime,

                    MigrationId = "",
                };

                // The customer's external id comes either from the customer itself or from the
                // company that owns it as an extra address.
                if (salesTransaction.CustomerId != null) {
                    var companyIdExternal = salesTransaction.Customer.CompanyIdExternal;
                    if (string.IsNullOrEmpty(companyIdExternal)) {
                        var companyAddress = context.CompanyAddresses.Include("AddressCompany").FirstOrDefault(x => x.AddressCompanyId == salesTransaction.Customer.CompanyId);
                        companyIdExternal = companyAddress?.Company.CompanyIdExternal;
                    }


                    if (!string.IsNullOrEmpty(companyIdExternal)) {
                        // Both prefixes written by getCompanies, "Company" and "Contact", are 7
                        // characters long, so Substring(7) leaves the Blox id. Example:
                        // "Contact42" gives 42, and since it does not start with "company" it
                        // becomes InvoiceContactId.
                        var idExternal = Convert.ToInt32(companyIdExternal.Substring(7));
                        if (companyIdExternal.StartsWith("company", StringComparison.OrdinalIgnoreCase)) workOrder.InvoiceCompanyId = idExternal;
                        else workOrder.InvoiceContactId = idExternal;
                    }
                }



                var request = new HttpRequestMessage(HttpMethod.Post, ParameterBL.BloxApiBaseAddress + "/workOrder");
                var payload = JsonConvert.SerializeObject(workOrder);
                var content = new StringContent(
                    JsonConvert.SerializeObject(workOrder),
                    null,
                    "application/json");
                request.Content = content;

                var response = await httpClient.SendAsync(request);
                // Only status 201 Created counts as success. On any other status the loop stops
                // without storing the sync point, so this transaction and the ones after it are
                // sent on the next run.
                if (!response.StatusCode.ToString().Equals("Created")) {
                    log.Invoke($"Fout bij het versturen van de verkoop");
                    log.Invoke(response.ReasonPhrase);
                    log.Invoke("payload: " + payload);
                    log.Invoke(request.RequestUri.ToString());
                    break;
                }

                var responseBody = await response.Content.ReadAsStringAsync();
                dynamic responseData = JsonConvert.DeserializeObject(responseBody);
                // The new work order's id comes from the response body and links the used articles
                // to it.
                var workOrderId = (int)responseData.id;

                foreach (var salesTransactionDetail in salesTransaction.SalesTransactionDetails) {
                    // Products never synced from Blox, such as the work order article itself, carry no Blox article.
                    if (!salesTransactionDetail.ProductId.HasValue || (int?)salesTransactionDetail.Product.JSONDataAsDynamic.BloxArticleId == null) continue;

                    var workOrderArticle = new WorkOrderArticle();
                    workOrderArticle.WorkOrderId = workOrderId;
                    workOrderArticle.ArticleId = (int)salesTransactionDetail.Product.JSONDataAsDynamic.BloxArticleId;
                    // Convert.ToInt32 rounds the quantity to the nearest whole number, with halves
                    // going to the even number: 2.5 becomes 2 and 3.5 becomes 4.
                    workOrderArticle.Amount = Convert.ToInt32(salesTransactionDetail.Quantity);

                    var detailRequest = new HttpRequestMessage(HttpMethod.Post, ParameterBL.BloxApiBaseAddress + "/workOrder/AddUsedArticle");

                    var detailContent = new StringContent(
                        JsonConvert.SerializeObject(workOrderArticle),
                        null,
                        "application/json");
                    detailRequest.Content = detailContent;

                    var resultDetail = await httpClient.SendAsync(detailRequest);
                    var detailResponseBody = await resultDetail.Content.ReadAsStringAsync();
                    // A rejected line stops the sync before the sync point is saved, as a rejected
                    // work order does, so the transaction is sent again on the next run.
                    if (!resultDetail.IsSuccessStatusCode) {
                        log.Invoke($"Fout bij het versturen van een artikel van de verkoop");
                        log.Invoke(resultDetail.ReasonPhrase);
                        log.Invoke(detailResponseBody);
                        return;
                    }
                }

                // The status is set only when both the paid and the unpaid status ids are
                // configured. A transaction counts as paid when, after CalculateTotals, the amount
                // paid equals the amount to pay. The result of the status call is not checked.
                if (ParameterBL.BloxWorkOrderPayedStatusId != 0 && ParameterBL.BloxWorkOrderNotPayedStatusId != 0) {
                    SalesTransactionBL.CalculateTotals(salesTransaction);
                    var isPayed = salesTransaction.TotalPayed == salesTransaction.TotalAmountToPay;
                    var workOrderStatusId = isPayed ? ParameterBL.BloxWorkOrderPayedStatusId : ParameterBL.BloxWorkOrderNotPayedStatusId;
                    var bloxService = new BloxService();
                    var result = bloxService.UpdateWorkOrderState(workOrderId, workOrderStatusId);

                }

                // The sync point is stored after every transaction, so a later failure sends only
                // that transaction and the ones after it again.
                ParameterBL.SetGlobalValue(ParameterBL.ValueNames.BloxLastSalesTransactionSent, salesTransaction.SalesTransactionId, context);
            }

            // The count is the number of transactions selected, including any that were skipped.
            log.Invoke($"Einde sync {salesTransactionToSend.Count} verkopen");
        }

        /// <summary>
        /// Blocks on each call with .Result. It searches by term, then requires an exact serial
        /// match, and returns null when none matches. For a match it loads the used-article lines
        /// and then each article, to read its basePrice; lines with articleId 0 keep a null
        /// Product.
        /// </summary>
        private workOrderResult getWorkOrder(string WorkOrderNumber, ILog log = null) {
            var handler = new HttpClientHandler();
            handler.Credentials = new NetworkCredential(ParameterBL.BloxApiApplicationId.ToString(), ParameterBL.BloxApiToken);

            var httpClient = new HttpClient(handler);
            var requestUrl = ParameterBL.BloxApiBaseAddress + "/workOrder/Search?SearchTerm=" + WorkOrderNumber;
            if (log != null) log.Debug("Get " + requestUrl);

            var workOrderresultAsString = httpClient.GetStringAsync(requestUrl).Result;
            if (log != null) log.Debug("Result: " + workOrderresultAsString);

            var workOrders = JsonConvert.DeserializeObject<workOrdersResult>(workOrderresultAsString);

            var workOrder = workOrders.items.FirstOrDefault(x => x.workOrderSerial == WorkOrderNumber);

            if (workOrder != null) {
                // co get work order article(s)
                requestUrl = $"{ParameterBL.BloxApiBaseAddress}/workOrder/GetUsedArticles?id={workOrder.id}";

                if (log != null) log.Debug("Get " + requestUrl);
                var result = httpClient.GetStringAsync(requestUrl).Result;
                if (log != null) log.Debug("Result: " + result);
                workOrder.workOrderDetails = JsonConvert.DeserializeObject<workOrderDetail[]>(result);

                foreach (var bloxWorkOrderDetail in workOrder.workOrderDetails) {
                    if (bloxWorkOrderDetail.articleId == 0) continue;

                    // get complete product
                    requestUrl = $"{ParameterBL.BloxApiBaseAddress}/article/{bloxWorkOrderDetail.articleId}";

                    result = httpClient.GetStringAsync(requestUrl).Result;
                    if (log != null) log.Debug("Result: " + result);
                    bloxWorkOrderDetail.Product = JsonConvert.DeserializeObject<productResult>(result);
                };
            }

            return workOrder;
        }

        /// <summary>
        /// Returns an empty string on success, or a message to show the user. A fetch error is
        /// logged and reported as a technical fault.
        /// </summary>
        public string AddWorkOrderToSalesTransaction(string text, SalesTransactionBL salesTransactionBL, ILog log) {
            workOrderResult bloxWorkOrder = null;
            try {
                bloxWorkOrder = getWorkOrder(text, log);
            } catch (Exception ex) {
                log.Error("Fout bij het ophalen van werbon " + text, ex);
                return "Werkbon kan niet worden opgehaald (technische fout)";
            }

            if (bloxWorkOrder == null) return "Werkbon bestaat niet";

            salesTransactionBL.TryAddComment($"Werkbon {text} van {bloxWorkOrder.createDate}");
            // Adds the configured work order product, then gives it the work order total,
            // excluding VAT, as its price and the work order name as its description.
            salesTransactionBL.TryAddProduct(ParameterBL.BloxProductIdWorkOrderToSalesTransaction, "");
            salesTransactionBL.TryApplyPrice(bloxWorkOrder.totalExVat.ToString("0.00"), IsPriceVatIncl: false);

            salesTransactionBL.TryApplyDescription(bloxWorkOrder.name);

            // The number is stored on the selected line, which is expected to be the product just
            // added. UpdateWorkOrderState can later mark it paid.
            salesTransactionBL.SalesTransaction.SalesTransactionDetails[salesTransactionBL.SelectedLineNumber].BloxWorkOrderPayed = text;


            return "";
        }


        /// <summary>
        /// Each number is looked up and set to the paid status. A missing order or a failed update
        /// adds that number as an error, and the loop still goes on to the next number.
        /// </summary>
        public ActionResult UpdateWorkOrderState(List<string> bloxWorkOrdersPayed) {
            var result = new ActionResult();

            foreach (var bloxWorkOrderNumber in bloxWorkOrdersPayed) {
                var bloxWorkOrder = getWorkOrder(bloxWorkOrderNumber);
                if (bloxWorkOrder == null || bloxWorkOrder.id == 0) {
                    result.SetError(bloxWorkOrderNumber);
                } else {
                    var updateResult = this.UpdateWorkOrderState(bloxWorkOrder.id, ParameterBL.BloxWorkOrderPayedStatusId);
                    if (updateResult.HasErrors) {
                        result.SetError(bloxWorkOrderNumber);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sends a blocking PUT with an empty body. Only 200 OK counts as success; any other status
        /// is reported by name.
        /// </summary>
        public ActionResult UpdateWorkOrderState(int WorkOrderId, int WorkOrderStatusId) {
            var result = new ActionResult();

            var handler = new HttpClientHandler();
            handler.Credentials = new NetworkCredential(ParameterBL.BloxApiApplicationId.ToString(), ParameterBL.BloxApiToken);

            var httpClient = new HttpClient(handler);
            var content = new StringContent("");
            var httpResult = httpClient.PutAsync($"{ParameterBL.BloxApiBaseAddress}/workOrder/ChangeStatus?ownerId={WorkOrderId}&statusId={WorkOrderStatusId}", content).Result;
            if (httpResult.StatusCode != HttpStatusCode.OK) {
                result.SetError($"Error status {httpResult.StatusCode}");
            }

            return result;
        }

    }
}
