/// <summary>
/// Announcement kinds: Common at zero and Gang at one.
/// </summary>
public enum AnnounceType
{
    Common,
    Gang
}
