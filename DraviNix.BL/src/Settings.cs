/*
 * Stores per-POS connection profiles in Settings.json under a fixed folder: c:\DraviNix\ on
 * Windows, the current directory elsewhere. LoadActiveProfile creates a default file if none
 * exists, reads it and puts the chosen profile in the static ActiveProfile. It rewrites the file
 * when any connection still holds a clear Password, which HasPassword replaces with an encrypted
 * PasswordHash. Validate must run after loading. It copies the master and local connection strings
 * into the static ConnectionString fields of the two database contexts, and may assign and save a
 * new PosGuid. Every save reloads the file, replaces the matching profile and writes the whole
 * file again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using log4net;
using Newtonsoft.Json;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL
{
    /// <summary>
    ///     Holds the special settings for this particular pos.
    ///     It is saved on disk and/or cache
    /// </summary>
    public class Settings
    {
        #region Class
        public class Profile
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public Connection ConnectionLocalDb { get; set; }
            public Connection ConnectionMasterDb { get; set; }
            [Obsolete]
            public Connection ConnectionLegacyDb { get; set; }
            /// <summary>
            /// Obsolete past it to GUID (ANP-968008499). This ID has no meaning anymore.
            /// </summary>
            [Obsolete]
            public int ShopId { get; set; }

            /// <summary>
            /// POS ID #DS-19-111
            /// </summary>
            public Guid? PosGuid { get; set; }

            /// <summary>
            /// userId in using the POS (was .myPosOperatorId)
            /// </summary>
            public int MyUserId { get; set; }
            public bool AllowAutomaticUpdates { get; set; }

            /// <summary>
            /// Uses the non-short-circuit | so HasPassword runs on each of the three connections.
            /// That moves every clear password into a hash, not just the first one found.
            /// </summary>
            public bool HassPasswords() => ConnectionLegacyDb?.HasPassword() == true | ConnectionLocalDb?.HasPassword() == true | ConnectionMasterDb?.HasPassword() == true;

        }
        /// <summary>
        /// Class to store all information to make a connection
        /// </summary>
        public class Connection
        {
            private string _connectionStringWithoutPassword;
            public string ConnectionStringWithoutPassword
            {
                get => _connectionStringWithoutPassword;
                // Doubled backslashes become single ones, so a stored "PC\\SQLEXPRESS" becomes
                // "PC\SQLEXPRESS". A null value stays null.
                set => _connectionStringWithoutPassword = value?.Replace(@"\\", @"\");
            }
            public string PasswordHash { get; set; }
            public string Password { get; set; }

            [JsonIgnore]
            public string ConnectionString => _connectionStringWithoutPassword + 
                                              (string.IsNullOrEmpty(PasswordHash) ? "" : ";pwd=" + Security.Decrypt(PasswordHash, PassPhrase));

            [JsonIgnore]
            public string ServerNameExtractedFromConnectionString => getTokenValue(ConnectionString, @"server=(.*?)");

            [JsonIgnore]
            public bool IsTrustedConnectionExtractedFromConnectionString
            {
                get
                {
                    // Matches when "true" appears anywhere after the key, ignoring case, for
                    // example "Trusted_Connection=True".
                    var regExToMatchField = "trusted_connection.*=.*true";
                    var match = Regex.Match(ConnectionString, regExToMatchField, RegexOptions.IgnoreCase); // Find matches.
                    return match.Success;
                }
            }

            [JsonIgnore]
            public string DatabaseNameExtractedFromConnectionString => getTokenValue(ConnectionString, @"database=(.*?)");
            [JsonIgnore]
            public string UserNameExtractedFromConnectionString => getTokenValue(ConnectionString, @"uid=(.*?)");
            [JsonIgnore]
            public string PasswordExtractedFromConnectionString => getTokenValue(ConnectionString, @"pwd=(.*?)");

            /// <summary>
            /// Wraps input and pattern in semicolons so a key matches only as a whole segment and
            /// the lazy group stops at the next ';'. For example, ";server=pc1;database=db;" with
            /// ";database=(.*?);" yields "db". With no match, Groups[1].Value is an empty string.
            /// </summary>
            private string getTokenValue(string InputString, string Pattern)
            {
                var result = Regex.Match(";" + InputString + ";", ";" + Pattern + ";", RegexOptions.IgnoreCase).Groups[1].Value;
                return result;
            }

            /// <summary>
            /// Side effect: encrypts a clear Password into PasswordHash and clears Password. It
            /// returns true only in that case, which tells the caller the file must be rewritten.
            /// </summary>
            internal bool HasPassword()
            {
                if (!string.IsNullOrEmpty(Password))
                {
                    PasswordHash = Security.Encrypt(Password, PassPhrase);
                    Password = null;
                    return true;
                }
                return false;
            }
        }

        #endregion
        #region Constants
        /// <summary>
        /// Off Windows with the current directory /opt/app, this becomes "/opt/app/"; on Windows it
        /// stays c:\DraviNix\.
        /// </summary>
        public static string Uri => LocalPath(@"c:\DraviNix\");
        /// <summary>
        /// Off Windows the c:\DraviNix\ folder is the current directory.
        /// </summary>
        public static string LocalPath(string WindowsPath) => System.IO.Path.DirectorySeparatorChar == '\\' ? WindowsPath
            : WindowsPath.Replace(@"c:\DraviNix\", Environment.CurrentDirectory + "/").Replace('\\', '/');
        public const string FileName = "Settings.json";
        /// <summary>
        /// Used for every connection password hash; changing it makes stored hashes undecryptable.
        /// </summary>
        public const string PassPhrase = @"PASSPHRASE_PLACEHOLDER";
        #endregion
        #region Public methods
        public string
        ActiveProfileName { get; set; }
        public List<Settings.Profile> Profiles { get; set; }
        /// <summary>
        /// Static, so Json.NET neither writes nor reads it; it is set only by LoadActiveProfile.
        /// </summary>
        public static Settings.
        Profile ActiveProfile { get; private set; }

        /// <summary>
        /// A name passed in overrides the file's ActiveProfileName. If no profile has that name,
        /// ActiveProfile becomes null, which Validate reports.
        /// </summary>
        public static void LoadActiveProfile(ILog logger, string SelectedProfileName = null)
        {
            var logMsg = SelectedProfileName == null ? @"No profile specified" : $@"Selected profile: {SelectedProfileName}";

            logger.Debug(logMsg);

            CheckUri();
            var file = loadFromDisk();
            if (file != null)
            {
                var profileToLoad = SelectedProfileName ?? file.ActiveProfileName;
                ActiveProfile = file.Profiles.FirstOrDefault(s => s.Name == profileToLoad);
                bool hasAnyPasswords = false;
                foreach (var prof in file.Profiles)
                {
                    // The call comes before || so every profile is processed even after one
                    // already returned true.
                    hasAnyPasswords = prof.HassPasswords() || hasAnyPasswords;
                }
                if (hasAnyPasswords) saveToDisk(file);
                logger.Debug($@"Loaded profile: {profileToLoad}");
            }
            else
            {
                logger.Debug("Could not load settings");
            }
        }

        /// <summary>
        /// Changes only the stored name. The static ActiveProfile stays as it is until the next
        /// LoadActiveProfile.
        /// </summary>
        public static void SetActiveProfile(string editValue)
        {
            var settings = loadFromDisk();
            settings.ActiveProfileName = editValue;
            saveToDisk(settings);
        }

        public static Settings Load()
        {
            return loadFromDisk();
        }

        public static bool IsSettingsFilePresent => File.Exists(System.IO.Path.Combine(Uri, FileName));

        public static void CopySettingsFile(string SourceFileName)
        {
            if (!Directory.Exists(Uri))
            {
                Directory.CreateDirectory(Uri);
            }
            // File.Copy without overwrite throws an IOException when Settings.json already exists.
            File.Copy(SourceFileName, System.IO.Path.Combine(Uri,FileName));
        }

        /// <summary>
        /// Stops at the first problem: no active profile, then a missing master connection, then,
        /// in the Local environment only, a missing local connection.
        /// </summary>
        public static ActionResult Validate(WorkingEnvironments DraviNixEnvironment)
        {
            var result = new ActionResult();

            if (ActiveProfile == null)
            {
                result.SetError("Settings", "Het active profiel bestaat niet of bevat fouten");
                return result;
            }

            if (string.IsNullOrEmpty(ActiveProfile.ConnectionMasterDb?.ConnectionString))
            {
                result.SetError("Settings", "Connectionstring for master database is missing");
                return result;
            }

            // Set before the local checks, so the master context has its connection string even
            // when the local check fails.
            DraviNixMasterContext.ConnectionString = ActiveProfile.ConnectionMasterDb.ConnectionString;
            DraviNixContext.ConnectionString = ActiveProfile.ConnectionLocalDb?.ConnectionString;

            if (DraviNixEnvironment == WorkingEnvironments.Local)
            {
                if (string.IsNullOrEmpty(ActiveProfile.ConnectionLocalDb?.ConnectionString))
                {
                    result.SetError("Settings", "Connectionstring for local database is missing");
                    return result;
                }

                DraviNixContext.ConnectionString = ActiveProfile.ConnectionLocalDb.ConnectionString;

                // A POS gets its Guid once, on the first Local validation, and it is saved
                // straight away.
                if (ActiveProfile.PosGuid == null)
                {
                    ActiveProfile.PosGuid = Guid.NewGuid();
                    Save();
                }
            }

            result.IsSucces = true;
            return result;
        }

        public static void Save()
        {
            var settings = loadFromDisk();
            // FindIndex returns -1 when the active profile's name is no longer in the file, and
            // the indexer then throws. Other profiles and ActiveProfileName are kept as they are
            // on disk.
            var indexOfProfileToSave = settings.Profiles.FindIndex(p => p.Name == ActiveProfile.Name);
            settings.Profiles[indexOfProfileToSave] = ActiveProfile;
            saveToDisk(settings);
        }

        #endregion
        #region Private methods
        private static Settings loadFromDisk()
        {
            // Throws when the file does not exist. The text is plain JSON deserialized directly,
            // and an empty file yields null.
            var encryptedString = File.ReadAllText(System.IO.Path.Combine(Uri, FileName));
            if (!string.IsNullOrEmpty(encryptedString))
            {
                var settings = JsonConvert.DeserializeObject<Settings>(encryptedString);
                return settings;
            }
            return null;
        }

        /// <summary>
        /// Make sure that the settings file is present
        /// </summary>
        private static void CheckUri()
        {
            // Controleer of het pad bestaat.
            if (!Directory.Exists(Uri))
            {
                Directory.CreateDirectory(Uri);
            }
            // The first run writes one profile named "Default" with empty connections and makes it
            // active.
            if (!File.Exists(System.IO.Path.Combine(Uri, FileName)))
            {
                var settings = new Settings();
                settings.Profiles = new List<Profile>();
                settings.Profiles.Add(new Profile { Name = "Default", ConnectionMasterDb = new Connection(), ConnectionLocalDb = new Connection(), ConnectionLegacyDb = new Connection() });
                settings.ActiveProfileName = "Default";

                saveToDisk(settings);
            }
        }

        /// <summary>
        /// Overwrites the whole file with indented JSON.
        /// </summary>
        private static void saveToDisk(Settings setting2)
        {
            var raw = JsonConvert.SerializeObject(setting2, Newtonsoft.Json.Formatting.Indented);
            File.WriteAllText(System.IO.Path.Combine(Uri, FileName), raw);
        }
        #endregion
    }
}
