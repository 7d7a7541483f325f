/// <summary>
/// 图片的索引
/// </summary>
public enum AchievementColor
{
    /// <summary>
    /// Explicit image indexes, so adding members will not shift these two.
    /// </summary>
    Reached = 17,
    NotReach = 18
}
