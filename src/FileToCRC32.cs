using System.IO;

/// <summary>
/// CRC-32 of a file's bytes, written as 8 upper-case hex digits, the form the resource lists carry
/// and compare as text.
/// </summary>
public static class FileToCRC32
{
    public static string GetFileCRC32(string path)
    {
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            int crc = new Ionic.Crc.CRC32().GetCrc32(stream);
            return crc.ToString("X8");
        }
    }
}
