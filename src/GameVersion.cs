/// <summary>
/// A client version "major.minor.build" (e.g. 2.9.230). Compare orders version strings by their
/// numeric parts, so "2.10.0" is newer than "2.9.230"; a missing part counts as 0.
/// </summary>
public class GameVersion
{
    private readonly int[] _parts;

    public GameVersion(int major, int minor, int build)
    {
        _parts = new int[] { major, minor, build };
    }

    /// <summary>
    /// Below 0 when a is older than b, 0 when equal, above 0 when newer.
    /// </summary>
    public static int Compare(string a, string b)
    {
        string[] partsA = (a ?? string.Empty).Split('.');
        string[] partsB = (b ?? string.Empty).Split('.');
        int count = System.Math.Max(partsA.Length, partsB.Length);
        for (int i = 0; i < count; i++)
        {
            int result = Part(partsA, i).CompareTo(Part(partsB, i));
            if (result != 0)
            {
                return result;
            }
        }
        return 0;
    }

    private static int Part(string[] parts, int index)
    {
        int value;
        return index < parts.Length && int.TryParse(parts[index], out value) ? value : 0;
    }
}
