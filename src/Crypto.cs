using System;
using System.Security.Cryptography;
using System.Text;

namespace BrabeFen
{
    // Makes the SignData of the REST requests: AES in CBC mode with PKCS7 padding, key and IV given
    // in Base64, over the UTF-8 bytes of the text followed by "," and the fingerprint key; the
    // result is given in Base64.
    public class Crypto
    {
        private readonly string key;
        private readonly string iv;
        private readonly string fingerprintKey;

        public Crypto(string key, string iv, string fingerprintKey)
        {
            this.key = key;
            this.iv = iv;
            this.fingerprintKey = fingerprintKey;
        }

        public bool Encrypt(string text, ref string encrypted, ref string message)
        {
            try
            {
                using (Aes aes = Aes.Create())
                using (ICryptoTransform encryptor = aes.CreateEncryptor(Convert.FromBase64String(key), Convert.FromBase64String(iv)))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text + "," + fingerprintKey);
                    encrypted = Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
                    return true;
                }
            }
            catch (Exception ex)
            {
                message = "کلید یا IV نامعتبر است: " + ex.Message;
                return false;
            }
        }
    }
}
