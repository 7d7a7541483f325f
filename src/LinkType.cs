/// <summary>
/// Player is 0, JoinGang 1 and Voice 2; the default is Player.
/// </summary>
public enum LinkType
{
    Player = 0,
    JoinGang,
    Voice,
}
