using System;

/// <summary>
/// 攻击在伤害计算时的关联属性
/// </summary>
[Serializable]
public struct AttackAttributes
{
    /// <summary>
    /// Serializable so Unity can save it; both fields default to 0.
    /// </summary>
    public float atk;   //攻击属性
    public float abilityCrit;   //暴击属性
}
