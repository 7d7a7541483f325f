///<summary>
///搓招类型(用于判断玩家输入是否能打断进入后续连击)
///</summary>
public enum AttackType
{
    /// <summary>
    /// Any is 0 and is the default for an unset field.
    /// </summary>
    Any, //任意搓招
    Normal, //普攻搓招
    Skill, //技能搓招
    Default = Any,
}
