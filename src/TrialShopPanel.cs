/*
 * Runs the trial shop window: currency, remaining exchange count, time left for the currency, and
 * a pooled list of TrialShopItem rows built from ShopCommodityList. Awake wires the open event,
 * the wrap-content callbacks, the TrialMgr events and the close button. OnDestroy removes them
 * along with each row's tip handler. Refreshes are ignored while the panel is closed, so opening
 * it redraws everything, and a received exchange opens the reward panel with that commodity's
 * items.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrialShopPanel : MonoBehaviour {
    public UILabel moneyLabel;
    public UILabel timeLabel;
    public UILabel exchangeTimeLabel;
    public UIScrollView scrollView;
    public UIWrapContent wrapItem;
    public UIButton closeBtn;
    OpenClosePanel _openClosePanel;

    /// <summary>
    /// Row components parallel to the wrap content's item list, indexed by wrapIndex.
    /// </summary>
    List<TrialShopItem> _ItemList = new List<TrialShopItem>();
    void Awake()
    {
        if (moneyLabel == null || timeLabel == null || exchangeTimeLabel == null || scrollView == null || wrapItem == null || closeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TrialShopPanel component not bind!");
            }
        }
        _openClosePanel = this.GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenPanelStart;
        wrapItem.onInitializeItem += OnUpdateItem;
        wrapItem.OnInitItemList += OnInitItemList;
        wrapItem.OnAddItemEvent += OnAddItem;
        TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        trialMgr.PlayerInfoChangedEvent += SetPlayerShopInfo;
        trialMgr.BaseShopInfoChangedEvent += SetShopInfo;
        trialMgr.OnRecieveExchangeResultEvent += RecieveExchange;
        EventDelegate.Add(this.closeBtn.onClick, ClosePanel);
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
        }

        if (wrapItem != null)
        {
            wrapItem.onInitializeItem -= OnUpdateItem;
            wrapItem.OnInitItemList -= OnInitItemList;
            wrapItem.OnAddItemEvent -= OnAddItem;
        }
        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.TrialMgr.PlayerInfoChangedEvent -= SetPlayerShopInfo;
            gm.TrialMgr.BaseShopInfoChangedEvent -= SetShopInfo;
            gm.TrialMgr.OnRecieveExchangeResultEvent -= RecieveExchange;
        }
        if(_ItemList.Count > 0)
        {
            for (int i = 0; i < _ItemList.Count; ++i)
            {
                _ItemList[i].ShowTipsEvent -= ShowExchangeTips;
            }
        }

    }

    void OnOpenPanelStart(object param)
    {
        SetShopInfo();
        scrollView.ResetPosition();
    }

    void SetShopInfo()
    {
        if(!_openClosePanel.IsOpened)
        {
            return;
        }
        TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        string leftTime = StringBuilderExtension.TimeToString8(trialMgr.CurrencyLeftTime);
        timeLabel.text = string.Format(LanUtil.GetLanStr(101484), leftTime);
       
        SetPlayerShopInfo();

        List<IchigoTrialCommodity> shopList = trialMgr.ShopCommodityList;
        // An unchanged count refreshes the existing rows; otherwise MaxIndex becomes the last
        // index, or -1 for an empty shop.
        if (wrapItem.MaxIndex == shopList.Count - 1)
        {
            wrapItem.ForceUpdateItemList();
        }
        else
        {
            wrapItem.MaxIndex = shopList.Count - 1;
        }

        // Removing before adding keeps a single ShowExchangeTips subscription per row, since this
        // runs on every open and on every BaseShopInfoChangedEvent.
        for (int i = 0; i < _ItemList.Count; ++i)
        {
            _ItemList[i].ShowTipsEvent -= ShowExchangeTips;
            _ItemList[i].ShowTipsEvent += ShowExchangeTips;
        }
    }

    void SetPlayerShopInfo()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        GameManager gm = Singleton<GameManager>.Instance;
        TrialMgr trialMgr = gm.TrialMgr;
        // The currency comes from the main player's info, and the exchange count comes from
        // TrialMgr.
        moneyLabel.text = string.Format(LanUtil.GetLanStr(101496), gm.MainPlayer.PlayerInfo.IchigoCurrency);
        exchangeTimeLabel.text = string.Format(LanUtil.GetLanStr(101497), trialMgr.LeftExchangeTimes);
    }

    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        List<IchigoTrialCommodity> shopList = Singleton<GameManager>.Instance.TrialMgr.ShopCommodityList;
        // realIndex is the commodity's position in ShopCommodityList, and wrapIndex is the pooled
        // row that shows it.
        IchigoTrialCommodity commodity = shopList[realIndex];
        _ItemList[wrapIndex].Init(commodity);
    }

    void OnInitItemList()
    {
        _ItemList.Clear();
        List<Transform> ItemList = wrapItem.ItemList;
        for (int i = 0; i < ItemList.Count; i++)
        {
            Transform go = ItemList[i];
            TrialShopItem trialItem = go.GetComponent<TrialShopItem>();
            _ItemList.Add(trialItem);
        }
    }

    void OnAddItem(Transform item)
    {
        TrialShopItem rankItem = item.GetComponent<TrialShopItem>();
        _ItemList.Add(rankItem);
    }

    void RecieveExchange(int commodityId)
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        List<ItemInfo> itemList = new List<ItemInfo>();
        // If the reward panel does not open, nothing is shown.
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            List<IchigoTrialCommodity> shopList = Singleton<GameManager>.Instance.TrialMgr.ShopCommodityList;
            // The scan does not stop at a match, so the last commodity with that id wins; with no
            // match, the reward panel receives an empty list.
            for (int i = 0; i < shopList.Count; ++i)
            {
                if (shopList[i].CommodityId == commodityId)
                {
                    itemList = shopList[i].GetItemList();
                }
            }
            RewardPanel rp = uiMgr.GetPanel(PanelType.RewardPanel).GetComponent<RewardPanel>();
            rp.UpdateReward(itemList);
        }
    }

    void ShowExchangeTips(string str)
    {
        Singleton<AlertMgr>.Instance.OpenYesPanel(str);
    }

    void ClosePanel()
    {
        _openClosePanel.ClosePanel();
    }
}
