/*
 * Pause menu for a battle. LevelManager's ScenePauseEvent opens and closes it, and an application
 * pause asks for a scene pause when the battle type allows it. On open, Mission battles show the
 * star conditions and the restart button; other types show a description, and only Destiny keeps
 * restart. Restart asks for confirmation, and again if an assist character was used, then checks
 * health, sets _isRestart and cancels the level without settlement. The next level or destiny
 * finished event then restarts it. Exit cancels with settlement.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class LevelPausePanel : MonoBehaviour
{
    public UIButton btnContinue;
    public UIButton btnExit;
    public UIButton btnAgain;
    public UILabel lableBattleDes;
    public UIWidget starNode;
    public List<UISprite> starList;
    public List<UILabel> starDesList;

    OpenClosePanel _openClosePanel;
    bool _isRestart;

    void Start()
    {
        if(btnContinue == null || btnExit == null || btnAgain == null || lableBattleDes == null || starNode == null)
        {
            if (Global.DEBUG) Debug.LogError("LevelPausePanel component not bind!");
        }

        // Hooked in Start, so events raised before the first frame of this object are not handled.
        EventDelegate.Add(btnContinue.onClick, OnSceneResume);
        EventDelegate.Add(btnExit.onClick, OnExitClick);
        EventDelegate.Add(btnAgain.onClick, OnRestartLevelClick);

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.ApplicationPauseEvent += OnApplicationPause;
        levelMgr.ScenePauseEvent += OnScenePause;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.Mission.OnLevelFinishedEvent += OnLevelFinished;
        gameMgr.DestinyMgr.DestinyFinishedEvent += OnDestinyFinished;
    }

    void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.ScenePauseEvent -= OnScenePause;
            levelMgr.ApplicationPauseEvent -= OnApplicationPause;
        }

        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Mission.OnLevelFinishedEvent -= OnLevelFinished;
            gameMgr.DestinyMgr.DestinyFinishedEvent -= OnDestinyFinished;
        }
    }

    void OnOpenStart(object param)
    {
        this._isRestart = false;
        //根据战斗类型切换界面
        BattleSystemType type = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;

        if (type == BattleSystemType.Mission)
        {
            starNode.gameObject.SetActive(true);
            lableBattleDes.gameObject.SetActive(false);
            btnAgain.gameObject.SetActive(true);
            SetStarInfo();
        }
        else
        {
            starNode.gameObject.SetActive(false);
            lableBattleDes.gameObject.SetActive(true);
            // Of the non-mission types, only Destiny can be restarted from this panel.
            bool containType = type == BattleSystemType.Destiny;
            btnAgain.gameObject.SetActive(containType);
            SetBattleDescription();
        }
    }

    void OnSceneResume()
    {
        Singleton<LevelManager>.Instance.ScenePause(false, true, false);
    }

    /// <summary>
    /// 法宝、试炼 战斗界面显示战斗描述
    /// </summary>
    void SetBattleDescription()
    {
        // Battle types not listed here leave the description empty.
        BattleSystemType type = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        string des = string.Empty;

        if (type == BattleSystemType.SoulTrial)
        {
            des = LanUtil.GetLanStr(3834);          //试炼
        }
        else if (type == BattleSystemType.Destiny)
        {
            des = LanUtil.GetLanStr(3832);           //法宝典
        }
        else if (type == BattleSystemType.MemoryRoad)
        {
            des = LanUtil.GetLanStr(103005);
        }
        else if (type == BattleSystemType.Unlimit)
        {
            des = LanUtil.GetLanStr(103712);           //无限试炼
        }
        else if (type == BattleSystemType.AdvanceTrial)
        {
            des = LanUtil.GetLanStr(105511);        // 进阶试炼
        }

        lableBattleDes.text = des;
    }

    void SetStarInfo()
    {
        MissionMgr mission = Singleton<GameManager>.Instance.Mission;
        ConfigManager config = Singleton<ConfigManager>.Instance;

        LevelDifficultyConfig levelDiff = config.LevelDifficulty.GetLevelDifficutyConfig(mission.CurLevel, (int)mission.Difficulty);
        EvaluateCondition[] evaluations = levelDiff.EvaluateStar;

        // Maps each evaluation type to a string id through the StarString of LevelSetting config
        // 1. Types are 1-based, so type 2 reads strArr[1].
        int[] strArr = config.LevelSetting.GetConfigById(1).StarString;

        // Every star is drawn desaturated first. Only the stars earned in the saved clear info are
        // restored below, and a level never cleared keeps all of them grey.
        for (int i = 0; i < evaluations.Length; i++)
        {
            starDesList[i].applyGradient = false;
            int strid = strArr[evaluations[i].type - 1];
            starDesList[i].text = string.Format(LanUtil.GetLanStr(strid), evaluations[i].count);
            starList[i].CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
        }

        ClearanceInfo info = mission.GetCurLevelClearInfo();
        if (info != null)
        {
            List<int> starIndexs = info.GetEvaluateStars();
            for (int i = 0; i < starIndexs.Count; i++)
            {
                int index = starIndexs[i];

                // Earned indices beyond the level's conditions are skipped with a debug warning.
                if (index >= evaluations.Length)
                {
                    if (Global.DEBUG) Debug.LogWarning(string.Format("invalid startIndex:{0}", index));
                    continue;
                }

                starList[index].CustomMaterial = null;
                starDesList[index].applyGradient = true;
            }
        }
    }

    /// <summary>
    /// Returns true only when the panel can open, the battle type's config allows pause and the app
    /// is pausing. A resume does not unpause the scene here; that is left to Continue.
    /// </summary>
    bool OnApplicationPause(bool isPaused)
    {
        if (!_openClosePanel.IsValidToOpen)
        {
            return false;
        }

        BattleSystemType battleType = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        SystemGlobalConfig config = Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)battleType);
        if (config.Pause == 0)
        {
            return false;
        }

        if (isPaused)
        {
            Singleton<LevelManager>.Instance.ScenePause(isPaused, true, false);
        }

        return isPaused;
    }
    void OnScenePause(bool isScenePause, bool isOpenPanel)
    {
        // Every other combination, including a pause without the panel, closes it.
        if (isScenePause && isOpenPanel)
        {
            _openClosePanel.OpenPanel();
        }
        else
        {
            _openClosePanel.ClosePanel();
        }
    }

    void OnLevelFinished(bool isSuccess)
    {
        // Mission restarts with PreLevel, while Destiny passes the default level 0.
        int preLevel = Singleton<GameManager>.Instance.Mission.PreLevel;

        TryRestartLevel(preLevel);
    }
    void OnDestinyFinished(bool isSuccess)
    {
        TryRestartLevel();
    }
    void TryRestartLevel(int level = 0)
    {
        // Finish events also fire when the level ends normally. Only a cancel started by restart
        // goes on to restart, and the flag is cleared first so a second finish event does not
        // restart again.
        if (!_isRestart)
        {
            return;
        }

        _isRestart = false;
        RestartLevelUtility.Restart(level);
    }

    void OnRestartLevelClick()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3837), RestartLevel);
    }
    /// <summary>
    /// Restart flow: confirm, then an extra confirm if an assist character was used, then the
    /// health check.
    /// </summary>
    void RestartLevel(bool yesOrNo)
    {
        if (yesOrNo)
        {
            GameManager gameMgr = Singleton<GameManager>.Instance;
            bool hasAssistCharacter = gameMgr.AssistCharacterMgr.HasUsedAssistChracter;

            if (hasAssistCharacter)
            {
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3819), OnRestartLevelConfirm);
            }
            else
            {
                RestartLevelCheckHealth();
            }
        }
    }
    void OnRestartLevelConfirm(bool yesOrNo)
    {
        if (yesOrNo)
        {
            RestartLevelCheckHealth();
        }
    }
    void RestartLevelCheckHealth()
    {
        // 检查体力
        GameManager gameMgr = Singleton<GameManager>.Instance;

        // Other battle types cost 0, so the check passes for any non-negative health.
        int costHealth = 0;
        BattleSystemType type = gameMgr.Battle.CurBattleSystemType;
        if (type == BattleSystemType.Mission)
        {
            costHealth = gameMgr.Mission.DifficultyConfig.Cost;
        }
        else if (type == BattleSystemType.Destiny)
        {
            DestinyMgr destinyMgr = gameMgr.DestinyMgr;
            DestinyFightConfig config = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);
            costHealth = config.Cost;
        }

        if (gameMgr.MainPlayer.PlayerInfo.Health < costHealth)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2317), null);
        }
        else
        {
            RestartLevelCancelLevel();
        }
    }
    void RestartLevelCancelLevel()
    {
        // The flag is set before cancelling, so the finish event that follows triggers
        // TryRestartLevel.
        this._isRestart = true;
        CancelLevel(false);
    }

    void OnExitClick()
    {
        // The callback is the bool overload of RestartLevelCancelLevel, which cancels with
        // settlement and does not set the restart flag.
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3818), RestartLevelCancelLevel);
    }
    void RestartLevelCancelLevel(bool yesOrNo)
    {
        if (yesOrNo)
        {
            CancelLevel(true);
        }
    }
    void CancelLevel(bool isShowSettlement = true)
    {
        LevelFinishManager mgr = Singleton<LevelFinishManager>.Instance;
        // With no manager nothing is cancelled, and a restart flag set just before stays set.
        if (mgr != null)
        {
            mgr.CancelLevel(isShowSettlement);
        }
    }
}
