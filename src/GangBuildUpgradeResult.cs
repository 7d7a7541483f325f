/// <summary>
/// Success is 0; the failures follow implicitly as 1 (MaxLevel) through 4 (NoCaptain).
/// </summary>
public enum GangBuildUpgradeResult : int
{
    Success = 0,
    MaxLevel,
    NoGangLevel,
    NoBuildPoint,
    NoCaptain,
}
