// Stands in for the anti-cheat library's ObscuredInt (CodeStage.AntiCheat.ObscuredTypes): an int
// kept XOR-ed with a key in memory, read back unchanged.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IFormattable
    {
        private static int cryptoKey = 444444;

        private int currentKey;
        private int hiddenValue;
        private bool inited;

        public ObscuredInt(int value)
        {
            currentKey = cryptoKey;
            hiddenValue = value ^ currentKey;
            inited = true;
        }

        /// <summary>Sets the key that values hidden from now on use.</summary>
        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        public int GetDecrypted()
        {
            return inited ? hiddenValue ^ currentKey : 0;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }

        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.GetDecrypted() + 1); }
        public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.GetDecrypted() - 1); }

        public bool Equals(ObscuredInt other) { return GetDecrypted() == other.GetDecrypted(); }
        public override bool Equals(object obj)
        {
            if (obj is ObscuredInt) return Equals((ObscuredInt)obj);
            if (obj is int) return GetDecrypted() == (int)obj;
            return false;
        }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public int CompareTo(ObscuredInt other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }
        public override string ToString() { return GetDecrypted().ToString(); }
        public string ToString(string format) { return GetDecrypted().ToString(format); }
        public string ToString(IFormatProvider provider) { return GetDecrypted().ToString(provider); }
        public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
    }
}
