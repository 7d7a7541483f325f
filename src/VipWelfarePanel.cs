/*
 * Shows VIP welfare rewards: the reward currently claimable at the top, and a wrap-content list
 * with one entry per VIP level from 1 to VipMaxLv. Awake wires the claim and recharge buttons, the
 * panel's open event, the wrap content's item callbacks, and events from VipWelfareMgr and VipMgr.
 * Opening the panel refreshes the current reward, the list size and the claim button, then resets
 * the scroll. A claim goes through VipWelfareMgr, and its GotRewardEvent then opens the shared
 * reward panel with the manager's RewardList.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class VipWelfarePanel : MonoBehaviour
{
    public UIWrapContent wrapWelfare;
    public VipWelfareRewardItem curReward;
    public UIButton btnRecharge;
    public UIButton btnGetReward;//领取奖励
    public GameObject gettedReward; //已经领取奖励
    public UIScrollView scrollView;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Kept in the same order as wrapWelfare.ItemList: OnInitItemList rebuilds it and OnAddItem
    /// appends to it, so OnUpdateItem can index it by wrapIndex.
    /// </summary>
    private List<VipWelfareRewardItem> _rewardList = new List<VipWelfareRewardItem>();

    void Awake()
    {
        if (btnRecharge == null
            || btnGetReward == null
            || scrollView == null
            || gettedReward == null
            || wrapWelfare == null
            || curReward == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("VipWelfarePanel component not bind!");
            }
        }

        //绑定button的button事件
        EventDelegate.Add(btnGetReward.onClick, OnGetRewardClick);
        EventDelegate.Add(btnRecharge.onClick, OnOpenRecharge);

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanlOpenStart;

        wrapWelfare.onInitializeItem += OnUpdateItem;
        wrapWelfare.OnInitItemList += OnInitItemList;
        wrapWelfare.OnAddItemEvent += OnAddItem;

        GameManager gameMgr = GameManager.Instance;
        //监听VipWelfareMgr数据变化
        VipWelfareMgr welfareMgr = gameMgr.VipWelfareMgr;
        welfareMgr.GotRewardEvent += OnGetReward;
        welfareMgr.CurRewardListChangedEvent += OnCurRewardListChanged;
        welfareMgr.CanGetRewardStateChangedEvent += OnCanGetRewardStateChanged;
        //监听VipMgr数据变化
        VipMgr vipMgr = gameMgr.VipMgr;
        vipMgr.OnVipBaseInfoChangeEvent += OnVipBaseInfoChange;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanlOpenStart;
        }

        if (wrapWelfare != null)
        {
            wrapWelfare.onInitializeItem -= OnUpdateItem;
            wrapWelfare.OnInitItemList -= OnInitItemList;
            wrapWelfare.OnAddItemEvent -= OnAddItem;
        }

        GameManager gameMgr = GameManager.Instance;
        if(gameMgr != null)
        {
            VipWelfareMgr welfareMgr = gameMgr.VipWelfareMgr;
            welfareMgr.GotRewardEvent -= OnGetReward;
            welfareMgr.CurRewardListChangedEvent -= OnCurRewardListChanged;
            welfareMgr.CanGetRewardStateChangedEvent -= OnCanGetRewardStateChanged;
            VipMgr vipMgr = gameMgr.VipMgr;
            vipMgr.OnVipBaseInfoChangeEvent -= OnVipBaseInfoChange;
        }
    }

    //刷新vip显示
    private void OnPanlOpenStart(object param)
    {
        UpdateCurReward();
        UpdateRewardsInfo();
        UpdateCanGetRewardState();
        scrollView.ResetPosition();
    }

    //更新奖励列表
    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Item updates are skipped while the panel is closed, because UpdateRewardsInfo refreshes
        // the list when it opens.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // realIndex starts at 0 but VIP levels in the list start at 1, so realIndex 0 shows the
        // VIP 1 rewards.
        int index = realIndex + 1;
        _rewardList[wrapIndex].SetRewardInfo(index);
    }

    private void OnInitItemList()
    {
        _rewardList.Clear();
        var itemList = wrapWelfare.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform tran = itemList[i];
            VipWelfareRewardItem item = tran.GetComponent<VipWelfareRewardItem>();
            _rewardList.Add(item);
        }
    }

    private void OnAddItem(Transform item)
    {
        VipWelfareRewardItem comp = item.GetComponent<VipWelfareRewardItem>();
        _rewardList.Add(comp);
    }

    private void UpdateRewardsInfo()
    {
        int vipMaxLv = GameManager.Instance.VipMgr.VipMaxLv;

        //刷新下面的列表
        if (wrapWelfare.MaxIndex == vipMaxLv - 1)
        {
            wrapWelfare.ForceUpdateItemList();
        }
        else
        {
            wrapWelfare.MaxIndex = vipMaxLv - 1;
        }
    }

    //领取奖励后
    private void OnGetReward()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UIManager uiManager = UIManager.Instance;
        // The reward panel is filled with VipWelfareMgr's RewardList, the same list shown at the
        // top by UpdateCurReward.
        if (uiManager.OpenPanel(PanelType.RewardPanel, false, null, null))
        {
            OpenClosePanel rewardOcp = uiManager.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel = rewardOcp.GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(GameManager.Instance.VipWelfareMgr.RewardList, null, null, false);
        }
    }

    //显示VIP福利当前领取的奖励
    private void UpdateCurReward()
    {
        curReward.SetRewardInfo(GameManager.Instance.VipWelfareMgr.RewardList);
    }

    //VipWelfareMgr数据变化
    private void OnCurRewardListChanged()
    {
        // This tests only that _openClosePanel exists, not IsOpened, so the top reward is
        // refreshed even while the panel is closed.
        if(!_openClosePanel)
        {
            return;
        }
        UpdateCurReward();
    }

    private void OnCanGetRewardStateChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateCanGetRewardState();
    }

    private void OnVipBaseInfoChange(VipMgr.VipAttributeType vipChangedType)
    {
        // VipAttributeType is tested as bit flags, so only changes that include the Level bit
        // resize the list.
        if (!_openClosePanel.IsOpened || (vipChangedType & VipMgr.VipAttributeType.Level) == 0)
        {
            return;
        }
        UpdateRewardsInfo();
    }
    
    private void UpdateCanGetRewardState()
    {
        VipWelfareMgr vipWelfare = GameManager.Instance.VipWelfareMgr;
        // The claim button and the already-claimed marker are driven by two separate manager
        // flags, CanGetReward and IsGotReward.
        btnGetReward.isEnabled = vipWelfare.CanGetReward;
        gettedReward.SetActive(vipWelfare.IsGotReward);
    }
    
    private void OnGetRewardClick()
    {
        GameManager.Instance.VipWelfareMgr.RequestVipWelfareReward();
    }

    private void OnOpenRecharge()
    {
        // This panel closes only when the recharge window actually opened.
        bool bOpened = AlertMgr.Instance.OpenRechargeSoul(0);
        if (bOpened)
        {
            ClosePanel();
        }
    }

    //关闭界面
    public void ClosePanel()
    {
        MainSceneUIManager uiManager = SceneSingleton<MainSceneUIManager>.Instance;
        // Nothing is closed if no MainSceneUIManager exists in the scene.
        if (uiManager != null)
        {
            uiManager.ClosePanel(PanelType.VipWelfarePanel);
        }
    }
}
