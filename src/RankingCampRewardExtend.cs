/*
 * Reward entry made of a description plus an item list, both fixed at construction and exposed
 * through CampBaseReward overrides.
 */
using System.Collections.Generic;

public class RankingCampRewardExtend : CampBaseReward
{
    private string _rewardDes = string.Empty;
    private List<ItemInfo> _rewardItemList = new List<ItemInfo>();
    
    public RankingCampRewardExtend(string des , List<ItemInfo> rewardList)
    {
        _rewardDes = des;
        _rewardItemList = rewardList;
    }
    
    public override List<ItemInfo> RewardItemList 
    {
        get { return _rewardItemList; }
    }

    public override string RewardDescription 
    {
        get { return _rewardDes;  }
    }
}
