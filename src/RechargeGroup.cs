/*
 * Shows one group of recharge commodities: the group's description and an icon for each on-sale
 * commodity whose display type matches DisplayTypeId. Icons are pooled: new ones are cloned from
 * templateItem into rechargeGrid and stay subscribed until destroyed. Purchase clicks from every
 * pooled icon are passed on through OnPurchaseEvent with the commodity ID, and SetCommodityItem
 * can refresh a single commodity in place without rebuilding the group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public class RechargeGroup : MonoBehaviour
{
    public UIGrid rechargeGrid;
    public RechargeItemIconInfo templateItem;
    public UILabel labelGroupDescription;

    private int _displayTypeId;
    private List<RechargeItemIconInfo> _rechargeList = new List<RechargeItemIconInfo>();
    
    /// <summary>
    /// Raised with the commodity ID when any icon in this group reports a purchase.
    /// </summary>
    public event Callback<int> OnPurchaseEvent;

    public int DisplayTypeId
    {
        get { return _displayTypeId; }
    }

    void Awake()
    {
        if (rechargeGrid == null
            || templateItem == null
            || labelGroupDescription == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeGroup component not bind!");
            }
        }
    }

    void OnDestroy()
    {
        UnInit();
    }

    /// <summary>
    /// Unsubscribes every pooled icon; each was subscribed once, when it was cloned.
    /// </summary>
    private void UnInit()
    {
        for (int i = 0; i < _rechargeList.Count; i++)
        {
            _rechargeList[i].OnPurchaseEvent -= OnPurchased;
        }
    }

    /// <summary>
    /// The group description comes from the commodity setting for this display type. Matching
    /// commodities keep their order from OnSellCommidityList.
    /// </summary>
    public void SetCommodityGroup(int displayTypeId)
    {
        _displayTypeId = displayTypeId;
        RechargeCommoditySetting setting = RechargeMgr.GetRechargeCommoditySetting(_displayTypeId);
        labelGroupDescription.text = LanUtil.GetLanStr(setting.StringID);

        RechargeItemIconInfo itemIcon = null;
        List<RechargeBaseInfo> commodityList = Singleton<GameManager>.Instance.RechargeMgr.OnSellCommidityList;

        int displayCount = 0;
        for (int i = 0; i < commodityList.Count; i++)
        {
            RechargeBaseInfo commodity = commodityList[i];
            // displayCount only advances on matches, so it is both the pool slot and the number of
            // commodities shown.
            if (commodity.CommodityDisplayType != _displayTypeId)
            {
                continue;
            }
            if (displayCount < _rechargeList.Count)
            {
                itemIcon = _rechargeList[displayCount];
            }
            else
            {
                Transform template = templateItem.transform;
                itemIcon = (RechargeItemIconInfo)Instantiate(templateItem, template.position, template.rotation);
                // Clones are parented directly under the grid, and the template's local scale is
                // then copied onto them.
                itemIcon.transform.parent = rechargeGrid.transform;
                itemIcon.transform.localScale = template.localScale;
                itemIcon.OnPurchaseEvent += OnPurchased;
                _rechargeList.Add(itemIcon);
            }

            itemIcon.SetCommodityInfo(commodity);
            itemIcon.gameObject.SetActive(true);
            displayCount++;
        }

        // Hides pooled icons beyond the matched count, for example icons left over when a group
        // shrinks from 5 items to 3.
        for (; displayCount < _rechargeList.Count; displayCount++)
        {
            _rechargeList[displayCount].gameObject.SetActive(false);
        }
        rechargeGrid.Reposition();
    }

    /// <summary>
    /// Updates only the first icon whose CommodityId matches; if none matches, nothing changes.
    /// </summary>
    public void SetCommodityItem(RechargeBaseInfo commodityInfo)
    {
        for (int i = 0; i < _rechargeList.Count; i++)
        {
            RechargeItemIconInfo itemIcon = _rechargeList[i];
            if (itemIcon.CommodityId == commodityInfo.CommodityId)
            {
                itemIcon.SetCommodityInfo(commodityInfo);
                break;
            }
        }
    }

    /// <summary>
    /// Relays an icon's purchase to listeners; with no subscribers the click is dropped.
    /// </summary>
    private void OnPurchased(int commodityId)
    {
        if (OnPurchaseEvent != null)
        {
            OnPurchaseEvent(commodityId);
        }
    }
}
