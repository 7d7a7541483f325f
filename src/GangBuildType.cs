/// <summary>
/// Values start at 1, so a default zero names neither build type.
/// </summary>
public enum GangBuildType : int
{
    RewardItem = 1,
    FunctionPrivilege = 2,
}
