using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using DraviNix.BL;
using DraviNix.GenericData;
using DraviNix.Sync;

namespace DraviNix.Testing
{
    /// <summary>
    /// The caller's part of the sync with the legacy (V6) back office, which nothing in the tree
    /// calls: the legacy database, another program's, made on this machine from LegacyV6.sql, and
    /// SyncWithLegacyData.Sync() run against the back office of the current profile.
    /// </summary>
    public static class LegacySync
    {
        /// <summary>
        /// Makes the legacy database again with the tables, columns and rows of LegacyV6.sql.
        /// </summary>
        public static void CreateDatabase(string database)
        {
            using (var legacy = new DbContext(BackOffice.ConnectionString(database)))
            using (var script = new StreamReader(typeof(LegacySync).Assembly.GetManifestResourceStream("LegacyV6.sql")))
            {
                if (legacy.Database.Exists()) legacy.Database.Delete();
                legacy.Database.Create();
                legacy.Database.ExecuteSqlCommand(script.ReadToEnd());
            }
        }

        /// <summary>
        /// Runs the sync with every step on (parameter 8004). Getting and sending the sales exclude
        /// each other in Sync(): with send, the till's sales go to the legacy database instead of
        /// its sales coming in, and its open receptions and stock, taken already, stay out.
        /// Pictures are read from pictureLocation; without paymentMethods the settings leave that key
        /// out. Returns the lines it logged.
        /// </summary>
        public static List<string> Run(string database, string pictureLocation, bool send = false, bool paymentMethods = true)
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;
            var settings = Newtonsoft.Json.Linq.JObject.FromObject(new
            {
                ColRoot = 1, WsRoot = 1, PictureLocation = pictureLocation, SyncMasterData = true, SyncShops = true, SyncBrands = true,
                SyncCustomers = true, SyncSuppliers = true, SyncPaymentMethods = true, SyncProducts = true, SyncProductSuppliers = true,
                GetSales = !send, SendSales = send, GetReceptions = !send, GetStock = !send
            });
            if (!paymentMethods) settings.Remove("SyncPaymentMethods");
            ParameterBL.LegacySyncParameters = settings.ToString();
            ParameterBL.Save();
            // The back office's first user is logged in, as in BackOffice.SetUpMaster.
            using (var context = new MasterData.DraviNixMasterContext())
                ParameterBL.CurrentUser = context.Users.First();
            var log = new List<string>();
            var sync = new SyncWithLegacyData { ConnectionStringExternalData = BackOffice.ConnectionString(database), logger = BackOffice.Logger };
            sync.Log += log.Add;
            sync.Sync();
            return log;
        }
    }
}
