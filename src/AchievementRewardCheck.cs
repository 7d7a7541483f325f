/// <summary>
/// Results of checking an achievement reward; Success is zero, None is three.
/// </summary>
public enum AchievementRewardCheck
{
    Success,
    NotFinish,
    Rewarded,
    None
}
