/// <summary>
/// Explicitly numbered int values: GangExp is 0 and GangBuildPoint is 1.
/// </summary>
public enum GangAttribute : int
{
    GangExp = 0,
    GangBuildPoint = 1,
}
