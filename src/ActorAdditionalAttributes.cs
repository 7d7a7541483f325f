using System;

/// <summary>
/// This holds bonus figures kept apart from the base attributes. Clear sets every field to zero,
/// which is the no-bonus state.
/// </summary>
[Serializable]
public struct ActorAdditionalAttributes
{
    /// <summary>
    /// 防御
    /// </summary>
    public float defence;

    /// <summary>
    /// 最终伤害减免
    /// </summary>
    public float finalMitigationPct;

    /// <summary>
    /// 蓝量回复速度
    /// </summary>
    public float mpRecoverSpeed;

    /// <summary>
    /// 技能蓝量花费
    /// </summary>
    public float mpCostRatio;

    /// <summary>
    /// 体力回复速度
    /// </summary>
    public float spRecoverSpeedPct;

    /// <summary>
    /// 技能体力花费
    /// </summary>
    public float spCostRatio;

    /// <summary>
    /// 每秒回血强化 此值直接叠加每秒回血属性中
    /// </summary>
    public float hpRecoverEnhancement;

    /// <summary>
    /// 攻击伤害减免
    /// </summary>
    public float finalMitigationAttackHurtPct;

    /// <summary>
    /// Dot伤害减免
    /// </summary>
    public float finalMitigationDotHurtPct;

    /// <summary>
    /// 断魂压制伤害减免
    /// </summary>
    public float finalMitigationSoulPressHurtPct;


    /// <summary>
    /// This sets every bonus to zero, including mpCostRatio and spCostRatio. A zero here is a bonus
    /// of zero, not a multiplier of zero.
    /// </summary>
    public void Clear()
    {
        defence = 0f;
        finalMitigationPct = 0f;
        finalMitigationAttackHurtPct = 0f;
        finalMitigationDotHurtPct = 0f;
        finalMitigationSoulPressHurtPct = 0f;
        mpRecoverSpeed = 0f;
        mpCostRatio = 0f;
        spRecoverSpeedPct = 0f;
        spCostRatio = 0f;
        hpRecoverEnhancement = 0f;
    }
}
