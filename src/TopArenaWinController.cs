/*
 * Drives the sequence of result panels after a top arena battle. Awake subscribes to
 * TopArenaMgr.TopArenaFinishedEvent. OnTopArenaFinished opens this panel, wires each step to the
 * previous panel's open- or close-finished event, then opens the win or lose panel, and either one
 * leads to the battle-times panel. Against a robot that panel can be closed, and closing it opens
 * the score-change panel, whose opening shows the button area. Against a real opponent the button
 * area follows the battle-times panel directly. OpenButtonAreaPanel ends the chain by removing the
 * step subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 切磋战战斗胜利面板状态机
/// 2016/4/27
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaWinController : MonoBehaviour
{
    public MissionWinPanel winPanel;
    public ScoreChangePanel battleTimesPanel;
    public ScoreChangePanel scoreChangePanel;
    public ButtonAreaPanel buttonAreaPanel;
    public List<EventDelegate> BeforePanelOpenEvent;
    public List<EventDelegate> FirstPanelOpenEvent;
    public LosePanel losePanel;
    public float delayOpenTime;

    private OpenClosePanel _selfOpenClosePanel;

    void Awake()
    {
        // On a missing binding Awake returns before subscribing, so this controller never reacts
        // to a finished battle.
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

        TopArenaMgr topArenaMgr = Singleton<GameManager>.Instance.TopArenaMgr;
        topArenaMgr.TopArenaFinishedEvent += OnTopArenaFinished;
    }

    void OnDestroy()
    {
        UnsubscribePanelEvent();

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The GameManager singleton may already be gone when this is destroyed, so the manager
        // subscription is removed only if it still exists.
        if (gameMgr != null)
        {
            gameMgr.TopArenaMgr.TopArenaFinishedEvent -= OnTopArenaFinished;
        }
    }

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

        if (scoreChangePanel != null && scoreChangePanel.OpenClosePanel != null)
        {
            scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }

        if (battleTimesPanel != null && battleTimesPanel.OpenClosePanel != null)
        {
            battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenScoreChangedPanel;
            battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }

        
    }

    private void OnTopArenaFinished(bool isSucess)
    {
        _selfOpenClosePanel.OpenPanel();

        TopArenaMgr topArenaMgr = Singleton<GameManager>.Instance.TopArenaMgr;
        // A match with no opponent is treated as a robot match, and only then is the score panel
        // part of the sequence.
        bool isRobot = !topArenaMgr.HasOpponent;

        if (isSucess)
        {
            // Subscriptions must be in place before the first panel opens, so they are all added
            // first and OpenWinPanel is called last.
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenBattleTimesPanel;
            if (isRobot)
            {
                battleTimesPanel.EnableCloseTrigger = true;
                battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent += OpenScoreChangedPanel;
                scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }
            else
            {
                battleTimesPanel.EnableCloseTrigger = false;
                battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }


            OpenWinPanel();
        }
        else
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenBattleTimesPanel;
            if (isRobot)
            {
                battleTimesPanel.EnableCloseTrigger = true;
                battleTimesPanel.OpenClosePanel.OnCloseFinishedEvent += OpenScoreChangedPanel;
                scoreChangePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }
            else
            {
                battleTimesPanel.EnableCloseTrigger = false;
                battleTimesPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            }


            OpenLosePanel();
        }
    }

    private void OpenWinPanel()
    {
        EventDelegate.Execute(BeforePanelOpenEvent);
        winPanel.ShowAvatar();

        // BeforePanelOpenEvent and the avatar run at once, but the win panel itself opens after
        // delayOpenTime seconds of unscaled time. The lose path has no delay and runs no
        // BeforePanelOpenEvent.
        Singleton<TimerEventMgr>.Instance.Add(delayOpenTime, winPanel.OpenClosePanel.OpenPanel, TimeType.Unscaled);
    }

    private void OpenLosePanel()
    {
        losePanel.ShowAvatar();

        losePanel.OpenClosePanel.OpenPanel();
    }

    private void OpenBattleTimesPanel()
    {
        TopArenaMgr topArenaMgr = Singleton<GameManager>.Instance.TopArenaMgr;
        TopArenaMgr.BattleTimes curTimes = topArenaMgr.GetCurBattleTimes();
        // Wins and losses are formatted into one string, which is then wrapped in a second text as
        // the left-hand description. The change value is 0.
        string desc = string.Format(LanUtil.GetLanStr(104522), curTimes.win, curTimes.lose);
        string leftDesc = string.Format(LanUtil.GetLanStr(104515), desc);
        battleTimesPanel.SetScoreChange(leftDesc, 0);
        battleTimesPanel.OpenClosePanel.OpenPanel();
    }
    
    private void OpenScoreChangedPanel()
    {
        EventDelegate.Execute(FirstPanelOpenEvent);
        TopArenaMgr topArenaMgr = Singleton<GameManager>.Instance.TopArenaMgr;
        int curScore = topArenaMgr.CurScore;
        // Example: PreScore 1200 and CurScore 1235 give a change of 35, shown next to the current
        // score.
        int scoreChange = curScore - topArenaMgr.PreScore;

        string leftDesc = string.Format(LanUtil.GetLanStr(104513), curScore);
        scoreChangePanel.SetScoreChange(leftDesc, scoreChange);
        scoreChangePanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        buttonAreaPanel.SetButtons(false, true, SystemType.TopArena);
        buttonAreaPanel.OpenClosePanel.OpenPanel();

        // Removing the step handlers here means the next battle starts with only the subscriptions
        // it adds itself.
        UnsubscribePanelEvent();
    }
}
