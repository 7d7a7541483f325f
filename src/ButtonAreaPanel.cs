/*
 * Provides the result-screen button bar shared by battle systems. Callers choose which buttons
 * show, and each button returns to the main UI, goes to level selection, opens damage statistics,
 * or restarts the same level or the next one. A replay first asks for confirmation when an assist
 * character was used, then checks the health cost, and finally calls RestartLevelUtility. Leaving
 * the battle sets which main-scene system to return to and ends the battle if one is still
 * running.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ButtonAreaPanel : MonoBehaviour
{
    public UIButton            againBtn;
    public UIButton            homeBtn;
    public UIButton            selectLevelBtn;
    public UIButton            okBtn;
    public UIButton            nextLevelBtn;
    public UIGrid              grid;

	public UIButton            btnDamage;
	
    private OpenClosePanel     _selfOpenClosePanel;

    //当前面板是哪个系统的打开的。
    private SystemType         _type;

    /// <summary>
    /// The level id chosen by the replay or next-level button and read by StartLevel, which may run
    /// later from the confirmation callback.
    /// </summary>
    private int                 _playLevel;

    public OpenClosePanel OpenClosePanel { get { return _selfOpenClosePanel; } }

    #region MONOBEHAVIOUR

    private void Awake()
    {
        // If any button or the grid is unbound, no click handlers are attached and OpenClosePanel
        // stays null.
        if (againBtn == null
            || homeBtn == null
            || selectLevelBtn == null
            || okBtn == null
            || grid == null
            || nextLevelBtn == null
			|| btnDamage == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return ;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        EventDelegate.Add(againBtn.onClick, OnPlayAgainClick);
        EventDelegate.Add(homeBtn.onClick, ReturnToMain);
        EventDelegate.Add(selectLevelBtn.onClick, SelectLevel);
        EventDelegate.Add(okBtn.onClick, OnOKClick);
        EventDelegate.Add(nextLevelBtn.onClick, OnPlayNextLevelBtnClick);
        EventDelegate.Add(btnDamage.onClick,OnDamageRankClick);
    }

    private void OnDestroy()
    {
    }

    #endregion

    #region NEW METHOD

    //每次Open前设置按钮状态
    public void SetButtons(bool btnEnabled, bool okBtnEnabled, SystemType type = SystemType.None, bool nextLevelBtnEnabled = false)
    {
        // The first flag toggles replay, home and level select together; OK and next level each
        // have their own flag.
        againBtn.gameObject.SetActive(btnEnabled);
        homeBtn.gameObject.SetActive(btnEnabled);
        selectLevelBtn.gameObject.SetActive(btnEnabled);
        okBtn.gameObject.SetActive(okBtnEnabled);
        nextLevelBtn.gameObject.SetActive(nextLevelBtnEnabled);

        BattleSystemType battleType = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        SystemGlobalConfig systemCfg = Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)battleType);

        // The damage button follows the global config for the current battle type, not the
        // caller's flags.
        btnDamage.gameObject.SetActive(systemCfg.ShowDamage == 1);

        // Asks the grid to reposition its children after the visibility changes above.
        grid.repositionNow = true;

        _type = type;
    }

    private void OnPlayNextLevelBtnClick()
    {
        PlayNextLevel();
    }

    private void PlayNextLevel()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        
        MissionMgr missionMgr = gm.Mission;

        int preLevel = missionMgr.PreLevel;

        // At the end of a scene the next level lies in the next scene, so that scene's state is
        // checked first, and a blocking state shows a tip and returns without playing.
        if (LevelConfigs.IsLastLevelOfScene(preLevel))
        {
            // 如果下一个是副本
            // 检查前置副本是否通关，下一个副本的开启条件
            // 需求改为跳转到下一个副本第一个关卡

            SceneConfigs scfg = Singleton<ConfigManager>.Instance.Scene;

            int sceneId = LevelConfigs.GetSceneIdByLevelId(preLevel);

            int nextScene = scfg.GetNextScene(sceneId);

            LevelSceneState state = missionMgr.GetLevelSceneState(nextScene,missionMgr.Difficulty);

            AlertMgr alertMgr = Singleton<AlertMgr>.Instance;

            if (state == LevelSceneState.NotMeetPrecondition)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3817), null);
                return;
            }

            if (state == LevelSceneState.PlayerLevelNotMeet)
            {
                int requireLevel = MissionMgr.GetSceneRequiredLevel(nextScene);
                alertMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3804), requireLevel), null);
                return;
            }

            if (state == LevelSceneState.LowerDifficultySceneNotPass)
            {
                alertMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3816), nextScene), null);
                return;
            }

            SceneConfig sceneCfg = scfg.GetConfigById(nextScene);

            // None of the three blocking states applied, so the next scene's first level becomes
            // the target.
            _playLevel = sceneCfg.GetFirstLevel().Id;
        }
        else
        {
            // Within a scene the next level is the next id; for example, a previous level of 5
            // gives 6.
            _playLevel = preLevel + 1;
        }

        PlayLevel();
    }

    private void OnPlayAgainClick()
    {
        _playLevel = Singleton<GameManager>.Instance.Mission.PreLevel;

        PlayLevel();
    }



    private void PlayLevel()
    {
        //如果助战角色已经攻击过怪物，则需要提示玩家
        bool hasUsed = Singleton<GameManager>.Instance.AssistCharacterMgr.HasUsedAssistChracter;
        if (hasUsed)
        {
            // The confirmation panel calls PlayLevelConfirm, and declining there leaves everything
            // as it is with no restart.
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3819), PlayLevelConfirm, null, null, true);
        }
        else
        {
            StartLevel();
        }
    }

    private void PlayLevelConfirm(bool isTrue)
    {
        if (!isTrue)
        {
            return;
        }
        StartLevel();
    }

    private void StartLevel()
    {
        GameManager gm = Singleton<GameManager>.Instance;

        int cost = 0;

        BattleSystemType battleType = gm.Battle.CurBattleSystemType;
        
        // Only mission and destiny battles set a cost; other types keep 0, so the health check
        // passes for any non-negative health.
        if (battleType == BattleSystemType.Mission)
        {
            MissionMgr missionMgr = gm.Mission;

            LevelDifficultyConfig difficultyCfg = Singleton<ConfigManager>.Instance.LevelDifficulty.GetLevelDifficutyConfig( _playLevel, (int)missionMgr.Difficulty );

            cost = difficultyCfg.Cost;
        }
        else if (battleType == BattleSystemType.Destiny)
        {
            DestinyMgr destinyMgr = gm.DestinyMgr;

            DestinyFightConfig fightCfg = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);

            cost = fightCfg.Cost;
        }

        PlayerBaseInfo playerInfo = gm.MainPlayer.PlayerInfo;

        // For example, health 4 against a cost of 6 shows the not-enough tip, while health 6
        // restarts the level.
        if (playerInfo.Health < cost)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2317), null);
        }
        else
        {
            RestartLevelUtility.Restart(_playLevel);
        }
    }

    //事件回调函数列表
    private void ReturnToMain()
    {
        MainSceneUIManager.SetCurSystem(SystemType.None, 0,0);
        FinishBattle(true);
    }

    //自动游戏专用
    public void AutoGame()
    {
        //非自动游戏的时候返回
        if (!Singleton<AutoGameManager>.Instance.IsAutoGame)
        {
            return;
        }

        ReturnToMain();
    }

    private void SelectLevel()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        
        BattleSystemType battleType = gm.Battle.CurBattleSystemType;

        SystemType systemType = SystemType.None;

        int subMenuId = 0;

        if (battleType == BattleSystemType.Mission)
        {
            systemType = SystemType.Levels;
            // For missions, the current difficulty config's id is passed as the sub-menu id.
            subMenuId = gm.Mission.DifficultyConfig.Id;
        }
        else if (battleType == BattleSystemType.Destiny)
        {
            systemType = SystemType.Destiny;
        }

        MainSceneUIManager.SetCurSystem(systemType, subMenuId, 0);

        FinishBattle(true);
    }

    /// <summary>
    /// Ends the battle only while one is running, so leaving after the battle has already ended
    /// does nothing more.
    /// </summary>
    private void FinishBattle(bool isEnd)
    {
        BattleMgr BattleMgr = Singleton<GameManager>.Instance.Battle;
        if (BattleMgr.IsInBattle)
        {
            BattleMgr.EndBattle(isEnd);
        }
    }

    private void OnOKClick()
    {
        // Returns to the system recorded by SetButtons; the unlimit system opens sub-menu 1 and
        // any other system opens 0.
        int subMenuId = _type == SystemType.Unlimit ? 1 : 0;

        MainSceneUIManager.SetCurSystem(_type, subMenuId, 0);

        FinishBattle(true);
    }

	private void OnDamageRankClick()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.DamageStatisticsPanel, false, null, null);
    }
	
    #endregion
}
