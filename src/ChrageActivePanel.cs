/*
 * Shows a recharge activity panel. When it opens, it also opens a linked activity panel, sets its
 * role text and fills a pooled grid of reward rows from the activity manager's list. While open,
 * it keeps a countdown label current from the manager's tick. A purchase of the matching commodity
 * type pops up the shared reward panel, and the manager's close event shows a tip and closes this
 * panel. The open-start and manager handlers added in Awake are removed again in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChrageActivePanel : MonoBehaviour {

    public ChrageActiveItem templateReward;
    public UIGrid growthCardGrid;
    public UIButton closeBtn;
    public UILabel roleLabel;
    public UILabel timeLabel;

    private OpenClosePanel _openClosePanel;

    public OpenClosePanel rechargeActivityPanel;

    /// <summary>
    /// Pool of instantiated reward rows, reused across rebuilds; rows are hidden rather than
    /// destroyed when the list shrinks.
    /// </summary>
    private List<ChrageActiveItem> _rewardList = new List<ChrageActiveItem>();
    void Awake()
    {
        // A missing binding is only reported, and only in debug builds; the setup below still
        // runs.
        if (templateReward == null || growthCardGrid == null || closeBtn == null || roleLabel == null || timeLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("ChrageActivePanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The reward list rebuild is wired straight to the manager's change event, so it also runs
        // while the panel is closed.
        gameMgr.chrageActiveMgr.IsCanChrageActiveChage += UpdateRewardList;
        gameMgr.RechargeMgr.OnPurchaseCommodityEvent += OnPurchaseCommodity;
        gameMgr.chrageActiveMgr.TickEvent += UpDateTime;
        gameMgr.chrageActiveMgr.ClosePanelEvent += SendTips;

        EventDelegate.Add(closeBtn.onClick, ClosePanel);
    }

    /// <summary>
    /// Runs each time the panel starts opening: the linked activity panel is opened first, then the
    /// role label and reward grid are refreshed.
    /// </summary>
    private void OnOpenStart(object param)
    {
        rechargeActivityPanel.OpenPanel();
        UpdatePanel();
        UpdateRewardList();
    }

    private void UpDateTime()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        // The manager ticks regardless of visibility; the label is only written while this panel
        // is open.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        timeLabel.text = string.Format(gameMgr.chrageActiveMgr.OpenLeftTime.TimeToString4());
    }

    /// <summary>
    /// Only purchases of the recharge-activity commodity type made while the panel is open lead to
    /// a reward popup.
    /// </summary>
    private void OnPurchaseCommodity(int commodityId, CommodityType commodityType, int purchasedTimes)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        if (commodityType != CommodityType.RechrageAvtive)
        {
            return;
        }

        ShowPurchaseReward(commodityId);
    }

    private void ShowPurchaseReward(int commodityId)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        RechargeMgr rechargeMgr = gameMgr.RechargeMgr;

        // The commodity type is read again from the recharge config for this id, so the popup
        // shows only when that config agrees with the event's type.
        RechargeBaseInfo rechargeCfg = rechargeMgr.GetRechargeBaseInfo(commodityId);
        CommodityType purchaseType = (CommodityType)rechargeCfg.CommodityType;

        if (purchaseType == CommodityType.RechrageAvtive)
        {
            ShowReward(rechargeCfg.GetBaseReward());
        }
    }

    private void ShowReward(List<ItemInfo> rewardList)
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;

        // The reward list is passed on only if the UI manager reports that it opened the reward
        // panel.
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            OpenClosePanel rewardOpenClosePanel = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel = rewardOpenClosePanel.GetComponent<RewardPanel>();

            rewardPanel.UpdateReward(rewardList);
        }
    }

    /// <summary>
    /// Brings the grid in line with the manager's current list by reusing pooled rows by index and
    /// cloning the template for any extra. Example: with 5 pooled rows and 3 configs, rows 0 to 2
    /// are refilled and shown and rows 3 and 4 are hidden; with 2 pooled rows and 3 configs, one
    /// clone is added.
    /// </summary>
    private void UpdateRewardList()
    {

        GameManager gameMgr = Singleton<GameManager>.Instance;

        List<ChargeActive> rewardCfgList = gameMgr.chrageActiveMgr.ChrageActiveList;

        int i = 0;
        for (; i < rewardCfgList.Count; i++)
        {
            ChargeActive rewardItemCfg = rewardCfgList[i];
            ChrageActiveItem itemRaward;
            if (i < _rewardList.Count)
            {
                itemRaward = _rewardList[i];
            }
            else
            {
                Transform itemTransform = templateReward.transform;
                // Clones start at the template's world position and rotation; the local scale is
                // set from the template after reparenting under the grid.
                itemRaward = GameObject.Instantiate(templateReward, itemTransform.position, itemTransform.rotation) as ChrageActiveItem;
                itemRaward.transform.parent = growthCardGrid.transform;
                itemRaward.transform.localScale = itemTransform.localScale;
                _rewardList.Add(itemRaward);
            }
            itemRaward.InitItemInfo(rewardItemCfg);
            itemRaward.gameObject.SetActive(true);
        }

        // i continues from the first loop, so this hides only the pooled rows beyond the current
        // list length.
        for (int count = _rewardList.Count; i < count; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        // Repositioning runs after every row's active state has been set.
        growthCardGrid.Reposition();

    }

    private void UpdatePanel()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        roleLabel.text = LanUtil.GetLanStr(2709);
    }

    /// <summary>
    /// Closing goes through the main scene UI manager by panel type; nothing happens when the panel
    /// is not open or no manager instance exists.
    /// </summary>
    public void ClosePanel()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        MainSceneUIManager uiMgrMainScene = MainSceneUIManager.Instance;

        if (uiMgrMainScene != null)
        {
            uiMgrMainScene.ClosePanel(PanelType.ChrageActivePanel);
        }


    }

    /// <summary>
    /// Handler for the manager's close event: while open, it shows a tip text and then closes the
    /// panel the same way ClosePanel does.
    /// </summary>
    public void SendTips()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4373));
        MainSceneUIManager uiMgrMainScene = MainSceneUIManager.Instance;

        if (uiMgrMainScene != null)
        {
            uiMgrMainScene.ClosePanel(PanelType.ChrageActivePanel);
        }
    }

    /// <summary>
    /// Unsubscribes from the open event and, when the game manager still exists, from the four
    /// manager events, so they no longer call into a destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.chrageActiveMgr.TickEvent -= UpDateTime;
            gameMgr.chrageActiveMgr.IsCanChrageActiveChage -= UpdateRewardList;
            gameMgr.chrageActiveMgr.ClosePanelEvent -= SendTips;
            gameMgr.RechargeMgr.OnPurchaseCommodityEvent -= OnPurchaseCommodity;
        }
    }
}
