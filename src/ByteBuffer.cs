/*
 * Wraps a MemoryStream for protocol data. Allocate(int) gives an empty, growable buffer to write
 * into; Allocate(byte[]) gives a read-only view over received bytes. Shorts and ints are written
 * and read one byte at a time, most significant first. Strings travel as a 2-byte length followed
 * by their UTF-8 bytes.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// 字节缓存：大端序读写，与协议的其它字段一致
/// </summary>
public class ByteBuffer
{
    private MemoryStream stream;

    private ByteBuffer(MemoryStream stream)
    {
        this.stream = stream;
    }

    public static ByteBuffer Allocate(int capacity)
    {
        return new ByteBuffer(new MemoryStream(capacity));
    }

    public static ByteBuffer Allocate(byte[] bytes)
    {
        return new ByteBuffer(new MemoryStream(bytes, false));
    }

    public void WriteByte(byte v)
    {
        stream.WriteByte(v);
    }

    public void WriteShort(short v)
    {
        WriteBigEndian(v, 2);
    }

    public void WriteInt(int v)
    {
        WriteBigEndian(v, 4);
    }

    public void WriteBytes(byte[] v)
    {
        stream.Write(v, 0, v.Length);
    }

    /// <summary>
    /// 2字节长度 + UTF-8 字节
    /// </summary>
    public void WriteUTF8String(string v)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(v);
        WriteShort((short)bytes.Length);
        WriteBytes(bytes);
    }

    public bool ReadBool()
    {
        // Any non-zero byte reads as true.
        return ReadByte() != 0;
    }

    public byte ReadByte()
    {
        int b = stream.ReadByte();
        if (b < 0)
        {
            // Running out of data throws, so ReadShort or ReadInt at the end of the buffer fails
            // partway through the value.
            throw new EndOfStreamException();
        }
        return (byte)b;
    }

    public short ReadShort()
    {
        return (short)ReadBigEndian(2);
    }

    public int ReadInt()
    {
        return (int)ReadBigEndian(4);
    }

    /// <summary>
    /// 读取 len 个字节，数据不足时只返回剩余的字节
    /// </summary>
    public byte[] ReadBytes(int len)
    {
        // Clamped to the bytes left: asking for 10 with 4 remaining returns a 4-byte array.
        byte[] bytes = new byte[Math.Min(len, (int)(stream.Length - stream.Position))];
        stream.Read(bytes, 0, bytes.Length);
        return bytes;
    }

    public int ReadBytes(byte[] dst, int offset, int len)
    {
        return stream.Read(dst, offset, len);
    }

    /// <summary>
    /// 已写入的字节
    /// </summary>
    public byte[] ToArray()
    {
        return stream.ToArray();
    }

    private void WriteBigEndian(long v, int size)
    {
        for (int i = size - 1; i >= 0; i--)
        {
            // Shifts of 24, 16, 8 and 0 bits: WriteInt(0x01020304) writes 01 02 03 04.
            stream.WriteByte((byte)(v >> (8 * i)));
        }
    }

    private long ReadBigEndian(int size)
    {
        long v = 0;
        for (int i = 0; i < size; i++)
        {
            // Bytes FF FE build 0xFFFE (65534), and ReadShort's cast to short turns that into -2.
            v = (v << 8) | ReadByte();
        }
        return v;
    }
}
