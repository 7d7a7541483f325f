/// <summary>
/// 角色头像(角说话的时候, 头像显示的形象需要额外的配置)
/// </summary>
public struct AvatarInfo
{
    /// <summary>
    /// Both ids default to 0 when the struct is not filled in.
    /// </summary>
    public int characterId;
    public int characterStage;
}
