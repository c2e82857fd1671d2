using System;
using System.IO;

/// <summary>
/// Passes reads and writes through to another stream and keeps the CRC-32 (the common
/// polynomial 0xEDB88320, reflected, starting from and finished with 0xFFFFFFFF) of every byte
/// that went through. PatchManager writes a download through it and compares HashString with the
/// patch list's crc. Disposing it disposes the inner stream.
/// </summary>
public class CrcStream : Stream
{
    private static readonly uint[] table = MakeTable();

    private Stream stream;
    private uint crc = 0xFFFFFFFFu;

    public CrcStream(Stream inner)
    {
        stream = inner;
    }

    /// <summary>
    /// CRC-32 of the bytes read or written so far.
    /// </summary>
    public uint HashString
    {
        get { return crc ^ 0xFFFFFFFFu; }
    }

    private static uint[] MakeTable()
    {
        uint[] t = new uint[256];
        for (uint n = 0; n < 256; n++)
        {
            uint c = n;
            for (int k = 0; k < 8; k++)
                c = ((c & 1) != 0) ? (0xEDB88320u ^ (c >> 1)) : (c >> 1);
            t[n] = c;
        }
        return t;
    }

    private void Add(byte[] buffer, int offset, int count)
    {
        uint c = crc;
        for (int i = offset; i < offset + count; i++)
            c = table[(c ^ buffer[i]) & 0xFF] ^ (c >> 8);
        crc = c;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int read = stream.Read(buffer, offset, count);
        Add(buffer, offset, read);
        return read;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        stream.Write(buffer, offset, count);
        Add(buffer, offset, count);
    }

    public override bool CanRead { get { return stream.CanRead; } }
    public override bool CanSeek { get { return stream.CanSeek; } }
    public override bool CanWrite { get { return stream.CanWrite; } }
    public override long Length { get { return stream.Length; } }

    public override long Position
    {
        get { return stream.Position; }
        set { stream.Position = value; }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return stream.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        stream.SetLength(value);
    }

    public override void Flush()
    {
        stream.Flush();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && stream != null)
        {
            stream.Dispose();
            stream = null;
        }
        base.Dispose(disposing);
    }
}
