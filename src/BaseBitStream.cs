/*
 * Serializes and parses network packets in a byte buffer, using one cursor, m_nextIndex, that
 * Write, Read and Replace all rely on. Writes append bytes through MakePacket, which grows the
 * payload length and, for whole packets, rewrites the length field at offset 0 through
 * RefreshHeader. Replace overwrites bytes that are already written and leaves the cursor where it
 * is. Multi-byte values are byte-swapped on both the write and read paths when
 * NetEndian.ConvertDirection is set, so both ends must agree on that flag. Whole packets reserve
 * HEADER_SIZE bytes at the front and start the cursor after them; other streams start at offset 0.
 */
using System;

public class BaseBitStream
{
    /// <summary>
    /// Capacity of the buffers that the writing constructors, the offset-copy constructors and
    /// ReUse allocate.
    /// </summary>
    public const int MAX_PACKET_SIZE = 102400;
    /// <summary>
    /// Bytes reserved at the front of a whole packet; the cursor starts after them, and
    /// RefreshHeader fills the first two.
    /// </summary>
    public const int HEADER_SIZE = 3;
    public const int USHORT_SIZE = 4;
    public const int INT_SIZE = 4;
    public const int INT64_SIZE = 2;
    public const int START_SIZE = 0;
    public const int PCODE_SIZE = 4;
    public const int LOC_SIZE = 8;
    /// <summary>
    /// Backing buffer shared by every read and write; writes must stay within its length, or the
    /// array indexer throws IndexOutOfRangeException.
    /// </summary>
    protected byte[] m_packetData;
    /// <summary>
    /// Cursor for the next byte to write or read; reads advance it, and GetBytes copies everything
    /// before it.
    /// </summary>
    protected int m_nextIndex;
    /// <summary>
    /// Payload length without the header; MakePacket adds each write's size to it, and
    /// RefreshHeader derives the header value from it.
    /// </summary>
    protected int m_maxLen;
    /// <summary>
    /// After writes this is m_maxLen plus HEADER_SIZE; on received streams it is the received byte
    /// count and bounds the checked reads.
    /// </summary>
    protected int m_maxTotalSize;
    /// <summary>
    /// When true, the buffer carries a header at offset 0, the cursor starts past HEADER_SIZE, and
    /// RefreshHeader writes the length.
    /// </summary>
    public bool m_isWhole;

    //전송할 패킷 만들때 쓰는 생성자
    public BaseBitStream(bool _isWhole = false) 
    {
        m_maxLen = 0;
        m_maxTotalSize = 0;
        m_isWhole = _isWhole;

        m_packetData = new byte[MAX_PACKET_SIZE];

        // A whole packet starts writing after the reserved header bytes, which leaves the front of
        // the buffer for RefreshHeader.
        if (m_isWhole == true)
        {
            m_nextIndex = HEADER_SIZE;
        }
        else
        {
            m_nextIndex = START_SIZE;
        }
    }

    //수신받은 패킷 해독할 때 쓰는 생성자
    public BaseBitStream(byte[] data, int state, bool copy, bool _isWhole)
    { 
        // With copy, the first state bytes go into a new array of exactly state bytes, so
        // appending to that stream runs off its end; without copy, the stream shares the caller's
        // array and any later write changes it.
        if (copy)
        {
            m_packetData = new byte[state];
            for (int i = 0; i < state; i++)
            {
                m_packetData[i] = data[i];
            }
        }
        else
        {
            m_packetData = data;
        }

        if (_isWhole == true)
        {
            m_nextIndex = HEADER_SIZE;
            // Example: a whole received packet of 10 bytes gives cursor 3, m_maxLen 7 and
            // m_maxTotalSize 10, so checked reads may take at most 7 bytes.
            m_maxLen = (ushort)(state - HEADER_SIZE);
            m_maxTotalSize = state;
            m_isWhole = _isWhole;
        }
        else
        {
            m_nextIndex = START_SIZE;
            m_maxLen = state;
            m_maxTotalSize = state;
            m_isWhole = _isWhole;
        }
    }

