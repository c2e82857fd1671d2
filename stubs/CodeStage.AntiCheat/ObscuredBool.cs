// Stands in for the anti-cheat library's ObscuredBool (CodeStage.AntiCheat.ObscuredTypes): a bool
// kept as a number XOR-ed with a key in memory, read back unchanged.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private static byte cryptoKey = 215;

        private byte currentKey;
        private int hiddenValue;
        private bool inited;

        public ObscuredBool(bool value)
        {
            currentKey = cryptoKey;
            hiddenValue = (value ? 213 : 181) ^ currentKey;
            inited = true;
        }

        /// <summary>Sets the key that values hidden from now on use.</summary>
        public static void SetNewCryptoKey(byte newKey)
        {
            cryptoKey = newKey;
        }

        public bool GetDecrypted()
        {
            return inited && (hiddenValue ^ currentKey) == 213;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.GetDecrypted(); }

        public bool Equals(ObscuredBool other) { return GetDecrypted() == other.GetDecrypted(); }
        public override bool Equals(object obj)
        {
            if (obj is ObscuredBool) return Equals((ObscuredBool)obj);
            if (obj is bool) return GetDecrypted() == (bool)obj;
            return false;
        }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
