/*
 * Extends the base packet stream with string encoding and named Add, Replace and Read wrappers.
 * Add and the AddX methods forward to base Write overloads and return 0, while the ReplaceX
 * methods pass on ReplacePacket's result. String writes encode as UTF-8 and append through
 * MakePacket; the length-prefixed variants first write a 4-byte int size. Reads that take a byte
 * count are checked against m_maxTotalSize by CheckReadable before the cursor moves, and
 * fixed-width reads go straight to the base Read overloads.
 */
using UnityEngine;
using System;
using System.Text;

public class BitStream : BaseBitStream
{
    /// <summary>
    /// ASCII encoder used by StringToByte; characters outside ASCII become '?'.
    /// </summary>
    private ASCIIEncoding encoding = new ASCIIEncoding();

    public BitStream() : base(false)
    {
    }

    public BitStream(bool _isWhole) : base(_isWhole)
    {
    }

    public BitStream(byte[] data, int state, bool copy, bool _isWhole) : base(data, state, copy, _isWhole)
    {
    }

    public BitStream(byte[] data, int state, bool copy) : base(data, state, copy)
    {
    }

    public BitStream(byte[] data, int state, int _start_location) : base(data, state, _start_location)
    {

    }

    /// <summary>
    /// Virtual hook that does nothing here and returns 0.
    /// </summary>
    public virtual int pack()
    {
        return 0;
    }

    //string -> byte
    public byte[] StringToByte(string buf)
    {
        byte[] byteArr = encoding.GetBytes(buf);
        return byteArr;
    }

	// -------------------------------------------------
	// 쓰기 형식의 함수
	// -------------------------------------------------
	public int Add(string data)
	{
		// Appends the UTF-8 bytes with no length prefix or terminator, so the reader must already
		// know the size.
		Write(data);
		
		return 0;
	}
	
	public int Add(string data, int size)
	{
		Write(data, size);

		return 0;
	}
	
	//최대크기 255 nc str
	public int AddZEString(string str)
	{
		// Example: "abc" writes an int 4, then the three bytes and a 0 byte, 8 bytes in all; an
		// empty string writes only the int 0.
		int nSize = StringToByteUTF(str).Length + 1;
		if(nSize == 1)
			nSize = 0;
		
		Write(nSize);
        if (nSize != 0)
        {
            // The size is counted with UTF-8 bytes, matching the text written as UTF-8.
            Write(str);
            Write((byte)0);
        }
		
		return 0;
	}
	
	//최대크기 255 nc str
	public int AddNString(string str)
	{
		// A null string writes a zero prefix instead of throwing; otherwise the prefix is the
		// UTF-8 byte count with no terminator, so "é" writes 2 and then its two bytes.
		int nSize = 0;
		if(str == null)
		{
			Write(nSize);
			return 0;
		}
		
		nSize = StringToByteUTF(str).Length;
		Write(nSize);
        if (nSize != 0)
        {
            Write(str);
        }
		
		return 0;
	}

	//string -> byte(utf-8)
	public byte[] StringToByteUTF(string str)
	{
		byte[] byteArr = System.Text.Encoding.UTF8.GetBytes(str);
		return byteArr;
	}

	public int AddZEStringUTF(string str)
	{
		int nSize = StringToByteUTF(str).Length + 1;
		if(nSize == 1)
			nSize = 0;
		
		Write(nSize);
        if (nSize != 0)
        {
            // Same layout as AddZEString, but the text goes through the fixed-size Write with
            // exactly its byte count before the 0 terminator.
            Write(str,nSize-1);
            Write((byte)0);
        }
		
		return 0;
	}

	//최대크기 255 nc str(utf-8)
	public int AddNStringUTF(string str)
	{
		// str must not be null, because str.Length is evaluated here before anything is written.
		DataManager.DebugLog("strData.Length : " + str.Length);
		int nSize = StringToByteUTF(str).Length;
		DataManager.DebugLog("AddNStringUTF  iLength :" + nSize);
		Write(nSize);
        if (nSize != 0)
        {
            Write(str,nSize);
        }
		
		return 0;
	}

    public int Add(bool data)
    {
        // A boolean takes one byte, 1 or 0, which ReadBool reads back as nonzero-means-true.
        Write((byte)(data ? 1 : 0));
        return 0;
    }

    public int Add(byte data)
    {
        Write(data);
        return 0;
    }

