/*
 * Manages stock-count inventories per warehouse: creating and validating them, adding count lines,
 * importing counts from Excel, saving through StockBL and closing them. Each count is an
 * InventoryProduct line, and its InventoryProductType decides how it combines with earlier lines
 * when GetProducts totals counts per product. GetProducts also fills theoretical and current stock
 * from two StockBL lookups split at the inventory's DateFrom. GetActiveInventory finds the open
 * inventory for a warehouse or adds a new one without saving it. ImportFromExcel reads the column
 * layout that GenerateTemplate writes and writes a status back on each row.
 */
using DevExpress.Spreadsheet;
using DevExpress.XtraPrintingLinks;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using DevExpress.XtraSpreadsheet;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;

namespace DraviNix.BL
{
    public class InventoryBL
    {
        /// <summary>
        /// Shared by all instance methods; the entities they load or add stay tracked by this
        /// context until something saves it.
        /// </summary>
        private DraviNixMasterContext context;

        public InventoryBL(DraviNixMasterContext draviNixMasterContext)
        {
            context = draviNixMasterContext;
        }

        public void Delete(Inventory currentEntity)
        {
            context.SaveChanges();
        }

        public static ActionResult Validate(Inventory currentEntity)
        {
            // Eerst lege regels verwijderen
            currentEntity.InventoryProducts.RemoveAll(x => x.IsEmpty);

            // The checks run after empty lines have been removed, so the product check sees only
            // lines with content. That removal changes the entity even when validation fails.
            // Every failing check is recorded, not just the first one.
            var result = new ActionResult()
            {
                IsSucces = true
            };
            if (string.IsNullOrEmpty(currentEntity.Description)) { result.SetError(nameof(currentEntity.Description), "Omschrijving mag niet leeg zijn."); }
            if (currentEntity.InventoryTypeCOID == 0) { result.SetError(nameof(currentEntity.InventoryTypeCOID), "Type inventaris opgeven aub"); }
            if (currentEntity.WarehouseId == 0) { result.SetError(nameof(currentEntity.WarehouseId), "Magazijn opgeven aub"); }
            // An empty key attaches this error to the inventory as a whole rather than to one
            // field.
            if (currentEntity.InventoryProducts.Any(x => x.ProductId == 0)) { result.SetError("", TextBL.GetText("InventoryIncompletDetails", "Er zijn tellingen waarvan het artikel niet geselecteerd is")); }
            return result;

        }
        public Inventory Create()
        {
            Inventory inventory = new Inventory()
            {
                Description = "Nieuw Inventory",
                DateFrom = DateTime.Today,
                DateTo = DateTime.Today,
                InventoryStateCOID = (int)InventoryStates.New,
                InventoryProducts = new List<InventoryProduct>()
            };
            // A warehouse is filled in only when exactly one exists; otherwise WarehouseId is left
            // for the user, and Validate rejects a value of 0.
            if (context.Warehouses.Count() == 1)
                inventory.WarehouseId = context.Warehouses.First().WarehouseId;
            return inventory;
        }

        /// <summary>
        /// Chooses the zone for a new line: if the warehouse has no zones, a new zone from
        /// WarehouseBL.CreateZone named "Default zone" is used. If it has exactly one zone, that
        /// zone is used. If it has two or more, the zone is left unset for the caller to choose.
        /// </summary>
        public InventoryProduct CreateDetail(Warehouse warehouse, InventoryProductTypes InventoryProductType = InventoryProductTypes.NormalCounting)
        {

            InventoryProduct detail = new InventoryProduct();
            
            // The loaded zones are stored on the warehouse, so later calls, such as one per import
            // row, reuse them without another query.
            if (warehouse.WarehouseZones == null)
                warehouse.WarehouseZones = context.WarehouseZones.Where(z => z.WarehouseId == warehouse.WarehouseId).ToList();

            if (warehouse.WarehouseZones.Count == 0)
            {
                WarehouseZone defaultZone = WarehouseBL.CreateZone(warehouse);
                defaultZone.Description = "Default zone";
                detail.WarehouseZone = defaultZone;
            }
            else if (warehouse.WarehouseZones.Count == 1)
            {
                detail.WarehouseZone = warehouse.WarehouseZones.First();
            }
            detail.InventoryProductType = InventoryProductType;
            return detail;
        }

