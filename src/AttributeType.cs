/// <summary>
/// 属性类型
/// </summary>
public enum AttributeType
{
    /// <summary>
    /// Values 1 to 11 are explicit; each flat value is odd and its percent partner even.
    /// </summary>
    Atk = 1,  //攻击
    AtkPct = 2,   //攻击百分比
    Def = 3,  //防御
    DefPct = 4,   //防御百分比
    Crit = 5, //暴击
    CritPct = 6, //暴击百分比
    Hp = 7,   //体力
    HpPct = 8,    //体力百分比
    Mp = 9,   //能量
    MpPct = 10,    //能量百分比
    Sp = 11, //体力
    /// <summary>
    /// From here values are implicit: SpPct is 12, then each member adds one.
    /// </summary>
    SpPct,    //体力百分比
    MpRecoverSpeed, //能量恢复速度
    MpHurtRecover,  //受击能量恢复
    MpHitRecover,   //出击能量恢复
    MpCostPct,    //能量消耗百分比
    SpRecoverSpeedPct, //体力恢复速度
    SpDashCostPct, //冲刺体力消耗百分比
    SpDefenceCostPct, //防御体力消耗百分比
    FinalDamagePct,   //最终伤害百分比
    FinalMitigationPct,   //最终伤害减免百分比
    GlobalSkill1DamagePct,    //通用技能类型1(普通技能)增强效果(释放者生效)
    GlobalSkill2DamagePct,    //通用技能类型2(主角技&蝶技)增强效果(释放者生效)
    GlobalSkill3DamagePct,    //通用技能类型3(魂技)伤害增强效果(释放者生效)
    SkillCDPct,    //技能(主动技)CD时间缩短百分比(释放者生效)
    CasterAffectBuffDurationPct,    //释放者提升Buff的时间百分比(释放者生效)
    CasterAffectDebuffDurationPct,  //释放者提升减益持续时间百分比(释放者生效)
    AcceptorAffectBuffDurationPct,  //承受者提升Buff的时间百分比(承受者生效)
    AcceptorAffectDebuffDurationPct,    //承受者减益持续时间百分比(承受者生效)
    Skill1DamagePct,    //主角技&蝶技伤害增强效果(释放者生效)
    Skill2DamagePct,    //作战技伤害增强效果(释放者生效)
    Skill3DamagePct,    //魂技(及以后类型)伤害增强效果(释放者生效)

    /// <summary>
    /// Count is 33, one past Skill3DamagePct at 32; 0 names no attribute.
    /// </summary>
    Count,
    CriticalHurtRate = CritPct,
}