    public int Add(byte[] data)
    {
        base.Write(data);
        return 0;
    }
    public int Add(short data)
    {
        Write(data);
        return 0;
    }

    public int Add(int data)
    {
        Write(data);
        return 0;
    }

    public int Add(float data)
    {
        Write(data);
        return 0;
    }
    public int Add(long data)
    {
        Write(data);
        return 0;
    }

    public int Add(ulong data)
    {
        Write(data);
        return 0;
    }
    public int Add(uint data)
    {
        Write(data);
        return 0;
    }
    public int Add(ushort data)
    {
        Write(data);
        return 0;
    }
    public int AddString(string data)
    {
        return Add(data);
    }

    public int AddString(string data, int size)
    {
        return Add(data, size);
    }
    public int AddBool(bool data)
    {
        return Add(data);
    }

    public int AddByte(byte data)
    {
        return Add(data);
    }

    public int AddBytes(byte[] data)
    {
        return Add(data);
    }
    public int AddShort(short data)
    {
        return Add(data);
    }

    public int AddInt(int data)
    {
        return Add(data);
    }

    public int AddFloat(float data)
    {
        return Add(data);
    }

    public int AddInt64(long data)
    {
        return Add(data);
    }

    public int AddUInt64(ulong data)
    {
        return Add(data);
    }
    public int AddUInt32(uint data)
    {
        return Add(data);
    }
    public int AddUInt16(ushort data)
    {
        return Add(data);
    }
    //---------------------------------------------------
    //다른클라소스들과의 유사성을 위해 함수이름 비슷하게 만들어 놓음.
    //문자열을 패킷버퍼의 index 위치에 다시 작성함. 바이트 크기만큼 data를 읽어서 index위치에 다시 write해줌. 
    //원래 StringSub와 다른 점은 원래 저 함수는 지정한 index위치 이후에 data의 바이트크기만큼 demarckation이 붙어서 어쩔수 없이 첫위치에 index를 넣어줬는데 AddString은 사이즈가 다 다를 수 있으므로 따로뺌
    public bool ReplaceString(int index, string data)
    {
        return Replace(index, data);
    }
    //문자열을 패킷버퍼의 index 위치에 다시 작성함. 그러나 사이즈는 int형으로 지정해줌. 고정된 사이즈로 늘려줄수도 있지.
    public bool ReplaceString(int index, string data, int size)
    {
        return Replace(index, data, size);
    }

    public bool ReplaceBool(int index, bool data)
    {
        // Stored as a single byte, 1 or 0, in place.
        return Replace(index, (byte)(data ? 1 : 0));
    }
    public bool ReplaceByte(int index, byte data)
    {
        return Replace(index, data);
    }

    public bool ReplaceBytes(int index, byte[] data)
    {
        return base.Replace(index, data);
    }

    public bool ReplaceShort(int index, short data)
    {
        return Replace(index, data);
    }

    public bool ReplaceInt(int index, int data)
    {
        return Replace(index, data);
    }

    public bool ReplaceFloat(int index, float data)
    {
        return Replace(index, data);
    }

    public bool ReplaceInt64(int index, long data)
    {
        return Replace(index, data);
    }
    public bool ReplaceUInt64(int index, ulong data)
    {
        return Replace(index, data);
    }

    public bool ReplaceUInt32(int index, uint data)
    {
        return Replace(index, data);
    }

    public bool ReplaceUInt16(int index, ushort data)
    {
        return Replace(index, data);
    }

	//-------------------------------------------------
	public bool Replace(int index, string data)
	{
		// sdata is sized to the UTF-8 byte count, so exactly the encoded bytes are overwritten,
		// and ReplacePacket returns false if they would end past the cursor.
		byte[] sdata = new byte[System.Text.Encoding.UTF8.GetByteCount(data)];

		byte[] chArr = System.Text.Encoding.GetEncoding("utf-8").GetBytes(data);

		if (NetEndian.ConvertDirection)
		{
			byte[] tempBytes = new byte[chArr.Length];

			for (int i = 0; i < tempBytes.Length / 2; i++)
			{
				tempBytes[i] = chArr[i + 1];
				tempBytes[i + 1] = chArr[i];
			}
			Buffer.BlockCopy(chArr, 0, sdata, 0, chArr.Length);
		}
		else
		{
			Buffer.BlockCopy(chArr, 0, sdata, 0, chArr.Length);
		}

		return ReplacePacket(index, sdata);
	}

