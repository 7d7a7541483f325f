/// <summary>
/// Same members and values as CampGeneralize, with Reward aliasing HasReward.
/// </summary>
public enum CampGeneralizeExtend
{
    HasReward,
    NoReward,
    System,
    Rank,
    Reward = HasReward,
}