    /// <summary>
    /// The cursor is always placed after the header, but m_isWhole keeps its default of false, so
    /// later writes do not refresh the length field; with copy the buffer is MAX_PACKET_SIZE bytes
    /// and can be appended to.
    /// </summary>
    public BaseBitStream(byte[] data, int state, bool copy)
    {
        if (copy)
        {
            m_packetData = new byte[MAX_PACKET_SIZE];
            for (int i = 0; i < state; i++)
            {
                m_packetData[i] = data[i];
            }
        }
        else
        {
            m_packetData = data;
        }
        m_nextIndex = HEADER_SIZE;
        m_maxLen = (ushort)(state - HEADER_SIZE);
        m_maxTotalSize = state;
    }

    /// <summary>
    /// Copies _state bytes starting at _start_location into offset 0 of a fresh buffer; for
    /// example, start 5 and state 12 copy _data[5] through _data[16].
    /// </summary>
    public BaseBitStream(byte[] _data, int _state, int _start_location)
    {
        m_packetData = new byte[MAX_PACKET_SIZE];

        for (int i = _start_location; i < _start_location + _state; i++)
        {
            m_packetData[i - _start_location] = _data[i];
        }
        m_nextIndex = HEADER_SIZE;
        m_maxLen = (ushort)(_state - HEADER_SIZE);
        m_maxTotalSize = _state;
    }

    /// <summary>
    /// Allocates size bytes but leaves the cursor at 0 and m_isWhole false; callers set the
    /// position through index.
    /// </summary>
    public BaseBitStream(int size)
    {
        m_packetData = new byte[size];
        m_maxLen = (ushort)(size - HEADER_SIZE);
        m_maxTotalSize = size;
    }
    //Base getter, setter
    //------------------------------------------------- 
    public byte[] Data
    {
        get
        {
            return m_packetData;
        }
    }
    /// <summary>
    /// Returns the length field as it is stored on the wire, not m_maxLen; for whole packets
    /// RefreshHeader stores m_maxLen - 1 there.
    /// </summary>
    public uint len
    {
        get
        {
            // Reads the two-byte length field at offset 0.
            ushort packInfo = BitConverter.ToUInt16(m_packetData, 0);
            if (NetEndian.ConvertDirection)
                packInfo = NetEndian.SwapUInt16(packInfo);

            return Convert.ToUInt32(packInfo);
        }
    }
    /// <summary>
    /// The getter and setter both swap the bytes at offsets 8 and 9 when ConvertDirection is set,
    /// so a round trip matches.
    /// </summary>
    public virtual ushort pcode
    {
        get
        {
            ushort data = BitConverter.ToUInt16(m_packetData, 8);
            if (NetEndian.ConvertDirection)
                data = NetEndian.SwapUInt16(data);
            return data;
        }
        set
        {
            ushort data = value;
            if (NetEndian.ConvertDirection)
                data = NetEndian.SwapUInt16(value);

            byte[] sdata = BitConverter.GetBytes(data);

            // Overwrites offsets 8 and 9 in place without moving the cursor, so a later Write that
            // starts below offset 10 overwrites the code.
            for(int i = 8; i<10; i++)
            {
                m_packetData[i] = sdata[i-8];
            }

            // The pcode bytes are not added to m_maxLen; the total is recomputed from the current
            // payload length before the header is rewritten.
            m_maxTotalSize = m_maxLen + HEADER_SIZE;

            RefreshHeader();
        }
    }
    public virtual int location
    {
        get
        {
            // Offsets 4 to 7 are read with the same endian swap as the setter.
            int data = BitConverter.ToInt32(m_packetData, 4);
            if (NetEndian.ConvertDirection)
                data = NetEndian.SwapInt32(data);
            return data;
        }
        set
        {
            int data = value;
            if (NetEndian.ConvertDirection)
                data = NetEndian.SwapInt32(value);

            byte[] sdata = BitConverter.GetBytes(data);

            // Stores the value at offsets 4 to 7 in place; unlike pcode, it leaves the sizes and
            // the header untouched.
            for (int i = 4; i < 8; i++)
            {
                m_packetData[i] = sdata[i - 4];
            }
        }
    }
    public virtual int tsize
    {
        get
        {
            return m_maxTotalSize;
        }
    }
    /// <summary>
    /// Payload length as tracked in memory, as opposed to the stored field that len reads.
    /// </summary>
    public virtual int len2
    {
        get
        {
            return m_maxLen;
        }
    }
    /// <summary>
    /// Setting the cursor lower shrinks what GetBytes returns and the region that Replace may
    /// overwrite.
    /// </summary>
    public virtual int index
    {
        get
        {
            return m_nextIndex;
        }
        set
        {
            m_nextIndex = value;
        }
    }
    //------------------------------------------------- 

