/// <summary>
/// Three kinds of achievement change: new reward, new finish, new value.
/// </summary>
public enum AchievementChange
{
    NewReward,
    NewFinish,
    NewValue
}
