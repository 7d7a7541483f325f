/*
 * Shows the level's victory condition on a panel. When the panel starts opening, it reads the
 * condition from LevelFinishManager and builds the label. Changes in the kill count and the
 * boss-kill count rebuild the label only while the panel is open and the condition includes the
 * matching finish type. The text comes from a localized string id picked by battle system type,
 * formatted with live counts or the condition's own numbers.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class LevelFinishConditionPanel : MonoBehaviour 
{
    public UILabel labelCondition;
    
    OpenClosePanel _openClosePanel;
    LevelFinishConditions _condition;

    void Awake()
    {
        if (labelCondition == null && Global.DEBUG)
        {
            Debug.LogError("LevelFinishConditionPanel component bot bind!");
        }

        // RequireComponent guarantees the OpenClosePanel exists. Its open event is where the
        // condition is loaded.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        BattleStatisticsManager mgr = Singleton<BattleStatisticsManager>.Instance;
        mgr.KillCountChangedEvent += OnKillCountChanged;
        mgr.KillBossCountChangedEvent += KillBossCountChanged;
    }
    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        BattleStatisticsManager mgr = Singleton<BattleStatisticsManager>.Instance;
        if (mgr != null)
        {
            mgr.KillCountChangedEvent -= OnKillCountChanged;
            mgr.KillBossCountChangedEvent -= KillBossCountChanged;
        }
    }

    void OnOpenStart(object param)
    {
        LevelFinishManager mgr = Singleton<LevelFinishManager>.Instance;
        _condition = mgr.Condition;

        UpdateLevelfinishLable();
    }

    void OnKillCountChanged(int killCount)
    {
        // The open check comes first. _condition is only assigned in OnOpenStart, so it is unset
        // before the first open.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        if (!_condition.IsIncludeLevelWinCondition(LevelFinishType.ReachKillCount))
        {
            return;
        }

        UpdateLevelfinishLable();
    }
    void KillBossCountChanged(int killCount)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        if (!_condition.IsIncludeLevelWinCondition(LevelFinishType.KillAllBoss))
        {
            return;
        }

        UpdateLevelfinishLable();
    }

    void UpdateLevelfinishLable()
    {
        string text = string.Empty;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The key stays 0 for battle types other than Mission, MemoryRoad and AdvanceTrial.
        int lanKey = 0;

        BattleSystemType type = gameMgr.Battle.CurBattleSystemType;
        if (type == BattleSystemType.Mission)
        {
            lanKey = gameMgr.Mission.DifficultyConfig.VictoryTargetTextID;
        }
        else if (type == BattleSystemType.MemoryRoad)
        {
            lanKey = MemoryRoadMgr.GetMemoryRoadStageConfig(gameMgr.MemoryRoadMgr.CurMemoryRoadId).VictoryTargetTextID;
        }
        else if (type == BattleSystemType.AdvanceTrial)
        {
            lanKey = AdvanceTrialMgr.GetAdvanceTrialConfig(gameMgr.AdvanceTrialMgr.CurAdvanceTrialId).VictoryTargetTextID;
        }

        string lan = LanUtil.GetLanStr(lanKey);

        // Condition types are tested in a fixed order, and the first one included picks the
        // format. With KillAllBoss, 2 bosses killed of 3 passes 2 and 3 as {0} and {1}.
        if (_condition.IsIncludeLevelWinCondition(LevelFinishType.KillAllBoss))
        {
            BattleStatisticsManager statis = Singleton<BattleStatisticsManager>.Instance;
            text = string.Format(lan, statis.KillBossCount, statis.TotalBossCount);
        }
        else if (_condition.IsIncludeLevelWinCondition(LevelFinishType.KillFinalBoss))
        {
            text = lan;
        }
        else if (_condition.IsIncludeLevelWinCondition(LevelFinishType.ClearEnemyGroup))
        {
            text = lan;
        }
        else if (_condition.IsIncludeLevelWinCondition(LevelFinishType.ReachKillCount))
        {
            int killCount = Singleton<BattleStatisticsManager>.Instance.KillCount;
            int requiredKillCount = _condition.requiredKillCount;

            text = string.Format(lan, killCount, requiredKillCount);
        }
        else if (_condition.IsIncludeLevelWinCondition(LevelFinishType.AdhereToCertainTime))
        {
            float adhereTime = _condition.adhereTime;

            // Only the required survival time is passed. It is not a countdown.
            text = string.Format(lan, adhereTime);
        }
        // If none of the listed types is included, the label is set empty.
        labelCondition.text = text;
    }
}
