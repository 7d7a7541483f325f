/// <summary>
/// 货币类型
/// 数值对应设计数据库里面的货币Id
/// </summary>
public enum CurrencyType
{
    Exp = 1,
    Gold = 2,
    Sprite = 3,
    Soul = 4,
    ArenaPoint = 5,
    StarPoint = 6,
    Health = 7,
    GangContributePoint = 8,
    SoulTrialPoint = 9,
    RankPoint = 12,
    WorldBossPoint = 18,
    /// <summary>
    /// None is 19, not 0, so a default CurrencyType of zero matches no member.
    /// </summary>
    None = 19
}
