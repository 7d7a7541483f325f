/// <summary>
/// Result codes where 0 is Success and 1 through 5 each name a failure.
/// </summary>
public enum GangBagGetBagResult
{
    Success = 0,
    GangBagNotExist = 1,
    AlreadyGetGangBag = 2,
    NoGangBagCopy = 3,
    NoTimeLeft = 4,
    QuitGangTimePenalty = 5,
}
