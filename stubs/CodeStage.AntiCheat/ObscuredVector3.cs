// Stands in for the anti-cheat library's ObscuredVector3 (CodeStage.AntiCheat.ObscuredTypes): a
// Vector3 whose components' bits are kept XOR-ed with a key in memory, read back unchanged.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredVector3
    {
        private static int cryptoKey = 120207;

        private int currentKey;
        private int hx, hy, hz;
        private bool inited;

        public ObscuredVector3(Vector3 value)
        {
            currentKey = cryptoKey;
            hx = BitConverter.SingleToInt32Bits(value.x) ^ currentKey;
            hy = BitConverter.SingleToInt32Bits(value.y) ^ currentKey;
            hz = BitConverter.SingleToInt32Bits(value.z) ^ currentKey;
            inited = true;
        }

        /// <summary>Sets the key that values hidden from now on use.</summary>
        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        public Vector3 GetDecrypted()
        {
            if (!inited)
                return new Vector3(0f, 0f, 0f);
            return new Vector3(BitConverter.Int32BitsToSingle(hx ^ currentKey),
                BitConverter.Int32BitsToSingle(hy ^ currentKey),
                BitConverter.Int32BitsToSingle(hz ^ currentKey));
        }

        public static implicit operator ObscuredVector3(Vector3 value) { return new ObscuredVector3(value); }
        public static implicit operator Vector3(ObscuredVector3 value) { return value.GetDecrypted(); }

        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
