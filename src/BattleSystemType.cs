/// <summary>
/// Eighteen battle system kinds valued 0 to 17, None at zero, ActivityInstance last.
/// </summary>
public enum BattleSystemType
{
    None,
    Destiny,
    SoulTrial,
    Mission,
    Arena,
    Butterfly,
    GangActivity,
    LimitArena,
    MemoryRoad,
    Unlimit,
    GangBattle,
    TopArena,
    AdvanceTrial,
    Escort,
    WorldBoos,
    Warriors,
    IchigoTrial,
    ActivityInstance,
}
