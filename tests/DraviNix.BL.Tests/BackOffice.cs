using System;
using System.Linq;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The back office of a fixture's databases with a till registered to it as the till does at
    /// its first start (002 Helpers.Initialize) and synchronised as the SyncForm does it.
    /// </summary>
    public class BackOffice : Testing.BackOffice
    {
        private static BackOffice current;

        public static BackOffice Current => current;

        /// <summary>
        /// The back office of this fixture's databases, made and synchronised on first use.
        /// </summary>
        public static BackOffice Of(TillFixture fixture)
        {
            if (current?.master != fixture.MasterDatabase)
            {
                fixture.UseProfile();
                var backOffice = new BackOffice { master = fixture.MasterDatabase };
                backOffice.SetUpMaster(false);
                backOffice.Register();
                backOffice.SetUpTill();
                backOffice.Sync();
                current = backOffice;
            }
            fixture.UseProfile();
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
            return current;
        }

        private string master;

        /// <summary>
        /// The first start of a till (002 Helpers.Initialize), after the fixture loaded and validated
        /// the profile and migrated the local database: a till without CurrentPosId is looked up on
        /// the master by its PosGuid and created there, in the first shop or in a new one.
        /// </summary>
        public void Register()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
            if (ParameterBL.CurrentPosId == 0)
            {
                var mastercontext = new DraviNixMasterContext();
                var masterPos = mastercontext.Pos.Include("Shop").FirstOrDefault(p => p.PosGuid == Settings.ActiveProfile.PosGuid);
                if (masterPos == null)
                {
                    var shop = mastercontext.Warehouses.Include("Pos").FirstOrDefault(wh => wh.IsShop && wh.DeleteCOID == 2001);
                    if (shop == null)
                    {
                        shop = WarehouseBL.New();
                        shop.Name = "Nieuwe winkel";
                        shop.WarehouseCode = DateTime.Now.ToString("yyMMddHHmm");
                        shop.IsShop = true;
                        mastercontext.Warehouses.Add(shop);
                    }
                    masterPos = PosBL.Create();
                    masterPos.PosGuid = (Guid)Settings.ActiveProfile.PosGuid;
                    shop.Pos.Add(masterPos);
                    mastercontext.SaveChanges();
                    ParameterBL.CurrentShopId = shop.WarehouseId;
                }
                ParameterBL.CurrentPosId = masterPos.PosId;
                ParameterBL.Save();
            }
            PosId = ParameterBL.CurrentPosId;
            ShopId = ParameterBL.CurrentShopId;
            Data.Product.LocalShopId = ParameterBL.CurrentShopId;
        }

        /// <summary>
        /// The synchronisation of the sales only, as the till runs it after a sale.
        /// </summary>
        public void SyncSales()
        {
            using (var master = new DraviNixMasterContext())
            using (var local = new DraviNixContext())
                new SyncBL(local, master).SyncSales(TillFixture.Logger);
        }
    }
}
