/*
 * Encrypts text with AES-CBC and lays the result out as the IV followed by the ciphertext. decrypt
 * splits that layout again, taking the IV length from the block size. The key string's UTF-8 bytes
 * must be 16, 24 or 32 long, or setting Key throws.
 */
using System.Security.Cryptography;
using System.Text;

namespace easy
{
    /// <summary>
    /// AES with the key's UTF-8 bytes (a 32 character key is AES-256). The random IV leads the data.
    /// </summary>
    public static class Crypto
    {
        public static byte[] encrypt(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                // EncryptCbc pads with PKCS7 by default, so 5 bytes of text give 16 bytes of
                // ciphertext and 16 bytes give 32.
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
                byte[] data = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(data, 0);
                cipher.CopyTo(data, aes.IV.Length);
                return data;
            }
        }

        public static string decrypt(byte[] data, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                // BlockSize is 128 bits, so the first 16 bytes are the IV.
                int ivLength = aes.BlockSize / 8;
                return Encoding.UTF8.GetString(aes.DecryptCbc(data[ivLength..], data[..ivLength]));
            }
        }
    }
}
