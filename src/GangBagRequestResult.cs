/// <summary>
/// 0 is Success; 1, GangBagNotExist, is the only failure code.
/// </summary>
public enum GangBagRequestResult
{
    Success = 0,
    GangBagNotExist = 1,
}
