using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UIUtility.Controls
{
    /// <summary>
    /// Reversible encryption of short texts such as the admin password: AES with a key that is the
    /// MD5 hash of the given key, a random IV before the cipher text, all in base64.
    /// </summary>
    public static class MD5
    {
        public static string EncryptString(string text, string key)
        {
            using (var aes = CreateAes(key))
            using (var encryptor = aes.CreateEncryptor())
            using (var stream = new MemoryStream())
            {
                stream.Write(aes.IV, 0, aes.IV.Length);
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                stream.Write(cipher, 0, cipher.Length);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static string DecryptString(string cipher, string key)
        {
            byte[] data = Convert.FromBase64String(cipher);
            using (var aes = CreateAes(key))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAes(string key)
        {
            var aes = Aes.Create();
            using (var hash = System.Security.Cryptography.MD5.Create())
            {
                aes.Key = hash.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            return aes;
        }
    }
}
