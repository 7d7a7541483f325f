/*
 * Shows the first growth card from GrowthCardMgr: its name, price button label, description,
 * purchase state, a row for each reward tier, and a running count of received rewards. Opening the
 * panel or a purchase event rebuilds everything. UpdatePanel runs first because it sets
 * _commodityId, which every other lookup uses. A use event refreshes only the header and then
 * animates the newly matched tiers one per timer tick. _preMeetCondition and _preGotRewardNum
 * carry the state that animation starts from. The tier timer is cancelled on close and on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GrowthCardConfirmPanel : MonoBehaviour {
  public GrowthCardRewardItem templateReward;

  public UIButton btnPurchase;
  public UILabel labelPurchase;
  public UILabel labelCommodityName;

  public UIGrid growthCardGrid;

  public UILabel labelGrowthCardDescription;
  public TextRoll labelGotReward;
  public UILabel labelTips;

  public UIScrollView growthCardScrollView;

  public IconController price;

  public GameObject purchased;

  /// <summary>
  /// Timer driving the tier animation; ClearTimer cancels and drops it before a new one starts, so
  /// at most one is active.
  /// </summary>
  private TimerEvent _gotRewardEvent;

  /// <summary>
  /// Seconds between two animated tiers.
  /// </summary>
  public float rewardInterval = 0.5f;
  /// <summary>
  /// Pooled tier rows, kept in the same order as the card's condition list; the pool only grows,
  /// and surplus rows are hidden.
  /// </summary>
  private List<GrowthCardRewardItem> _rewardList = new List<GrowthCardRewardItem >();

  private OpenClosePanel _openClosePanel;
  /// <summary>
  /// Taken from GrowthCardList[0] in UpdatePanel; every later card lookup here uses it.
  /// </summary>
  private int _commodityId;
  /// <summary>
  /// Index of the next tier OnUpdateReward animates; set by UpdateRewardConditionCount and advanced
  /// by one each tick.
  /// </summary>
  private int _conditionIndex;
  /// <summary>
  /// Number of tiers to animate, handed to the timer when it is scheduled.
  /// </summary>
  private int _conditionCount;

  /// <summary>
  /// MatchedCondition as of the last full rebuild, or the condition of the last tier animated since.
  /// Tiers above this value and up to the new MatchedCondition are the ones animated after a use.
  /// </summary>
  private int _preMeetCondition;
  /// <summary>
  /// Received-reward total currently shown; the label counts up from this value to the new total.
  /// </summary>
  private int _preGotRewardNum;

  private void Awake()
  {
    // A missing binding is only logged in debug builds; Awake carries on either way.
    if (btnPurchase == null ||
        labelPurchase == null ||
        growthCardGrid == null ||
        purchased == null ||
        price == null ||
        growthCardScrollView == null ||
        labelGrowthCardDescription == null ||
        labelGotReward == null ||
        templateReward == null ||
        labelTips == null)
    {
      if (Global.DEBUG) {
        Debug.LogError("RechargeConfirmPanel component not bind!");
      }
    }

    _openClosePanel = GetComponent<OpenClosePanel>();
    _openClosePanel.OnOpenStartEvent += OnOpenStart;
    _openClosePanel.OnCloseStartEvent += OnCloseStart;

    GameManager gameMgr = Singleton<GameManager>.Instance;
    // Manager events are removed again in OnDestroy.
    gameMgr.GrowthCardMgr.OnPurchasedGrowthCardEvent += OnPurchasedGrowthCard;
    gameMgr.GrowthCardMgr.OnUseGrowthCardEvent += OnUseGrowthCard;

    EventDelegate.Add(btnPurchase.onClick, OnPurchase);
  }

  private void OnDestroy()
  {
    if (_openClosePanel != null) {
      _openClosePanel.OnOpenStartEvent -= OnOpenStart;
      _openClosePanel.OnCloseStartEvent -= OnCloseStart;
    }

    GameManager gameMgr = Singleton<GameManager>.Instance;
    if (gameMgr != null) {
      gameMgr.GrowthCardMgr.OnPurchasedGrowthCardEvent -= OnPurchasedGrowthCard;
      gameMgr.GrowthCardMgr.OnUseGrowthCardEvent -= OnUseGrowthCard;
    }

    // Cancelling here keeps timer callbacks from reaching this component after it is gone.
    ClearTimer();
  }

  private void OnOpenStart(object param)
  {
    // Order matters: UpdateRewardList reads the _commodityId that UpdatePanel has just set.
    UpdatePanel();
    UpdateRewardList();
  }

  private void OnCloseStart()
  {
    ClearTimer();
  }

  private void ClearTimer()
  {
    if (_gotRewardEvent != null) {
      _gotRewardEvent.Cancel();
      _gotRewardEvent = null;
    }
  }

  private void OnPurchasedGrowthCard(int commodityId)
  {
    // Ignored while closed, since the next open rebuilds from current data anyway.
    if (!_openClosePanel.IsOpened) {
      return;
    }

    ConfigManager configManager = Singleton<ConfigManager>.Instance;

    RechargeMgr rechargeMgr = Singleton<GameManager>.Instance.RechargeMgr;
    RechargeBaseInfo baseInfo = rechargeMgr.GetRechargeBaseInfo(commodityId);
    ItemConfig itemConfig = configManager.Item.GetConfigById(baseInfo.ItemID);

    string context = string.Format(LanUtil.GetLanStr(6506), LanUtil.GetLanStr(itemConfig.ItemName));
    Singleton<AlertMgr>.Instance.OpenSimpleTips(context);

    UpdatePanel();
    UpdateRewardList();
  }

  private void OnUseGrowthCard(int commodityId, bool isExpiry, int useValue)
  {
    if (!_openClosePanel.IsOpened) {
      return;
    }

    UpdatePanel();
    // A use does not rebuild the rows; only the newly matched tiers are animated.
    UpdateSingleReward();
  }

  private void UpdateSingleReward()
  {
    // Must run before scheduling, because it sets _conditionIndex and _conditionCount for the
    // ticks.
    UpdateRewardConditionCount();
    ClearTimer();
    _gotRewardEvent = Singleton<TimerEventMgr>.Instance.Add(rewardInterval,
      OnUpdateReward, OnUpdateRewardComplete, _conditionCount);
  }

  private void OnUpdateRewardComplete()
  {
    ClearTimer();
  }

  /// <summary>
  /// Counts tiers whose condition lies above _preMeetCondition and at or below MatchedCondition,
  /// and records the first such index. Example: conditions 10,20,30,40 with _preMeetCondition 10
  /// and MatchedCondition 30 give count 2 and index 1. When nothing matches, both stay 0.
  /// </summary>
  private void UpdateRewardConditionCount()
  {
    GrowthCardMgr growthCardMgr = Singleton<GameManager>.Instance.GrowthCardMgr;

    GrowthCard growth = growthCardMgr.GetGrowthCard(_commodityId);
    List<RechargeGrowthCardConfig.GrowthCardItem> condition = growth.GrowthCardConfig.GetConditionList();
    bool isFirst = false;
    _conditionCount = 0;
    _conditionIndex = 0;
    for (int i = 0; i < condition.Count; i++) {
      RechargeGrowthCardConfig.GrowthCardItem conditionItem = condition[i];
      if (_preMeetCondition < conditionItem.condition &&
          conditionItem.condition <= growth.MatchedCondition) {
        _conditionCount++;
        if (!isFirst) {
          _conditionIndex = i;
          isFirst = true;
        }
      }
    }

    UpdateScrollViewPosition(_conditionIndex);
  }
  private void OnUpdateReward()
  {
    GrowthCardMgr growthCardMgr = Singleton<GameManager>.Instance.GrowthCardMgr;

    GrowthCard growth = growthCardMgr.GetGrowthCard(_commodityId);
    List<RechargeGrowthCardConfig.GrowthCardItem> condition = growth.GrowthCardConfig.GetConditionList();
    // An index past the end is clamped, so the last tier is processed again.
    if (_conditionIndex >= condition.Count) {
      if (Global.DEBUG) {
        Debug.LogWarning(string.Format("Invalid _conditionIndex:{0}", _conditionIndex));
      }

      _conditionIndex = condition.Count - 1;
    }

    RechargeGrowthCardConfig.GrowthCardItem conditionItem = condition[_conditionIndex];

    GrowthCardRewardItem rewardItem = GetRewardItem(conditionItem.condition);
    // Only the first reward entry's itemCount is added. Example: a shown total of 50 plus a tier
    // reward of 20 gives 70, and the label animates from 50 to 70.
    int gotRewardNum = _preGotRewardNum + conditionItem.rewardList[0].itemCount;
    labelGotReward.UpdateAttibute(gotRewardNum, LanUtil.GetLanStr(46015), 1, _preGotRewardNum);

    _preGotRewardNum = gotRewardNum;
    // Raising the baseline means a later use animates only tiers above this one.
    _preMeetCondition = conditionItem.condition;
    rewardItem.UpdateItem(_commodityId, conditionItem);

    UpdateScrollViewPosition(_conditionIndex);

    _conditionIndex++;
  }

  /// <summary>
  /// Linear search of the pooled rows by condition value; returns null when no row carries it.
  /// </summary>
  private GrowthCardRewardItem GetRewardItem(int condition)
  {
    for (int i = 0; i < _rewardList.Count; i++) {
      GrowthCardRewardItem reward = _rewardList[i];
      if (reward.Condition == condition) {
        return reward;
      }
    }

    return null;
  }

  /// <summary>
  /// Rebuilds the rows for the full condition list, reusing pooled rows first and cloning
  /// templateReward for the rest.
  /// </summary>
  private void UpdateRewardList()
  {
    GrowthCardMgr growthCardMgr = Singleton<GameManager>.Instance.GrowthCardMgr;

    GrowthCard growth = growthCardMgr.GetGrowthCard(_commodityId);
    List<RechargeGrowthCardConfig.GrowthCardItem> condition = growth.GrowthCardConfig.GetConditionList();
    int beginTranIndex = 0;
    GrowthCardRewardItem conditionItem;
    for (; beginTranIndex < condition.Count; beginTranIndex++) {
      RechargeGrowthCardConfig.GrowthCardItem cardItem = condition[beginTranIndex];
      if (beginTranIndex < _rewardList.Count) {
        conditionItem = _rewardList[beginTranIndex];
      } else {
        Transform trans = templateReward.transform;
        // Assigning a parent keeps the world transform, so localScale is set back to the
        // template's afterwards.
        conditionItem = Instantiate(templateReward,
                                              trans.position,
                                              trans.rotation) as GrowthCardRewardItem;
        conditionItem.transform.parent = growthCardGrid.transform;
        conditionItem.transform.localScale = trans.localScale;
        _rewardList.Add(conditionItem);
      }

      conditionItem.InitItemInfo(_commodityId, cardItem);
      conditionItem.gameObject.SetActive(true);
    }

    // beginTranIndex now equals condition.Count; every pooled row from there on is hidden.
    for (int i = _rewardList.Count; beginTranIndex < i; beginTranIndex++) {
      _rewardList[beginTranIndex].gameObject.SetActive(false);
    }

    growthCardGrid.Reposition();

    // Sets the baseline the next use animation starts above.
    _preMeetCondition = growth.MatchedCondition;
    int matchedCondition = growth.GetMatchedConditionIndex();
    // Scrolls to the row one past the index returned by GetMatchedConditionIndex.
    UpdateScrollViewPosition(matchedCondition + 1);
    UpdateGotRewardInfo();
  }

  private void UpdateScrollViewPosition(int conditionIndex)
  {
    int lindIndex = conditionIndex / growthCardGrid.maxPerLine;
    float offsetOfScrollView = lindIndex * growthCardGrid.cellHeight;
    GrowthCardMgr growthCardMgr = Singleton<GameManager>.Instance.GrowthCardMgr;
    GrowthCard growth = growthCardMgr.GetGrowthCard(_commodityId);
    List<RechargeGrowthCardConfig.GrowthCardItem> condition = growth.GrowthCardConfig.GetConditionList();
    float maxHeight = growthCardGrid.cellHeight *
      Mathf.CeilToInt((float)condition.Count / (float)growthCardGrid.maxPerLine);
    float clip = growthCardScrollView.panel.baseClipRegion.w;

    Vector3 pos = Vector3.zero;
    pos.y = Mathf.Min(offsetOfScrollView, maxHeight - clip);
    SpringPanel.Begin(growthCardScrollView.gameObject, pos, 20);
  }

  private void UpdatePanel()
  {
    GameManager gameManager = Singleton<GameManager>.Instance;

    // Always uses the first card in the list.
    GrowthCard growth = gameManager.GrowthCardMgr.GrowthCardList[0];
    _commodityId = growth.CommodityId;

    ConfigManager configManager = Singleton<ConfigManager>.Instance;

    RechargeBaseInfo baseInfo = gameManager.RechargeMgr.GetRechargeBaseInfo(_commodityId);
    RechargePrice rechargePrice = baseInfo.CommodityPrice;
    // PriceType 1 selects a different button label.
    bool isHardCurrency = rechargePrice.PriceType == 1;
    string btnText = isHardCurrency ?
      LanUtil.GetLanStr(6518) : LanUtil.GetLanStr(6931);
    string description = string.Empty;

    bool isPurchased = growth.PurchasedTimes > 0;
    int rewardNum = 0;

    // The shown reward total adds the first entry of the unmatched list to the first entry of the
    // matched list.
    if (growth.UnMatchedRewardItemList.Count > 0) {
      rewardNum += growth.UnMatchedRewardItemList[0].itemCount;
    }
    if (growth.MatchedRewardItemList.Count > 0) {
      rewardNum += growth.MatchedRewardItemList[0].itemCount;
    }

    price.gameObject.SetActive(false);

    // Once purchased, the description shows either the expiry text or the config's reward
    // description, and the button gets its purchased label.
    if (isPurchased) {
      description = growth.IsExpiry ? LanUtil.GetLanStr(46013) :
        string.Format(LanUtil.GetLanStr(growth.GrowthCardConfig.RewardDesc), rewardNum);
      btnText = LanUtil.GetLanStr(6519);
    } else {
      description = string.Format(LanUtil.GetLanStr(46014), rewardNum);
    }

    int zone = growth.GrowthCardConfig.NewGameZone;
    labelTips.gameObject.SetActive(!isPurchased);
    if (!isPurchased) {
      labelTips.text = string.Format(LanUtil.GetLanStr(6932), zone);
    }

    labelGrowthCardDescription.text =  description;
    purchased.SetActive(isPurchased);

    labelPurchase.text = btnText;

    // An expired card disables the button whether or not it was purchased.
    btnPurchase.isEnabled = !growth.IsExpiry;

    ItemConfig itemConfig = configManager.Item.GetConfigById(baseInfo.ItemID);
    labelCommodityName.text = LanUtil.GetLanStr(itemConfig.ItemName);
  }

  private void UpdateGotRewardInfo()
  {
    _preGotRewardNum = 0;
    GrowthCard growth = Singleton<GameManager>.Instance.GrowthCardMgr.GetGrowthCard(_commodityId);
    bool isPurchased = growth.PurchasedTimes > 0;
    if (isPurchased) {
      // 成长已购买，则显示已领取奖励数
      labelGotReward.gameObject.SetActive(true);
      _preGotRewardNum = growth.ReceivedRewardItemList.Count > 0 ?
        growth.ReceivedRewardItemList[0].itemCount : 0;
      // From and to values are equal, so the label shows the total without counting up.
      labelGotReward.UpdateAttibute(_preGotRewardNum, LanUtil.GetLanStr(46015), 1, _preGotRewardNum);
    } else {
      // 成长未购买，则不显示已领取奖励数
      labelGotReward.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// When the card is already purchased, the button requests a use, and only a NotMeetCondition
  /// result shows a tip. Otherwise the owned count of the required item is compared with the needed
  /// count: enough opens a yes/no confirmation, too few shows a tip.
  /// </summary>
  private void OnPurchase()
  {
    bool needPurchase = true;
    AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
    GameManager gameManager = Singleton<GameManager>.Instance;
    GrowthCardMgr growthCardMgr = gameManager.GrowthCardMgr;

    GrowthCard growth = growthCardMgr.GetGrowthCard(_commodityId);
    if (growth.PurchasedTimes > 0) {
      needPurchase = false;

      if (growthCardMgr.ReqUseGrowthCard(_commodityId) == GrowthCardUsability.NotMeetCondition)
      {
        string context = GetUseGrowthFailedNotice(growth);
        alertMgr.OpenSimpleTips(context);
      }
    }

    if (needPurchase) {
      // The requirement comes from GrowthCardList[0], the same card UpdatePanel chose.
      GrowthCard everyDayExpireCard = gameManager.GrowthCardMgr.GrowthCardList[0];
      ItemNeed itemNeed = everyDayExpireCard.GrowthCardConfig.NeedItems;
      int needCount = gameManager.ItemMgr.GetItemCount(itemNeed.id);
      ConfigManager configManager = Singleton<ConfigManager>.Instance;
      string name = LanUtil.GetLanStr(configManager.Item.GetConfigById(itemNeed.id).ItemName);
      if (needCount >= itemNeed.count) {
        string context = string.Format(LanUtil.GetLanStr(6929), name, itemNeed.count);
        alertMgr.OpenYesOrNoPanel(context, OnPurcharse);
      } else {
        string context = string.Format(LanUtil.GetLanStr(6930), name, itemNeed.count, name);
        alertMgr.OpenSimpleTips(context);
      }
    }
  }

  /// <summary>
  /// Any type other than Level or FightPower gets the third message.
  /// </summary>
  private static string GetUseGrowthFailedNotice(GrowthCard growthCard)
  {
    GrowthCard.GrowthCardType type = growthCard.GrowthType;
    if (type == GrowthCard.GrowthCardType.Level){
      return LanUtil.GetLanStr(6507);
    } else if (type == GrowthCard.GrowthCardType.FightPower) {
      return LanUtil.GetLanStr(6508);
    } else {
      return LanUtil.GetLanStr(6509);
    }
  }

  /// <summary>
  /// Yes/no callback: "no" does nothing, and of the purchase results only ForbiddenRecharge shows a
  /// tip here.
  /// </summary>
  private void OnPurcharse(bool yesOrNo)
  {
    if (yesOrNo) {
      PurchaseFailedType failedType = Singleton<GameManager>.Instance.RechargeMgr.ReqPurchaseCommodity(_commodityId);
      if (failedType == PurchaseFailedType.ForbiddenRecharge)
      {
        Singleton<AlertMgr>.Instance.OpenSimpleTips("内购禁用");
      }
    }
  }

  public void ClosePanel()
  {
    // Closes the panel only when a main-scene UI manager is present.
    MainSceneUIManager mainUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
    if (mainUIMgr != null) {
      mainUIMgr.ClosePanel(PanelType.GrowthCardConfirmPanel);
    }
  }
}
