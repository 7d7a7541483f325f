public enum ExplorationTaskState
{
    /// <summary>
    /// CanGet is 0, so a default state reads as claimable.
    /// </summary>
    CanGet, // 可领取状态
    Getted, //已经领取状态(可抽卡)
    Rewarded//已领奖
}
