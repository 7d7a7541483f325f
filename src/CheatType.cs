/// <summary>
/// Single-bit cheat flags from 1 to 128, combinable bitwise; None is zero.
/// </summary>
public enum CheatType
{
    None = 0,
    SpeedHack = 1 << 0,
    ObscuredCheating = 1 << 1,
    DamageHack = 1 << 2,
    SkillCDMpHack = 1 << 3,
    AIHack = 1 << 4,
    DashSpCostHack = 1 << 5,
    EnemyDetectionHack = 1 << 6,
    AdRevive = 1 << 7,
}
