// Stands in for the anti-cheat library's ObscuredString (CodeStage.AntiCheat.ObscuredTypes): a
// string kept XOR-ed char by char with a key in memory, read back unchanged.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        private static string cryptoKey = "4441";

        private readonly string currentKey;
        private readonly char[] hiddenValue;

        private ObscuredString(string value)
        {
            currentKey = cryptoKey;
            hiddenValue = value == null ? null : Xor(value, currentKey);
        }

        /// <summary>Sets the key that values hidden from now on use.</summary>
        public static void SetNewCryptoKey(string newKey)
        {
            cryptoKey = string.IsNullOrEmpty(newKey) ? "4441" : newKey;
        }

        internal static char[] Xor(string value, string key)
        {
            char[] result = new char[value.Length];
            for (int i = 0; i < value.Length; i++)
                result[i] = (char)(value[i] ^ key[i % key.Length]);
            return result;
        }

        public string GetDecrypted()
        {
            if (hiddenValue == null)
                return null;
            return new string(Xor(new string(hiddenValue), currentKey));
        }

        public int Length { get { return hiddenValue == null ? 0 : hiddenValue.Length; } }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return ReferenceEquals(value, null) ? null : value.GetDecrypted();
        }

        public static bool operator ==(ObscuredString a, ObscuredString b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            return a.GetDecrypted() == b.GetDecrypted();
        }

        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }

        public bool Equals(ObscuredString other) { return this == other; }
        public override bool Equals(object obj)
        {
            if (obj is ObscuredString) return this == (ObscuredString)obj;
            if (obj is string) return GetDecrypted() == (string)obj;
            return false;
        }
        public override int GetHashCode() { string s = GetDecrypted(); return s == null ? 0 : s.GetHashCode(); }
        public override string ToString() { return GetDecrypted(); }
    }
}
