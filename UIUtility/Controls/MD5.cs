using System;
using System.Linq;
using System.Security.Cryptography;

namespace UIUtility.Controls
{
    /// <summary>
    /// One-way storage of short secrets such as the admin password: a random salt and the PBKDF2
    /// hash of the text, all in base64. A stored value that is no such hash is compared as it is.
    /// </summary>
    public static class MD5
    {
        private const int SaltSize = 16;
        private const int HashSize = 32;
        private const int Iterations = 10000;

        public static string HashString(string text)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(text, SaltSize, Iterations))
            {
                return Convert.ToBase64String(pbkdf2.Salt.Concat(pbkdf2.GetBytes(HashSize)).ToArray());
            }
        }

        public static bool VerifyString(string text, string stored)
        {
            byte[] data;
            try { data = Convert.FromBase64String(stored); }
            catch (FormatException) { data = null; }
            if (data == null || data.Length != SaltSize + HashSize)
                return text == stored;

            using (var pbkdf2 = new Rfc2898DeriveBytes(text, data.Take(SaltSize).ToArray(), Iterations))
            {
                return pbkdf2.GetBytes(HashSize).SequenceEqual(data.Skip(SaltSize));
            }
        }
    }
}
