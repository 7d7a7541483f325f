/// <summary>
/// Normal is 0, the default; DOT and Trigger are pinned at 1 and 2.
/// </summary>
public enum HitType
{
    Normal = 0,
    DOT = 1,
    Trigger = 2,
}
