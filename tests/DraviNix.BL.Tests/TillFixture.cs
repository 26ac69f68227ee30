using System;
using System.IO;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using log4net;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// A fresh folder as c:\DraviNix\ (the current directory) holding a Settings.json profile, and
    /// a fresh local and master database built by the project's own migrators. The profile is
    /// loaded and validated as the till does at start-up. Both databases and the folder are removed
    /// at the end. Tests that touch the statics of Settings or ParameterBL join this collection.
    /// </summary>
    public class TillFixture : IDisposable
    {
        public const string Collection = "Till with local and master database";
        public static readonly ILog Logger = LogManager.GetLogger(typeof(TillFixture));

        public string Folder { get; }
        public string LocalDatabase { get; }
        public string MasterDatabase { get; }

        public TillFixture()
        {
            var id = Guid.NewGuid().ToString("N").Substring(0, 12);
            Folder = Path.Combine(Path.GetTempPath(), "dravinix_bl_tests_" + id);
            LocalDatabase = "dravinix_bl_local_" + id;
            MasterDatabase = "dravinix_bl_master_" + id;
            Directory.CreateDirectory(Folder);
            WriteProfile(Folder, LocalDatabase, MasterDatabase);
            try
            {
                UseProfile();
                Data.Migrations.Migrate.UpDate();
                MasterData.Migrations.Migrate.UpDate(Logger);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public static string ConnectionString(string database) => $"server=127.0.0.1;database={database};uid=dravinix;pwd=dravinix";

        /// <summary>
        /// Writes a Settings.json with one active profile "Kassa" whose passwords are plain text,
        /// as a user would type them.
        /// </summary>
        public static void WriteProfile(string folder, string localDatabase, string masterDatabase)
        {
            string connection(string database) => database == null ? "null"
                : $@"{{ ""ConnectionStringWithoutPassword"": ""server=127.0.0.1;database={database};uid=dravinix"", ""Password"": ""dravinix"" }}";
            File.WriteAllText(Path.Combine(folder, Settings.FileName),
                $@"{{ ""ActiveProfileName"": ""Kassa"", ""Profiles"": [ {{ ""Name"": ""Kassa"", ""ConnectionLocalDb"": {connection(localDatabase)}, ""ConnectionMasterDb"": {connection(masterDatabase)} }} ] }}");
        }

        /// <summary>
        /// Makes the fixture's folder current again and loads and validates its profile for the
        /// till, which sets both contexts' connection strings.
        /// </summary>
        public void UseProfile()
        {
            Environment.CurrentDirectory = Folder;
            Settings.LoadActiveProfile(Logger);
            var result = Settings.Validate(WorkingEnvironments.Local);
            if (result.HasErrors) throw new InvalidOperationException(result.Message);
        }

        /// <summary>
        /// Adds the codes missing from the local database, as the sync copies them from the master.
        /// </summary>
        public static void AddCodes(DraviNixContext context, params Enum[] values)
        {
            foreach (var value in values)
            {
                int codeId = Convert.ToInt32(value);
                if (context.Codes.Find(codeId) == null)
                    context.Codes.Add(new Data.Code { CodeId = codeId, CoidGroup = value.GetType().Name, Description = value.ToString() });
            }
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = Path.GetTempPath();
            DraviNixContext.ConnectionString = ConnectionString(LocalDatabase);
            using (var context = new DraviNixContext())
                if (context.Database.Exists()) context.Database.Delete();
            DraviNixMasterContext.ConnectionString = ConnectionString(MasterDatabase);
            using (var context = new DraviNixMasterContext())
                if (context.Database.Exists()) context.Database.Delete();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition(TillFixture.Collection)]
    public class TillCollection : ICollectionFixture<TillFixture>
    {
    }
}
