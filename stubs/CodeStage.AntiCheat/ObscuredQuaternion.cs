// Stands in for the anti-cheat library's ObscuredQuaternion (CodeStage.AntiCheat.ObscuredTypes): a
// Quaternion whose components' bits are kept XOR-ed with a key in memory, read back unchanged.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredQuaternion
    {
        private static int cryptoKey = 120205;

        private int currentKey;
        private int hx, hy, hz, hw;
        private bool inited;

        public ObscuredQuaternion(Quaternion value)
        {
            currentKey = cryptoKey;
            hx = BitConverter.SingleToInt32Bits(value.x) ^ currentKey;
            hy = BitConverter.SingleToInt32Bits(value.y) ^ currentKey;
            hz = BitConverter.SingleToInt32Bits(value.z) ^ currentKey;
            hw = BitConverter.SingleToInt32Bits(value.w) ^ currentKey;
            inited = true;
        }

        /// <summary>Sets the key that values hidden from now on use.</summary>
        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        public Quaternion GetDecrypted()
        {
            if (!inited)
                return new Quaternion(0f, 0f, 0f, 1f);
            return new Quaternion(BitConverter.Int32BitsToSingle(hx ^ currentKey),
                BitConverter.Int32BitsToSingle(hy ^ currentKey),
                BitConverter.Int32BitsToSingle(hz ^ currentKey),
                BitConverter.Int32BitsToSingle(hw ^ currentKey));
        }

        public static implicit operator ObscuredQuaternion(Quaternion value) { return new ObscuredQuaternion(value); }
        public static implicit operator Quaternion(ObscuredQuaternion value) { return value.GetDecrypted(); }

        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
