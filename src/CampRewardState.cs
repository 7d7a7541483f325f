/// <summary>
/// Four states 0 to 3; NotGotten and Reward alias Reached, NotReached aliases NotReach.
/// </summary>
public enum CampRewardState
{
    NotReach,
    Reached,
    Rewarded,
    TimeNotReach,
    NotGotten = Reached,
    NotReached = NotReach,
    Reward = Reached,
}