        /// <summary>
        /// Opslaan, verzamelt ook alle Inventory mutaties
        /// </summary>
        public ActionResult Save(Inventory inventory)
        {
            // Runs before the save, so anything StockBL.Process records on the context is written
            // by the same SaveChangesExtended call.
            StockBL.Process(inventory, context);

            var result = context.SaveChangesExtended(inventory);

            return result;

       }

        public Inventory GetActiveInventory(int SelectedWarehouseId)
        {
            // Matches an inventory in state New for this warehouse whose date range includes
            // today. The Include path also loads its lines and their products.
            Inventory inventory = context.Inventories.Include("InventoryProducts.Product").FirstOrDefault(x => x.DateFrom <= DateTime.Today
            && x.DateTo >= DateTime.Today
            && x.InventoryStateCOID == (int)InventoryStates.New
            && x.WarehouseId == SelectedWarehouseId);

            if (inventory == null)
            {
                // Create may already have set a WarehouseId when only one warehouse exists; it is
                // overwritten with the requested one. The end date is one month ahead, and
                // AddMonths clamps it to the last day of a shorter month.
                inventory = Create();
                inventory.DateFrom = DateTime.Today;
                inventory.DateTo = DateTime.Today.AddMonths(1);
                inventory.Description = string.Format("Inventaris gestart op {0}", DateTime.Today);
                inventory.InventoryStateCOID = (int)InventoryStates.New;
                inventory.InventoryTypeCOID =(int) InventoryTypes.ByWarehouse;
                inventory.WarehouseId = SelectedWarehouseId;
                // The new inventory is only added to the context, not saved; it is written by a
                // later Save or SaveChanges.
                context.Inventories.Add(inventory);
            }
            return inventory;
        }

        public ActionResult TryCloseInventory(Inventory SelectedInventory)
        {
            var result = new ActionResult();
            // Only canceled and ended inventories are refused. Any other state is moved to Ended.
            if (SelectedInventory.InventoryState == InventoryStates.Canceled)
            {
                result.SetError("Inventaris werd reeds geannuleerd");
            }
            else if (SelectedInventory.InventoryState == InventoryStates.Ended)
            {
                result.SetError("Inventaris werd reeds afgesloten");
            }

            if (!result.HasErrors)
            {
                SelectedInventory.InventoryStateCOID = (int)InventoryStates.Ended;
                // Looks up the Code by key using the new state value, so the navigation property
                // matches InventoryStateCOID before saving.
                SelectedInventory.InventoryStateCode = context.Codes.Find(SelectedInventory.InventoryStateCOID);
                result.IsSucces = true;
                // Marking the entity Modified attaches it if it is detached, so the state change
                // is written even when another context loaded it.
                context.Entry(SelectedInventory).State = System.Data.Entity.EntityState.Modified;
                context.SaveChanges();
            }
            return result;
        }

        /// <summary>
        /// Writes only the header row, row 0, with status, product code, optional description and
        /// quantity in columns 0 to 3. ImportFromExcel starts reading at row 1.
        /// </summary>
        public static void GenerateTemplate(string FileName)
        {
            SpreadsheetControl spreadsheetControl = new SpreadsheetControl();
            int r = 0;
            spreadsheetControl.ActiveWorksheet.Cells[r, 0].SetValue("Import status");
            spreadsheetControl.ActiveWorksheet.Cells[r, 1].SetValue("Artikel code");
            spreadsheetControl.ActiveWorksheet.Cells[r, 2].SetValue("Omschrijving (niet verplicht)");
            spreadsheetControl.ActiveWorksheet.Cells[r, 3].SetValue("Aantal");
            spreadsheetControl.SaveDocument(FileName);
        }

