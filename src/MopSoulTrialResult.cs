/// <summary>
/// Success is 0; codes 1 to 5 each name one failure.
/// </summary>
public enum MopSoulTrialResult
{
    Success = 0,
    VipNotEnough = 1,
    InReady = 2,
    InReward = 3,
    PassedMaxMopSoulTrialLevel = 4,
    AlreadyMopInThisRound = 5,
}
