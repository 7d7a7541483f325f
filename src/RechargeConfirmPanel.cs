/*
 * Confirm-purchase panel for a single recharge commodity, whose ID arrives as the open parameter.
 * On opening, UpdatePanel reads the commodity's RechargeBaseInfo and item config and, for each
 * commodity type, fills the description, the reward icons, the button text and whether the button
 * is enabled. The reward icons are pooled under gridReward, with the first child used as the
 * template. Pressing purchase first checks the day ceilings for month and privilege cards, then
 * sends the request through RechargeMgr and maps each failure result to a tip or dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class RechargeConfirmPanel : MonoBehaviour
{
    public UIButton btnPurchase;
    public UILabel labelPurchase;
    public UIGrid gridReward;
    public UILabel labelCommodityDescription;
    public UILabel labelCommodityName;
    public IconController price;
    public UIScrollView contentView;

    private ItemIconInfo _rewardIcon;
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();
    /// <summary>
    /// A reused buffer of reward description strings; each call to GetRewardDescriptionList clears
    /// and refills it.
    /// </summary>
    private List<string> _rewardCountList = new List<string>();

    private OpenClosePanel _openClosePanel;
    private int _commodityId;
    private CommodityType _commodityType;

    void Awake()
    {
        if (btnPurchase == null
            || labelPurchase == null
            || labelCommodityDescription == null
            || gridReward == null
            || price == null 
            || contentView == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeConfirmPanel component not bind!");
            }
        }

        gridReward.GetComponentsInChildren(_rewardList);
        // Requires at least one ItemIconInfo under gridReward, which becomes the clone template
        // and pool slot 0.
        _rewardIcon = _rewardList[0];

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        EventDelegate.Add(btnPurchase.onClick, OnPurchase);
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
    }

    void OnOpenStart(object param)
    {
        // The open parameter must be a boxed int commodity ID; any other type makes this cast
        // throw.
        _commodityId = (int)param;
        UpdatePanel();
    }

    void UpdatePanel()
    {
        ConfigManager configManager = Singleton<ConfigManager>.Instance;
        GameManager gameManager = Singleton<GameManager>.Instance;
        RechargeBaseInfo rechargeBaseInfo = gameManager.RechargeMgr.GetRechargeBaseInfo(_commodityId);
        _commodityType = (CommodityType)rechargeBaseInfo.CommodityType;
        ItemConfig itemConfig = configManager.Item.GetConfigById(rechargeBaseInfo.ItemID);
        
        RechargePrice cp = rechargeBaseInfo.CommodityPrice;
        // Price type 1 selects the alternative button text and price caption.
        bool isSoulGem = cp.PriceType == 1;
        //6513:购买	6518:购买火瑰石
        string purchaseText = isSoulGem ? LanUtil.GetLanStr(6518) : LanUtil.GetLanStr(6513);
        btnPurchase.isEnabled = true;
        


        // Every branch pulls rewards from its own source (a month card's daily rewards or a normal
        // commodity's reward list) and sets the description, icons and button. For any other
        // commodity type, those parts keep whatever the previous open set; only the name and price
        // below are refreshed.
        if (_commodityType == CommodityType.MonthCard)
        {
            MonthCard monthCard = gameManager.MonthCardMgr.GetMonthCard(_commodityId);
            List<RewardItem> rewardList = monthCard.GetDailyRewardList();
            SetCommodityDescription(itemConfig.ItemDescribe, rewardList);
            SetReward(rewardList);
            labelPurchase.text = purchaseText;
            btnPurchase.isEnabled = true;
        }
        else if (_commodityType == CommodityType.Privilege)
        {
            MonthCard monthCard = gameManager.MonthCardMgr.GetMonthCard(_commodityId);
            List<RewardItem> rewardList = monthCard.GetDailyRewardList();
            SetCommodityDescription(itemConfig.ItemDescribe, rewardList);
            SetReward(rewardList);
            labelPurchase.text = purchaseText;
            // Unlike MonthCard, this type disables the button when IsExpiry is true but keeps the
            // normal label text.
            btnPurchase.isEnabled = !monthCard.IsExpiry;
        }
        else if (_commodityType == CommodityType.PermanentMonthCard)
        {
            MonthCard monthCard = gameManager.MonthCardMgr.GetMonthCard(_commodityId);
            List<RewardItem> rewardList = monthCard.GetDailyRewardList();
            SetCommodityDescription(itemConfig.ItemDescribe, rewardList);
            SetReward(rewardList);
            // For this type and for Normal, IsExpiry both swaps the button text for message 6531
            // and disables the button.
            if (monthCard.IsExpiry)
            {
                //6531:已处于附魂系统开启条件当中,不可重复购买
                purchaseText = LanUtil.GetLanStr(6531);
            }
            labelPurchase.text = purchaseText;
            btnPurchase.isEnabled = !monthCard.IsExpiry;
        }
        else if (_commodityType == CommodityType.Normal)
        {
            NormalCommodity normalCommodity = gameManager.RechargeMgr.GetNormalCommodity(_commodityId);
            List<RewardItem> rewardList = normalCommodity.GetRewardItemList();
            SetCommodityDescription(itemConfig.ItemDescribe, rewardList);
            SetReward(rewardList);
            if (normalCommodity.IsExpiry)
            {
                //6531:已处于附魂系统开启条件当中,不可重复购买
                purchaseText = LanUtil.GetLanStr(6531);
            }
            labelPurchase.text = purchaseText;
            btnPurchase.isEnabled = !normalCommodity.IsExpiry;
        }

        labelCommodityName.text = LanUtil.GetLanStr(itemConfig.ItemName);

        //6511:消耗：	6512:支付金额：
        string priceText = isSoulGem ? LanUtil.GetLanStr(6511) : LanUtil.GetLanStr(6512);
        price.SetIcon(cp.PriceType, RechargeMgr.GetPriceCount(cp), priceText);
        
        // Scrolls the description view back to its start, since the previous commodity may have
        // left it scrolled.
        contentView.ResetPosition();
    }

    /// <summary>
    /// Each reward string fills one placeholder of the description text in order, for example two
    /// rewards fill {0} and {1}. With no rewards the text is used as it is, without calling Format.
    /// </summary>
    void SetCommodityDescription(int descriptionId, List<RewardItem> rewardList)
    {
        List<string> tempList = GetRewardDescriptionList(rewardList);
        int count = tempList.Count;

        string description = string.Empty;
        if (count == 0)
        {
            description = LanUtil.GetLanStr(descriptionId);
        }
        else
        {
            description = string.Format(LanUtil.GetLanStr(descriptionId), tempList.ToArray());
        }
        
        labelCommodityDescription.text = description;
    }

    /// <summary>
    /// The returned list is the shared _rewardCountList, so callers must use it before the next
    /// call. Items with an ID below 1000 use format 6542 and all others use 6540, each filled with
    /// count then name.
    /// </summary>
    List<string> GetRewardDescriptionList(List<RewardItem> rewardList)
    {
        _rewardCountList.Clear();

        ItemConfigs itemConfigs = Singleton<ConfigManager>.Instance.Item;
        for (int index = 0; index < rewardList.Count; index++)
        {
            RewardItem item = rewardList[index];
            ItemConfig itemConfig = itemConfigs.GetConfigById(item.itemId);
            string itemName = LanUtil.GetLanStr(itemConfig.ItemName);
            int formatStrId = itemConfig.ItemID < 1000 ? 6542 : 6540;
            string text = string.Format(LanUtil.GetLanStr(formatStrId), item.itemCount, itemName);
            _rewardCountList.Add(text);
        }
        return _rewardCountList;
    }

    void SetReward(List<RewardItem> rewardList)
    {
        ItemIconInfo itemIcon = null;

        int displayCount = 0;
        // Reuses pooled icons by position and clones the template when there are more rewards than
        // icons.
        for (int rewardLen = rewardList.Count; displayCount < rewardLen; displayCount++)
        {
            RewardItem item = rewardList[displayCount];
            if (displayCount < _rewardList.Count)
            {
                itemIcon = _rewardList[displayCount];
            }
            else
            {
                Transform template = _rewardIcon.transform;
                itemIcon = (ItemIconInfo)Instantiate(_rewardIcon, template.position, template.rotation);
                // Re-parenting keeps world values, so the local scale is restored from the
                // template.
                itemIcon.transform.parent = template.parent;
                itemIcon.transform.localScale = template.localScale;
                _rewardList.Add(itemIcon);
            }

            itemIcon.gameObject.SetActive(true);
            itemIcon.SetItem(item.itemId, item.itemCount);
        }

        // Continues from displayCount to hide icons left over from a commodity with more rewards.
        for (int i = _rewardList.Count; displayCount < i; displayCount++)
        {
            _rewardList[displayCount].gameObject.SetActive(false);
        }
        gridReward.Reposition();
    }

    /// <summary>
    /// The two ceiling checks are exclusive by type; either one sets sign to false and stops the
    /// request from being sent.
    /// </summary>
    void OnPurchase()
    {
        bool sign = true;
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        GameManager gameManager = Singleton<GameManager>.Instance;

        if (_commodityType == CommodityType.MonthCard)
        {
            int monthCardCeiling = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).MonthCardCeiling;

            MonthCard monthCard = gameManager.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Normal);
            // Blocks the purchase when the normal month card's remaining days have already reached
            // the configured ceiling from global setting 1.
            if (monthCard.LeftDay >= monthCardCeiling)
            {
                sign = false;
                //6510:月卡剩余时间已满
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(6510), null);
            }
        }

        if (_commodityType == CommodityType.Privilege)
        {
            int privilegeCardCeiling = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).PrivilegeCardCeiling;

            MonthCard monthCard = gameManager.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege);
            if (monthCard.LeftDay >= privilegeCardCeiling)
            {
                sign = false;
                //129370:购买中
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(129370), null);
            }
        }

        if (sign)
        {
            PurchaseFailedType purchaseResult = gameManager.RechargeMgr.ReqPurchaseCommodity(_commodityId);
            if (purchaseResult == PurchaseFailedType.RechargeNotOpen)
            {
                //2111:充值系统暂未开放
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(2111), null);
            }
            else if (purchaseResult == PurchaseFailedType.SoulNotEnough)
            {
                UIManager uiManager = Singleton<UIManager>.Instance;
                // When the soul recharge panel is already open, a local prompt is used whose "yes"
                // closes this panel and switches that panel to its default group; otherwise the
                // alert manager's own prompt is shown.
                if (uiManager.IsPanelOpend(PanelType.ReChargeSoulPanel))
                {
                    NoticeRechargeSoul();
                }
                else
                {
                    alertMgr.NoticeRechargeSoul();
                }
            }
            else if (purchaseResult == PurchaseFailedType.ForbiddenRecharge)
            {
                //3982:无资格购买
                alertMgr.OpenYesPanel(LanUtil.GetLanStr(3982), (string)null);
            }
        }
    }

    /// <summary>
    /// Ignores updates for other commodities or while closed; the button is re-enabled only when
    /// the purchase state is Finish, and disabled for every other state.
    /// </summary>
    private void OnPurchaseState(int commodityId, ApplePurchaseState state)
    {
        if (!_openClosePanel.IsOpened || _commodityId != commodityId)
        {
            return;
        }

        btnPurchase.isEnabled = (state == ApplePurchaseState.Finish);
    }

    private void NoticeRechargeSoul()
    {
        //2103:灵元不足，是否先去购买灵元
        //2104:购买
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(2103), OpenRechargeSoulCallBack, LanUtil.GetLanStr(2104), (string)null, true);
    }

    void OpenRechargeSoulCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            // Closes this confirm panel first so the recharge panel beneath it is visible.
            _openClosePanel.Close(false);

            // Looks up the already-open soul recharge panel; the RechargePanel component is
            // checked for null before the default buy group is selected.
            Component panel = Singleton<UIManager>.Instance.GetPanel(PanelType.ReChargeSoulPanel);
            RechargePanel rechargePanel = panel.GetComponent<RechargePanel>();
            if (rechargePanel != null)
            {
                rechargePanel.TurnDefaultBuySoulGroup();
            }
        }
    }
}
