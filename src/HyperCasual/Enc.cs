/*
 * Encrypts text to Base64 and decrypts it back with a Rijndael cipher whose key and IV are derived
 * once, in the constructor, from the password and salt through PBKDF2 (Rfc2898DeriveBytes). Every
 * call reuses that same key and IV, so text encrypted by one instance decrypts with any instance
 * built from the same password and salt.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace HyperCasual
{
    public class Enc
    {
        private RijndaelManaged rijndael;

        private string pass = "YOUR_PASSWORD_HERE";
        private string salt = "YOUR_SALT_HERE";

        public Enc(string pass, string salt)
        {
            this.pass = pass;
            this.salt = salt;

            rijndael = new RijndaelManaged();

            byte[] key, iv;

            // Key and IV come in turn from one derivation stream, so swapping the two draws
            // changes both; with the default 256-bit key and 128-bit block this takes 32 bytes,
            // then 16.
            GenerateKeyFromPassword(rijndael.KeySize, out key, rijndael.BlockSize, out iv);

            rijndael.Key = key;
            rijndael.IV = iv;
        }

        public string EncryptString(string sourceString, string salt = null)
        {
            byte[] source = Encoding.UTF8.GetBytes(sourceString);

            ICryptoTransform transform = rijndael.CreateEncryptor();
            byte[] result = transform.TransformFinalBlock(source, 0, source.Length);
            transform.Dispose();

            return Convert.ToBase64String(result);
        }

        public string DecryptString(string sourceString)
        {
            // The input must be Base64 text from EncryptString; malformed Base64 throws a
            // FormatException before any decryption.
            byte[] source = Convert.FromBase64String(sourceString);

            ICryptoTransform transform = rijndael.CreateDecryptor();
            byte[] result = transform.TransformFinalBlock(source, 0, source.Length);
            transform.Dispose();

            return Encoding.UTF8.GetString(result);
        }

        private void GenerateKeyFromPassword(int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            byte[] saltBytes = Encoding.UTF8.GetBytes(salt);

            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(pass, saltBytes);
            rfc.IterationCount = 1000;

            // Sizes arrive in bits, hence the division by 8 to get byte counts.
            key = rfc.GetBytes(keySize / 8);
            iv = rfc.GetBytes(blockSize / 8);
        }
    }
}
