/// <summary>
/// Explicit codes run 0 to 16, then 18 and 20, leaving 17 and 19 unnamed; CurLv, GrowthLv and
/// PlayerLevel alias Level, and EXP aliases Exp.
/// </summary>
public enum PlayerAttributeType
{
	Level = 0,
	Exp = 1,
	Gold = 2,
	Spirit = 3,
	Soul = 4,
    ArenaPoint = 5,
    Star = 6,
	Health = 7,
    Contribution = 8,
    TrialPoint = 9,
    SkillPoint = 10,
    Butterfly = 11,     //蝴蝶币
    VipLevel = 12,      // vip
    ChargeSoul = 13,    //充值获得的魂匣
    RankPoint = 14,     //排行点
    MillionScore = 15,
    EscortHealth = 16,
    WorldBossPoint =18, // 世界BOSS贡献点
    IchigoCurrency = 20, // 封印仪式活动专属代币
    CurLv = Level,
    EXP = Exp,
    GrowthLv = Level,
    PlayerLevel = Level,
}
