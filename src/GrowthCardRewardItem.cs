/*
 * Draws one growth-card tier row. It sets the tier's state marker, a condition label and a set of
 * reward icons. InitItemInfo clears all three state objects and then turns exactly one back on. It
 * also stores the tier's condition, which the confirm panel uses to find this row. Reward icons
 * are pooled from the grid's children; the first child serves as the template for extra copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GrowthCardRewardItem : MonoBehaviour {
  public GameObject canGet;
  public GameObject getted;
  public GameObject notMeetCondition;

  public UIGrid gridReward;
  public UILabel labelDescription;

  private ItemIconInfo _rewardIcon;

  private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();
  private int _condition;

  public int Condition {
    get {return _condition;}
  }

  public EventDelegate onGetReward = new EventDelegate();

  private void Awake()
  {
    if (canGet == null ||
        getted == null ||
        notMeetCondition == null ||
        gridReward == null) {
      if (Global.DEBUG) {
        Debug.LogError("GrowthCardRewardItem componnet not bind!");
      }
    }

    // Collects the icons already under the grid; at least one must exist, since the first is the
    // clone template.
    gridReward.GetComponentsInChildren<ItemIconInfo>(_rewardList);
    _rewardIcon = _rewardList[0];
  }

  public void UpdateItem(int commodityId, RechargeGrowthCardConfig.GrowthCardItem conditionInfo)
  {
    // Runs the onGetReward callbacks before the row is redrawn.
    onGetReward.Execute();
    InitItemInfo(commodityId, conditionInfo);
  }

  public void InitItemInfo(int commodityId, RechargeGrowthCardConfig.GrowthCardItem conditionInfo)
  {
    _condition = conditionInfo.condition;
    string conditionStr = string.Empty;
    GrowthCard growth = Singleton<GameManager>.Instance.GrowthCardMgr.GetGrowthCard(commodityId);

    canGet.SetActive(false);
    getted.SetActive(false);
    notMeetCondition.SetActive(false);
    string trxtStr = LanUtil.GetLanStr(46010);
    // Until the card is bought, every tier shows notMeetCondition.
    if (growth.PurchasedTimes == 0) {
      notMeetCondition.SetActive(true);
    } else {
      int currentCondition = growth.GetPlayerAttributeValue();
      // A tier at or below MatchedCondition is received. A tier above it but within the player's
      // current attribute value can be collected. Any other tier is not met. Example:
      // MatchedCondition 20 and attribute 35 mark tier 20 received, tier 30 collectable and tier
      // 40 not met.
      if (growth.MatchedCondition >= conditionInfo.condition)
      {
        getted.SetActive(true);
        trxtStr = LanUtil.GetLanStr(46012);
      } else if (conditionInfo.condition > growth.MatchedCondition &&
          conditionInfo.condition <= currentCondition)
      {
        canGet.SetActive(true);
      } else
      {
        notMeetCondition.SetActive(true);
      }
    }


    // Types other than these three leave conditionStr empty.
    GrowthCard.GrowthCardType type = growth.GrowthType;
    if (type == GrowthCard.GrowthCardType.Level)
    {
      conditionStr = string.Format(LanUtil.GetLanStr(6541), conditionInfo.condition);
    }else if (type == GrowthCard.GrowthCardType.ChracterNum)
    {
      conditionStr = string.Format(LanUtil.GetLanStr(6544), conditionInfo.condition);
    }else if (type == GrowthCard.GrowthCardType.FightPower)
    {
      conditionStr = string.Format(LanUtil.GetLanStr(6543), conditionInfo.condition);
    }

    labelDescription.text = string.Format(trxtStr, conditionStr);

    SetReward(conditionInfo.rewardList);
  }

  /// <summary>
  /// Uses the pooled icons for each reward, cloning the template beside them when the pool is
  /// short, then hides unused icons and repositions the grid.
  /// </summary>
  private void SetReward(List<RewardItem> rewardList)
  {
    ItemIconInfo reward;
    int i = 0;
    int j = rewardList.Count;
    for (; i < j; i++) {
      RewardItem rewardItem = rewardList[i];
      if (i < _rewardList.Count) {
        reward = _rewardList[i];
      } else {
        Transform trans = _rewardIcon.transform;
        reward = Instantiate(_rewardIcon, trans.position, trans.rotation) as ItemIconInfo;
        reward.transform.parent = trans.parent;
        reward.transform.localScale = trans.localScale;
        _rewardList.Add(reward);
      }

      reward.gameObject.SetActive(true);
      reward.SetItem(rewardItem.itemId, rewardItem.itemCount);
    }

    j = _rewardList.Count;
    for (; i < j; i++) {
      _rewardList[i].gameObject.SetActive(false);
    }

    gridReward.Reposition();
  }
}
