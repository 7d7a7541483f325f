/*
 * Drives the story level battle panel: each open, and each change of the current level, refreshes
 * the level details shown by StoryLevelInfo, the sweep ticket count and the sweep buttons. Sweeps
 * are requested through MissionMgr; when tickets run short, the requested count is kept in
 * _sweepCount so a confirmed retry can ask again with the second argument set to true. Finished
 * sweeps open a reward panel that depends on how many runs were swept.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class StoryLevelBattle : MonoBehaviour
{
    public StoryLevelInfo storyLevelInfo;

    public UILabel sweepTicketsCount;
    public UIButton onceSweepBtn;
    public UIButton mutiplySweepBtn;

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Sweep counts; hundredCleanLevel is also the count that OnSweepLevelFinish treats as a
    /// hundred-run sweep.
    /// </summary>
    public int oneCleanLevel = 1;
    public int mutiplyCleanLevel = 10;
    public int hundredCleanLevel = 100;

    /// <summary>
    /// Holds the count of the last sweep that passed the star and health checks, for AlertSweep.
    /// </summary>
    private int _sweepCount;

    #region Unity Events

    private void Awake()
    {
        if (storyLevelInfo == null || sweepTicketsCount == null || onceSweepBtn == null || mutiplySweepBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("StoryLevelPanel bind error");
            }
            // Returning here skips every subscription, so the panel stays blank; OnDestroy's later
            // removals of handlers that were never added have no effect.
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        GameManager gameMgr = GameManager.Instance;
        gameMgr.Mission.OnLevelCleanedEvent += OnSweepLevelFinish;
        gameMgr.Mission.OnSweepOpenEvent += OnSweepOpen;
        gameMgr.Mission.OnCurLevelChangedEvent += OnCurLevelChanged;
        gameMgr.Mission.OnRewardMultiplyChangeEvent += OnRewardMultiplyChange;
        gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.Mission.OnLevelCleanedEvent -= OnSweepLevelFinish;
            gameMgr.Mission.OnSweepOpenEvent -= OnSweepOpen;
            gameMgr.Mission.OnCurLevelChangedEvent -= OnCurLevelChanged;
            gameMgr.Mission.OnRewardMultiplyChangeEvent -= OnRewardMultiplyChange;
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }
    }
    #endregion

    private void OnPanelOpenStart(object param)
    {
        UpdateStoryLevelInfo();
    }

    private void UpdateStoryLevelInfo()
    {
        OnRewardMultiplyChange();
        UpdateSweepTickets();
        // OnSweepOpen has no open check, so it toggles the buttons even on event calls that come
        // while the panel is closed.
        OnSweepOpen();
    }

    private void OnCurLevelChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateStoryLevelInfo();
    }

    private void OnRewardMultiplyChange()
    {
        if (!_openClosePanel.IsOpened)
            return;

        MissionMgr ms = GameManager.Instance.Mission;
        storyLevelInfo.UpdateStroyLevelInfo(ms.CurLevel, ms.Difficulty);
    }

    private void OnSweepOpen()
    {
        MissionMgr missonMgr = GameManager.Instance.Mission;
        onceSweepBtn.gameObject.SetActive(missonMgr.IsSweepOpen);
        mutiplySweepBtn.gameObject.SetActive(missonMgr.IsSweepOpen);
    }

    private void OnItemInfoChanged(ItemInfo info, int oldCount)
    {
        if (!_openClosePanel.IsOpened)
            return;
        // Only changes to the sweep ticket item refresh the count label.
        if (info.ItemId == MissionMgr.SweepTicketId)
        {
            UpdateSweepTickets();
        }
    }

    private void UpdateSweepTickets()
    {
        sweepTicketsCount.text = string.Format(LanUtil.GetLanStr(StaticLanguageID.Common_2513), MissionMgr.SweepTickeCount);
    }

    private void OnSweepLevelFinish(int count)
    {
        // A finished run count equal to hundredCleanLevel (100 by default) shows
        // MissionMgr.HundredSweepRewardList in RewardPanel; any other count opens the mission
        // clean reward panel.
        if (count == hundredCleanLevel)
        {
            MissionMgr ms = GameManager.Instance.Mission;
            UIManager uiMgr = Singleton<UIManager>.Instance;
            // The reward list is filled only when the panel opens and carries a RewardPanel.
            if (uiMgr.OpenPanel(PanelType.RewardPanel))
            {
                OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
                if (panel != null)
                {
                    RewardPanel reward = panel.GetComponent<RewardPanel>();
                    reward.UpdateReward(ms.HundredSweepRewardList, null, null, true);
                }
            }
        }
        else
        {
            Singleton<UIManager>.Instance.OpenPanel(PanelType.MissionCleanRewardPanel, false, SystemType.Levels);
        }
    }

    public void OnSweepLevel(int times)
    {
        AlertMgr alertMgr = AlertMgr.Instance;

        // SweepNeed from global setting 1 is the least number of earned stars the current level
        // needs before it can be swept.
        int starNumLimit = ConfigManager.Instance.GlobalSetting.GetConfigById(1).SweepNeed;
        MissionMgr ms = GameManager.Instance.Mission;

        ClearanceInfo clearance = ms.GetCurLevelClearInfo();
        // A level with no clearance info counts as having no stars.
        if (clearance == null || clearance.GetEvaluateStars().Count < starNumLimit)
        {
            alertMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(StaticLanguageID.Common_3801), starNumLimit));
            return;
        }

        GameManager gameMgr = GameManager.Instance;
        // Health needed grows with the run count: 10 runs at a cost of 6 need 60.
        int sweepNeedHp = times * gameMgr.Mission.DifficultyConfig.Cost;
        if (gameMgr.MainPlayer.PlayerInfo.Health < sweepNeedHp)
        {
            alertMgr.NoticeExchangeHealth();
        }
        else
        {
            _sweepCount = times;
            // The false argument makes the first request; when tickets are short, AlertSweep
            // repeats it with true after the player agrees.
            SweepResult sweepResult = ms.ReqCleanLevel(times, false);
            if (sweepResult == SweepResult.SweepTicketNotEnough)
            {
                int ticketNum = MissionMgr.SweepTickeCount;
                string content = string.Format(LanUtil.GetLanStr(StaticLanguageID.Common_3813),
                                                            ticketNum,
                                                            times - ticketNum);
                alertMgr.OpenYesOrNoPanel(content, AlertSweep);
            }
            else if (sweepResult == SweepResult.VipLvLess)
            {
                int needLv = gameMgr.VipMgr.GetVipInfo(PrivilegeID.HundredSweep).NeedLv;
                alertMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(StaticLanguageID.Common_4848), needLv));
            }
        }
    }

    private void AlertSweep(bool yesOrNo)
    {
        if (yesOrNo)
        {
            // A soul shortfall on the retry leads to the soul recharge notice; any other result
            // shows nothing here.
            SweepResult result = GameManager.Instance.Mission.ReqCleanLevel(_sweepCount, true);
            if(result == SweepResult.SoulNotEnough)
            {
                AlertMgr.Instance.NoticeRechargeSoul();
            }
        }
    }
}
