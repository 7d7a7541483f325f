/// <summary>
/// buff系统
/// </summary>
public enum BuffSystemType
{
    /// <summary>
    /// 普通SPA buff
    /// </summary>
    NormalSpaBuff = 1,
    /// <summary>
    /// 特殊SPA buff
    /// </summary>
    SpecialSpaBuff = 2,
    /// <summary>
    /// 被动技能buff
    /// </summary>
    PassiveSkillBuff = 3,
    /// <summary>
    /// 女孩buff
    /// </summary>
    GrilBuff = 4,
    /// <summary>
    /// 死神之力buff
    /// </summary>
    DeathPowerBuff = 5,
}
