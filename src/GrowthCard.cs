/*
 * Tracks one growth card whose config, found by commodity id, lists condition steps that each
 * carry rewards. The condition is player level, fight power or unlocked character count, chosen by
 * the config's ConditionType, and _matchedCondition marks how far rewards count as received.
 * UpdateRewardItem sorts every step's rewards into received, claimable and not-yet-reached lists.
 * UpdateUsabilityState derives the card state from purchases, expiry and whether the player
 * reaches the next step. Both property setters rebuild the reward lists only when their value
 * actually changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;


//记录成长卡类
public class GrowthCard {
 
    private int _commodityId = 0; // 成长卡商品Id
    private int _matchedCondition = 0;// 上次匹配的条件.数值大小取决于GrowthType.
    private int _purchasedTimes = 0;// 已经购买的次数
    private GrowthCardUsability _usabilityState = GrowthCardUsability.Invalid;// 成长卡的可用性，枚举体

    /// <summary>
    /// 成长卡类型/条件类型
    /// </summary>
    public enum GrowthCardType {
        Level = 1,
        FightPower = 2,
        ChracterNum = 3,
    }

    private List<RewardItem> _matchedRewardItemList = new List<RewardItem>();
    private List<RewardItem> _unMatchedRewardItemList = new List<RewardItem>();
    private List<RewardItem> _receivedRewardItemList = new List<RewardItem>();

    /// <summary>
    /// 初始化数据，数组的初始化
    /// </summary>
    /// <param name="commodityId"> 礼包类型Id </param>
    public GrowthCard(int commodityId, 
        int matchedCondition, 
        int purchasedTimes) 
    {
        this._commodityId = commodityId;
        this._purchasedTimes = purchasedTimes;
        // The setter rebuilds rewards only when the value differs from the initial 0. The state
        // update that follows never leaves the state at Invalid, so the reward lists are always
        // built during construction.
        MatchedCondition = matchedCondition;
        //计算状态
        UpdateUsabilityState();
    }

    public int PurchasedTimes {
        get {
            return _purchasedTimes;
        }
        set
        {
            // Changing the purchase count does not recompute UsabilityState; UpdateUsabilityState
            // has to be called for the state to follow.
            _purchasedTimes = value;
        }
    }

    /// <summary>
    /// 能匹配的条件
    /// </summary>
    public int MatchedCondition {
        get {
            return _matchedCondition;
        }
        set {
            // Setting the same value does nothing, so the reward lists are not rebuilt.
            if (_matchedCondition == value) { return; }
            _matchedCondition = value;
            this.UpdateRewardItem();
        }
    }

    public GrowthCardUsability UsabilityState {
        get {
            return _usabilityState;
        }
        private set {
            if (_usabilityState == value) { return; }
            _usabilityState = value;
            this.UpdateRewardItem();
        }
    }

    public List<RewardItem> MatchedRewardItemList {
        get {
            return _matchedRewardItemList;
        }
    }

    public List<RewardItem> UnMatchedRewardItemList {
        get {
            return _unMatchedRewardItemList;
        }
    }

    public List<RewardItem> ReceivedRewardItemList {
        get {
            return _receivedRewardItemList;
        }
    }

    public int CommodityId {
        get {
            return _commodityId;
        }
    }

    public GrowthCardType GrowthType {
        get {
            // ConditionType is cast directly, and any value other than 1, 2 or 3 makes
            // GetPlayerAttributeValue return 0.
            return (GrowthCardType)GrowthCardConfig.ConditionType;
        }
    }

    // 成长卡的配置
    public RechargeGrowthCardConfig GrowthCardConfig {
        get {
            // The config is looked up by commodity id on every access.
            return Singleton<ConfigManager>.Instance.RechargeGrowthCardConfig.GetConfigById(_commodityId);
        }
    }

    // 成长卡是否到达最大等级，如果到达最大等级，则礼包过期
    public bool IsExpiry {
        get {
            List<RechargeGrowthCardConfig.GrowthCardItem> conditionList = GrowthCardConfig.GetConditionList();
            // Only the last entry is checked, so the list needs at least one entry, and its last
            // entry is taken as the highest condition.
            RechargeGrowthCardConfig.GrowthCardItem lastCardItem = conditionList[conditionList.Count - 1];
            return _matchedCondition >= lastCardItem.condition;
        }
    }

    /// <summary> 更新成长卡当前状态 
    /// 根据等级等条件配置，判断成长卡的状态值
     /// </summary>
    public void UpdateUsabilityState() {
        //初始化为无效
        GrowthCardUsability usabilityState = GrowthCardUsability.Invalid;
        //未购买
        if (PurchasedTimes == 0) {
            // Checks run in order: not purchased wins over expiry, and expiry over the lock test.
            usabilityState = GrowthCardUsability.NotPurchase;
        }
        //等级到达最高级
        else if (IsExpiry) {
            usabilityState = GrowthCardUsability.ReachedTopLevel;
        }
        else {
            List<RechargeGrowthCardConfig.GrowthCardItem> conditionList = GrowthCardConfig.GetConditionList();
            int nextOwnedCondition = 0;//下一个未达成的条件
            for (int i = 0; i < conditionList.Count; i++) {
                RechargeGrowthCardConfig.GrowthCardItem item = conditionList[i];
                // Takes the first condition above the matched one. With conditions 10, 20, 30 and
                // matched 10, a player level of 18 gives next 20 and Locked, while level 22 gives
                // CanUse. If no condition is found, the value stays 0 and the card counts as
                // usable.
                if (item.condition > _matchedCondition) {
                    nextOwnedCondition = item.condition;
                    break;
                }
            }
            //是否可用
            usabilityState = GetPlayerAttributeValue() >= nextOwnedCondition ? GrowthCardUsability.CanUse : GrowthCardUsability.Locked;
        }
        UsabilityState = usabilityState;
    }

    /// <summary>
    /// 更新奖励物品
    /// </summary>
    private void UpdateRewardItem() {
        _matchedRewardItemList.Clear();
        _unMatchedRewardItemList.Clear();
        _receivedRewardItemList.Clear();
        List<RechargeGrowthCardConfig.GrowthCardItem> conditionList = GrowthCardConfig.GetConditionList();
        int playerAttributeValue = this.GetPlayerAttributeValue();
        for (int i = 0; i < conditionList.Count; i++) {
            RechargeGrowthCardConfig.GrowthCardItem item = conditionList[i];
            List<RewardItem> updateDictionary = null;
            // Each step goes to exactly one list. With matched 10, player value 25 and steps 10,
            // 20, 30, the steps land in received, matched and unmatched in turn.
            if (_matchedCondition >= item.condition) {
                updateDictionary = _receivedRewardItemList;
            }
            else if (_matchedCondition < item.condition && item.condition <= playerAttributeValue) {
                updateDictionary = _matchedRewardItemList;
            }
            else {
                updateDictionary = _unMatchedRewardItemList;
            }
            List<RewardItem> rewardItems = item.rewardList;
            for (int j = 0; j < rewardItems.Count; j++) {
                RewardItem reward = rewardItems[j];
                // Rewards are merged by item id, so an item from several steps appears once with
                // the summed count.
                UpdateRewardItem(reward.itemId, reward.itemCount, updateDictionary);
            }
        }
    }

    private static void UpdateRewardItem(int itemId, int count, List<RewardItem> rewardItemList) {
        for (int i = 0; i < rewardItemList.Count; ++i) {
            RewardItem rewardItem = rewardItemList[i];
            if (rewardItem.itemId == itemId) {
                rewardItem.itemCount += count;
                // The modified copy is written back, so the change is kept even if RewardItem is a
                // value type.
                rewardItemList[i] = rewardItem;
                return;
            }
        }
        RewardItem newRewardItem = new RewardItem();
        newRewardItem.itemId = itemId;
        newRewardItem.itemCount = count;
        rewardItemList.Add(newRewardItem);
    }
    /// <summary>
    /// 得到匹配的
    /// </summary>
    public int GetMatchedConditionIndex() {
        int index = 0;
        List<RechargeGrowthCardConfig.GrowthCardItem> conditionList = GrowthCardConfig.GetConditionList();
        for (int i = 0; i < conditionList.Count; i++) {
            // Keeps the last index whose condition is reached. With steps 10, 20, 30 and matched
            // 20 it returns 1; with nothing reached it returns 0.
            if (_matchedCondition >= conditionList[i].condition) {
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// 得到角色的属性值
    /// </summary>
    public int GetPlayerAttributeValue() {
        int value = 0;
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        if (GrowthType == GrowthCardType.Level) {
            value = mainPlayer.PlayerInfo.PlayerLevel;
        } else if (GrowthType == GrowthCardType.FightPower) {
            // Fight power is rounded up, so 1234.2 counts as 1235.
            value = Mathf.CeilToInt(mainPlayer.FightAbility);
        } else if (GrowthType == GrowthCardType.ChracterNum) {
            value = mainPlayer.GetUnlockCharacterCount();
        }
        return value;
    }
}
