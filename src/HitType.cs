/// <summary>
/// Only 0, 1 and 2 are distinct; five names alias Normal (0).
/// </summary>
public enum HitType
{
    Normal = 0,
    DOT = 1,
    Trigger = 2,
    Attack1 = Normal,
    Flesh = Normal,
    HT_None = Normal,
    Hit = Normal,
    Physics = Normal,
}
