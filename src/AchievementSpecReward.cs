/// <summary>
/// Special reward kinds numbered 1 to 4: Exp, Gold, Linzi and Soul.
/// </summary>
public enum AchievementSpecReward
{
    Exp = 1,
    Gold,
    Linzi,
    Soul
}
