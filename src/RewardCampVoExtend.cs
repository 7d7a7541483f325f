/*
 * Campaign entry whose reward may require spending items. From the first CampRewardInfo it builds
 * the reward list, the cost list and a parallel record of how many of each cost item are held.
 * Having any cost item makes it an Exchange entry, otherwise it is Normal. UpdateRewardState
 * recounts held items and sets the enough-items and changed flags. RewardState combines those
 * flags with the stored state and the remaining claims, so UpdateRewardState must run before
 * RewardState is meaningful for Exchange entries.
 */
using System.Collections.Generic;

/// <summary>
/// 需要消耗道具(更新道具数量)
/// </summary>
public class RewardCampVoExtend : CampVoExtend
{
    public enum RewardType
    {
        Normal = 0,
        Exchange = 1,
    }

    private RewardType _rewardType;

    private bool _hasEnoughNeedItem;
    private bool _hasCostItemChanged;
    
    private List<CampBaseReward> _rewardItemList = new List<CampBaseReward>();
    private List<CampBaseReward> _needItemList = new List<CampBaseReward>();
    
    private List<RewardItem> _hasCostItemList = new List<RewardItem>();

    public RewardCampVoExtend(CampInfoExtend data) : base(data)
    {
        List<CampRewardInfo> campRewardInfos = data.GetRewardInfo();

        // With no reward info the lists stay empty and _rewardType keeps its default of Normal, so
        // RewardState returns the stored state.
        if (campRewardInfos.Count == 0)
        {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning(string.Format("CampInfoExtend id:{0} type:{1} reward is empty", _id, _type));
        }
        else
        {
            // Only the first reward info is used, and any further entries are ignored.
            CampRewardInfo rewardInfo = campRewardInfos[0];
            InitReward(rewardInfo);
        }
    }

    private void InitReward(CampRewardInfo reward)
    {
        List<ItemInfo>  itemInfos = reward.GetRewardItem();

        for (int i = 0; i < itemInfos.Count; i++)
        {
            ItemInfo item = itemInfos[i];
            NormalCampRewardExtend itemExtend = new NormalCampRewardExtend(item);
            _rewardItemList.Add(itemExtend);
        }

        List<ItemInfo> needItems = reward.GetNeedItem();

        for (int i = 0; i < needItems.Count; i++)
        {
            ItemInfo item = needItems[i];
            NormalCampRewardExtend itemExtend = new NormalCampRewardExtend(item);
            _needItemList.Add(itemExtend);
            
            // Snapshot of the held count, which UpdateRewardState later compares against to detect
            // a change.
            int hasCount = ItemUtil.GetItemCount(item.ItemId);
            
            _hasCostItemList.Add(new RewardItem()
            {
                itemId = item.ItemId,
                itemCount = hasCount
            });
        }

        _rewardType = needItems.Count > 0 ? RewardType.Exchange : RewardType.Normal;
    }

    public override List<CampBaseReward> GetRewardItemList()
    {
        return _rewardItemList;
    }

    public override List<CampBaseReward> GetNeedItemList()
    {
        return _needItemList;
    }

    public override bool IsHasCostItemChanged
    {
        get
        {
            return _hasCostItemChanged;
        }
    }

    public override void UpdateExt1(string ext1)
    {
        _ext1 = ext1;
    }

    public override CampRewardState RewardState
    {
        get
        {
            if (_rewardType == RewardType.Normal)
            {
                return _rewardState;
            }

            // These stored states pass through unchanged. Any other stored state is judged again
            // from held items and remaining claims.
            if (_rewardState == CampRewardState.Rewarded || _rewardState == CampRewardState.NotReach || _rewardState == CampRewardState.TimeNotReach)
            {
                return _rewardState;
            }
            else
            {
                // For example, needing 4 and holding 5 with LeftRewardTimes 2 gives Reward. With
                // LeftRewardTimes 0, or holding only 3, it gives NotReach.
                return _hasEnoughNeedItem && LeftRewardTimes != 0 ? CampRewardState.Reward : CampRewardState.NotReach;
            }
        }
    }

    public override void UpdateRewardState()
    {
        // With no cost items there is nothing to afford, so both flags are cleared.
        if (_needItemList.Count == 0)
        {
            _hasEnoughNeedItem = false;
            _hasCostItemChanged = false;
            return;
        }
        
        _hasEnoughNeedItem = true;
        _hasCostItemChanged = false;

        // Index i lines up with _hasCostItemList because InitReward filled both lists in the same
        // loop. For example, a cached 5 against a current 3 with 4 needed sets changed and clears
        // enough.
        for (int i = 0; i < _needItemList.Count; i++)
        {
            ItemInfo item = _needItemList[i].ItemInfo;

            int hasCount = ItemUtil.GetItemCount(item.ItemId);
            RewardItem itemVo = _hasCostItemList[i];
            
            if (itemVo.itemCount != hasCount)
            {
                _hasCostItemChanged = true;
                
                itemVo.itemCount = hasCount;
                // The entry is stored back so the next call compares against the new count.
                _hasCostItemList[i] = itemVo;
            }

            if(hasCount < item.ItemCount)
            {
                _hasEnoughNeedItem = false;
            }
        }
    }
}
