// Stands in for the anti-cheat library's ObscuredPrefs (the code names it in
// CodeStage.AntiCheat.ObscuredTypes): saved settings over PlayerPrefs, with the key and the value
// XOR-ed with the crypto key and kept as base64, read back unchanged.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        private static string cryptoKey = "e806f6";

        /// <summary>Sets the key that hides the keys and values saved from now on.</summary>
        public static void SetNewCryptoKey(string newKey)
        {
            cryptoKey = string.IsNullOrEmpty(newKey) ? "e806f6" : newKey;
        }

        private static string Hide(string text)
        {
            char[] x = ObscuredString.Xor(text ?? string.Empty, cryptoKey);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(x));
        }

        private static string Reveal(string hidden)
        {
            try
            {
                string x = Encoding.UTF8.GetString(Convert.FromBase64String(hidden));
                return new string(ObscuredString.Xor(x, cryptoKey));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(Hide(key), Hide(value));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string hiddenKey = Hide(key);
            string stored = PlayerPrefs.GetString(hiddenKey, string.Empty);
            if (string.IsNullOrEmpty(stored))
                return defaultValue; // never set, or deleted
            string value = Reveal(stored);
            return value ?? defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            string s = GetString(key, null);
            if (s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                return v;
            return defaultValue;
        }

        /// <summary>Forgets the key: its stored value is emptied, which reads as absent.</summary>
        public static void DeleteKey(string key)
        {
            string hiddenKey = Hide(key);
            if (PlayerPrefs.HasKey(hiddenKey))
                PlayerPrefs.SetString(hiddenKey, string.Empty);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
