/// <summary>
/// Five results of buying advance trial times, with Success at zero.
/// </summary>
public enum BuyAdvanceTrialTimesResult
{
    Success,
    SystemLocked,
    NotEnoughSoul,
    NotEnoughBuyTimes,
    HasFightTime
}