	public bool Replace(int index, string data, int size)
	{
		// Zero-pads to size bytes, so a shorter string also clears the rest of the field: "ab"
		// with size 4 writes 'a', 'b', 0, 0.
		byte[] sdata = new byte[size];

		byte[] chArr = System.Text.Encoding.GetEncoding("utf-8").GetBytes(data);

		if (NetEndian.ConvertDirection)
		{
			byte[] tempBytes = new byte[chArr.Length];

			for (int i = 0; i < tempBytes.Length / 2; i++)
			{
				tempBytes[i] = chArr[i + 1];
				tempBytes[i + 1] = chArr[i];
			}
			Buffer.BlockCopy(chArr, 0, sdata, 0, chArr.Length);
		}
		else
		{
			Buffer.BlockCopy(chArr, 0, sdata, 0, chArr.Length);
		}

		return ReplacePacket(index, sdata);
	}
	//-------------------------------------------------

	//-------------------------------------------------
	public void Write(string data)
	{
		// Appends exactly the UTF-8 bytes, sized by the encoded length rather than the character
		// count.
		byte[] chArr = System.Text.Encoding.GetEncoding("utf-8").GetBytes(data);

		byte[] sdata = new byte[chArr.Length];

		if (NetEndian.ConvertDirection)
		{
			byte[] tempBytes = new byte[chArr.Length];

			for (int i = 0; i < tempBytes.Length / 2; i++)
			{
				tempBytes[i] = chArr[i + 1];
				tempBytes[i + 1] = chArr[i];
			}
			Buffer.BlockCopy(chArr, 0, sdata, 0, chArr.Length);
		}
		else
		{
			Buffer.BlockCopy(chArr, 0, sdata, 0, chArr.Length);
		}

		MakePacket(sdata);
	}

	public void Write(string data, int size)
	{
		// Builds a block of exactly size bytes: a shorter string is zero-padded, and a longer one
		// makes BlockCopy throw before anything is appended.
		byte[] sdata = new byte[size];

		byte[] sdata2 = System.Text.Encoding.GetEncoding("utf-8").GetBytes(data);

		if (NetEndian.ConvertDirection)
		{
			byte[] tempBytes = new byte[sdata2.Length];

			for (int i = 0; i < tempBytes.Length / 2; i++)
			{
				tempBytes[i] = sdata2[i + 1];
				tempBytes[i + 1] = sdata2[i];
			}
			Buffer.BlockCopy(sdata2, 0, sdata, 0, sdata2.Length);
		}
		else
		{
			Buffer.BlockCopy(sdata2, 0, sdata, 0, sdata2.Length);
		}

		MakePacket(sdata);
	}

	private byte[] StrToByteArray(string _str)
	{
		ASCIIEncoding ae = new ASCIIEncoding();
		return ae.GetBytes(_str);
	}
	//-------------------------------------------------

	//-------------------------------------------------
	// 읽기 형식의 함수
	private void CheckReadable(int count)
	{
		// Same bound as the base Read(ref byte[], int): count must fit between the cursor and
		// m_maxTotalSize, and it is checked before the cursor moves.
		if (count < 0 || count > m_maxTotalSize - m_nextIndex)
			throw new ArgumentOutOfRangeException("count");
	}

	public string ReadString(int size)
	{
		CheckReadable(size);
		string data;
		// With ConvertDirection set, the bytes decode as big-endian UTF-16 with a throw on invalid
		// input, otherwise as UTF-8; either way the cursor advances by size bytes.
		if (NetEndian.ConvertDirection)
		{
			System.Text.Encoding u16 = new System.Text.UnicodeEncoding(true, true, true);
			data = u16.GetString(m_packetData, m_nextIndex, size);

		}
		else
		{
			data = System.Text.Encoding.GetEncoding("utf-8").GetString(m_packetData, m_nextIndex, size);
		}

		m_nextIndex += size;
		return data;
	}

