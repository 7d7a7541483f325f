/*
 * Shows the advanced trial panel: reward icons, star count and remaining entry times for the trial
 * that AdvanceTrialMgr marks as current. Awake collects the reward icons and star sprites already
 * placed under the two grids and subscribes to the panel-open event and the manager's
 * times-changed event. Each time the panel starts opening, rewards, stars and times are refreshed
 * from the current trial's config. Times changes that arrive while the panel is closed are
 * skipped, since the next open refreshes everything. OnDestroy removes both subscriptions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 高级副本面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class AdvanceTrialBattle : MonoBehaviour
{
    public UIGrid rewardGrid;           //奖励检点网格
    public UIGrid starGrid;             //星数节点
    public UILabel labelLeftTimes;      //剩余进入次数

    /// <summary>
    /// Clone source for extra reward icons: the first ItemIconInfo found under rewardGrid in Awake.
    /// </summary>
    private ItemIconInfo _rewardIcon;           //奖励节点样本
    private OpenClosePanel _openClosePanel;     //面板开闭状态
    private List<UISprite> _starList = new List<UISprite>();            //星星节点列表
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();  //奖励节点列表
    
    //=========Callback==============================================
    public void Awake()
    {
	    // A missing binding only logs a warning in debug builds; Awake carries on either way.
	    if(rewardGrid == null || labelLeftTimes == null || starGrid == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("AdvanceTrialBattle bind error!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        //获取奖品节点样本
        rewardGrid.GetComponentsInChildren(_rewardList);
        // The template also stays in _rewardList as slot 0, so it shows the first reward itself
        // rather than being kept hidden.
        _rewardIcon = _rewardList[0];

        //获取星节点列表
        starGrid.GetComponentsInChildren(_starList);

        AdvanceTrialMgr advanceTrialMgr = GameManager.Instance.AdvanceTrialMgr;
        // Refreshes the times label while the panel is open; removed again in OnDestroy.
        advanceTrialMgr.LeftFightTimesChangedEvent += OnLeftFightTimesChanged;
    }

    private void OnDestroy()
    {
        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
        // GameManager.Instance may already be gone during teardown, so the unsubscribe is guarded.
        if(GameManager.Instance !=  null)
        {
            GameManager.Instance.AdvanceTrialMgr.LeftFightTimesChangedEvent -= OnLeftFightTimesChanged;
        }
    }

    /// <summary>
    /// 初始化显示数据
    /// </summary>
    private void OnPanelOpenStart(object param)
    {
        // Runs on every open, so the display always follows whatever trial is current at that
        // moment.
        UpdateReward();
        UpdateStar();
        UpdateFightTimes();
    }

    private void OnLeftFightTimesChanged()
    {
        // Changes that arrive while closed are dropped; OnPanelOpenStart redraws the label on the
        // next open.
        if(_openClosePanel.IsOpened == false)
        {
            return;
        }
        UpdateFightTimes();
    }

    private void UpdateFightTimes()
    {
        int leftFightTimes = GameManager.Instance.AdvanceTrialMgr.LeftFightTimes;
        // The total shown is the setting's DefaultTicket, not a per-trial value.
        int totalTimes = AdvanceTrialMgr.GetAdvanceTrialSetting().DefaultTicket;
        labelLeftTimes.text = string.Format(LanUtil.GetLanStr(2519), leftFightTimes, totalTimes);
    }
    /// <summary>
    /// 显示星级信息
    /// </summary>
    private void UpdateStar()
    {
        AdvanceTrialMgr advanceTrialMgr = GameManager.Instance.AdvanceTrialMgr;
        AdvanceTrialLevelConfig levelConfig = AdvanceTrialMgr.GetAdvanceTrialConfig(advanceTrialMgr.CurAdvanceTrialId);

        int rewardStars = levelConfig.RewardStars;
        int bosStarCount = _starList.Count;
        // When the config asks for more stars than there are sprites, the method returns early and
        // the stars keep their previous state.
        if (rewardStars > bosStarCount)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid RewardStars:{0} bigger than _starList count:{1}", rewardStars, bosStarCount));
            }
            return;
        }
        //星级显示
        for(int i =0;i < _starList.Count;i++)
        {
            // For RewardStars 3 and five sprites, sprites 0–2 are shown and 3–4 hidden.
            _starList[i].gameObject.SetActive(i < levelConfig.RewardStars);
        }
        starGrid.Reposition();
    }

    private void UpdateReward()
    {
        AdvanceTrialMgr advanceTrialMgr = GameManager.Instance.AdvanceTrialMgr;
        AdvanceTrialLevelConfig levelConfig = AdvanceTrialMgr.GetAdvanceTrialConfig(advanceTrialMgr.CurAdvanceTrialId);

        ItemIconInfo rewardIcon;
        RewardItem[] rewards = levelConfig.RewardItemId;
        int rewardCount = rewards.Length;
        int i = 0;
        //获取或者创建奖励节点
        for (; i < rewardCount; i++)
        {
            // Existing icons are reused first; new ones are cloned only when the config has more
            // rewards than the list holds.
            if (i < _rewardList.Count)
            {
                rewardIcon = _rewardList[i];
            }
            else
            {
                Transform trans = _rewardIcon.transform;
                // The clone starts at the template's world position and rotation.
                rewardIcon = UnityEngine.Object.Instantiate(_rewardIcon, trans.position, trans.rotation) as ItemIconInfo;
                rewardIcon.transform.parent = trans.parent;
                // After reparenting, localScale is copied from the template so clones match it in
                // size.
                rewardIcon.transform.localScale = trans.localScale;
                _rewardList.Add(rewardIcon);
            }
            //激活节点
            rewardIcon.gameObject.SetActive(true);
            rewardIcon.SetItem(rewards[i].itemId, rewards[i].itemCount, null, 0);
        }

        // 隐藏节点
        rewardCount = _rewardList.Count;
        // i carries on from the reward count, so only the surplus icons are hidden. With 5 icons
        // and 2 rewards, icons 2–4 are deactivated and kept for later reuse.
        for (; i < rewardCount; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        //网格更新
        rewardGrid.Reposition();
    }

    //===============================================================
}
