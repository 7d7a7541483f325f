/*
 * Shows the limit arena result screen when the arena manager reports a finish, chaining panels
 * through their open and close callbacks. On a win, the win panel opens after delayOpenTime of
 * unscaled time. When it finishes opening, FirstPanelOpenEvent runs and either the max-win-times
 * history panel opens, whose close callback then opens the reward panel, or the reward panel opens
 * directly. The reward panel's open callback opens the button area. On a loss, the lose and
 * increase panels open together, and the lose panel's open callback opens the button area.
 * _isMaxWinTimesChanged is set by a separate manager event, so it only has an effect if that event
 * arrives before the finish event.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class LimitArenaWinController : MonoBehaviour
{
    public MissionWinPanel winPanel;
    public RankingHistoryPanel maxWinTimesHistoryPanel;
    public RewardItemPanel rewardItemPanel;
    public ButtonAreaPanel buttonAreaPanel;
    /// <summary>
    /// Run by OpenWinPanel before the delayed win panel open is scheduled.
    /// </summary>
    public System.Collections.Generic.List<EventDelegate> BeforePanelOpenEvent;
    /// <summary>
    /// Run once the win panel has finished opening, before the history or reward panel is chosen.
    /// </summary>
    public System.Collections.Generic.List<EventDelegate> FirstPanelOpenEvent;
    public LosePanel losePanel;
    public IncreaseApproachPanel increasePanel;
    /// <summary>
    /// Seconds on the unscaled clock between the finish event and the win panel opening, so a
    /// paused timescale does not stretch it.
    /// </summary>
    public float delayOpenTime;

    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Set only when the current best win count exceeds the previous one. It is cleared when the
    /// button area opens, so the next result starts fresh.
    /// </summary>
    private bool _isMaxWinTimesChanged;

    void Awake()
    {
        // Only these three references are checked. If any is null, the controller never subscribes
        // and never reacts to arena results.
        if (maxWinTimesHistoryPanel == null || rewardItemPanel == null || buttonAreaPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        LimitArenaMgr limitArenaMgr = Singleton<GameManager>.Instance.LimitArenaMgr;
        limitArenaMgr.OnLimitArenaFinishedEvent += OnLimitArenaFinished;
        limitArenaMgr.OnMaxWinTimesChangedEvent += OnMaxWinTimesChanged;
    }

    void OnDestroy()
    {
        // Panel callbacks are removed first, so panels that outlive this controller do not call
        // back into it.
        UnsubscribePanelEvent();
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The game manager may already be gone during teardown, in which case there is nothing to
        // unsubscribe from.
        if (gameMgr != null)
        {
            LimitArenaMgr limitArenaMgr = Singleton<GameManager>.Instance.LimitArenaMgr;
            limitArenaMgr.OnLimitArenaFinishedEvent -= OnLimitArenaFinished;
            limitArenaMgr.OnMaxWinTimesChangedEvent -= OnMaxWinTimesChanged;
        }
    }

    /// <summary>
    /// Removing a handler that was never added does nothing for C# events, so this runs safely both
    /// at the end of a result chain and on destroy.
    /// </summary>
    private void UnsubscribePanelEvent()
    {
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFirstPanel;
        }

        if (maxWinTimesHistoryPanel != null && maxWinTimesHistoryPanel.OpenClosePanel != null)
        {
            maxWinTimesHistoryPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenRewardItemPanel;
        }

        if (rewardItemPanel != null && rewardItemPanel.OpenClosePanel != null)
        {
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }

        if (losePanel != null)
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
    }

    private void OnLimitArenaFinished(bool isSucess)
    {
        _selfOpenClosePanel.OpenPanel();

        GameManager gameMgr = Singleton<GameManager>.Instance;

        if (isSucess)
        {
            // Handlers are added per result and removed in OpenButtonAreaPanel. As long as each
            // chain reaches the button area, repeated results do not stack duplicate handlers.
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFirstPanel;
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            if (_isMaxWinTimesChanged)
            {

                // The reward panel waits until the player closes the history panel, which is made
                // closable here.
                maxWinTimesHistoryPanel.OpenClosePanel.OnCloseFinishedEvent += OpenRewardItemPanel;

                maxWinTimesHistoryPanel.EnableCloseTrigger = true;
            }

            OpenWinPanel();
        }
        else
        {
            losePanel.ShowAvatar();
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            losePanel.OpenClosePanel.OpenPanel();
            increasePanel.OpenClosePanel.OpenPanel();
        }
    }

    private void OnMaxWinTimesChanged()
    {
        LimitArenaMgr limitArenaMgr = Singleton<GameManager>.Instance.LimitArenaMgr;
        // Example: previous 5 and current 7 sets the flag. Equal counts leave it unchanged, so a
        // tie never shows the history panel.
        if (limitArenaMgr.CurMaxWinTimes > limitArenaMgr.PreMaxWinTimes)
        {
            _isMaxWinTimesChanged = true;
        }
    }

    private void OpenWinPanel()
    {
        EventDelegate.Execute(BeforePanelOpenEvent);
        winPanel.ShowAvatar();
        // The open is deferred through the timer manager. The callbacks wired in
        // OnLimitArenaFinished fire when that deferred open finishes.
        Singleton<TimerEventMgr>.Instance.Add(delayOpenTime, winPanel.OpenClosePanel.OpenPanel, TimeType.Unscaled);
    }

    private void OpenFirstPanel()
    {
        EventDelegate.Execute(FirstPanelOpenEvent);

        if (_isMaxWinTimesChanged)
        {
            // The history panel is filled with the new best count before it opens.
            int curMaxTimes = Singleton<GameManager>.Instance.LimitArenaMgr.CurMaxWinTimes;
            maxWinTimesHistoryPanel.SetRankingHistory(curMaxTimes, LanUtil.GetLanStr(6715));
            maxWinTimesHistoryPanel.OpenClosePanel.OpenPanel();
        }
        else
        {
            OpenRewardItemPanel();
        }
    }

    private void OpenRewardItemPanel()
    {
        System.Collections.Generic.List<ItemInfo> reward = Singleton<GameManager>.Instance.LimitArenaMgr.BattleRewards;

        rewardItemPanel.SetReward(reward);
        // The player cannot close the reward panel here. The chain continues from its
        // open-finished callback instead.
        rewardItemPanel.EnableCloseTrigger = false;
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        // Screen recording stops when the final buttons appear, on both the win and loss paths.
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(btnEnabled: false, okBtnEnabled: true, SystemType.LimitArena, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();

        // The flag is reset and every panel handler removed, so a later arena result rebuilds the
        // chain from scratch.
        _isMaxWinTimesChanged = false;
        UnsubscribePanelEvent();
    }
}
