/*
 * Copies master-database tables into the local POS database and exchanges vouchers, sales and
 * stock with the master. Sync runs the steps in a fixed order: global parameters first, then each
 * table through the generic SyncTable, then VAT rates, price-list prices, vouchers, sales and
 * stock. SyncTable pulls only master rows whose RowVersion is above the highest one stored
 * locally, and saves each row in its own context. Optional per-table callbacks can change a row or
 * skip it before it is saved. Errors are written through the Log event and swallowed, so a failing
 * step does not stop the steps after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Reflection;
using System.Data.Entity.Migrations;
using log4net;
using DraviNix.GenericData;
using DraviNix.Data;

namespace DraviNix.BL
{
	public class SyncBL
	{
		/// <summary>
		/// Every progress and error line goes through this event, timestamped when it is raised;
		/// with no subscriber the messages are dropped.
		/// </summary>
		public delegate void LogDelegate(DateTime LogDateTime, string LogText);
		public event LogDelegate Log;

		/// <summary>
		/// Used by the voucher, price-list, VAT and parameter steps and by the skip checks;
		/// SyncTable writes its rows through separate short-lived contexts instead.
		/// </summary>
		DraviNixContext LocalContext = null;
		MasterData.DraviNixMasterContext MasterContext = null;
		
		public SyncBL(DraviNixContext LocalContext, MasterData.DraviNixMasterContext MasterContext)
		{
			this.LocalContext = LocalContext;
			this.MasterContext = MasterContext;
			// Master queries such as the full voucher scan and the sales transfer may take up to
			// three minutes before timing out.
			MasterContext.Database.CommandTimeout = 180; // seconds
		}

		/// <summary>
		/// Adds one error for each of the three parameters that is still zero, so the caller gets
		/// all missing settings at once rather than only the first.
		/// </summary>
		public static GenericData.ActionResult CheckParameters()
		{
			GenericData.ActionResult ar = new GenericData.ActionResult();
			if (ParameterBL.CompanyCountryId == 0) ar.SetError("", "Default land is niet ingesteld in de parameters.");
			if (ParameterBL.DefaultVatId == 0) ar.SetError("", "Default btwcode is niet ingesteld in de parameters.");
			if (ParameterBL.CurrencyId == 0) ar.SetError("", "Default muntcode is niet ingesteld in de parameters.");
			return ar;
		}

		/// <summary>
		/// Any exception not caught by a step ends the run at that point, is logged with its first
		/// inner exception, and is not rethrown; the end message is written either way.
		/// </summary>
		public void Sync(ILog logger)
		{
			LogWrite("Synchronisatie start");
			try
			{
				SyncGlobalParameters(); // the global parameters influence the next tables, so need to sync first


				SyncTable<Data.Code, MasterData.Code>("CodeId");
                SyncTable<Data.ProductDepartment, MasterData.ProductDepartment>("ProductDepartmentId");
                SyncTable<ProductFamily, MasterData.ProductFamily>("ProductFamilyId");
				SyncTable<ProductCategory, MasterData.ProductCategory>("ProductCategoryId");
				SyncTable<Data.Language, MasterData.Language>("LanguageId");
				SyncTable<Data.Money, MasterData.Money>("MoneyId");
				SyncTable<Data.PaymentMethod, MasterData.PaymentMethod>("PaymentMethodId");
				SyncTable<Data.PriceList, MasterData.PriceList>("PriceListId");
				SyncTable<Data.User, MasterData.User>("UserId");
				SyncTable<Data.Vat, MasterData.Vat>("VatId");
				// Only roles linked to a sales action are copied, and user roles are limited to
				// those roles.
				SyncTable<Data.Role, MasterData.Role>("RoleId", null, null, MasterContext.Set<MasterData.Role>().Where(r => r.AssociatedSalesAction.HasValue));
				SyncTable<Data.UserRole, MasterData.UserRole>("UserRoleId", null, null, MasterContext.Set<MasterData.UserRole>().Where(r => r.Role.AssociatedSalesAction.HasValue));
				// When this parameter is off, products, barcodes, price-list lines and BOMs are
				// left as they are locally, and the later checks see only the products already
				// present.
				if (ParameterBL.SyncProductsAndPricesWithPos)
				{
					// Eager-loads the category, family and collection data that processProduct
					// reads for every product.
					SyncTable<Data.Product, MasterData.Product>("ProductId", null, processProduct, MasterContext.Set<MasterData.Product>()
						.Include(nameof(MasterData.Product.ProductCategory) + "." + nameof(MasterData.ProductCategory.ProductFamily))
						.Include(nameof(MasterData.Product.ProductAttributes))
						.Include(nameof(MasterData.Product.ProductCollections)));
					SyncTable<Data.ProductBarcode, MasterData.ProductBarcode>("ProductBarcodeId", null, processBarcode);
					SyncTable<Data.PriceListProduct, MasterData.PriceListProduct>("PriceListProductId", null, processPriceListProduct);
					SyncTable<Data.ProductBom, MasterData.ProductBom>("ProductBomId", null, processProductBom);
				}
				SyncTable<Data.CommercialAction, MasterData.CommercialAction>("CommercialActionId");
				SyncTable<Data.CommercialActionProduct, MasterData.CommercialActionProduct>("CommercialActionProductId");
				SyncTable<Data.LayoutProfile, MasterData.LayoutProfile>("LayoutProfileID");
				SyncTable<Data.LayoutProfileContainer, MasterData.LayoutProfileContainer>("LayoutProfileContainerID");
				SyncTable<Data.LayoutProfileContainerButton, MasterData.LayoutProfileContainerButton>("LayoutProfileContainerButtonID");
				SyncTable<Data.CateringTable, MasterData.CateringTable>("CateringTableId");
				// Takes at most 500 pictures per run in RowVersion order; the next run resumes
				// above the highest RowVersion saved, so a large backlog arrives in batches.
				SyncTable<Data.Picture, MasterData.Picture>("PictureId", null, null, null, null, false, 500);
                SyncTable<Data.Warehouse, MasterData.Warehouse>("WarehouseId");

                // Runs after the product sync, so a VAT rate from the shop's country replaces the
                // one processProduct took from the company country.
                GetProductVats();
				ApplyPriceList();

				SyncVouchersWithMaster();

				// Sales transfer errors are caught inside SendSalesToMaster, so stock is still
				// fetched afterwards.
				SendSalesToMaster();
				GetStocksFromMaster();
			}
			catch (Exception ex)
			{
				LogWrite("Er deed zich een fout voor tijdens de synchronisatie - " + ex.Message);

				if (logger != null)
				{
					logger.Error("Error during sync", ex);
					if (ex.InnerException != null)
						logger.Error("Inner exception", ex.InnerException);
				}
			}
			LogWrite("Synchronisatie einde");
		}



		/// <summary>
		/// Returns false, so the barcode is skipped, when its product is not yet in the local
		/// database. A barcode that is new locally or whose value changed first has any other local
		/// row with the same barcode value deleted and saved. It uses its own context, so the
		/// delete is committed before SyncTable saves this row.
		/// </summary>
		bool processBarcode(Data.ProductBarcode localEntity, MasterData.ProductBarcode masterEntity)
		{
			using (DraviNixContext db = new DraviNixContext())
			{
				var localProduct = db.Products.FirstOrDefault(x => x.ProductId == masterEntity.ProductId);
				if (localProduct == null)
				{
					return false;
				}

				// localEntity still holds its pre-sync values here: an id of 0 means it was just
				// created, and a different Barcode means the master changed it.
				if (localEntity.ProductBarcodeId == 0 || localEntity.Barcode != masterEntity.Barcode)
				{
					var barcode = db.ProductBarcodes.FirstOrDefault(x => x.Barcode == masterEntity.Barcode);
					if (barcode != null)
					{
						db.ProductBarcodes.Remove(barcode);
						db.SaveChanges();
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Runs only the exchange steps of Sync (vouchers, sales, stock) without touching master
		/// tables.
		/// </summary>
		public void SyncSales(ILog logger)
		{
			LogWrite("Synchronisatie verkopen start");
			try
			{
				SyncVouchersWithMaster();

				SendSalesToMaster();
				GetStocksFromMaster();

			}
			catch (Exception ex)
			{
				LogWrite("Er deed zich een fout voor tijdens de synchronisatie - " + ex.Message);

				if (logger != null)
				{
					logger.Error("Error during sync", ex);
					if (ex.InnerException != null)
						logger.Error("Inner exception", ex.InnerException);
				}
			}
		}

		/// <summary>
		/// Products are synced earlier in Sync, so both lookups see the products saved in this run.
		/// </summary>
		bool processProductBom(ProductBom localEntity, MasterData.ProductBom masterEntity)
		{
			// alleen opgeven als de producten ook bij ons in de tabel voorkomen, anders kuikt kassatool ahv van unieke constraint index op ProductBom.ParentProductId en ProductBom.ChildProductId kolommen
			return LocalContext.Products.Any(p => p.ProductId == masterEntity.ParentProductId)
				&& LocalContext.Products.Any(p => p.ProductId == masterEntity.ChildProductId);
		}

		/// <summary>
		/// Sync Vouchers seperately
		/// These are fixed ids
		/// It doesnt matter what we sync first
		/// There are not yet dependency relations with vouchers
		/// </summary>
		private void SyncVouchersWithMaster()
		{
			// Phase one pushes vouchers created on this POS. A voucher that still lacks
			// MasterVoucherId after a failure is retried on the next run.
			var localVouchersNotSyncedYet = LocalContext.Vouchers.Where(v => v.MasterVoucherId == null).ToList();
			foreach (var localVoucher in localVouchersNotSyncedYet)
			{
				var masterVoucherToCreate = new MasterData.Voucher
				{
					Amount = localVoucher.Amount,
					DateCollected = localVoucher.DateCollected,
					PosIdCollected = localVoucher.PosIdCollected,
					DateCreated = localVoucher.DateCreated,
					DateExpiry = localVoucher.DateExpiry,
					Posid = localVoucher.PosId,
					PosVoucherId = localVoucher.VoucherId,
					VoucherTypeCOID = localVoucher.VoucherTypeCOID
				};

				// A voucher already collected at creation is marked processed on the master. The
				// local DateProcessed stays null, so phase two below picks it up and sets it.
				if (!(localVoucher.DateCollected is null))
					masterVoucherToCreate.DateProcessed = DateTime.Now;

				MasterContext.Vouchers.Add(masterVoucherToCreate);

				try
				{
					//save it into the master database
					MasterContext.SaveChanges();

					//now set new master voucher id into the local voucher for the next sync round and save again
					localVoucher.MasterVoucherId = masterVoucherToCreate.VoucherId;
					// The master must be saved first, because its generated VoucherId is only
					// known after SaveChanges.
					LocalContext.SaveChanges();

					LogWrite("Creatie " + localVoucher.VoucherNumberFormatted);
				}
				catch (Exception ex)
				{
					LogWrite("Fout tijdens het opsturen van voucher " + localVoucher.VoucherNumberFormatted + " naar master - " + ex.Message);
					// Detaching keeps the failed insert from being sent again by the next
					// SaveChanges on the shared master context.
					if (MasterContext.Entry(masterVoucherToCreate).State == EntityState.Added)
						MasterContext.Entry(masterVoucherToCreate).State = EntityState.Detached;
				}
			}

			//send updates (collect data) to master
			var localVouchersToBeSentToMaster = LocalContext.Vouchers.Where(v => v.DateCollected != null && v.DateProcessed == null).ToList();

			// Phase two sends collections of vouchers already on the master. Both sides get the
			// same DateProcessed, which also removes the voucher from this selection on later
			// runs.
			foreach (var collectedVoucher in localVouchersToBeSentToMaster)
			{
				// A voucher whose MasterVoucherId is still null, or points to a missing master
				// row, is only logged as skipped.
				var masterVoucherToUpdate = MasterContext.Vouchers.FirstOrDefault(mv => mv.VoucherId == collectedVoucher.MasterVoucherId);

				if (masterVoucherToUpdate != null)
				{
					masterVoucherToUpdate.DateCollected = collectedVoucher.DateCollected;
					masterVoucherToUpdate.PosIdCollected = collectedVoucher.PosIdCollected;
					masterVoucherToUpdate.DateProcessed = DateTime.Now;
					collectedVoucher.DateProcessed = masterVoucherToUpdate.DateProcessed;
					try
					{
						//save it into the master database
						MasterContext.SaveChanges();
						LocalContext.SaveChanges();
						LogWrite("Update " + collectedVoucher.VoucherNumberFormatted);
					}
					catch (Exception ex)
					{
						LogWrite("Fout tijdens het opsturen van voucher " + collectedVoucher.VoucherNumberFormatted + " naar master - " + ex.Message);
					}
				}
				else
				{
					LogWrite("Voucher " + collectedVoucher.VoucherNumberFormatted + " werd overgesprongen");
				}
			}

			// Phase three pulls every master voucher issued by another POS, adding a local row
			// when none carries its master id. Each voucher is saved separately, and a line is
			// logged only when SaveChanges reports changed rows.
			var voucherFromOtherPosSoConnect = MasterContext.Vouchers.Where(x => x.Posid != ParameterBL.CurrentPosId).ToList();
			foreach (var masterEntity in voucherFromOtherPosSoConnect)
			{
				var localEntity = LocalContext.Vouchers.FirstOrDefault(x => x.MasterVoucherId == masterEntity.VoucherId);
				if (localEntity == null)
				{
					localEntity = new Voucher();
					LocalContext.Vouchers.Add(localEntity);
				}
				updateFieldIfDifferent(localEntity, masterEntity, nameof(Voucher.DateCreated));
				updateFieldIfDifferent(localEntity, masterEntity, nameof(Voucher.DateExpiry));
				updateFieldIfDifferent(localEntity, masterEntity, nameof(Voucher.PosId));
				updateFieldIfDifferent(localEntity, masterEntity, nameof(Voucher.PosVoucherId));
				// The master key VoucherId is stored locally as MasterVoucherId, which is what the
				// lookup above matches on.
				updateFieldIfDifferent(localEntity, masterEntity, nameof(Voucher.MasterVoucherId), nameof(MasterData.Voucher.VoucherId));
				updateFieldIfDifferent(localEntity, masterEntity, nameof(Voucher.VoucherTypeCOID));
				updateFieldIfDifferent(localEntity, masterEntity, nameof(Voucher.Amount));
				updateFieldIfDifferent(localEntity, masterEntity, nameof(Voucher.DateCollected));
				updateFieldIfDifferent(localEntity, masterEntity, nameof(Voucher.PosIdCollected));
				updateFieldIfDifferent(localEntity, masterEntity, nameof(Voucher.DateProcessed));

				int aantal = LocalContext.SaveChanges();
				if (aantal > 0)
					LogWrite("Voucher gesynchroniseerd - " + localEntity.VoucherNumberFormatted);
			}
		}

		/// <summary>
		/// speed improvement
		/// instead of doing the repeating linq queries to find the master voucher propery in the MasterVouchers table
		/// now we can query them and compare them with the local voucher properties in c# instead of using Linq;
		/// This is couple of hundred times faster since for 100 vouchers, we now do 1 sql query instead of 2 vouchers * x * 100.
		/// </summary>
		private void updateFieldIfDifferent(Voucher localVoucher, MasterData.Voucher masterVoucher, string LocalPropertyName, string MasterPropertyName = null)
		{
			// The local property is looked up by its exact name. GetProperty returns null for a
			// wrong name, so the call throws.
			object localValue = localVoucher.GetType().GetProperty(LocalPropertyName).GetValue(localVoucher);
			// The master property is matched ignoring case, so local PosId finds master Posid;
			// First throws if no property matches.
			object masterValue = masterVoucher.GetType().GetProperties().First(x => x.Name.ToLower() == (MasterPropertyName ?? LocalPropertyName).ToLower()).GetValue(masterVoucher);
			// Values are compared with Equals on the boxed values: null locally and non-null on
			// the master counts as different, null on both sides does not.
			if ((localValue != null && !localValue.Equals(masterValue)) || (localValue == null && masterValue != null))
			{
				localVoucher.GetType().GetProperty(LocalPropertyName).SetValue(localVoucher, masterValue);
			}
		}

		/// <summary>
		/// Matches getLocalEntityDelegate: the boxed master key must be an int, or the cast throws,
		/// and it is looked up as MasterVoucherId.
		/// </summary>
		private Voucher getLocalVoucher(object masterKey)
		{
			int masterVoucherId = (int)masterKey;
			return LocalContext.Vouchers.FirstOrDefault(v => v.MasterVoucherId == masterVoucherId);
		}

		/// <summary>
		/// Matches processEntityDelegate: adds the entity to LocalContext when it is not tracked,
		/// copies every field including RowVersion, and saves it there itself.
		/// </summary>
		private bool processVoucher(Voucher localEntity, MasterData.Voucher masterEntity)
		{
			if(LocalContext.Entry(localEntity).State == EntityState.Detached)
			{
				LocalContext.Vouchers.Add(localEntity);
			}
			localEntity.DateCreated = masterEntity.DateCreated;
			localEntity.DateExpiry = masterEntity.DateExpiry;
			localEntity.PosId = masterEntity.Posid;
			localEntity.PosVoucherId = masterEntity.PosVoucherId;
			localEntity.MasterVoucherId = masterEntity.VoucherId;
			localEntity.VoucherTypeCOID = masterEntity.VoucherTypeCOID;
			localEntity.Amount = masterEntity.Amount;
			localEntity.DateCollected = masterEntity.DateCollected;
			localEntity.PosIdCollected = masterEntity.PosIdCollected;
			localEntity.DateProcessed = masterEntity.DateProcessed;
			localEntity.RowVersion = masterEntity.RowVersion;
			LocalContext.SaveChanges();
			LogWrite("Voucher gesynchroniseerd - " + localEntity.VoucherNumberFormatted);
			return false; // avoid syncBL from trying to sync this record, we did it ourselves
		}

		/// <summary>
		/// Catches and logs the transfer's error with up to two inner exception messages, so the
		/// caller continues.
		/// </summary>
		void SendSalesToMaster()
		{
			LogWrite("Transfert verkopen naar master");

			SalesTransactionBL SalesBL = new SalesTransactionBL(LocalContext, MasterContext);
			try
			{
				SalesBL.SendToMaster();
			}
			catch (Exception ex)
			{
				LogWrite("Fout tijdens het transfereren van de verkopen: " + ex.Message);
				if (ex.InnerException != null)
				{
					LogWrite("Inner exception: " + ex.InnerException.Message);
					if (ex.InnerException.InnerException != null)
						LogWrite("Inner exception: " + ex.InnerException.InnerException.Message);
				}
			}
		}


		/// <summary>
		/// Does nothing but log when no price list is set for this POS.
		/// </summary>
		void ApplyPriceList()
		{
			LogWrite("Toepassen prijslijst");

			if (ParameterBL.PriceListIdForPos == 0)
			{
				LogWrite("Er is nog geen standaardprijslijst ingesteld voor de kassa. Stel deze eerst in in de backoffice en voer de synchronisatie opnieuw uit.");
				return;
			}

			foreach (Data.Product localProduct in LocalContext.Products.Include("PriceListProducts"))
			{
				// A product with lines in price lists 1 and 3, with the POS list being 3, takes
				// its list-3 price; with only a list-1 line it gets 0.00. All products are saved
				// in one SaveChanges.
				localProduct.Price = localProduct.PriceListProducts.FirstOrDefault(plp => plp.PriceListId == ParameterBL.PriceListIdForPos)?.Price ?? 0.00M;
			}

			LocalContext.SaveChanges();
		}



        /// <summary>
        /// Get product vats based on the Country Id
        /// Only get the vat for the current shop location.
        /// </summary>
        void GetProductVats()
		{
			// The shop is found through the master's record for this POS, and its country picks
			// which ProductCountry rows apply.
			MasterData.Warehouse shop = MasterContext.Pos.Include(p => p.Shop).FirstOrDefault(p => p.PosId == ParameterBL.CurrentPosId).Shop;
			if (!shop.CountryId.HasValue)
			{
				LogWrite(string.Format("De btw tarieven van de producten kunnen niet worden opgehaald: van de winkel ({0}) waaraan deze kassa (#{1}) is toegewezen is nog geen land ingesteld.", shop, ParameterBL.CurrentPosId));
				return;
			}

			// Four zero bytes, the starting point when no watermark has been stored yet.
			byte[] lastProcessedRowVersion = System.BitConverter.GetBytes(0);

			// This NextNumber row holds the highest ProductCountry RowVersion processed so far,
			// kept as a number.
			NextNumber nn = LocalContext.NextNumbers.FirstOrDefault(x => x.Group == "RowVersion" && x.Reference == "ProductCountry");
			if (nn == null)
			{
				//we havent done an initial load yet, so create the placeholder
				nn = new NextNumber() { Group = "RowVersion", Reference = "ProductCountry" };
				LocalContext.NextNumbers.Add(nn);
			}
			else
			{
				// The stored number is turned into big-endian bytes to match RowVersion order. For
				// example 2001 gives D1 07 00 00 00 00 00 00, reversed to 00 00 00 00 00 00 07 D1.
				// Storing reverses that again and reads it with ToInt32, giving 2001 back.
				lastProcessedRowVersion = BitConverter.GetBytes(Convert.ToInt64(nn.Value)).AsEnumerable().Reverse().ToArray();
			}

			// Only rows changed after the watermark are fetched, in RowVersion order, so the last
			// row processed is also the highest.
			List<MasterData.ProductCountry> productCountries = MasterContext.ProductCountries.Where(pc => pc.CountryId == shop.CountryId.Value && EntityFrameworkHelper.Compare(pc.RowVersion, lastProcessedRowVersion) > 0)
				.OrderBy(pc => pc.RowVersion).ToList();

			foreach (MasterData.ProductCountry productCountry in productCountries)
			{
				Product localProduct = LocalContext.Products.FirstOrDefault(p => p.ProductId == productCountry.ProductId);
				if (localProduct != null)
				{
					localProduct.VatId = productCountry.VatId;
				}

				// The watermark advances even when the product is not present locally, so that row
				// is not fetched again.
				lastProcessedRowVersion = productCountry.RowVersion;
			}

			// Store the rowversion into the local database so we dont need to retrieve them from the masterdatabase
			nn.Value = BitConverter.ToInt32(lastProcessedRowVersion.AsEnumerable().Reverse().ToArray(), 0); //bitconverter wants them reversed
			// The watermark and the VatId changes are saved together.
			LocalContext.SaveChanges();
		}

		/// <summary>
		/// Returns false, so the product is skipped, when the master has no ProductCountry row for
		/// the company country. Fields set here are overwritten afterwards by SyncTable's copy loop
		/// only if the master Product has a property with the same name.
		/// </summary>
		private bool processProduct(Data.Product localEntity, MasterData.Product masterEntity)
		{
			MasterData.ProductCountry productCountry = masterEntity.ProductCountries.FirstOrDefault(pc => pc.CountryId == ParameterBL.CompanyCountryId
				&& pc.ProductId == masterEntity.ProductId);

			if (productCountry != null) // only sync products with product info in the maindatabase, otherwise dont susk
			{
				localEntity.VatId = productCountry.VatId;
				// Null-conditional access leaves family or department null when the master product
				// has no category or family.
				localEntity.ProductFamilyId = masterEntity.ProductCategory?.ProductFamilyId;
				localEntity.ProductDepartmentId = masterEntity.ProductCategory?.ProductFamily?.ProductDepartmentId;
				localEntity.Attribute1 = masterEntity.DisplayAttribute1;
				localEntity.Attribute2 = masterEntity.DisplayAttribute2;
				localEntity.Attribute3 = masterEntity.DisplayAttribute3;
				localEntity.Attribute4 = masterEntity.DisplayAttribute4;
				localEntity.Attribute5 = masterEntity.DisplayAttribute5;
				// Inactive collections are dropped and the rest are joined as tokens, for example
				// active collections 4 and 9 give "<4> <9>".
				localEntity.CollectionsJSON = string.Join(" ", masterEntity.ProductCollections.Where(c => c.DeleteCOID == (int)DeleteStates.Active).Select(c => $"<{c.CollectionId}>"));
				// Stored as a JSON object with SuppliersReference and Collections, taken from the
				// master display fields.
				localEntity.AttributesJSON = JsonConvert.SerializeObject(new { SuppliersReference = masterEntity.DisplaySupplierReference, Collections = masterEntity.DisplayCollections });

				return true;
			}
			return false;
		}

		/// <summary>
		/// Only sync price list products whose product is present in the local database.
		/// </summary>
		private bool processPriceListProduct(PriceListProduct localEntity, MasterData.PriceListProduct masterEntity)
		{
			// Products are synced first in Sync, so this sees products added earlier in the same
			// run.
			return LocalContext.Products.Any(p => p.ProductId == masterEntity.ProductId);
		}

		/// <summary>
		/// Must run before the tables, because later steps read ParameterBL values such as the
		/// product sync flag, company country and POS price list.
		/// </summary>
		public void SyncGlobalParameters()
		{
			List<MasterData.Parameter> masterGlobalParameters = MasterContext.Parameters.Where(p => p.IsGlobalParameter).ToList();

			foreach (MasterData.Parameter globalParameter in masterGlobalParameters)
			{
				// A global parameter missing locally is created with the master's id and
				// description; an existing one has only its value overwritten.
				Parameter localParameter = LocalContext.Parameters.FirstOrDefault(p => p.ParameterID == globalParameter.ParameterID);
				if (localParameter == null)
				{
					localParameter = new Parameter() { ParameterID = globalParameter.ParameterID, Description = globalParameter.Description, IsGlobalParameter = true };
					LocalContext.Parameters.Add(localParameter);
				}
				localParameter.ParameterValue = globalParameter.ParameterValue;
			}

			// First throws when the master has no record for this POS, which ends the whole Sync
			// through its catch.
			MasterData.Pos currentPosAsSeenByMaster = MasterContext.Pos.First(p => p.PosId == ParameterBL.CurrentPosId);
			ParameterBL.SetLocalValue(ParameterBL.ValueNames.CurrentShopId, currentPosAsSeenByMaster.ShopId, LocalContext);

			// Reloads ParameterBL so the values copied above are used by the rest of the run.
			ParameterBL.Load(); // reload the parameters/properties
		}

		public void GetStocksFromMaster()
		{
			// ContinueOnError lets a stock row that fails to save be skipped while the remaining
			// rows of the batch are still saved.
			SyncTable<Data.ProductStock, MasterData.ProductStock>("ProductStockId", null, processProductStock, null, null, true); // sync stocks of the current shop
		}


		/// <summary>
		/// Keeps an already loaded product cache current by putting localEntity in place of the
		/// cached stock for the same warehouse. It runs before SyncTable copies the master values,
		/// so the lookups use the ProductId and WarehouseId that localEntity has at that moment.
		/// The same instance then gets the copied values.
		/// </summary>
		private bool processProductStock(Data.ProductStock localEntity, MasterData.ProductStock masterEntity)
		{
			// ProductStocks are stored within the ProductCache so need to update them now.
			if (Product.Cache.IsLoaded)
			{
				Product product = Product.Cache.Entities.FirstOrDefault(x => x.ProductId == localEntity.ProductId);
				if (product != null)
				{
					ProductStock toUpdate = product.ProductStocks.FirstOrDefault(x => x.WarehouseId == localEntity.WarehouseId);
					if (toUpdate != null)
						product.ProductStocks.Remove(toUpdate);

					product.ProductStocks.Add(localEntity);
				}
			}
			return true;
		}




		// helper functions

		private void LogWrite(string LogText)
		{
			// Timestamp is the local time at the moment of logging.
			if (Log != null) Log(DateTime.Now, LogText);
		}

		/// <summary>
		/// A false return skips saving that master row in SyncTable.
		/// </summary>
		private delegate bool processEntityDelegate<TLocal, TMaster>(TLocal localEntity, TMaster masterEntity);
		private delegate TLocal getLocalEntityDelegate<TLocal>(object masterId);

		/// <summary>
		/// Syncs one table from master to local, one row at a time. Both types implement ISyncable,
		/// so RowVersion can be compared on each side, and KeyName must be the exact key property
		/// name on the master type, for example "LayoutProfileID". An error while saving a row
		/// stops the table unless ContinueOnError is set, but it is only logged, so Sync goes on
		/// with the next table.
		/// </summary>
		private void SyncTable<TLocal,TMaster>(string KeyName, string LogText = null, processEntityDelegate<TLocal,TMaster> processEntity = null, IQueryable<TMaster> sourceQuery = null, getLocalEntityDelegate<TLocal> getLocalEntity = null, bool ContinueOnError = false, int? RowCount = null) where TLocal : class, ISyncable where TMaster : class, ISyncable
		{
			LogWrite("Started: " + (LogText ?? typeof(TLocal).Name) + " ");
			try
			{
				// The watermark is the highest RowVersion stored locally, which the copy loop
				// fills from the master row; an empty table gives null, replaced by eight zero
				// bytes so every master row qualifies.
				byte[] localRowVersion = LocalContext.Set<TLocal>().Max(v => (byte[])v.RowVersion);
				if (localRowVersion == null) localRowVersion = new byte[8];

				// A caller's query can narrow the rows or eager-load related data; without one the
				// whole master table is read.
				IQueryable<TMaster> Query = sourceQuery ?? MasterContext.Set<TMaster>();

				// Rows are handled in ascending RowVersion, so when a save stops the table, the
				// rows already saved raise the watermark and the next run resumes from there.
				foreach (TMaster masterEntity in Query.Where(em => EntityFrameworkHelper.Compare(em.RowVersion,localRowVersion) > 0).OrderBy(em => em.RowVersion).Take(RowCount ?? int.MaxValue).ToList())
				{
					object entityId = masterEntity.GetType().GetProperty(KeyName).GetValue(masterEntity);
					// A fresh context per row means a failed save leaves no pending changes behind
					// for the next row.
					using (DraviNixContext LocalContextForSaving = new DraviNixContext())
					{
						// The default lookup finds the local row by the master key value; a
						// getLocalEntity delegate can map the key differently.
						TLocal localEntity = getLocalEntity == null ? LocalContextForSaving.Set<TLocal>().Find(entityId) : getLocalEntity(entityId);
						if (localEntity == null) localEntity = LocalContextForSaving.Set<TLocal>().Create();

						// process actions, and abort saving if the process delegate returns false
						if (processEntity != null)
						{
							// Returning false skips this row; the continue still disposes the
							// per-row context.
							if (!processEntity(localEntity, masterEntity))
							{
								continue;
							}
						}

						LocalContextForSaving.Set<TLocal>().AddOrUpdate(localEntity);
						foreach (PropertyInfo property in localEntity.GetType().GetProperties()) // copy property values master to local
						{															
							// Skips properties whose getter is virtual and that are declared
							// neither on TLocal nor on a type named BaseEntity.
							if (property.GetGetMethod().IsVirtual && !(property.DeclaringType == typeof(TLocal)) && property.DeclaringType.Name != nameof(BaseEntity))
							{
								continue; // do not update navigation properties but we do update inherited entity base class properties
							}

							bool isNotMappedProperty = property.GetCustomAttributes(typeof(NotMappedAttribute), false).Any();
							if (isNotMappedProperty)
								continue; // e.g. Product.ProductStocks are stored with each product but did not want to include them as a navigation property in Product class itself

							bool isNotSyncedProperty = property.GetCustomAttributes(typeof(NotSyncedAttribute), false).Any();
							if (isNotSyncedProperty)
								continue;

							if (property.SetMethod == null)
								continue;

							// The master property is matched by exact name; when the master type
							// has none, the local value is kept. The value is assigned as-is, so
							// both properties need compatible types.
							PropertyInfo relatedMasterProperty = masterEntity.GetType().GetProperty(property.Name);
							if (relatedMasterProperty != null)
							{
								object value = relatedMasterProperty.GetValue(masterEntity);
								property.SetValue(localEntity, value);
							}
						}

						try
						{
							LocalContextForSaving.SaveChanges();
							LogWrite(localEntity.ToString());
						}
						catch (Exception)
						{
							// Without ContinueOnError the exception leaves the row loop and is
							// logged by the outer catch, ending this table's sync for the run.
							if (!ContinueOnError) throw;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Logs the message with up to two inner exception messages and does not rethrow.
				LogWrite("Fout opgetreden: " + ex.Message);

				if (ex.InnerException != null)
				{
					LogWrite("Inner exception: " + ex.InnerException.Message);
					if (ex.InnerException.InnerException != null)
						LogWrite("Inner exception: " + ex.InnerException.InnerException.Message);
				}
			}
		}
	}
}
