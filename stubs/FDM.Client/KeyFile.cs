// Stand-in for FDM.Client, the client library of the fiscal data module (not served by any registry):
// the module's key file. Without a module to ask, the key is made once per server address and port
// and kept in the module's folder (DRAVINIX_FDM_DIR, else FDM.Client in the temp folder), together
// with the credentials it was made for.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

[assembly: InternalsVisibleTo("FDM.Server")]

namespace FDM.Client
{
    public class KeyFile
    {
        internal string FilePath { get; private set; }
        internal string FdmSerialNumber { get; private set; }
        internal byte[] SigningKey { get; private set; }

        /// <summary>
        /// Returns null when the address or user is missing or the credentials differ from those
        /// the key was made for.
        /// </summary>
        public static KeyFile DownloadFromServer(string serverAddress, int serverPort, string userName, string password, string passPhrase)
        {
            if (string.IsNullOrEmpty(serverAddress) || serverPort <= 0 || string.IsNullOrEmpty(userName))
                return null;

            var path = PathFor(serverAddress, serverPort);
            var credentials = Hex(Sha256(Encoding.UTF8.GetBytes(userName + ":" + password)));
            if (!File.Exists(path))
            {
                var key = new byte[32];
                using (var rng = RandomNumberGenerator.Create())
                    rng.GetBytes(key);
                File.WriteAllLines(path, new[] { Convert.ToBase64String(key), "FDM" + Hex(Sha256(key)).Substring(0, 8), credentials });
            }

            var lines = File.ReadAllLines(path);
            if (lines.Length < 3 || lines[2] != credentials)
                return null;

            var keyBytes = Convert.FromBase64String(lines[0]);
            return new KeyFile
            {
                FilePath = path,
                FdmSerialNumber = lines[1],
                SigningKey = Sha256(keyBytes.Concat(Encoding.UTF8.GetBytes(passPhrase ?? "")).ToArray())
            };
        }

        /// <summary>
        /// The key file of the module on the FDM server at this address and port.
        /// </summary>
        internal static string PathFor(string serverAddress, int serverPort) =>
            Path.Combine(Folder, $"{string.Concat(serverAddress.Select(c => char.IsLetterOrDigit(c) ? c : '_'))}_{serverPort}.key");

        /// <summary>
        /// The journal of the signed events of the module with this serial number.
        /// </summary>
        internal static string JournalPath(string fdmSerialNumber) => Path.Combine(Folder, fdmSerialNumber + ".journal");

        internal static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("DRAVINIX_FDM_DIR");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "FDM.Client");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        internal static byte[] Sha256(byte[] data)
        {
            using (var sha = SHA256.Create())
                return sha.ComputeHash(data);
        }

        internal static string Hex(byte[] data) => string.Concat(data.Select(b => b.ToString("X2")));
    }
}
