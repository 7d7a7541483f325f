using System.IO;
using System.Text;

/// <summary>
/// Reads and writes the fields of messages and beans. Numbers are big-endian; a string is a short
/// byte count followed by its UTF-8 bytes (null goes out as empty); a bean is written inline, with
/// no length before it. Every Read mirrors its Write, so both peers must use the same calls in the
/// same order.
/// </summary>
public static class SerializeUtils
{
    public static void WriteByte(Stream stream, byte value)
    {
        stream.WriteByte(value);
    }

    /// <summary>
    /// The end of the stream in the middle of a field is an error, never a zero.
    /// </summary>
    public static byte ReadByte(Stream stream)
    {
        int value = stream.ReadByte();
        if (value < 0)
        {
            throw new EndOfStreamException();
        }
        return (byte)value;
    }

    public static void WriteShort(Stream stream, short value)
    {
        WriteBigEndian(stream, value, 2);
    }

    public static short ReadShort(Stream stream)
    {
        return (short)ReadBigEndian(stream, 2);
    }

    public static void WriteInt(Stream stream, int value)
    {
        WriteBigEndian(stream, value, 4);
    }

    public static int ReadInt(Stream stream)
    {
        return (int)ReadBigEndian(stream, 4);
    }

    public static void WriteLong(Stream stream, long value)
    {
        WriteBigEndian(stream, value, 8);
    }

    public static long ReadLong(Stream stream)
    {
        return ReadBigEndian(stream, 8);
    }

    /// <summary>
    /// The count is the number of UTF-8 bytes, not of characters, and must stay within 32767.
    /// </summary>
    public static void WriteString(Stream stream, string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
        WriteShort(stream, (short)bytes.Length);
        stream.Write(bytes, 0, bytes.Length);
    }

    public static string ReadString(Stream stream)
    {
        int length = ReadShort(stream);
        byte[] bytes = new byte[length];
        for (int read = 0; read < length; )
        {
            int count = stream.Read(bytes, read, length - read);
            if (count <= 0)
            {
                throw new EndOfStreamException();
            }
            read += count;
        }
        return Encoding.UTF8.GetString(bytes);
    }

    public static void WriteBean(Stream stream, IMessageSerialize bean)
    {
        bean.Serialize(stream);
    }

    public static T ReadBean<T>(Stream stream) where T : IMessageSerialize, new()
    {
        T bean = new T();
        bean.Deserialize(stream);
        return bean;
    }

    private static void WriteBigEndian(Stream stream, long value, int size)
    {
        for (int shift = (size - 1) * 8; shift >= 0; shift -= 8)
        {
            stream.WriteByte((byte)(value >> shift));
        }
    }

    private static long ReadBigEndian(Stream stream, int size)
    {
        long value = 0;
        for (int i = 0; i < size; i++)
        {
            value = (value << 8) | ReadByte(stream);
        }
        return value;
    }
}