    //-------------------------------------------------
    public void Write(short data)
    {
        // Each typed Write swaps the value into network order when ConvertDirection is set, turns
        // it into its BitConverter bytes and appends them through MakePacket.
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapInt16(data);

        byte[] sdata = BitConverter.GetBytes(data);

        MakePacket(sdata);
    }
    public void Write(int data)
    {
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapInt32(data);

        byte[] sdata = BitConverter.GetBytes(data);

        MakePacket(sdata);
    }
    public void Write(long data)
    {
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapInt64(data);

        byte[] sdata = BitConverter.GetBytes(data);

        MakePacket(sdata);
    }
    public void Write(ushort data)
    {
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapUInt16(data);

        byte[] sdata = BitConverter.GetBytes(data);

        MakePacket(sdata);
    }
    public void Write(uint data)
    {
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapUInt32(data);

        byte[] sdata = BitConverter.GetBytes(data);

        MakePacket(sdata);
    }
    public void Write(ulong data)
    {
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapUInt64(data);

        byte[] sdata = BitConverter.GetBytes(data);

        MakePacket(sdata);
    }
    public void Write(byte data)
    {
        byte[] sdata = new byte[1];
        sdata[0] = data;

        MakePacket(sdata);
    }
    public void Write(byte[] data)
    {
        byte[] sdata = new byte[data.Length];
        Buffer.BlockCopy(data, 0, sdata, 0, data.Length);

        MakePacket(sdata);
    }
    public void Write(float data)
    {
        // Floats have no swap helper, so their four bytes are reversed and read back as a float,
        // and GetBytes then gives MakePacket the reversed order.
        if (NetEndian.ConvertDirection)
        {
            byte[] value = BitConverter.GetBytes(data);
            System.Array.Reverse(value);
            data = BitConverter.ToSingle(value, 0);
        }

        byte[] sdata = BitConverter.GetBytes(data);

        MakePacket(sdata);
    }

    //-------------------------------------------------
    //이미 저장된 m_packetData를 바꿈.
    public bool Replace(int index, short data)
    {
        // Each Replace overload encodes exactly like the matching Write but hands the bytes to
        // ReplacePacket, which returns false instead of writing past the cursor.
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapInt16(data);

        byte[] sdata = BitConverter.GetBytes(data);

        return ReplacePacket(index, sdata);
    }

    public bool Replace(int index, int data)
    {
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapInt32(data);

        byte[] sdata = BitConverter.GetBytes(data);

        return ReplacePacket(index, sdata);
    }

    public bool Replace(int index, long data)
    {
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapInt64(data);

        byte[] sdata = BitConverter.GetBytes(data);

        return ReplacePacket(index, sdata);
    }
    public bool Replace(int index, ushort data)
    {
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapUInt16(data);

        byte[] sdata = BitConverter.GetBytes(data);

        return ReplacePacket(index, sdata);
    }

    public bool Replace(int index, uint data)
    {
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapUInt32(data);

        byte[] sdata = BitConverter.GetBytes(data);

        return ReplacePacket(index, sdata);
    }

