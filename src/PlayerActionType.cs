/// <summary>
/// Each value is a distinct power of two, so actions can be combined as bit flags, e.g. Run | Dash
/// = 3.
/// </summary>
public enum PlayerActionType
{
    Run = 1,
    Dash = 2,
    Defend = 4,//防御
    CancelDefend = 8,//取消防御

    /// <summary> 蹲+ 左</summary>
    SkillLeft = 16,
    /// <summary> 蹲+右</summary>
    SkillRight = 32,
    /// <summary> 蹲+ 上</summary>
    SkillUp = 64,
    /// <summary> 蹲+ 下</summary>
    SkillDown = 128,
    /// <summary>
    /// Skill at 256 is a flag of its own, distinct from the four directional skill flags from 16 to
    /// 128.
    /// </summary>
    Skill = 256,

    Attack = 512,

    DefendOn = Defend,
    DefendOff = CancelDefend,
}
