/*
 * Shows and hides the multi-battle HUD panels in step with the level lifecycle. Awake subscribes
 * to LevelManager's start and finish events. A level start opens the HP bars and the two skeleton
 * skill bubbles, then schedules an unscaled timer that opens the opponent-changed panel after
 * openDelay seconds, but only if the arena or butterfly manager reports a change. A level finish
 * cancels that timer and closes every panel, including two panels owned by UIManager. OnDestroy
 * unsubscribes and cancels the timer, and FindEffect looks up a skill id in effectList.
 */
using UnityEngine;

public class MultipleBattleHudManager : SceneSingleton<MultipleBattleHudManager>
{
    #region Members

    /// <summary>
    /// Searched linearly by FindEffect; when several entries share an id, the first one wins.
    /// </summary>
    public PassiveSkillEffect[] effectList;
    public OpenClosePanel playerHpBarPanel;
    public OpenClosePanel bossHpBarPanel;
    public OpenClosePanel opponentChangedPanel;
    public OpenClosePanel selfSkeletonSkillBubble;
    public OpenClosePanel enemySkeletonSkillBubble;
    /// <summary>
    /// Measured in unscaled time, so pausing or slowing game time does not delay the
    /// opponent-changed check.
    /// </summary>
    public float openDelay = 7f;

    /// <summary>
    /// Set by OnLevelStart and cleared only by CancelOpenTimer, so it can still hold a timer that
    /// has already fired.
    /// </summary>
    private TimerEvent _openTimer;

    #endregion

    #region Mono

    protected override void Awake()
    {
        base.Awake();
        // A missing binding is only logged, and only in debug builds; execution continues.
        if (playerHpBarPanel == null || bossHpBarPanel == null || opponentChangedPanel == null
            || selfSkeletonSkillBubble == null || enemySkeletonSkillBubble == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("MultipleBattleHudManager component not bind!");
            }
        }

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelFinishedEvent += OnLevelFinished;
        levelMgr.LevelStartEvent += OnLevelStart;
    }

    protected override void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        // Unsubscribing is skipped when no LevelManager instance is returned.
        if (levelMgr != null)
        {
            levelMgr.LevelFinishedEvent -= OnLevelFinished;
            levelMgr.LevelStartEvent -= OnLevelStart;
        }
        CancelOpenTimer();
        base.OnDestroy();
    }

    #endregion

    #region Event Handle

    private void OnLevelStart()
    {
        // An inactive HUD ignores the level start entirely, so no panel opens and no timer is
        // scheduled.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        playerHpBarPanel.OpenPanel();
        bossHpBarPanel.OpenPanel();
        selfSkeletonSkillBubble.OpenPanel();
        enemySkeletonSkillBubble.OpenPanel();
        _openTimer = Singleton<TimerEventMgr>.Instance.Add(openDelay, OpenOpponentChangedPanel, TimeType.Unscaled);
    }

    private void OpenOpponentChangedPanel()
    {
        // Only arena and butterfly battles report an opponent change; any other battle type keeps
        // None and nothing opens.
        OpponentChangedState state = OpponentChangedState.None;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr.Battle.CurBattleSystemType == BattleSystemType.Arena)
        {
            state = gameMgr.ArenaMgr.OpponentChangedState;
        }
        else if (gameMgr.Battle.CurBattleSystemType == BattleSystemType.Butterfly)
        {
            state = gameMgr.ButterflyMgr.OpponentChangedState;
        }

        if (state != OpponentChangedState.None)
        {
            opponentChangedPanel.Open(false, state, null);
        }
    }

    private void OnLevelFinished()
    {
        // The timer is cancelled before the active check, so a pending opponent-changed panel
        // cannot open after the level ends, even when the HUD is inactive.
        CancelOpenTimer();
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        playerHpBarPanel.ClosePanel();
        bossHpBarPanel.ClosePanel();
        opponentChangedPanel.ClosePanel();
        selfSkeletonSkillBubble.ClosePanel();
        enemySkeletonSkillBubble.ClosePanel();

        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.ClosePanel(PanelType.CharacterSupportSkillPanel, false);
        uiMgr.ClosePanel(PanelType.PassiveSkillTips, false);
    }

    private void CancelOpenTimer()
    {
        if (_openTimer != null)
        {
            _openTimer.Cancel();
            _openTimer = null;
        }
    }

    #endregion

    #region public Method

    /// <summary>
    /// Returns the effect of the first entry whose id equals skillId, or an empty string when none
    /// matches; with ids 3, 7, 7, FindEffect(7) returns the second entry's effect.
    /// </summary>
    public string FindEffect(int skillId)
    {
        for (int i = 0; i < effectList.Length; i++)
        {
            PassiveSkillEffect effect = effectList[i];
            if (effect.id == skillId)
            {
                return effect.effect;
            }
        }
        return string.Empty;
    }

    #endregion
}