    public bool Replace(int index, ulong data)
    {
        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapUInt64(data);

        byte[] sdata = BitConverter.GetBytes(data);

        return ReplacePacket(index, sdata);
    }
    public bool Replace(int index, byte data)
    {
        byte[] sdata = new byte[1];
        sdata[0] = data;

        return ReplacePacket(index, sdata);
    }
    public bool Replace(int index, byte[] data)
    {
        byte[] sdata = new byte[data.Length];
        Buffer.BlockCopy(data, 0, sdata, 0, data.Length);

        return ReplacePacket(index, sdata);
    }

    //float형도 NetOrder값으로 바꿔준다.
    public bool Replace(int index, float data)
    {
        if (NetEndian.ConvertDirection)
        {
            byte[] value = BitConverter.GetBytes(data);
            System.Array.Reverse(value);
            data = BitConverter.ToSingle(value, 0);
        }

        byte[] sdata = BitConverter.GetBytes(data);

        return ReplacePacket(index, sdata);
    }//-------------------------------------------------

     //-------------------------------------------------
    public void Read(ref byte data)
    {
        // Typed reads index the buffer directly and advance by the type size; in this class only
        // Read(ref byte[], int) checks against m_maxTotalSize, so the others stop only at the
        // array end.
        data = m_packetData[m_nextIndex];
        m_nextIndex += sizeof(byte);
    }
    public void Read(ref byte[] data, int count)
    {
        // Example: with total 10 and cursor 3, counts 0 to 7 pass and 8 throws before any byte is
        // copied; data must already hold count bytes.
        if (count < 0 || count > m_maxTotalSize - m_nextIndex)
            throw new ArgumentOutOfRangeException("count");

        Buffer.BlockCopy(m_packetData, m_nextIndex, data, 0, count);
        m_nextIndex += count;
    }
    public void Read(ref short data)
    {
        data = BitConverter.ToInt16(m_packetData, m_nextIndex);

        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapInt16(data);

        m_nextIndex += sizeof(short);
    }
    public void Read(ref int data)
    {
        data = BitConverter.ToInt32(m_packetData, m_nextIndex);

        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapInt32(data);

        m_nextIndex += sizeof(int);
    }
    public void Read(ref long data)
    {
        data = BitConverter.ToInt64(m_packetData, m_nextIndex);

        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapInt64(data);

        m_nextIndex += sizeof(long);
    }
    public void Read(ref ushort data)
    {
        data = BitConverter.ToUInt16(m_packetData, m_nextIndex);

        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapUInt16(data);

        m_nextIndex += sizeof(ushort);
    }
    public void Read(ref uint data)
    {
        data = BitConverter.ToUInt32(m_packetData, m_nextIndex);

        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapUInt32(data);

        m_nextIndex += sizeof(uint);
    }
    public void Read(ref ulong data)
    {
        data = BitConverter.ToUInt64(m_packetData, m_nextIndex);

        if (NetEndian.ConvertDirection)
            data = NetEndian.SwapUInt64(data);

        m_nextIndex += sizeof(ulong);
    }
    public void Read(ref bool data)
    {
        // Consumes one byte, and any nonzero value reads as true.
        data = BitConverter.ToBoolean(m_packetData, m_nextIndex);
        m_nextIndex += sizeof(bool);
    }
    public void Read(ref float data)
    {
        // Reverses the four bytes back when ConvertDirection is set, mirroring Write(float).
        data = BitConverter.ToSingle(m_packetData, m_nextIndex);

        if (NetEndian.ConvertDirection)
        {
            byte[] value = BitConverter.GetBytes(data);
            System.Array.Reverse(value);
            data = BitConverter.ToSingle(value, 0);
        }
        m_nextIndex += sizeof(float);
    }
    //-------------------------------------------------
    //Mono에서 바이트단위로 복사할 때 사용
    protected void MakePacket(byte[] data)
    {
        // Example: writing an int to an empty whole stream moves the cursor from 3 to 7 and sets
        // m_maxLen to 4 and m_maxTotalSize to 7.
        int size = data.Length;
        for (int i = 0; i < size; i++)
        {
            m_packetData[m_nextIndex++] = data[i];
        }

        // The ushort casts keep both sizes within 0 to 65535.
        m_maxLen = (ushort)(m_maxLen + size);
        m_maxTotalSize = (ushort)(m_maxLen + HEADER_SIZE);

        RefreshHeader();
    }

