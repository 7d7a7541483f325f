/*
 * Runs a dialog that sells or uses a chosen amount of one item. Opening reads a UsePanelParam,
 * loads the item's info and config, and resets the amount to 1. The plus and minus buttons and the
 * slider all go through SellCount, which clamps the value and refreshes the labels. Confirm sends
 * a sell or use request and shows an alert for each failure result. On success IsSellingItem is
 * raised, and later item-change or error events from the GameManager produce the final alerts.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class UsePanel : MonoBehaviour
{
    /// <summary>
    /// Set on each open from the parameter. It picks the title, whether the total price shows, and
    /// whether confirm sells or uses.
    /// </summary>
    private ItemUseType itemUseType;

    public UILabel titleLbl; //标题 表示出售或者使用
    public GameObject totoalPriceGo; //出售的总价
    public UILabel totalSellPriceLabel;
    public UILabel sellAmountLabel;
    public UILabel itemNameLbl;
    public ItemIconInfo itemIcon;
    public UIButton minusItemBtn;
    public UIButton addItemBtn;
    public UISlider amountSlider;
    public UIButton cancelBtn;
    public UIButton confirmBtn;

    private int _sellCount = 1;
    /// <summary>
    /// True from a successful request until the item-change reply clears it. While it is true the
    /// confirm button is disabled.
    /// </summary>
    private bool _isSellingItem;

    private ItemInfo _itemInfo;
    private ItemConfig _itemConfig;
    private OpenClosePanel _selfOpenClosePanel;

    #region Properties

    /// <summary>
    /// Clamps to 1..ItemCount and refreshes only on a real change: with 5 items, 0 becomes 1 and 7
    /// becomes 5. Writes are ignored while no item is loaded.
    /// </summary>
    private int SellCount
    {
        get { return _sellCount; }
        set 
        {
            if (_itemInfo == null)
            {
                return;
            }
            value = Mathf.Clamp(value, 1, _itemInfo.ItemCount);
            if (_sellCount == value)
            {
                return;
            }
            _sellCount = value;
            UpdateSellInfo();
        }
    }

    private bool IsSellingItem
    {
        get { return _isSellingItem; }
        set
        {
            if (_isSellingItem == value)
            {
                return;
            }
            _isSellingItem = value;
            confirmBtn.isEnabled = !_isSellingItem;
        }
    }

    #endregion

    #region Unity lifecycle

    void Awake()
    {
        if (sellAmountLabel == null ||
            totalSellPriceLabel == null ||
            minusItemBtn == null ||
            addItemBtn == null ||
            confirmBtn == null ||
            cancelBtn == null ||
            amountSlider == null
           )
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            // On a missing reference nothing is subscribed and _selfOpenClosePanel stays null,
            // which OnDestroy checks for.
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
        gameMgr.ErrorMgr.OnErrorEvent += OnResErrorEvent;

        EventDelegate.Add(addItemBtn.onClick, AddSellCount);
        EventDelegate.Add(minusItemBtn.onClick, MinusSellCount);
        EventDelegate.Add(cancelBtn.onClick, CancelSell);
        EventDelegate.Add(confirmBtn.onClick, ConfirmSell);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
            gameMgr.ErrorMgr.OnErrorEvent -= OnResErrorEvent;
        }
    }

    #endregion

    private void OnPanelStartOpen(object param)
    {
        // The open parameter must be a UsePanelParam, since the cast throws for any other type.
        UsePanelParam useParam = (UsePanelParam)param;
        itemUseType = useParam.useType;
        _itemInfo = Singleton<GameManager>.Instance.ItemMgr.GetItemInfo(useParam.itemId);
        if (_itemInfo == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid ItemId: {0}", useParam.itemId));
            }
            // With an unknown id _itemInfo is now null, so SellCount writes are ignored and the
            // labels keep what the last open showed.
            return;
        }

        _itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(useParam.itemId);

        SellCount = 1;
        IsSellingItem = false;
        // Called directly because setting SellCount to 1 refreshes nothing when the count was
        // already 1.
        UpdateSellInfo();

        bool isEnableButton = (_itemInfo.ItemCount > 1);
        // With a single item the slider's background collider is turned off.
        amountSlider.backgroundWidget.GetComponent<BoxCollider2D>().enabled = isEnableButton;

        //这个只是显示的值
        titleLbl.text = (itemUseType == ItemUseType.Sell) ? LanUtil.GetLanStr(159980) : LanUtil.GetLanStr(159981);
        itemNameLbl.text = LanUtil.GetLanStr(_itemConfig.ItemName);
        itemIcon.SetItem(_itemConfig.ItemID);
        totoalPriceGo.SetActive(itemUseType == ItemUseType.Sell);
    }

    private void UpdateSellInfo()
    {
        sellAmountLabel.text = string.Format("{0}/{1}", _sellCount, _itemInfo.ItemCount);
        // For example, 3 of 5 sets the slider to 0.6. If that comes back through OnSliderChanged,
        // 0.6 × 5 rounds to 3, and SellCount stops at its equality check.
        amountSlider.value = (float)_sellCount / _itemInfo.ItemCount;
        if (itemUseType == ItemUseType.Sell)
        {
            // The total is unit price times count, for example 400 × 3 = 1200.
            totalSellPriceLabel.text = (_sellCount * _itemConfig.Price).ToString();
        }
    }

    private void OnItemInfoChanged(ItemInfo info, int oldCount)
    {
        // Acts while the dialog is open or while a request is pending, since in sell mode the
        // dialog closes before the reply arrives.
        if (!_selfOpenClosePanel.IsOpened && !IsSellingItem)
        {
            return;
        }
        int curId = _itemInfo.ItemId;
        // Only a real count change on the pending item ends the request.
        if (!IsSellingItem || curId != info.ItemId || info.ItemCount == oldCount)
        {
            return;
        }
        ItemInfo sellItemInfo = Singleton<GameManager>.Instance.ItemMgr.SellItemInfo;
        // The gold shown is the config price times ItemMgr.SellItemInfo's count, not SellCount.
        int getGold = _itemConfig.Price * sellItemInfo.ItemCount;
        if (itemUseType == ItemUseType.Sell)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(string.Format(LanUtil.GetLanStr(3947), getGold));
            // In sell mode the alert shows and the pending flag clears, which re-enables confirm.
            IsSellingItem = false;
            if (_selfOpenClosePanel.IsOpened)
            {
                _selfOpenClosePanel.ClosePanel();
            }
        }
    }

    private void OnResErrorEvent(SystemType system, int errorType, int errorId)
    {
        // Server errors raise an alert only while the dialog is open and only for the Items
        // system. Each known sell error maps to its own text id.
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        //废铁出售
        if (system != SystemType.Items)
        {
            return;
        }
        MessageError error = (MessageError)errorId;
        if (error == MessageError.ITEM_SELL_CD)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(3948));
        }
            
        else if (error == MessageError.ITEM_SELL_NULL)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(3949));
        }
        else if (error == MessageError.ITEM_SELL_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(3950));
        }
        else if (error == MessageError.ITEM_SELL_MAX_NUM)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(3951));
        }
        else if (error == MessageError.ITEM_SELL_MAX_GOLD)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(3952));
        }
        else if (error == MessageError.ITEM_NOT_SELL)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(4453));
        }
    }

    #region UI Event Response

    private void AddSellCount()
    {
        SellCount++;
    }

    private void MinusSellCount()
    {
        SellCount--;
    }

    private void CancelSell()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    private void ConfirmSell()
    {
        SellItemResult result;
        if (itemUseType == ItemUseType.Sell)
        {
            // SellCount is already clamped to 1..ItemCount when it is sent.
            result = Singleton<GameManager>.Instance.ItemMgr.ReqSellItem(_itemInfo.ItemId, SellCount);
        }
        else 
        {
            result = Singleton<GameManager>.Instance.ItemMgr.ReqUseItem(_itemInfo.ItemId, SellCount);
        }
        // Failure results only show an alert: the pending flag stays false and the dialog stays
        // open.
        if (result == SellItemResult.InvalidItemId)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(3949));
        }
        else if (result == SellItemResult.SellAmountTooSmall)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(3953));
        }
        else if (result == SellItemResult.SellAmountTooLarge)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(3951));
        }
        else if (result == SellItemResult.ExceedMaxGold)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(3958));
        }
        else if (result == SellItemResult.NotCanUse)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159979));
        }
        else if (result == SellItemResult.NotCanUseMulty)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(159978));
        }
        else if (result == SellItemResult.Success)
        {
            IsSellingItem = true;
            if (itemUseType == ItemUseType.Sell)
            {
                // In sell mode the dialog closes right away. The gold alert still comes from
                // OnItemInfoChanged, which also acts while a sale is pending.
                CancelSell(); //关闭页面
            }
        }
            
    }

    public void OnSliderChanged()
    {
        if (_itemInfo == null)
        {
            return;
        }
        // The slider ratio is scaled and rounded: 0.52 with 5 items gives 2.6, so 3. A ratio of 0
        // gives 0, which the clamp raises to 1.
        SellCount = Mathf.RoundToInt(amountSlider.value * _itemInfo.ItemCount);
    }

    #endregion
}
