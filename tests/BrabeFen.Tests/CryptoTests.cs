/*
 * Checks Crypto.Encrypt against AES computed directly over the same text with a comma and the
 * fingerprint key appended. Also checks that an unusable key or IV makes it return false with its
 * error message.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace BrabeFen.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void EncryptIsAesOfTheTextAndFingerprintKey()
        {
            string encrypted = null, message = null;
            Assert.True(new Crypto(RestTests.Key, RestTests.IV, "FP").Encrypt("M1,T1,token", ref encrypted, ref message));

            // Aes.Create defaults to CBC with PKCS7, the same mode Crypto uses, so both sides must
            // produce identical bytes.
            using (Aes aes = Aes.Create())
            {
                byte[] plain = Encoding.UTF8.GetBytes("M1,T1,token,FP");
                byte[] expected = aes.CreateEncryptor(Convert.FromBase64String(RestTests.Key), Convert.FromBase64String(RestTests.IV)).TransformFinalBlock(plain, 0, plain.Length);
                Assert.Equal(Convert.ToBase64String(expected), encrypted);
            }
        }

        [Fact]
        public void BadKeyOrIVGivesFalseWithAMessage()
        {
            // Each pair fails differently: a key that is not valid Base64, a 5-byte key, and a
            // 3-byte IV all make Encrypt throw and land in its catch.
            foreach (var keys in new[] { new[] { "not a key", RestTests.IV }, new[] { Convert.ToBase64String(new byte[5]), RestTests.IV }, new[] { RestTests.Key, Convert.ToBase64String(new byte[3]) } })
            {
                string encrypted = null, message = null;
                Assert.False(new Crypto(keys[0], keys[1], "FP").Encrypt("M1", ref encrypted, ref message));
                Assert.StartsWith("کلید یا IV نامعتبر است", message);
            }
        }
    }
}
