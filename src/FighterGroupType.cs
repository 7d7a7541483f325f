/// <summary>
/// Marks a group as Self (0) or Enemy (1); the default value is Self.
/// </summary>
public enum FighterGroupType
{
    Self = 0,
    Enemy = 1,
}
