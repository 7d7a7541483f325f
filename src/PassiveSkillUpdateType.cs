/// <summary>
/// Explicit codes: Add is 0, LevelUp 1 and Remove 2.
/// </summary>
public enum PassiveSkillUpdateType
{
    Add = 0,
    LevelUp = 1,
    Remove = 2,
}
