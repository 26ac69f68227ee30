/*
 * Encrypts and decrypts byte arrays, strings and files with Rijndael, hashes text with SHA-256,
 * and swaps a tagged encrypted segment inside a string for its clear text. The password-based
 * overloads pass the password and the shared Salt to PasswordDeriveBytes. They take the first 32
 * derived bytes as the key and the next 16 as the IV, then call the byte-array core methods or run
 * a stream loop. Key and IV depend only on password and salt, so Encrypt and Decrypt with the same
 * password undo each other. Settings.Connection uses the string pair to store connection
 * passwords.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace DraviNix.BL
{
    /// <summary>
    ///     This Class handles all Security.
    /// </summary>
    public class Security
    {
        /// <summary>
        /// Shared by every password-based overload, so any change to these bytes makes all earlier
        /// output undecryptable.
        /// </summary>
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

        /// <summary>
        /// Hashes the ASCII bytes of the password and turns the 32 hash bytes back into a string
        /// with ASCII decoding, not hex or Base64.
        /// </summary>
        public static string GetPasswordHash(string Password)
        {
            // Initialize a new instance of the SHA256Managed class.
            var SHA256 = new SHA256Managed();

            // Compute a 32-byte hash from password
            var hash = SHA256.ComputeHash(Encoding.ASCII.GetBytes(Password));

            // converts to string
            return Encoding.ASCII.GetString(hash);
        }

        /// <summary>
        /// Core encryption: the whole input goes through an encrypting CryptoStream into memory.
        /// The key must be 16, 24 or 32 bytes and the IV 16 bytes for Rijndael's default 128-bit
        /// block.
        /// </summary>
        public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            var ms = new MemoryStream();
            var RJ = Rijndael.Create();

            RJ.Key = Key;
            RJ.IV = IV;

            var cs = new CryptoStream(ms, RJ.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0,
                clearData.Length);
            // Close flushes the final padded block, so ToArray must come after it or the last
            // block would be missing.
            cs.Close();

            var encryptedData = ms.ToArray();
            return encryptedData;
        }

        /// <summary>
        /// Text is encoded as UTF-16 (Encoding.Unicode), so Decrypt(string, string) must decode the
        /// same way. The Base64 result can be stored as plain text, such as in the JSON settings
        /// file.
        /// </summary>
        public static string Encrypt(string clearText, string Password)
        {
            var clearBytes = Encoding.Unicode.GetBytes(clearText);
            var pdb = new PasswordDeriveBytes(Password, Salt);
            var encryptedData = Encrypt(clearBytes,
                pdb.GetBytes(32), pdb.GetBytes(16));
            return Convert.ToBase64String(encryptedData);
        }

        public static byte[] Encrypt(byte[] clearData, string Password)
        {
            var pdb = new PasswordDeriveBytes(Password, Salt);
            return Encrypt(clearData, pdb.GetBytes(32),
                pdb.GetBytes(16));
        }

        /// <summary>
        /// Streams a file through encryption in 4096-byte chunks. The output file is created or
        /// overwritten, and closing the CryptoStream also closes it.
        /// </summary>
        public static void Encrypt(string fileIn, string fileOut, string Password)
        {
            var fsIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read);
            var fsOut = new FileStream(fileOut, FileMode.Create, FileAccess.Write);

            var pdb = new PasswordDeriveBytes(Password, Salt);
            var RJ = Rijndael.Create();

            RJ.Key = pdb.GetBytes(32);
            RJ.IV = pdb.GetBytes(16);

            var cs = new CryptoStream(fsOut, RJ.CreateEncryptor(), CryptoStreamMode.Write);

            var bufferLen = 4096;
            var buffer = new byte[bufferLen];
            int bytesRead;

            do
            {
                bytesRead = fsIn.Read(buffer, 0, bufferLen);
                // When Read returns 0, this writes zero bytes and the loop then ends.
                cs.Write(buffer, 0, bytesRead);
            } while (bytesRead != 0);

            cs.Close();
            fsIn.Close();
        }

        /// <summary>
        /// Mirror of the byte-array Encrypt. A wrong key or IV, or damaged data, usually makes
        /// Close throw a CryptographicException when it checks the padding.
        /// </summary>
        public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            var ms = new MemoryStream();
            var RJ = Rijndael.Create();

            RJ.Key = Key;
            RJ.IV = IV;

            var cs = new CryptoStream(ms, RJ.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0,
                cipherData.Length);
            cs.Close();

            var decryptedData = ms.ToArray();
            return decryptedData;
        }

        public static string
            Decrypt(string cipherText, string Password)
        {
            // Throws FormatException when the text is not valid Base64.
            var cipherBytes = Convert.FromBase64String(cipherText);
            var pdb = new PasswordDeriveBytes(Password, Salt);
            var decryptedData = Decrypt(cipherBytes,
                pdb.GetBytes(32), pdb.GetBytes(16));
            return Encoding.Unicode.GetString(decryptedData);
        }

        public static byte[] Decrypt(byte[] cipherData, string Password)
        {
            var pdb = new PasswordDeriveBytes(Password, Salt);
            return Decrypt(cipherData, pdb.GetBytes(32),
                pdb.GetBytes(16));
        }

        public static void Decrypt(string fileIn, string fileOut, string Password)
        {
            var fsIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read);
            var fsOut = new FileStream(fileOut, FileMode.Create, FileAccess.Write);

            var pdb = new PasswordDeriveBytes(Password, Salt);
            var RJ = Rijndael.Create();

            RJ.Key = pdb.GetBytes(32);
            RJ.IV = pdb.GetBytes(16);

            var cs = new CryptoStream(fsOut, RJ.CreateDecryptor(), CryptoStreamMode.Write);

            var bufferLen = 4096;
            var buffer = new byte[bufferLen];
            int bytesRead;

            do
            {
                bytesRead = fsIn.Read(buffer, 0, bufferLen);
                cs.Write(buffer, 0, bytesRead);
            } while (bytesRead != 0);

            cs.Close();
            fsIn.Close();
        }

        public static string DecryptPasswordInString(string StringWithEncryptedPassword, string PassPhrase)
        {
            // Greedy groups: "uid=a;pwd=<encrypted>XYZ</encrypted>;" gives group 1 "uid=a;pwd=",
            // group 2 "XYZ" and group 3 ";". With several tagged segments, only the last one is
            // decrypted.
            var regExPasswordFinder = @"(.*)<encrypted>(.*)</encrypted>(.*)";
            var returnString = StringWithEncryptedPassword;

            var matchEncrypted = Regex.Match(StringWithEncryptedPassword, regExPasswordFinder);
            if (matchEncrypted.Success)
            {
                // Replace encrypted password with decrypted version and build new string
                var encrpytedPassWord = Regex.Match(StringWithEncryptedPassword, regExPasswordFinder).Groups[2].Value;
                var clearPassword = Decrypt(encrpytedPassWord, PassPhrase);
                // Dollar signs in the clear password are doubled so Regex.Replace reads them as
                // literal text and not as group references. Without the tags, the input comes back
                // unchanged.
                returnString = Regex.Replace(StringWithEncryptedPassword, regExPasswordFinder, "$1" + clearPassword.Replace("$", "$$") + "$3");
            }

            return returnString;
        }
    }
}
