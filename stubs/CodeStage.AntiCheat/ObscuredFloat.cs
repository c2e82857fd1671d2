// Stands in for the anti-cheat library's ObscuredFloat (CodeStage.AntiCheat.ObscuredTypes): a
// float whose bits are kept XOR-ed with a key in memory, read back unchanged.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IFormattable
    {
        private static int cryptoKey = 230887;

        private int currentKey;
        private int hiddenValue;
        private bool inited;

        public ObscuredFloat(float value)
        {
            currentKey = cryptoKey;
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentKey;
            inited = true;
        }

        /// <summary>Sets the key that values hidden from now on use.</summary>
        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        /// <summary>
        /// Decrypts by XOR alone; the library's ObscuredFloat also keeps a decoy copy of the value
        /// and reports a mismatch to its cheating detector, which this stub never does.
        /// </summary>
        public float GetDecrypted()
        {
            return inited ? BitConverter.Int32BitsToSingle(hiddenValue ^ currentKey) : 0f;
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.GetDecrypted(); }

        public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.GetDecrypted() + 1f); }
        public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.GetDecrypted() - 1f); }

        public bool Equals(ObscuredFloat other) { return GetDecrypted().Equals(other.GetDecrypted()); }
        public override bool Equals(object obj)
        {
            if (obj is ObscuredFloat) return Equals((ObscuredFloat)obj);
            if (obj is float) return GetDecrypted().Equals((float)obj);
            return false;
        }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public int CompareTo(ObscuredFloat other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }
        public override string ToString() { return GetDecrypted().ToString(); }
        public string ToString(string format) { return GetDecrypted().ToString(format); }
        public string ToString(IFormatProvider provider) { return GetDecrypted().ToString(provider); }
        public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
    }
}
