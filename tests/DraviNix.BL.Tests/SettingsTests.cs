/*
 * Tests how Settings loads and validates a profile file, each test in a new, empty folder that
 * becomes the current directory, so Settings.json is read and written there.
 * BackOffice.WriteProfile writes the file, LoadActiveProfile reads it and selects a profile, and
 * Validate checks that profile for a working environment and sets the static connection strings of
 * both contexts. Dispose loads the fixture's own profile again, so later tests in the collection
 * use the shared databases.
 */
using System;
using System.IO;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// Joins the shared collection, whose tests xUnit does not run in parallel, because these tests
    /// change the current directory and the statics of Settings.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class SettingsTests : IDisposable
    {
        private readonly TillFixture fixture;
        private readonly string folder;

        public SettingsTests(TillFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds the class once per test, so each test gets its own GUID-named folder
            // and never sees another test's Settings.json.
            folder = Path.Combine(fixture.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The tests below look for Settings.FileName in this folder, so Settings is expected
            // to use the current directory.
            Environment.CurrentDirectory = folder;
        }

        public void Dispose()
        {
            // Puts back the fixture's profile and connection strings, which these tests overwrite
            // in the Settings and context statics.
            fixture.UseProfile();
        }

        [Fact]
        public void LoadActiveProfileCreatesADefaultProfileFileWhenAbsent()
        {
            // The folder is empty, so loading must create the file with a profile named Default
            // and make it active.
            Settings.LoadActiveProfile(TillFixture.Logger);

            Assert.True(File.Exists(Path.Combine(folder, Settings.FileName)));
            Assert.Equal("Default", Settings.ActiveProfile.Name);
            Assert.Equal("Default", Settings.Load().ActiveProfileName);
        }

        [Fact]
        public void PlainPasswordsAreHashedAndTheFileRewritten()
        {
            BackOffice.WriteProfile(folder, "kassa_db", "master_db");

            Settings.LoadActiveProfile(TillFixture.Logger);

            var stored = JObject.Parse(File.ReadAllText(Path.Combine(folder, Settings.FileName)))["Profiles"][0];
            foreach (var connection in new[] { stored["ConnectionLocalDb"], stored["ConnectionMasterDb"] })
            {
                // After the rewrite the plain password is null and the stored hash does not
                // contain the plain text.
                Assert.Equal(JTokenType.Null, connection["Password"].Type);
                Assert.DoesNotContain("dravinix", (string)connection["PasswordHash"]);
            }
            // The connection string built from the stored hash must equal the one the back office
            // builds for the same database.
            Assert.Equal(BackOffice.ConnectionString("kassa_db"), Settings.ActiveProfile.ConnectionLocalDb.ConnectionString);

            // The rewritten file gives the same connection strings when it is read again.
            Settings.LoadActiveProfile(TillFixture.Logger);
            Assert.Equal(BackOffice.ConnectionString("master_db"), Settings.ActiveProfile.ConnectionMasterDb.ConnectionString);
            // The plain password can still be read back out of the rebuilt connection string.
            Assert.Equal("dravinix", Settings.ActiveProfile.ConnectionMasterDb.PasswordExtractedFromConnectionString);
        }

        [Theory]
        [InlineData(WorkingEnvironments.Local)]
        [InlineData(WorkingEnvironments.Master)]
        public void ValidateSetsBothConnectionStrings(WorkingEnvironments environment)
        {
            BackOffice.WriteProfile(folder, "kassa_db", "master_db");
            Settings.LoadActiveProfile(TillFixture.Logger);
            // Cleared so that the asserts below show that Validate set them, and that the values
            // were not left by the fixture or an earlier test.
            DraviNixContext.ConnectionString = DraviNixMasterContext.ConnectionString = null;

            Assert.True(Settings.Validate(environment).IsSucces);

            Assert.Equal(BackOffice.ConnectionString("kassa_db"), DraviNixContext.ConnectionString);
            Assert.Equal(BackOffice.ConnectionString("master_db"), DraviNixMasterContext.ConnectionString);
            // Only the till gets a PosGuid, kept in the file.
            var posGuid = Settings.Load().Profiles[0].PosGuid;
            Assert.Equal(environment == WorkingEnvironments.Local, posGuid != null);
            Assert.Equal(Settings.ActiveProfile.PosGuid, posGuid);
        }

        /// <summary>
        /// The cases are the till without its local connection, the till without its master
        /// connection, and the back office without its master connection.
        /// </summary>
        [Theory]
        [InlineData(WorkingEnvironments.Local, null, "master_db")]
        [InlineData(WorkingEnvironments.Local, "kassa_db", null)]
        [InlineData(WorkingEnvironments.Master, "kassa_db", null)]
        public void ValidateFailsOnAMissingConnection(WorkingEnvironments environment, string localDatabase, string masterDatabase)
        {
            BackOffice.WriteProfile(folder, localDatabase, masterDatabase);
            Settings.LoadActiveProfile(TillFixture.Logger);

            var result = Settings.Validate(environment);

            Assert.True(result.HasErrors);
        }

        [Fact]
        public void ValidateFailsWhenTheSelectedProfileDoesNotExist()
        {
            BackOffice.WriteProfile(folder, "kassa_db", "master_db");
            // Selects a profile name the file does not hold; loading does not throw, and the error
            // only shows when Validate runs.
            Settings.LoadActiveProfile(TillFixture.Logger, "Backoffice");

            Assert.True(Settings.Validate(WorkingEnvironments.Master).HasErrors);
        }
    }
}
