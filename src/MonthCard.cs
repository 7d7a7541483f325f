/*
 * Holds one purchasable card's state (commodity id, type, purchase count and remaining validity in
 * seconds) plus its daily and extra reward lists, which are built once on first request and sorted
 * by item id. MonthCardMgr creates the cards and writes the countdown fields; this class derives
 * days left and active status from them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonthCard {
  private bool _isInitExtraReward;
  /// <summary>
  /// Values 1 to 3 double as config ids for daily rewards; None marks a commodity that is not a
  /// card.
  /// </summary>
  public enum MonthCardType {
    Normal = 1,
    Permanent = 2,
    Privilege = 3,
    None = 4,
    Invalid = 0,
  }
  private int _commodityId;
  private MonthCardType _monthCardType;
  private int _purchasedTimes;
  private float _validity;
  private bool _isInitReward;
  private List<RewardItem> _dailyRewardList = new List<RewardItem>();
  private List<RewardItem> _extraRewardItemList = new List<RewardItem>();
  /// <summary>
  /// Absolute end time, written by MonthCardMgr as validity plus SystemTime, from which the manager
  /// recomputes validity each tick.
  /// </summary>
  private float _monthCardTimeLeft;
  /// <summary>
  /// Last day count reported, compared against LeftDay to detect a day change.
  /// </summary>
  private int _monthCardLeftDay;

  public MonthCard(int commodityId, float validity, int purchasedTimes, MonthCardType monthCardType) {
    this._commodityId = commodityId;
    this._monthCardType = monthCardType;
    this._validity = validity;
    this._purchasedTimes = purchasedTimes;
  }

  public int MonthCardLeftDay {
    get { return _monthCardLeftDay; }
    set { _monthCardLeftDay = value; }
  }

  public float MonthCardTimeLeft {
    get { return _monthCardTimeLeft; }
    set { _monthCardTimeLeft = value; }
  }

  /// <summary>
  /// Config is read only on the first call, keyed by the type's int value; later calls return the
  /// same cached list.
  /// </summary>
  public List<RewardItem> GetDailyRewardList() {
    if (!this._isInitReward) {
      RewardItem[] list = Singleton<ConfigManager>.Instance.MonthCardConfig.GetConfigById((int)this._monthCardType).RewardItem;
      this._dailyRewardList.AddRange(list);
      this._dailyRewardList.Sort(SortItem);
      this._isInitReward = true;
    }
    return this._dailyRewardList;
  }
  /// <summary>
  /// Extra rewards come from the recharge info for this commodity, converted to RewardItem and
  /// cached like the daily list.
  /// </summary>
  public List<RewardItem> GetExtraRewardList() {
    if (!this._isInitExtraReward) {
      RechargeBaseInfo info = Singleton<GameManager>.Instance.RechargeMgr.GetRechargeBaseInfo(this._commodityId);
      List<ItemInfo> extraReward = info.GetExtraReward();
      for (int i = 0; i < extraReward.Count; i++) {
        ItemInfo item = extraReward[i];
        this._extraRewardItemList.Add(new RewardItem() {
          itemId = item.ItemId,
          itemCount = item.ItemCount
        });
      }
      
      this._extraRewardItemList.Sort(SortItem);
      this._isInitExtraReward = true;
    }
    return this._extraRewardItemList;
  }

  private int SortItem(RewardItem a, RewardItem b) {
    return a.itemId < b.itemId ? -1 : 1;
  }

  public int PurchasedTimes {
    get { return this._purchasedTimes; }
    set { this._purchasedTimes = value; }
  }
  public int CommodityId {
    get { return this._commodityId; }
  }
  public float Validity {
    get { return this._validity; }
    set { this._validity = value; }
  }
  /// <summary>
  /// Once a full day remains, the count rounds up: a validity of 90000 gives 1500 minutes, 25 hours
  /// and 1 day, so 2 is returned; under 86400 seconds, d is 0 and the result is 0.
  /// </summary>
  public int LeftDay {
    get {
      int s = MathUtil.RoundToInt(this._validity);
      int m = s/60;
      int h = m/60;
      int d = h/24;
      return d == 0 ? 0 : (d + 1);
    }
  }
  /// <summary>
  /// Returns true for a Permanent card once bought and for a Privilege card while validity remains;
  /// for Normal it is always false.
  /// </summary>
  public bool IsExpiry {
    get {
      if (this._monthCardType == MonthCardType.Permanent) {
        return this._purchasedTimes > 0;
      } else if (this._monthCardType == MonthCardType.Privilege) {
        return this._validity > 0;
      }
      return false;
    }
  }
  public MonthCardType Type {
    get { return this._monthCardType; }
  }
  /// <summary>
  /// Normal and Privilege cards count down; Permanent cards never do.
  /// </summary>
  public bool IsValidityCard {
    get { return this._monthCardType == MonthCardType.Normal || this._monthCardType == MonthCardType.Privilege; }
  }
}
