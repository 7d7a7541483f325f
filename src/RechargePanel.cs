/*
 * Drives the recharge screen: the VIP level and progress bar, a row of commodity group toggles,
 * one reused RechargeGroup list and the bingo activity button. Awake wires the OpenClosePanel open
 * hook, button clicks, custom toggle sorting and manager events, and OnDestroy removes them again.
 * Every manager handler returns early while the panel is closed, so these subscriptions can stay
 * for the component's whole lifetime. Purchase events either rebuild the current group (when the
 * commodity expired) or update just the affected entry, and then show the reward.
 * _commodityGroupType holds the group last passed to the public UpdateGroupToggle, and every group
 * refresh reuses it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 购买灵魂界面
/// </summary>
[RequireComponent(typeof (OpenClosePanel))]
public class RechargePanel : MonoBehaviour
{
    //VIP升级有关
    public UILabel labelCurVip;
    public UILabel labelMaxVip;
    public UILabel labelNextVip;
    public UILabel labelNextVipNeedSoul;
    public UILabel labelVipProgress;
    public UIButton btnCheckVip;
    public UIButton btnRechargeBingo;
    public UIGrid btnGrid;
    public UIProgressBar vipProgressBar;
    public UIScrollView rechargeScrollView;
    //vip 充值列表
    public UIGrid commodityGroupGrid;
    public UITable rechargeTable;
    
    public RechargeGroup template;
    public CommodityGroupToggle templateGroupToggle;
    /// <summary>
    /// TurnDefaultBuySoulGroup selects each toggle whose group type id equals this value.
    /// </summary>
    public int defaultBuySoulType; //如果为0则默认为第一个


    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Holds at most one group, because RefreshCommodityInfo only creates one when the list is
    /// empty.
    /// </summary>
    private List<RechargeGroup> _rechargeList = new List<RechargeGroup>();
    private List<CommodityGroupToggle> _commodityGroupList = new List<CommodityGroupToggle>();
    /// <summary>
    /// Starts at 0 and changes only through UpdateGroupToggle.
    /// </summary>
    private int _commodityGroupType; //类型标记

    /// <summary>
    /// Executed on a VIP privilege change while the panel is open.
    /// </summary>
    public EventDelegate onVipLvChange = new EventDelegate();

    void Awake()
    {
        if (labelCurVip == null || labelMaxVip == null || labelNextVip == null ||
            labelNextVipNeedSoul == null || labelVipProgress == null ||
            btnCheckVip == null || rechargeScrollView == null ||
            rechargeTable == null || template == null || btnRechargeBingo == null ||
            btnGrid == null || commodityGroupGrid == null || templateGroupToggle == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargePanel component not bind!");
            }
        }

        // RequireComponent guarantees this lookup finds the component, and the open hook drives
        // every refresh.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        EventDelegate.Add(btnCheckVip.onClick, OnChechVip);
        EventDelegate.Add(btnRechargeBingo.onClick, OnOpenRechargeBingoPanel);

        //初始化自定义排序
        commodityGroupGrid.sorting = UIGrid.Sorting.Custom;
        // SortItem orders toggles by their names, which OnUpdateGroupToggle sets to the group type
        // ids.
        commodityGroupGrid.onCustomSort = SortItem;

        // The template stays hidden, so only its clones appear in the grid.
        templateGroupToggle.gameObject.SetActive(false);

        ///消息侦听
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // This set must match the unsubscriptions in OnDestroy one for one, so add any new event
        // to both places.
        gameMgr.VipMgr.OnVipBaseInfoChangeEvent += OnVipBaseInfoChange;
        gameMgr.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
        gameMgr.RechargeMgr.OnPurchaseCommodityEvent += OnPurchaseCommodity;
        gameMgr.MonthCardMgr.OnPurchasedMonthCardEvent += OnPurchasedMonthCard;
        gameMgr.MonthCardMgr.OnMonthCardValidityChangedEvent += OnMonthCardValidityChanged;
        gameMgr.RechargeMgr.OnCommidityOnSellListUpdateEvent += OnCommidityOnSellListUpdate;
        gameMgr.RechargeMgr.OnInitCommodityInfoEvent += OnInitCommodityInfo;
        gameMgr.RechargeMgr.CommodityBaseRewardRatioChangedEvent += OnCommodityBaseRewardRatioChanged;
        gameMgr.RechargeMgr.OnRechargeActivityChangedEvent += OnRechargeActivityChanged;
    }

    /// <summary>
    /// Detaches OnPurchased from every created group, mirroring the subscription made in
    /// RefreshCommodityInfo.
    /// </summary>
    private void Uninit()
    {
        for (int i=0;i< _rechargeList.Count;i++)
        {
            _rechargeList[i].OnPurchaseEvent -= OnPurchased;
        }
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Skips unsubscribing when the GameManager singleton instance is null during teardown.
        if (gameMgr != null)
        {
            gameMgr.VipMgr.OnVipBaseInfoChangeEvent -= OnVipBaseInfoChange;
            gameMgr.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
            gameMgr.RechargeMgr.OnPurchaseCommodityEvent -= OnPurchaseCommodity;
            gameMgr.MonthCardMgr.OnMonthCardValidityChangedEvent -= OnMonthCardValidityChanged;
            gameMgr.MonthCardMgr.OnPurchasedMonthCardEvent -= OnPurchasedMonthCard;
            gameMgr.RechargeMgr.OnCommidityOnSellListUpdateEvent -= OnCommidityOnSellListUpdate;
            gameMgr.RechargeMgr.OnInitCommodityInfoEvent -= OnInitCommodityInfo;
            gameMgr.RechargeMgr.CommodityBaseRewardRatioChangedEvent -= OnCommodityBaseRewardRatioChanged;
            gameMgr.RechargeMgr.OnRechargeActivityChangedEvent -= OnRechargeActivityChanged;
        }

        Uninit();
    }

    private void OnMonthCardValidityChanged(int commodityId, MonthCardMgr.ValidityChangedType type,int validity)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateCommodityInfo(commodityId);       
    }

    /// <summary>
    /// An expired card rebuilds the whole current group; otherwise only its entry is updated. The
    /// reward is shown in both cases.
    /// </summary>
    private void OnPurchasedMonthCard(int commodityId, bool isExpiry)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        if (isExpiry)
        {
            RefreshCommodityInfo(_commodityGroupType);
        }
        else
        {
            UpdateCommodityInfo(commodityId);   
        }  
        ShowPurchaseReward(commodityId);
    }

    /// <summary>
    /// Only Normal commodities are handled here, and other types pass without any refresh.
    /// </summary>
    private void OnPurchaseCommodity(int commodityId, CommodityType commodityType, int purchasedTimes)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        if (commodityType == CommodityType.Normal)
        {
            bool isExpiry = Singleton<GameManager>.Instance.RechargeMgr.GetNormalCommodity(commodityId).IsExpiry;
            if (isExpiry)
            {
                RefreshCommodityInfo(_commodityGroupType);
            }
            else
            {
                UpdateCommodityInfo(commodityId);
            }  
            ShowPurchaseReward(commodityId);
        }
    }

    private void OnVipBaseInfoChange(VipMgr.VipAttributeType vipChangedType)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateVipInfo();
    }

    private void OnVipPrivilegeChange()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        onVipLvChange.Execute();
    }

    //打开界面
    private void OnOpenStart(object param)
    {
        // Assumes at least one group type exists, since index 0 is read without a check.
        List<int> commodityGroupTypeList = Singleton<GameManager>.Instance.RechargeMgr.GetCommidityTypeList();
        int defaultCommodityGroupType = commodityGroupTypeList[0];
        //若当前分组已是默认分组，则主动刷新一次
        if (_commodityGroupType == defaultCommodityGroupType)
        {
            // The list is refreshed directly here only when the stored group already equals the
            // first group; OnUpdateGroupToggle then selects the first toggle.
            RefreshCommodityInfo(defaultCommodityGroupType);
        }
        OnUpdateGroupToggle();
        UpdateVipInfo();
        UpdateRechargeBingoState();
        if (param != null)
        {
            // A non-null param must be a boxed int commodity id, because any other type throws on
            // this cast; it opens the confirm panel straight away.
            int commodityId = (int)param;
            OnPurchased(commodityId);
        }
    }

    private void OnCommodityBaseRewardRatioChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        RefreshCommodityInfo(_commodityGroupType);
    }

    private void OnInitCommodityInfo()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        RefreshCommodityInfo(_commodityGroupType);
    }


    /// <summary>
    /// Below the maximum level, the next-level label, the progress text and a partial bar are
    /// shown. At the maximum level, only the max label is shown and the bar is filled to 1.
    /// </summary>
    private void UpdateVipInfo()
    {
        VipMgr vipMgr = Singleton<GameManager>.Instance.VipMgr;
        //vip等级
        labelCurVip.text = vipMgr.CurVipLv.ToString();

        if (vipMgr.CurVipLv < vipMgr.VipMaxLv)
        {
            labelMaxVip.gameObject.SetActive(false);
            labelNextVip.gameObject.SetActive(true);
            labelVipProgress.gameObject.SetActive(true);
        }
        else
        {
            labelMaxVip.gameObject.SetActive(true);
            labelNextVip.gameObject.SetActive(false);
            labelVipProgress.gameObject.SetActive(false);
            vipProgressBar.value = 1;
        }
        
        //升级进度
        if (vipMgr.CurVipLv < vipMgr.VipMaxLv)
        {
            //升级处理
            float hasSoul = vipMgr.GetVipChargeSoulBalance() / 100f;
            // Both values are divided by 100 for display. For example, a balance of 2500 against a
            // requirement of 10000 gives 25 and 100, so the bar reads 0.25 and 75 is shown as
            // still needed.
            float needSoul = vipMgr.GetRequiredChargeSoulToUpgrade(vipMgr.CurVipLv, vipMgr.CurVipLv + 1) / 100f;
            vipProgressBar.value = hasSoul / needSoul;
            labelNextVip.text = string.Format(LanUtil.GetLanStr(6505), vipMgr.CurVipLv + 1);
            labelNextVipNeedSoul.text = string.Format(LanUtil.GetLanStr(2441), needSoul - hasSoul);
            labelVipProgress.text = string.Format(LanUtil.GetLanStr(6504), hasSoul, needSoul);        
        }
       
    }

    private void OnCommidityOnSellListUpdate()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        RefreshCommodityInfo(_commodityGroupType);
    }

    //刷新显示的商品
    private void RefreshCommodityInfo(int commodityGroupType)
    {
        // Reuses the first group when one exists. On the first call it clones the template under
        // the table, resets localScale after reparenting and subscribes OnPurchased once.
        RechargeGroup rechargeGroup = null;
        if (_rechargeList.Count != 0)
        {
            rechargeGroup = _rechargeList[0];
        }
        else
        {
            Transform trans = template.transform;
            rechargeGroup = Instantiate(template,trans.position,trans.rotation) as RechargeGroup;
            rechargeGroup.transform.parent = rechargeTable.transform;
            rechargeGroup.transform.localScale = trans.localScale;
            rechargeGroup.OnPurchaseEvent += OnPurchased;
            _rechargeList.Add(rechargeGroup);
        }
        rechargeGroup.gameObject.SetActive(true);
        rechargeGroup.SetCommodityGroup(commodityGroupType);
        // Repositions the table after the content changes so that the layout fits the new item
        // set.
        rechargeTable.Reposition();
    }

    //购买
    private void OnPurchased(int commodityId)
    {
        // Opens the confirm panel with the commodity id as its parameter; the purchase itself is
        // not made here.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.RechargeConfirmPanel, false, commodityId, null);
    }

    private void ShowPurchaseReward(int commodityId)
    {
        // Closes any open confirm panel before the reward appears.
        UIManager uiMgr = Singleton<UIManager>.Instance;
        //如果有界面， 则关闭界面
        uiMgr.ClosePanel(PanelType.RechargeConfirmPanel);

        //显示结果界面
        GameManager gameMgr = Singleton<GameManager>.Instance;
        RechargeMgr rechargeMgr = gameMgr.RechargeMgr;
        RechargeBaseInfo commodityInfo = rechargeMgr.GetRechargeBaseInfo(commodityId);

        CommodityType commodityType = (CommodityType)commodityInfo.CommodityType;
        // Normal commodities show the manager's current reward list, the three month card types
        // show the card's extra rewards, and any other type only shows a tip with the item name.
        if (commodityType == CommodityType.Normal)
        {
            ShowReward(rechargeMgr.CurNormalCommodityRewardList);        
        }
        else if (commodityType == CommodityType.MonthCard ||commodityType == CommodityType.PermanentMonthCard || commodityType == CommodityType.Privilege)
        {
            List<RewardItem> reward = gameMgr.MonthCardMgr.GetMonthCard(commodityId).GetExtraRewardList();
            ShowReward(reward);       
        }
        else
        {
            ItemConfig itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(commodityInfo.ItemID);
            string msg = string.Format(LanUtil.GetLanStr(6506), LanUtil.GetLanStr(itemConfig.ItemName));
            Singleton<AlertMgr>.Instance.OpenSimpleTips(msg);
        }
    }

    private void ShowReward(List<RewardItem> rewardList)
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The reward list is passed in only when the panel actually opened.
        bool success = uiMgr.OpenPanel(PanelType.RewardPanel, false);
        if (success)
        {
            OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel = panel.GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(rewardList, null);
        }
    }

    private void UpdateCommodityInfo(int id)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        RechargeBaseInfo info = gameMgr.RechargeMgr.GetRechargeBaseInfo(id);

        for (int i = 0; i < _rechargeList.Count; i++)
        {
            RechargeGroup rechargeGroup = _rechargeList[i];
            // Updates only the first group whose DisplayTypeId matches the commodity's display
            // type; if no group matches, nothing changes.
            if (rechargeGroup.DisplayTypeId == info.CommodityDisplayType)
            {
                rechargeGroup.SetCommodityItem(info);
                break;
            }
        }
    }

    //回调VIP界面
    private void OnChechVip()
    {
        // This panel closes before the VIP panel opens.
        ClosePanel();
        Singleton<UIManager>.Instance.OpenPanel(PanelType.VipPanel);
    }

    private void OnRechargeActivityChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateRechargeBingoState();
    }
    //活动状态刷新
    private void UpdateRechargeBingoState()
    {
        bool isRechargeBingoOpened = Singleton<GameManager>.Instance.RechargeMgr.IsBaseRewardRatioActivityOpen;
        // The button follows the base reward ratio activity, and the grid is repositioned so that
        // a hidden button leaves no gap.
        btnRechargeBingo.gameObject.SetActive(isRechargeBingoOpened);
        btnGrid.Reposition();
    }

    private void OnOpenRechargeBingoPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.RechargeBingoPanel);
    }

    public void ClosePanel()
    {
        _openClosePanel.ClosePanel();
    }

    //初始化商品分组Toggle
    private void OnUpdateGroupToggle()
    {
        List<int> commodityGroupTypeList = Singleton<GameManager>.Instance.RechargeMgr.GetCommidityTypeList();
        //更新列表项
        int count = Mathf.Abs(_commodityGroupList.Count - commodityGroupTypeList.Count);
        if (_commodityGroupList.Count < commodityGroupTypeList.Count)
        {
            Transform trans = templateGroupToggle.transform;
            for (int i = 0; i < count; i++)
            {
                CommodityGroupToggle item = Instantiate(templateGroupToggle, trans.position, trans.rotation) as CommodityGroupToggle;
                item.transform.parent = commodityGroupGrid.transform;
                item.transform.localScale = trans.localScale;
                _commodityGroupList.Add(item);          
            }
        }

        for (int i =0;i< _commodityGroupList.Count;i++)
        {
            CommodityGroupToggle groupToggle = _commodityGroupList[i];
            if (i < commodityGroupTypeList.Count)
            {
                int commodityGroupType = commodityGroupTypeList[i];
                groupToggle.SetCommodityGroupInfo(commodityGroupType);
                // The name holds the group type id so that SortItem can parse it.
                groupToggle.name = commodityGroupType.ToString();
                groupToggle.gameObject.SetActive(true);
            }
            else
            {
                groupToggle.gameObject.SetActive(false);
            }          
        }
        commodityGroupGrid.Reposition();
        //选择第一个
        if (_commodityGroupList.Count > 0)
        {
            // After the loop, toggle 0 carries the first type from the manager list.
            _commodityGroupList[0].EnableSelect();
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("without commodityGroup ?");
            }
        }
    }

    /// <summary>
    /// Stores the selected group so that later event-driven refreshes reload it, then rebuilds the
    /// list.
    /// </summary>
    public void UpdateGroupToggle(int type)
    {
        _commodityGroupType = type;
        RefreshCommodityInfo(_commodityGroupType);
    }


    //进入自动选择的界面
    public void TurnDefaultBuySoulGroup()
    {
        // Does not stop at the first match, so every toggle with that type id gets EnableSelect.
        for (int i =0;i< _commodityGroupList.Count;i++)
        {
            int groupId = _commodityGroupList[i].GetCommodityTypeId();
            if (groupId == defaultBuySoulType)
            {
                _commodityGroupList[i].EnableSelect();
            }
        }
    }
    private static int SortItem(Transform a, Transform b)
    {
        // Every child name must parse as an int, or int.Parse throws a FormatException during
        // sorting.
        int idA = int.Parse(a.name);
        int idB = int.Parse(b.name);

        return idA.CompareTo(idB);
    }



}
