using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DraviNix.BL;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.Testing
{
    /// <summary>
    /// Prepares a folder and the databases of a till on this machine (BackOffice.Prepare), adds
    /// a product to the back office of the folder's profile, runs the README's library example on
    /// it, or syncs that back office with a legacy (V6) database (LegacySync).
    /// </summary>
    internal static class Program
    {
        private const string Usage = "DraviNix.BackOffice.exe <folder> [registered] [<local database> [<master database>]]\n"
            + "DraviNix.BackOffice.exe <folder> product <code> <description> <price> <barcode>\n"
            + "DraviNix.BackOffice.exe <folder> example\n"
            + "DraviNix.BackOffice.exe <folder> legacy-sync [send]";

        private const string LegacyDatabase = "DraviNixV6";

        private static int Main(string[] args)
        {
            bool registered = args.Length > 1 && args[1] == "registered";
            if (registered) args = args.Where((arg, i) => i != 1).ToArray();
            if (args.Length == 0 || args.Length > 3 && (args.Length != 6 || args[1] != "product"))
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }

            var folder = Path.GetFullPath(args[0]);
            if (args.Length == 2 && args[1] == "example")
            {
                BackOffice.UseProfile(folder);
                Example.Sales(folder);
                ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;
                Example.Purchase();
                return 0;
            }
            if (args.Length == 6)
            {
                BackOffice.UseProfile(folder);
                ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;
                var backOffice = new BackOffice { PriceListId = ParameterBL.PriceListIdForPos };
                using (var context = new DraviNixMasterContext())
                {
                    // The back office's first user is logged in, as in BackOffice.SetUpMaster.
                    ParameterBL.CurrentUser = context.Users.First();
                    var product = backOffice.AddProduct(context, args[2], args[3], ParameterBL.DefaultVatId, decimal.Parse(args[4], CultureInfo.InvariantCulture), args[5]);
                    context.SaveChanges();
                    Console.WriteLine($"Product #{product.ProductId} {product.ProductCode} {product.Description}");
                }
                return 0;
            }

            if (args.Length > 1 && args[1] == "legacy-sync")
            {
                // The legacy database is made anew before getting; sending goes to the one there is.
                BackOffice.UseProfile(folder);
                if (args.Length == 2) LegacySync.CreateDatabase(LegacyDatabase);
                foreach (var line in LegacySync.Run(LegacyDatabase, Path.Combine(folder, "pics"), args.Length == 3 && args[2] == "send"))
                    Console.WriteLine(line);
                return 0;
            }

            string local = args.Length > 1 ? args[1] : "DraviNixV7Local", master = args.Length > 2 ? args[2] : "DraviNixV7Master";
            var prepared = BackOffice.Prepare(folder, local, master, registered: registered);
            Console.WriteLine($"{Path.Combine(folder, Settings.FileName)}: profile Kassa, local database {local.ToLower()}, master database {master.ToLower()} on 127.0.0.1");
            if (registered) Console.WriteLine($"Registered till: FDM server {BackOffice.FdmServerAddress}:{BackOffice.FdmServerPort}, badge of {ParameterBL.CurrentUser}: {prepared.Badge}");
            return 0;
        }
    }
}
