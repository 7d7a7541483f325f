/// <summary>
/// 角色AI类型
/// </summary>
public enum ActorAIType
{
    Basic,
    Normal,
    Advanced,
    /// <summary>
    /// Disable不适用于对战(主角和部将)角色
    /// </summary>
    Disabled,
    /// <summary>
    /// Invalid is last at 4; Basic, the default 0, is a real level.
    /// </summary>
    Invalid,
    Agent = Basic,
}
