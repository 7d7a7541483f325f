/// <summary>
/// Result codes: 0 means Success, and 1 to 3 name distinct failures.
/// </summary>
public enum GangBagGetHealthResult
{
    Success = 0,
    NoHealthCanGet = 1,
    GangBagNotExist = 2,
    NoTimeLeft = 3,
}
