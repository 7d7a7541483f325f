/*
 * Shows one shop commodity: its price, a grid of reward icons and an exchange button. Awake
 * collects the icon components already under the grid as a pool. Init fills that pool from the
 * commodity, clones the shopItem template when more icons are needed, and hides the rest. Pressing
 * exchange checks TrialMgr and either raises ShowTipsEvent with a message or sends the purchase
 * request.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrialShopItem : MonoBehaviour {	

    /// <summary>
    /// Raised with a localized message when an exchange is refused; TrialShopPanel subscribes to
    /// show it.
    /// </summary>
    public event Callback<string> ShowTipsEvent;
    public UIButton btnExchange;
    public UIGrid gridItem;
    public UILabel price;
    public ItemIconInfo shopItem;
    /// <summary>
    /// Commodity id from the last Init, used by OnExchange.
    /// </summary>
    private int _shopItemId;
    private List<ItemIconInfo> _shopItemList = new List<ItemIconInfo>();


    void Awake()
    {
        if (btnExchange == null || gridItem == null || shopItem == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeDaysGoldVoPanel component not bind!");
            }
        }
        gridItem.GetComponentsInChildren<ItemIconInfo>(_shopItemList);

        EventDelegate.Add(btnExchange.onClick, OnExchange);
    }

    public void Init(IchigoTrialCommodity commodityInfo)
    {
        _shopItemId = commodityInfo.CommodityId;
        price.text = string.Format(LanUtil.GetLanStr(5910), commodityInfo.Price);
        int i = 0;
        for (; i < commodityInfo.GetItemList().Count; ++i)
        {
            ItemInfo info = commodityInfo.GetItemList()[i];
            ItemIconInfo item = GetItem(i);
            item.SetItem(info.ItemId, info.ItemCount, 0, null, info.Validity);
        }
        // Hides pooled icons past the item count; e.g. five pooled icons and three items hide
        // icons 3 and 4.
        for (int iMax = _shopItemList.Count; i < iMax; ++i)
        {
            _shopItemList[i].gameObject.SetActive(false);
        }
        gridItem.Reposition();

    }

    /// <summary>
    /// Returns the pooled icon at index, or else clones the template under the same parent and
    /// scale and appends it to the pool; either way the icon is activated.
    /// </summary>
    ItemIconInfo GetItem(int index)
    {
        ItemIconInfo item = null;
        if (index < _shopItemList.Count)
        {
            item = _shopItemList[index];
        }
        else
        {
            Transform trans = shopItem.transform;
            item = Object.Instantiate(shopItem, trans.position, trans.rotation) as ItemIconInfo;
            item.transform.parent = trans.parent;
            item.transform.localScale = trans.localScale;
            _shopItemList.Add(item);
        }
        item.gameObject.SetActive(true);
        return item;
    }

    void OnExchange()
    {
        TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        TrialMgr.TrialExchangeResult result = trialMgr.CanExchange(_shopItemId);
        string str = null;
        if (result == TrialMgr.TrialExchangeResult.ExchangeTimeOut)
        {
            str = LanUtil.GetLanStr(101498);
        }
        else if(result == TrialMgr.TrialExchangeResult.MoneyNotEnough)
        {
            str = LanUtil.GetLanStr(101499);
        }
        // Any other result, including success, sends the purchase request.
        if(!string.IsNullOrEmpty(str))
        {
            if (ShowTipsEvent != null)
            {
                ShowTipsEvent(str);
            }
        }
        else
        {
            trialMgr.ReqBuyTrialShop(_shopItemId);
        }
        
    }
}