        public IEnumerable<Product> GetProducts(Inventory CurrentEntity)
        {
            var prods = context.Products.Include("ProductSuppliers")
                .Where(x => x.DeleteCOID == (int)DeleteStates.Active)
                .OrderBy(x => x.ProductCode);
            List<Product> PList = prods.ToList();

            // The first lookup passes default before DateFrom and the second passes DateFrom
            // before default. Their Item2 values become QuantityTheoreticalStock and
            // QuantityTransactionsAfterInventoryStart.
            var prevStock = StockBL.GetStocksituation(CurrentEntity.WarehouseId, default, CurrentEntity.DateFrom);
            var laterStock = StockBL.GetStocksituation(CurrentEntity.WarehouseId, CurrentEntity.DateFrom, default);

            foreach (Product product in PList)
            {
                // Cleared on every call so totals are rebuilt from the lines; a product with no
                // lines keeps a null count, not 0.
                product.QuantityTotalCounted = default;
                foreach (InventoryProduct detail in CurrentEntity.InventoryProducts.Where(x => x.ProductId == product.ProductId))
                {
                    // Lines are applied in list order. For example, Normal 5, Normal 3, Restart 4,
                    // Normal 2 gives 5, then 8, then 4, then 6, and a later ResetToZero sets the
                    // total to 0. Any other type leaves the total unchanged.
                    switch (detail.InventoryProductType)
                    {
                        case InventoryProductTypes.NormalCounting:
                            product.QuantityTotalCounted = (product.QuantityTotalCounted ?? 0m) + detail.Quantity;
                            break;

                        case InventoryProductTypes.RestartCounting:
                            product.QuantityTotalCounted = detail.Quantity;
                            break;
                        
                        case InventoryProductTypes.ResetToZero:
                            product.QuantityTotalCounted = 0m;
                            break;
                    }
                }
                // A product missing from a lookup counts as 0.
                product.QuantityTheoreticalStock = prevStock.FirstOrDefault(x => x.Item1 == product.ProductId)?.Item2 ?? 0;
                product.QuantityTransactionsAfterInventoryStart = laterStock.FirstOrDefault(x => x.Item1 == product.ProductId)?.Item2 ?? 0;
                // Example: a theoretical stock of 10 plus -3 in later transactions gives a current
                // stock of 7.
                product.QuantityCurrentStock = product.QuantityTheoreticalStock+ product.QuantityTransactionsAfterInventoryStart;
            }

            return PList;
        }

        /// <summary>
        /// Considers only active, stock-managed products and returns those with positive stock at
        /// the cutoff date.
        /// </summary>
        public List<Product> GetStockSituation(int WarehouseId, DateTime CutOffDate)
        {
            var prods = context.Products.Include("ProductSuppliers").Include(nameof(ProductView)).Include(nameof(Product.ProductStocks))
                .Where(x => x.DeleteCOID == (int)DeleteStates.Active && x.IsStockManaged)
                .OrderBy(x => x.ProductCode);
            List<Product> PList = prods.ToList();

            // This lookup starts from the day after the cutoff, so movements on the cutoff date
            // itself are not subtracted.
            var PrevDayStock = StockBL.GetStocksituation(WarehouseId, CutOffDate.AddDays(1d));
            foreach (Product product in PList)
            {
                // A product without movements after the cutoff keeps its physical stock in the warehouse.
                product.QuantityStockAtSelectedDate = (product.ProductStocks.FirstOrDefault(x => x.WarehouseId == WarehouseId)?.PhysicalStockQuantity ?? 0) - (PrevDayStock.FirstOrDefault(x => x.Item1 == product.ProductId)?.Item2 ?? 0);
            }

            // Products at zero or below are left out. For example, a physical stock of 12 minus a
            // later Item2 of 5 gives 7 and is kept, while 4 minus 4 is dropped.
            List<Product> ExistingStock = PList.Where(x => x.QuantityStockAtSelectedDate > 0m).ToList();

            return ExistingStock;
        }

