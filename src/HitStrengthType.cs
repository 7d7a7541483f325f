/// <summary>
/// Starts at 1, so Strike is 2 and Thump is 3, and zero matches none.
/// </summary>
public enum HitStrengthType
{
    Tap = 1,
    Strike,
    Thump,
}
