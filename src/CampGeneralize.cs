/// <summary>
/// Four kinds valued 0 to 3; Reward aliases HasReward at zero.
/// </summary>
public enum CampGeneralize
{
    HasReward,
    NoReward,
    System,
    Rank,
    Reward = HasReward,
}