        /// <summary>
        /// If the file cannot be opened, the error is returned and no lines are added.
        /// </summary>
        public ActionResult ImportFromExcel(string FileName, Inventory inventory)
        {

            var result = new ActionResult();
            SpreadsheetControl spreadsheetControl = new SpreadsheetControl();
            try
            {
                spreadsheetControl.LoadDocument(FileName);
            }
            catch (Exception ex)
            {
                result.SetError("", "Kan het excel bestand niet openen - " + ex.Message);
            }

            if (!result.HasErrors)
            {
                try
                {
                    // Loads the warehouse when it is missing or does not match WarehouseId,
                    // because CreateDetail picks zones from it. If no warehouse matches, First
                    // throws and the catch below reports it.
                    if (inventory.Warehouse == null || inventory.Warehouse.WarehouseId != inventory.WarehouseId)
                        inventory.Warehouse = context.Warehouses.First(wh => wh.WarehouseId == inventory.WarehouseId);

                    // r is incremented before each read, so reading starts at row 1, below the
                    // template header.
                    int r = 0;
                    while (true)
                    {
                        r++;

                        // Lees artikel code
                        string productCode = spreadsheetControl.ActiveWorksheet.Cells[r, 1].Value.ToString();

                        // Lege cel? Stop met lezen
                        if (string.IsNullOrEmpty(productCode))
                        {
                            // Reading stops at the first row with an empty product code, so rows
                            // after a gap are never imported.
                            break;
                        }

                        // Bepaal artikelnr 
                        Product product = context.Products.FirstOrDefault(p => p.ProductCode == productCode);

                        // Artikel bestaat niet? Foutmelding
                        if (product == null)
                        {
                            // Rows with an unknown product code get a status and are skipped; the
                            // import carries on with the next row.
                            spreadsheetControl.ActiveWorksheet.Cells[r, 0].SetValue("Artikel onbekend");
                            continue;
                        }

                        // Aantal leeg of foutieve waarde?
                        if (!spreadsheetControl.ActiveWorksheet.Cells[r, 3].Value.IsNumeric)
                        {
                            spreadsheetControl.ActiveWorksheet.Cells[r, 0].SetValue("Ongeldig aantal");
                            continue;
                        }

                        // Aantal
                        double quantity = spreadsheetControl.ActiveWorksheet.Cells[r, 3].Value.NumericValue;

                        // A quantity of zero is accepted; only negative values are rejected.
                        if (quantity < 0)
                        {
                            spreadsheetControl.ActiveWorksheet.Cells[r, 0].SetValue("Aantal is negatief");
                            continue;
                        }

                        // Every row becomes its own NormalCounting line, so a product listed on
                        // two rows is summed in GetProducts.
                        InventoryProduct newDetail = this.CreateDetail(inventory.Warehouse,InventoryProductTypes.NormalCounting);
                        newDetail.ProductId = product.ProductId;
                        newDetail.Product = product;

                        newDetail.Quantity = Convert.ToDecimal(quantity);
                        inventory.InventoryProducts.Add(newDetail);
                        spreadsheetControl.ActiveWorksheet.Cells[r, 0].SetValue("Ok");
                    }
                    // Opslaan
                    spreadsheetControl.SaveDocument();
                    // The loaded file has already been saved in place with the status column
                    // filled; success is set only after that save.
                    result.IsSucces = true;
                }
                catch (Exception ex)
                {
                    // Lines added before the exception stay in inventory.InventoryProducts, and
                    // the file is not saved.
                    result.SetError("", "Er is een fout opgetreden tijdens het importeren - " + ex.Message);
                }
            }
            return result;
        }
    }
}
