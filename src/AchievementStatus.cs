/// <summary>
/// AchievementInfo.Status, numbered like CondtionRewardMissionStatus.
/// </summary>
public enum AchievementStatus
{
    NotFinish = 0,
    Finished = 1,
    Rewarded = 2,
}
