/// <summary>
/// SepareteNameAndLv aliases Alone, so the two names compare equal at 0.
/// </summary>
public enum FighterGroupNameLv : int
{
    Alone = 0,
    MergeToName = 1,
    SepareteNameAndLv = Alone,
}
