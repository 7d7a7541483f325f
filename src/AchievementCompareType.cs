/// <summary>
/// How an achievement condition compares its count (AchievementCondition.compareType). Range and
/// NoReset conditions are met once, so their target count is 1; 0 is left for a plain count.
/// </summary>
public enum AchievementCompareType
{
    Range = 1,
    NoReset = 2
}
