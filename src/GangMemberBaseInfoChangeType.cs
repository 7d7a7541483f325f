/// <summary>
/// Change codes are numbered 1 to 9 explicitly; zero is unused, so a default value matches none.
/// </summary>
public enum GangMemberBaseInfoChangeType : int
{
    UseCharacterId = 1,
    PlayerLevel = 2,
    PlayerFightPower = 3,
    CaptainJob = 4,
    UseCharacterStage = 5,
    UseCharacterGrowthLevel = 6,
    TodayActive = 7,
    OnlineState = 8,
    AreanaRank = 9,

}
