/// <summary>
/// CanReward is 0, so a default status reads as claimable.
/// </summary>
public enum LoginRewardStatus
{
    CanReward = 0,      //可领取
    Rewarded,           //已领取
    NotReward,          //不可领取
}