	public int ReadInt()
	{
		int data = 0;
		Read(ref data);
		return data;
	}
	public string ReadInt64Str()
	{
		// Reads 8 bytes as text rather than as a number, decoded the same way ReadString decodes
		// them.
		int size = 8;
		CheckReadable(size);
		string data;
		if (NetEndian.ConvertDirection)
		{
			System.Text.Encoding u16 = new System.Text.UnicodeEncoding(true, true, true);
			data = u16.GetString(m_packetData, m_nextIndex, size);

		}
		else
		{
			data = System.Text.Encoding.GetEncoding("utf-8").GetString(m_packetData, m_nextIndex, size);
		}

		m_nextIndex += size;
		return data;
	}
	public Int64 ReadInt64()
	{
		long data = 0;
		Read(ref data);
		return data;
	}

	public byte ReadByte()
	{
		byte data = 0;
		Read(ref data);
		return data;
	}
	
	public byte[] ReadBytes(int count)
	{
		CheckReadable(count);
		byte[] data = new byte[count];
		Read(ref data, data.Length);
		return data;
	}

	public string ReadBytesToString(int count, bool bNull = true)
	{
		CheckReadable(count);
		byte[] chArr = new byte[count];

		Read(ref chArr, count);

		// The cursor always advances by count; with bNull, the text stops at the first 0 byte, so
		// 'A', 'B', 0, 'C' gives "AB", and without a 0 byte the whole count is decoded.
		int findNullLength = count;
		if (bNull == true)
		{
			findNullLength = -1;
			for (int i = 0; i < chArr.Length; ++i)
			{
				if (chArr[i] == 0x00)
				{
					findNullLength = i;
					break;
				}
			}
			if (-1 == findNullLength) findNullLength = count;
		}

		// Decodes with code page 949.
		return System.Text.Encoding.GetEncoding(949).GetString(chArr, 0, findNullLength);
	}

	public string ReadBytesToStringUTF(int count, bool bNull = true)
	{
		CheckReadable(count);
		byte[] chArr = new byte[count];

		Read(ref chArr, count);

		int findNullLength = count;
		if (bNull == true)
		{
			// Array.IndexOf gives the same cut as the loop in ReadBytesToString, but this variant
			// decodes as UTF-8.
			int zeroIndex = Array.IndexOf(chArr, (byte)0);
			if (zeroIndex >= 0) findNullLength = zeroIndex;
		}

		return System.Text.Encoding.GetEncoding("utf-8").GetString(chArr, 0, findNullLength);
	}

	public string ReadStringSub(int size)
	{
		CheckReadable(size);
		byte[] chArr = new byte[size];

		Read(ref chArr, size);

		// Decodes all size bytes with code page 949 and keeps any 0 bytes in the result.
		return System.Text.Encoding.GetEncoding(949).GetString(chArr, 0, size);
	}

	public bool ReadBool()
	{
		bool data = false;
		Read(ref data);
		return data;
	}

	public Int16 ReadShort()
	{
		Int16 data = 0;
		Read(ref data);
		return data;
	}

	public UInt16 ReadUShort()
	{
		UInt16 data = 0;
		Read(ref data);
		return data;
	}

	public UInt32 ReadUInt()
	{
		UInt32 data = 0;
		Read(ref data);
		return data;
	}

	public float ReadSingle()
	{
		float data = 0;
		Read(ref data);
		return data;
	}


	public byte[] getPackedData()
    {
        return m_packetData;
    }

    public int index
    {
        get
        {
            return base.index;
        }
        set
        {
            base.index = value;
        }
    }
	//-------------------------------------------------
	//실제를 Convert해서 안의 데이터를 보기 위함.
	protected string GetHex(byte data)
    {
        string dataStr = string.Empty;

        // Splits the byte into its high and low nibbles: 0xAF gives 10 and 15, rendered as "AF".
        int rest = (data / 16);
        int n1 = (data % 16);

        dataStr = GetHexVal((byte)rest);

        dataStr += GetHexVal((byte)n1);

        return dataStr;
    }

    protected string GetHexVal(byte val)
    {
        string resultStr = string.Empty;

        // Values of 16 or more give an empty string; GetHex only ever passes 0 to 15.
        if (val >= 16)
            return resultStr;

        if (val < 10)
        {
            resultStr = val.ToString();
        }
        else
        {
            switch(val)
            {
                case 10:
                    resultStr = "A";
                    break;
                case 11:
                    resultStr = "B";
                    break;
                case 12:
                    resultStr = "C";
                    break;
                case 13:
                    resultStr = "D";
                    break;
                case 14:
                    resultStr = "E";
                    break;
                case 15:
                    resultStr = "F";
                    break;
            }
        }

        return resultStr;
    }
}
