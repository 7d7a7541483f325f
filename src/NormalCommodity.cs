/*
 * Keeps a recharge commodity's purchase count and reward multiplier, and builds from them a merged
 * reward list sorted by item id. Setting PurchasedTimes or BaseRewardRatio to a new value rebuilds
 * that list. Base rewards are scaled by the first-purchase multiple and the base ratio, extra
 * rewards are added unscaled, and entries with the same item id are summed into one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定制化商品.
/// </summary>
public class NormalCommodity {
    ///<summary>
    /// 商品id (对应RechargeBaseConfig里的周期商品).
    /// </summary>
    private int _commodityId;

    ///<summary>
    /// 商品购买次数.
    /// </summary>
    private int _purchasedTimes = -1;

    ///<summary>
    /// 商品基本信息.
    /// </summary>
    private RechargeBaseInfo _commodityBaseInfo;

    /// <summary>
    /// 基本倍率. 对应神力权杖.
    /// </summary>
    private float _baseRewardRatio = 1.0f;

    /// <summary>
    /// Cleared and rebuilt in place by MergeReward, so callers of GetRewardItemList always hold
    /// this same instance.
    /// </summary>
    private List<RewardItem> _rewardItemList = new List<RewardItem>();

    public NormalCommodity (RechargeBaseInfo commodityInfo, int purchasedTimes) {
        this._commodityId = commodityInfo.CommodityId;
        this._commodityBaseInfo = commodityInfo;
        // Goes through the setter. Because the field starts at -1, any count other than -1 builds
        // the reward list here, while -1 leaves it empty until a later change.
        this.PurchasedTimes = purchasedTimes;
    }

    public RechargeBaseInfo CommodityBaseInfo { get { return this._commodityBaseInfo; } }

    public int PurchasedTimes {
        get { return this._purchasedTimes; }
        set {
            // Skipping equal values avoids rebuilding and re-sorting the list when nothing
            // changed.
            if (this._purchasedTimes == value) {
                return;
            }

            this._purchasedTimes = value;
            this.UpdateRewardItemList();
        }
    }

    /// <summary>
    /// 判断是否是特权商品. 当玩家未购买过该特权商品时, 购买通知商品是特权商品.
    /// </summary>
    public bool IsPrivileged {
        // Drives the first-purchase multiple in MergeReward. The PurchasedTimes setter rebuilds
        // the list, so moving the count off zero removes the multiple.
        get { return this._purchasedTimes == 0 && this._commodityBaseInfo.PrivilegeType > 0; }
    }

    /// <summary>
    /// 商品id.
    /// </summary>
    public int CommodityID {
        get { return this._commodityId; }
    }

    ///<summary>
    /// 商品是否过期.
    /// </summary>
    public bool IsExpiry {
        get {
            // A Count of zero means no purchase limit, so the commodity never expires.
            if (this._commodityBaseInfo.Count == 0) {
                return false;
            }

            // For example, with Count 3 the commodity expires once PurchasedTimes reaches 3 or
            // more.
            return this._purchasedTimes >= this._commodityBaseInfo.Count;
        }
    }

    /// <summary>
    /// 商品基本倍率. 某些特殊的商品, 会带有基本倍率 (如神力权杖带的双倍加成).
    /// </summary>
    public float BaseRewardRatio {
        get { return this._baseRewardRatio; }
        set {
            if (this._baseRewardRatio == value) {
                return;
            }

            this._baseRewardRatio = value;
            this.UpdateRewardItemList();
        }
    }

    private void UpdateRewardItemList () {
        this.MergeReward();

        // Sorting runs after merging, so the list ends up ordered by ascending item id.
        this._rewardItemList.Sort(SortItem);
    }

    private void MergeReward () {
        this._rewardItemList.Clear();

        // Only base rewards take the first-purchase multiple; non-privileged purchases use 1.
        int multiple = this.IsPrivileged ? this._commodityBaseInfo.FirstMultiple : 1;

        List<ItemInfo> baseReward = this._commodityBaseInfo.GetBaseReward();

        for (int i = 0; i < baseReward.Count; i++) {
            ItemInfo info = baseReward[i];

            // The float product is rounded to the nearest int. For example, ItemCount 10,
            // FirstMultiple 2 and ratio 1.5 give 30.
            int count = Mathf.RoundToInt(info.ItemCount * multiple * this._baseRewardRatio);

            this.UpdateRewardItem(info.ItemId, count);
        }

        // Extra rewards ignore both the multiple and the ratio, but they still merge with base
        // entries of the same id.
        List<ItemInfo> extraReward = this._commodityBaseInfo.GetExtraReward();

        for (int i = 0; i < extraReward.Count; i++) {
            ItemInfo info = extraReward[i];

            this.UpdateRewardItem(info.ItemId, info.ItemCount);
        }
    }

    /// <summary>
    /// Linear search by item id: a match adds to its count, otherwise a new entry is appended, so
    /// each id appears once in the list.
    /// </summary>
    private void UpdateRewardItem (int itemId, int count) {
        for (int i = 0; i < this._rewardItemList.Count; i++) {
            RewardItem item = this._rewardItemList[i];

            if (item.itemId == itemId) {
                item.itemCount += count;
                // The updated copy is stored back at the same index so the list holds the new
                // count.
                this._rewardItemList[i] = item;
                return;
            }
        }

        RewardItem rewardItem = new RewardItem() {
            itemId = itemId,
            itemCount = count
        };

        this._rewardItemList.Add(rewardItem);
    }

    private static int SortItem (RewardItem a, RewardItem b) {
        // Orders entries by ascending itemId.
        return a.itemId < b.itemId ? -1 : 1;
    }

    public List<RewardItem> GetRewardItemList () {
        return this._rewardItemList;
    }
}
