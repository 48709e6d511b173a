/*
 * Encrypted values in the engine's PlayerPrefs. Both the key and the value are encrypted with
 * Enc (one fixed password and salt, so the same key always maps to the same stored name); objects
 * go through JsonUtility first. A missing entry, or one that no longer decrypts or parses, reads
 * as the default (null for objects).
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using UnityEngine;

namespace HyperCasual.IOUtility
{
    public static class PlayerPrefs
    {
        private const string Password = "HyperCasual.IOUtility.PlayerPrefs";
        private const string Salt = "EncryptedPlayerPrefs";

        private static Enc enc;
        private static Enc Cipher
        {
            get
            {
                if (enc == null)
                {
                    enc = new Enc(Password, Salt);
                }
                return enc;
            }
        }

        public static bool LoadEncryptedBool(string key, bool defaultValue = false)
        {
            string text;
            bool value;
            if (TryLoad(key, out text) && bool.TryParse(text, out value))
            {
                return value;
            }
            return defaultValue;
        }

        public static void SaveEncryptedBool(string key, bool value)
        {
            Save(key, value.ToString());
        }

        public static int LoadEncryptedInt(string key, int defaultValue = 0)
        {
            string text;
            int value;
            if (TryLoad(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defaultValue;
        }

        public static void SaveEncryptedInt(string key, int value)
        {
            Save(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static T LoadEncryptedObject<T>(string key) where T : class
        {
            string json;
            if (!TryLoad(key, out json))
            {
                return null;
            }

            try
            {
                return JsonUtility.FromJson<T>(json);
            }
            catch (Exception)
            {
                // Text that decrypted but is not this type's JSON counts as no saved object.
                return null;
            }
        }

        public static void SaveEncryptedObject<T>(string key, T value) where T : class
        {
            Save(key, JsonUtility.ToJson(value));
        }

        public static void DeleteEncryptedKey(string key)
        {
            UnityEngine.PlayerPrefs.DeleteKey(Cipher.EncryptString(key));
        }

        private static void Save(string key, string text)
        {
            UnityEngine.PlayerPrefs.SetString(Cipher.EncryptString(key), Cipher.EncryptString(text));
        }

        private static bool TryLoad(string key, out string text)
        {
            text = null;
            var storedKey = Cipher.EncryptString(key);
            if (!UnityEngine.PlayerPrefs.HasKey(storedKey))
            {
                return false;
            }

            try
            {
                text = Cipher.DecryptString(UnityEngine.PlayerPrefs.GetString(storedKey));
                return true;
            }
            catch (FormatException)
            {
                // Not Base64.
                return false;
            }
            catch (CryptographicException)
            {
                // Base64, but not a whole cipher text of this key (bad length or padding).
                return false;
            }
        }
    }
}
