using System;
using System.IO;
using DraviNix.Data;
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
            try
            {
                BackOffice.CreateDatabases(Folder, LocalDatabase, MasterDatabase);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Makes the fixture's folder current again and loads and validates its profile for the
        /// till, which sets both contexts' connection strings.
        /// </summary>
        public void UseProfile() => BackOffice.UseProfile(Folder);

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
            BackOffice.DropDatabases(LocalDatabase, MasterDatabase);
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition(TillFixture.Collection)]
    public class TillCollection : ICollectionFixture<TillFixture>
    {
    }
}
