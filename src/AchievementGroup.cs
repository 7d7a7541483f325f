/// <summary>
/// AchievementConfig.Group: Single achievements stand alone, the others form a chain through
/// NeedAchievement.
/// </summary>
public enum AchievementGroup
{
    Single = 0,
}