    protected bool ReplacePacket(int index, byte[] data)
    {
        int size = data.Length;

        // The bound is the cursor, not the buffer: with cursor 7, an int at index 3 passes (3 + 4
        // = 7), while at index 4 it returns false and changes nothing.
        if (index + size > m_nextIndex)
        {
            return false;
        }

        for (int i = 0; i < size; i++)
        {
            m_packetData[index + i] = data[i];
        }

        return true;
    }

    protected void RefreshHeader()
    {
        // Streams that are not whole carry no header, so nothing is written.
        if (!m_isWhole)
            return;

        byte[] sdata;

        // The stored value is one less than the payload; after a single int write, m_maxLen is 4
        // and 3 is stored.
        int data = m_maxLen - 1;

        if (NetEndian.ConvertDirection)
        {
            short convertedShort = NetEndian.SwapInt16((short)data);
            sdata = BitConverter.GetBytes(convertedShort);
        }
        else
        {
            sdata = BitConverter.GetBytes(data);
        }

        // Only the low two bytes of the int are copied, so lengths above 65535 are cut. When
        // ConvertDirection is set, these two bytes are stored in swapped order.
        for (int i = 0; i < sizeof(short); i++)
        {
            m_packetData[i] = sdata[i];
        }
    }

    /// <summary>
    /// After this, every Write or Read fails on the null buffer until ReUse allocates a new one.
    /// </summary>
    public void Flush()
    {
        if (m_packetData != null)
            m_packetData = null;
    }
    public byte[] GetBytes()
    {
        // Both branches copy the bytes before the cursor, including the header for whole packets;
        // cursor 7 yields a 7-byte array.
        if (m_isWhole)
        {
            byte[] newData = new byte[m_nextIndex];
            Buffer.BlockCopy(m_packetData, 0, newData, 0, m_nextIndex);

            return newData;
        }
        else
        {
            int size = m_nextIndex;

            byte[] newData = new byte[m_nextIndex];
            Buffer.BlockCopy(m_packetData, 0, newData, 0, size);

            return newData;
        }
    }

    //---------------------------------------
    //소켓 리콘넥트시 Bitstream을 초기화 해서 재사용 하고 싶을때 쓰일 함수

    //FlushMemory를 하지 않는 버전
    public void ReUse()
    {
        // A new buffer is allocated only if Flush cleared it; otherwise the old bytes stay and are
        // overwritten as new writes arrive.
        if (m_packetData == null)
        {
            m_packetData = new byte[MAX_PACKET_SIZE];
        }

        if (m_isWhole == true)
        {
            m_nextIndex = HEADER_SIZE;
        }
        else
        {
            m_nextIndex = START_SIZE;
        }

        m_maxLen = 0;
        m_maxTotalSize = 0;
    }
    //---------------------------------------

    public int GetBytes1()
    {
        return m_nextIndex;     //data 크기
    }
    public int GetBytes2()
    {
        return tsize;           //m_packetData 크기
    }
    /// <summary>
    /// Takes the caller's array without copying and lays it out as a whole received packet, but
    /// m_isWhole keeps its current value.
    /// </summary>
    public void SetBuffer(byte[] inbuf)
    {
        m_packetData = inbuf;
        m_nextIndex = HEADER_SIZE;                      //HEADER_SIZE = 3

        m_maxLen = (ushort)(inbuf.Length - HEADER_SIZE);
        m_maxTotalSize = inbuf.Length;
    }

    //GetSize()와는 직접적인 연관은 기대할 수 없고, 필요한 경우 (예를 들면 서버에서의 주소반환)사용할 경우에 사용함
    public uint GetSize()
    {
        return len; 
    }

    public int GetServerLoc()
    {
        // Returns the value stored at offsets 4 to 7, read through location.
        return location;
    }
}
