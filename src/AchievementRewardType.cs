/// <summary>
/// Reward kinds numbered from one: Special is 1 and Item is 2.
/// </summary>
public enum AchievementRewardType
{
    Special = 1,
    Item
}
