/*
 * Drives the result panels after a warriors battle. On WarriorsMgr.BattleFinishedEvent it opens
 * itself, wires each step to a panel's open- or close-finished event, then opens the win or lose
 * panel, and both lead to the battle-times panel. Against a real opponent, the battle-times
 * panel's opening leads to the finish buttons. Against a robot, closing the battle-times panel
 * opens the score-change panel. In the pre-season with the daily win-times reward already
 * received, closing that panel opens a reward panel whose opening shows the finish buttons;
 * otherwise the score panel's opening does. OpenFinishBattlePanel removes the step subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 勇士大会战斗胜利面板状态机
/// 2016/5/3
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class WarriorsWinController : MonoBehaviour
{
    public MissionWinPanel winPanel;
    public ScoreChangePanel battleTimesPanel;
    public ScoreChangePanel scoreChangePanel;
    public ButtonAreaPanel buttonAreaPanel;
    public RewardItemPanel rewardItemPanel;
    public LosePanel losePanel;
    public float delayOpenTime;
    /// <summary>
    /// Run in OpenWinPanel before the win panel's avatar is shown, so only the win path runs it.
    /// </summary>
    public List<EventDelegate> BeforePanelOpenEvent;
    /// <summary>
    /// Run when the score-change panel is about to open, which happens only in robot matches.
    /// </summary>
    public List<EventDelegate> FirstPanelOpenEvent;

    private OpenClosePanel _selfOpenClosePanel;

    void Awake()
    {
        // A missing binding makes Awake return before subscribing, so finished battles are then
        // ignored.
        if (winPanel == null
            || buttonAreaPanel == null
            || losePanel == null
            || battleTimesPanel == null
            || scoreChangePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        WarriorsMgr warriorsMgr = Singleton<GameManager>.Instance.WarriorsMgr;
        warriorsMgr.BattleFinishedEvent += OnWarriorsFinished;
    }

    void OnDestroy()
    {
        UnsubscribePanelEvent();

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.WarriorsMgr.BattleFinishedEvent -= OnWarriorsFinished;
        }
    }

    /// <summary>
    /// Removes every handler that either branch of OnWarriorsFinished may add, whichever path was
    /// taken.
    /// </summary>
    private void UnsubscribePanelEvent()
    {
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenBattleTimesPanel;
        }

        if (losePanel != null)
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenBattleTimesPanel;
        }

        if (battleTimesPanel != null && battleTimesPanel.OpenClosePanel != null)
        {
            battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenScoreChangedPanel;
            battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFinishBattlePanel;
        }

        if (scoreChangePanel != null && scoreChangePanel.OpenClosePanel != null)
        {
            scoreChangePanel.OpenClosePanel.OnCloseFinishedEvent -= OpenSingleReward;
            scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFinishBattlePanel;
        }

        if (rewardItemPanel != null && rewardItemPanel.OpenClosePanel != null)
        {
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFinishBattlePanel;
        }
    }

    private void OnWarriorsFinished(bool isSucess)
    {
        _selfOpenClosePanel.OpenPanel();

        WarriorsMgr warriorsMgr = Singleton<GameManager>.Instance.WarriorsMgr;
        // A match with no opponent counts as a robot match, the only case that shows the score and
        // reward panels.
        bool isRobot = !warriorsMgr.HasOpponent;

        if (isSucess)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenBattleTimesPanel;
            if (isRobot)
            {
                battleTimesPanel.EnableCloseTrigger = true;
                battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent += OpenScoreChangedPanel;
                WarriorsMgr warriorsMg = Singleton<GameManager>.Instance.WarriorsMgr;
                WarriorsMgr.TimeSlot currentTime = warriorsMg.CurrentSeason;
                bool isReceivedDailyWinTime = warriorsMg.IsReceivedDailyWinTimesReward; // 先拿到信息再做判断，因为IsReceivedDailyWinTimesReward会更新
                // Both conditions are needed for the extra reward step. The score panel then gets
                // a close trigger, because the reward panel follows its closing instead of its
                // opening.
                if (isReceivedDailyWinTime && currentTime == WarriorsMgr.TimeSlot.PreseasonGames)
                {
                    scoreChangePanel.EnableCloseTrigger = true;
                    scoreChangePanel.OpenClosePanel.OnCloseFinishedEvent += OpenSingleReward;
                    rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
                }
                else
                {
                    scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
                }
            }
            else
            {
                battleTimesPanel.EnableCloseTrigger = false;
                battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
            }

            // All handlers are in place before the first panel opens.
            OpenWinPanel();
        }
        else
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenBattleTimesPanel;
            // The lose branch wires the same steps as the win branch; only the first panel
            // differs.
            if (isRobot)
            {
                battleTimesPanel.EnableCloseTrigger = true;
                battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent += OpenScoreChangedPanel;
                WarriorsMgr warriorsMg = Singleton<GameManager>.Instance.WarriorsMgr;
                WarriorsMgr.TimeSlot currentTime = warriorsMg.CurrentSeason;
                bool isReceivedDailyWinTime = warriorsMg.IsReceivedDailyWinTimesReward;
                if (isReceivedDailyWinTime && currentTime == WarriorsMgr.TimeSlot.PreseasonGames)
                {
                    scoreChangePanel.EnableCloseTrigger = true;
                    scoreChangePanel.OpenClosePanel.OnCloseFinishedEvent += OpenSingleReward;
                    rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
                }
                else
                {
                    scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
                }
            }
            else
            {
                battleTimesPanel.EnableCloseTrigger = false;
                battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
            }

            OpenLosePanel();
        }
    }

    private void OpenWinPanel()
    {
        EventDelegate.Execute(BeforePanelOpenEvent);
        winPanel.ShowAvatar();

        // The win panel opens after delayOpenTime seconds of unscaled time, while the lose panel
        // opens at once.
        Singleton<TimerEventMgr>.Instance.Add(delayOpenTime, winPanel.OpenClosePanel.OpenPanel, TimeType.Unscaled);
    }

    private void OpenLosePanel()
    {
        losePanel.ShowAvatar();
        losePanel.OpenClosePanel.OpenPanel();
    }

    private void OpenBattleTimesPanel()
    {
        WarriorsMgr warriorsMgr = Singleton<GameManager>.Instance.WarriorsMgr;
        WarriorsMgr.BattleTimes curTimes = warriorsMgr.GetCurBattleTimes();
        string desc = string.Format(LanUtil.GetLanStr(104522), curTimes.win, curTimes.lose);
        // The wins-and-losses text is used directly as the left description, with a change value
        // of 0.
        battleTimesPanel.SetScoreChange(desc, 0);
        battleTimesPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenScoreChangedPanel()
    {
        EventDelegate.Execute(FirstPanelOpenEvent);

        WarriorsMgr warriorsMgr = Singleton<GameManager>.Instance.WarriorsMgr;
        int curScore = warriorsMgr.CurScore;
        int scoreChange = curScore - warriorsMgr.PreScore;
        // The left text is just the current score as a number; the panel gets the difference from
        // PreScore separately.
        string leftDesc = curScore.ToString();

        scoreChangePanel.SetScoreChange(leftDesc, scoreChange);
        scoreChangePanel.OpenClosePanel.OpenPanel();
    }

    private void OpenSingleReward()
    {

        WarriorsMgr warriorsMgr = Singleton<GameManager>.Instance.WarriorsMgr;
        int curScore = warriorsMgr.CurScore;
        int scoreChange = curScore - warriorsMgr.PreScore;

        List<ItemInfo> rewardList = null;
        // A positive score change selects the win rewards, and zero or a loss selects the fail
        // rewards. Example: PreScore 1000 and CurScore 1000 give 0, so FailRewardList is shown.
        if (scoreChange > 0)
        {
            rewardList = warriorsMgr.WinRewardList;
        }
        else
        {
            rewardList = warriorsMgr.FailRewardList;
        }

        rewardItemPanel.SetReward(rewardList);
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenFinishBattlePanel()
    {
        buttonAreaPanel.SetButtons(false, true, SystemType.Warriors);
        buttonAreaPanel.OpenClosePanel.OpenPanel();

        // Unsubscribing here ends the chain, so the next battle's wiring starts from none.
        UnsubscribePanelEvent();
    }
}
