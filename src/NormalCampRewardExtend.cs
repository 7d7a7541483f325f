/// <summary>
/// Reward entry wrapping a single item, exposed through the ItemInfo override.
/// </summary>
public class NormalCampRewardExtend : CampBaseReward
{
    private ItemInfo _info;

    public NormalCampRewardExtend(ItemInfo info)
    {
        _info = info;
    }
    
    public override ItemInfo ItemInfo
    {
        get { return _info; }
    }
}
