/// <summary>
/// Pairs an entrance type, fixed when the object is built, with a flag saying whether its reward
/// can be claimed; only the flag can change afterward.
/// </summary>
public class CampRewardStateInfo
{
    private CampEntranceType _type;
    private bool _canGetReward;

    public CampRewardStateInfo(CampEntranceType type, bool canGetReward)
    {
        _type = type;
        _canGetReward = canGetReward;
    }

    public CampEntranceType Type
    {
        get { return _type; }
    }

    public bool CanGetReward
    {
        get { return _canGetReward; }
        set { if (_canGetReward == value) return; _canGetReward = value; }
    }
}
