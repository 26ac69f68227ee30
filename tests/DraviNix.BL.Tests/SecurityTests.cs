/*
 * Checks that Security.Encrypt and Decrypt round-trip text with non-ASCII characters under one
 * pass phrase. It also checks that DecryptPasswordInString swaps an <encrypted>…</encrypted>
 * section for its plain text and leaves the text around it unchanged.
 */
using System;
using System.Security.Cryptography;
using Xunit;

namespace DraviNix.BL.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void EncryptedTextDecryptsOnlyWithTheSamePassPhrase()
        {
            var cipher = Security.Encrypt("wachtwoord€é", Settings.PassPhrase);

            // The same text under a different pass phrase must give a different cipher.
            Assert.NotEqual(cipher, Security.Encrypt("wachtwoord€é", "andere zin"));
            Assert.Equal("wachtwoord€é", Security.Decrypt(cipher, Settings.PassPhrase));
            Assert.Equal("server=x;pwd=wachtwoord€é;uid=y", Security.DecryptPasswordInString($"server=x;pwd=<encrypted>{cipher}</encrypted>;uid=y", Settings.PassPhrase));
            Assert.Equal("pwd=ge$1heim;", Security.DecryptPasswordInString($"pwd=<encrypted>{Security.Encrypt("ge$1heim", Settings.PassPhrase)}</encrypted>;", Settings.PassPhrase));
            // A wrong pass phrase may throw CryptographicException or return other text; either
            // passes, and only getting the original text back fails.
            try
            {
                Assert.NotEqual("wachtwoord€é", Security.Decrypt(cipher, "andere zin"));
            }
            catch (CryptographicException)
            {
            }
        }
    }
}
