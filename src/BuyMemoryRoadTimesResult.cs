/// <summary>
/// Results of buying memory road times: success or one of two shortages.
/// </summary>
public enum BuyMemoryRoadTimesResult
{
    Success,
    NotEnoughSoul,
    NotEnoughBuyTimes,
}
