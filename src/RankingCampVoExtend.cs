/*
 * Ranking campaign entry that turns each CampRewardInfo from the data into a
 * description-plus-items reward. It keeps the rank list ordered by ascending Rank. The list is
 * sorted in place at construction and again whenever SetRankInfo replaces it, so GetRankInfo
 * returns that ordered list.
 */
using System.Collections.Generic;

public class RankingCampVoExtend : CampVoExtend
{
    private List<CampBaseReward> _rewardList = new List<CampBaseReward>();
    private List<CampRankInfo> _rankInfo = new List<CampRankInfo>();

    public RankingCampVoExtend(CampInfoExtend data)
        : base(data)
    {
        List<CampRewardInfo> rewards = data.GetRewardInfo();
        
        for (int i = 0; i < rewards.Count; i++)
        {
            CampRewardInfo reward = rewards[i];
            RankingCampRewardExtend rewardExtend = new RankingCampRewardExtend(reward.Describe, reward.GetRewardItem());
            _rewardList.Add(rewardExtend);
        }

        _rankInfo = data.GetRankInfo();

        _rankInfo.Sort(SortRank);
    }
    
    private int SortRank(CampRankInfo a, CampRankInfo b)
    {
        // Orders by ascending Rank, so ranks 3, 1, 2 become 1, 2, 3.
        return a.Rank < b.Rank ? -1 : 1;
    }

    public override List<CampBaseReward> GetRewardItemList()
    {
        return _rewardList;
    }

    public override List<CampRankInfo> GetRankInfo()
    {
        return _rankInfo;
    }
    
    public override void SetRankInfo(List<CampRankInfo> list)
    {
        // The caller's list itself is stored and reordered in place.
        _rankInfo = list;
        
        _rankInfo.Sort(SortRank);
    }
}
