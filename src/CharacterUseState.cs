public enum CharacterUseState
{
    /// <summary>
    /// Used is 0, so a default state reads as unlocked; None is 2.
    /// </summary>
    Used,//已解锁角色
    Limit, //角色限时
    None,
    UnUsed = None,
}
