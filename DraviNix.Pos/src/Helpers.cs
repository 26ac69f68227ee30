using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.Data.Migrations;
using DraviNix.GenericData;
using DraviNix.MasterData;
using DraviNix.Winforms;
using static DraviNix.Pos.Program;

namespace DraviNix.Pos
{
    public class Helpers
    {
        /// <summary>
        /// Returns false when the settings fail validation. Throws when a registered pos cannot be
        /// checked against the master database and was never validated before.
        /// </summary>
        public static bool Initialize(string SelectedProfile)
        {
            logger.Debug("Initialise started");
            Application.EnableVisualStyles();
            // This must run before any window is created, because it throws once one exists.
            Application.SetCompatibleTextRenderingDefault(false);

            // Save version to static prop
            CurrentVersion = Assembly.GetEntryAssembly().GetName().Version;

            // Load Json settings
            logger.Debug("Load active profile");
            Settings.LoadActiveProfile(logger, SelectedProfile);
            logger.Debug("Profile loaded");

            // Validate all settings
            var result = Settings.Validate(WorkingEnvironments.Local);

            if (result.HasErrors)
            {
                logger.Debug($"Profile validation error - {result.Message}");
                MessageBox.Show(result.Message, "Error in settings - please check c:\\DraviNix\\Settings.json");
                return false;
            }

            // Create local database if necessary
            logger.Debug("Db migration");
            Migrate.UpDate();

            // Check environment
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;

            // A CurrentPosId of 0 means this till was never registered. It is looked up in the
            // master database by the profile's PosGuid and created there when absent.
            if (ParameterBL.CurrentPosId == 0)
            {
                logger.Debug("No Current pos yet");
                var mastercontext = new DraviNixMasterContext();

                // Check if pos exists in master
                var masterPos = mastercontext.Pos
                    .Include("Shop")
                    .FirstOrDefault(p => p.PosGuid == Settings.ActiveProfile.PosGuid);

                if (masterPos == null)
                {
                    logger.Debug("Master Pos empty");

                    // Find shop
                    var shop = mastercontext.Warehouses
                        .Include("Pos")
                        .FirstOrDefault(wh => wh.IsShop && wh.DeleteCOID == (int)DeleteStates.Active);

                    // When there are no shops yet, create a shop as well
                    if (shop == null)
                    {
                        shop = WarehouseBL.New();
                        shop.Name = "Nieuwe winkel";
                        // yyMMddHHmm gives a ten-digit code from the current time, to the minute.
                        shop.WarehouseCode = DateTime.Now.ToString("yyMMddHHmm");
                        shop.IsShop = true;
                        mastercontext.Warehouses.Add(shop);
                    }

                    // Create new pos record and assign to first shop
                    masterPos = PosBL.Create();
                    // The cast throws when the active profile has no PosGuid.
                    masterPos.PosGuid = (Guid)Settings.ActiveProfile.PosGuid;

                    // One SaveChanges stores the new pos and, when it was just created, the shop
                    // too. PosId is only known after this call.
                    shop.Pos.Add(masterPos);
                    mastercontext.SaveChanges();
                    logger.Debug("Master Pos created");
                    MessageBox.Show($"Deze kassa werd aangemaakt op de backoffice en toegewezen aan winkel {shop}. ", "Eerste opstart van deze kassa");
                    ParameterBL.CurrentShopId = shop.WarehouseId;
                }

                // Save id to config file
                ParameterBL.CurrentPosId = masterPos.PosId;
                ParameterBL.CurrentShopId = masterPos.ShopId;
                ParameterBL.Save();
            }
            else
            {
                // validate Pos id
                int shopId = 0;

                // Any failure here, whether a missing pos or an unreachable master database,
                // leaves shopId at 0.
                try
                {
                    using (DraviNixMasterContext mastercontext = new DraviNixMasterContext())
                    {
                        MasterData.Pos pos = mastercontext.Pos.FirstOrDefault(x => x.PosId == ParameterBL.CurrentPosId);

                        if (pos == null)
                        {
                            throw new Exception($"De kassa met Id {ParameterBL.CurrentPosId} bestaat niet!");
                        }

                        shopId = pos.ShopId;
                        ParameterBL.CurrentShopId = shopId;
                        ParameterBL.ValidatedPosId = ParameterBL.CurrentPosId;
                        ParameterBL.Save();
                    }
                }
                catch (Exception)
                {
                    // If the store cannot be determined, the pos is not yet validated. Existing values for ShopId and ValidatedPosid (from a prior run) in Configuration.config are intentionally not overwritten
                }

                // Start-up continues without the master database only when this same PosId was
                // validated on an earlier run.
                if (shopId == 0 && ParameterBL.CurrentPosId != ParameterBL.ValidatedPosId)
                {
                    throw new Exception($"De kassa met Id {ParameterBL.CurrentPosId} kon niet worden gevalideerd, master database niet beschikbaar!");
                }
            }

            // Inform the static product data object for which shop to look.
            Data.Product.LocalShopId = ParameterBL.CurrentShopId;

            logger.Debug("Initialise finished");
            return true;
        }
    }
}
