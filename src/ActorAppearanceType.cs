/// <summary>
/// 角色出场类型
/// </summary>
public enum ActorAppearanceType
{
    /// <summary>
    /// FadeIn is 0 and is what an unset field of this type holds.
    /// </summary>
    FadeIn,
    Assembly,
    None,
}
