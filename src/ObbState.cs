/// <summary>
/// The unpack manifest shipped with the package (JSON): its version, saved after a full unpack,
/// and how many files the unpack writes.
/// </summary>
public class ObbState
{
    public int version;
    public int fileCount;
}
