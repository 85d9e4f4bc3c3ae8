/*
 * Turns text into Base64 AES-CBC ciphertext and back. Both directions derive the same 256-bit key
 * by hashing one fixed string with SHA-256 and use a 16-byte all-zero IV, so Decrypt reverses
 * exactly what Encrypt produced.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DALTATO.Encryption
{
    /// <summary>Reversible encryption of stored passwords (AES, Base64 text).</summary>
    public static class EncryptionManager
    {
        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("DALTATO.Encryption"));

        public static string Encrypt(string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                // EncryptCbc pads with PKCS7 by default, so a 5-byte text becomes 16 cipher bytes
                // and 24 Base64 characters.
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), new byte[16]));
            }
        }

        public static string Decrypt(string cipherText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipherText), new byte[16]));
            }
        }
    }
}
