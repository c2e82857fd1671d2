using System;

/// <summary>
/// Byte order of the numbers the bit streams put on the wire. The wire carries them little-endian;
/// ConvertDirection is set on a big-endian host, and the Swap functions turn a value's bytes
/// around.
/// </summary>
public static class NetEndian
{
    public static readonly bool ConvertDirection = !BitConverter.IsLittleEndian;

    public static short SwapInt16(short value)
    {
        return (short)SwapUInt16((ushort)value);
    }

    public static ushort SwapUInt16(ushort value)
    {
        return (ushort)((value >> 8) | (value << 8));
    }

    public static int SwapInt32(int value)
    {
        return (int)SwapUInt32((uint)value);
    }

    public static uint SwapUInt32(uint value)
    {
        return ((value & 0x000000FFu) << 24) |
               ((value & 0x0000FF00u) << 8) |
               ((value & 0x00FF0000u) >> 8) |
               ((value & 0xFF000000u) >> 24);
    }

    public static long SwapInt64(long value)
    {
        return (long)SwapUInt64((ulong)value);
    }

    public static ulong SwapUInt64(ulong value)
    {
        return ((ulong)SwapUInt32((uint)(value & 0xFFFFFFFFu)) << 32) |
               SwapUInt32((uint)(value >> 32));
    }
}
