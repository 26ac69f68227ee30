using System;
using System.Collections.Generic;
using System.IO;
using DraviNix.Testing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraviNix.Pos.Tests
{
    /// <summary>
    /// A folder and databases prepared as the README does (BackOffice.Prepare), then the first
    /// start of the till from that folder by its Program.Main, which registers it in the back
    /// office, and its first synchronisation. The databases and the folder are removed at the end.
    /// </summary>
    public class PosFixture : IDisposable
    {
        public const string Collection = "Till started from its prepared folder";

        public string Folder { get; }
        public string LocalDatabase { get; }
        public string MasterDatabase { get; }
        public BackOffice BackOffice { get; }

        /// <summary>
        /// The messages shown at the first start.
        /// </summary>
        public List<string> FirstStart { get; }

        public PosFixture()
        {
            var id = Guid.NewGuid().ToString("N").Substring(0, 12);
            Folder = Path.Combine(Path.GetTempPath(), "dravinix_pos_tests_" + id);
            LocalDatabase = "dravinix_pos_local_" + id;
            MasterDatabase = "dravinix_pos_master_" + id;
            try
            {
                BackOffice = BackOffice.Prepare(Folder, LocalDatabase, MasterDatabase);
                // The menu the program opens is closed again.
                FirstStart = Ui.Run(() => Ui.Dialog<MenuForm>(() => AppDomain.CurrentDomain.ExecuteAssembly(typeof(MenuForm).Assembly.Location), menu => menu.Close()));
                BackOffice.Sync();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = Path.GetTempPath();
            BackOffice.DropDatabases(LocalDatabase, MasterDatabase);
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition(PosFixture.Collection)]
    public class PosCollection : ICollectionFixture<PosFixture>
    {
    }
}
