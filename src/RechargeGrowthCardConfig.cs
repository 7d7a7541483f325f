/*
 * Describes one growth card commodity whose serialized reward entries each pair a condition with
 * one item and count. GetConditionList groups them into one GrowthCardItem per distinct condition,
 * sorts them ascending and caches the result after the first call. ParseReward and ParseNeedItems
 * fill the serialized fields from text through ConfigLoader.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RechargeGrowthCardConfig
{
    /// <summary>
    /// One condition threshold with every reward item whose entry names that condition.
    /// </summary>
    public class GrowthCardItem
    {
        public int condition;

        public List<RewardItem> rewardList = new List<RewardItem>();
    }

    [SerializeField]
    private int _commodityID;

    [SerializeField]
    private int _conditionType;

    [SerializeField]
    private ConditionInfo[] _reward;

    [SerializeField]
    private int _rewardDesc;

    [SerializeField]
    private ItemNeed _needItems;

    [SerializeField]
    private int _newGameZone;

    /// <summary>
    /// Set on the first GetConditionList call; after that the built list is returned as is, so a
    /// later ParseReward or Reward set does not change it.
    /// </summary>
    private bool _isInit;
    private List<GrowthCardItem> _growthCardItemList = new List<GrowthCardItem>();

    public int CommodityID
    {
        get
        {
            return _commodityID;
        }
        set
        {
            _commodityID = value;
        }
    }

    public int ConditionType
    {
        get
        {
            return _conditionType;
        }
        set
        {
            _conditionType = value;
        }
    }

    public ConditionInfo[] Reward
    {
        get
        {
            return _reward;
        }
        set
        {
            _reward = value;
        }
    }

    public int RewardDesc
    {
        get
        {
            return _rewardDesc;
        }
        set
        {
            _rewardDesc = value;
        }
    }

    public ItemNeed NeedItems
    {
        get
        {
            return _needItems;
        }
        set
        {
            _needItems = value;
        }
    }

    public int NewGameZone
    {
        get
        {
            return _newGameZone;
        }
        set
        {
            _newGameZone = value;
        }
    }

    [System.Serializable]
    public struct ConditionInfo
    {
        public int condition;
        public int itemId;
        public int itemCount;
    }

    private static int SortGrowthCard(GrowthCardItem a, GrowthCardItem b)
    {
        // Never returns 0, but grouping leaves each condition once, so the list still ends in
        // ascending condition order.
        return a.condition < b.condition ? -1 : 1;
    }

    public List<GrowthCardItem> GetConditionList()
    {
        if (_isInit)
        {
            return _growthCardItemList;
        }
        _isInit = true;
        // Example: entries (3, item 10 x1), (1, item 20 x2), (3, item 30 x5) give condition 1 with
        // [20 x2] and condition 3 with [10 x1, 30 x5], in that order after sorting; a null _reward
        // throws here.
        for (int i = 0; i < _reward.Length; i++)
        {
            UpdateGrowthCardItemList(_reward[i]);
        }
        _growthCardItemList.Sort(SortGrowthCard);
        return _growthCardItemList;
    }

    private void UpdateGrowthCardItemList(ConditionInfo info)
    {
        // Entries sharing a condition append to one item, keeping their array order.
        GrowthCardItem item = GetGrowthCardItem(info.condition);
        if (item == null)
        {
            item = new GrowthCardItem();
            item.condition = info.condition;
            _growthCardItemList.Add(item);
        }
        RewardItem reward = new RewardItem();
        reward.itemId = info.itemId;
        reward.itemCount = info.itemCount;
        item.rewardList.Add(reward);
    }

    private GrowthCardItem GetGrowthCardItem(int condition)
    {
        for (int i = 0; i < _growthCardItemList.Count; i++)
        {
            GrowthCardItem item = _growthCardItemList[i];
            if (item.condition == condition)
            {
                return item;
            }
        }
        return null;
    }

    public void ParseReward(string text)
    {
        _reward = ConfigLoader.ParseArrayOfStruct<ConditionInfo>(text);
    }

    public void ParseNeedItems(string text)
    {
        _needItems = ConfigLoader.ParseStruct<ItemNeed>(text);
    }
}
