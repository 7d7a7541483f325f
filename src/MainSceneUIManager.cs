/*
 * Routes navigation in the main scene between game systems. A request names a system type and
 * optional parameters. It is checked against unlock rules, then turned into a scene move through
 * MainSceneManager, and then that system's panel is opened through UIManager. The inspector-filled
 * systemInfoList maps each system type to its panel, an exclusive flag and its allowed scenes, and
 * each lookup walks that list. _queueOfJump records opened systems so OpenPreSystem can step back;
 * it is cleared on an initial login or when the none-type entry is opened. While a move is in
 * progress an input mask panel is shown, and OnSceneChanged opens the real panel on arrival.
 * _isMoveToTargetSystem decides whether that is the target system's panel or the scene's default
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MainSceneUIManager : SceneSingleton<MainSceneUIManager>
{
    /// <summary>
    /// Target being opened; OpenTargetSystemDefaultPanel reads it when the scene move finishes and
    /// then zeroes its fields.
    /// </summary>
    private TargetSystem _curTarget;
    /// <summary>
    /// Set by MoveToTargetSystem and cleared by MoveToScene, so on arrival OnSceneChanged knows
    /// whether to open the target system's panel or the scene default panel.
    /// </summary>
    private bool _isMoveToTargetSystem;

    /// <summary>
    /// Searched from the start by system type or by panel type; the first match wins, so a later
    /// entry with the same type is never returned.
    /// </summary>
    public List<SystemItem> systemInfoList = new List<SystemItem>();
    /// <summary>
    /// Navigation history with one entry per system type, because OpenPanel skips a type already
    /// present. The last entry is the system OpenPreSystem treats as current.
    /// </summary>
    private List<JumpInfo> _queueOfJump = new List<JumpInfo>();
    /// <summary>
    /// Shared pending target written only by SetCurSystem and reopened by OnLevelPreStart.
    /// </summary>
    private static TargetSystem s_targetSystem = new TargetSystem();

    protected override void Awake()
    {
        // base.Awake runs before the subscriptions; OnDestroy removes the same four handlers.
        base.Awake();

        MainSceneManager sceneManager = SceneSingleton<MainSceneManager>.Instance;
        sceneManager.OnSceneChangedEvent += OnSceneChanged;
        sceneManager.OnBattleSceneChangedEvent += OnBattleSceneChanged;

        Singleton<LevelManager>.Instance.LevelPreStartEvent += OnLevelPreStart;

        Singleton<GameManager>.Instance.GameLoginEvent += OnGameLogin;
    }

    /// <summary>
    /// Each handler is removed only if its manager instance is non-null, and base.OnDestroy runs
    /// last.
    /// </summary>
    protected override void OnDestroy()
    {
        MainSceneManager sceneManager = SceneSingleton<MainSceneManager>.Instance;
        if(sceneManager != null)
        {
            sceneManager.OnSceneChangedEvent -= OnSceneChanged;
            sceneManager.OnBattleSceneChangedEvent -= OnBattleSceneChanged;
        }

        LevelManager levelManager = Singleton<LevelManager>.Instance;
        if (levelManager != null)
        {
            levelManager.LevelPreStartEvent -= OnLevelPreStart;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.GameLoginEvent -= OnGameLogin;
        }

        base.OnDestroy();
    }

    private void OnGameLogin(bool isInit)
    {
        // Only an initial login resets history and points the pending target back to
        // SystemType.None; other logins leave both as they are.
        if (!isInit)
            return;

        _queueOfJump.Clear();

        SetCurSystem(SystemType.None);

    }

    private void OnLevelPreStart()
    {
        // Only main levels reopen the pending target. StopAllCoroutines cancels a still-waiting
        // open, so several pre-starts in one frame lead to a single OpenTargetSystem call.
        if (!Singleton<LevelManager>.Instance.IsMainLevel)
            return;

        StopAllCoroutines();
        StartCoroutine(OpenTargetSystemAfterOneFrame());
    }

    private IEnumerator OpenTargetSystemAfterOneFrame()
    {
        // Waits one frame before the jump.
        yield return null;

        OpenTargetSystem(s_targetSystem);
    }

    private void OnBattleSceneChanged()
    {
        //更新主城界面
        UIManager uiManager = Singleton<UIManager>.Instance;
        // If the level panel is not open, the battle scene change is handled like arriving in a
        // scene, so a panel gets opened. The input mask is closed either way.
        bool isLevelPanelOpend = uiManager.IsPanelOpend(PanelType.LevelPanel);
        if (!isLevelPanelOpend)
        {
            OnSceneChanged(false);
        }

        uiManager.ClosePanel(PanelType.InputMaskPanel, false);
    }

    private void OnSceneChanged(bool isLeave)
    {
        // On leaving, the previous scene's default panel is closed. On arrival, a panel is chosen
        // by _isMoveToTargetSystem, and then the mask shown when the move started is removed.
        if (isLeave)
        {
            CloseDefaultPanel();
        }
        else
        {
            if (_isMoveToTargetSystem)
            {
                OpenTargetSystemDefaultPanel();
            }
            else
            {
                OpenSceneDefaultPanel();
            }

            Singleton<UIManager>.Instance.ClosePanel(PanelType.InputMaskPanel, false);
        }
    }

    public static void SetCurSystem(SystemType systemType, int param1 = 0, int param2 = 0)
    {
        // Only stores values; nothing opens until the next main level pre-start reads
        // s_targetSystem.
        s_targetSystem.systemType = (int)systemType;
        s_targetSystem.param1 = param1;
        s_targetSystem.param2 = param2;
    }

    #region 上一个系统

    private void OpenSceneDefaultPanel()
    {
        MainSceneManager sceneManager = SceneSingleton<MainSceneManager>.Instance;
        // Opens with isCloseOther true, so the Main panel group is closed first. A scene with no
        // default yields PanelType.None, which OpenPanel refuses unless systemInfoList has an
        // entry for it.
        PanelType panelType = GetDefaultPanelType(sceneManager.CurSceneType);

        OpenPanel(panelType, true, null);
    }

    private static void CloseDefaultPanel()
    {
        MainSceneManager sceneManager = SceneSingleton<MainSceneManager>.Instance;
        // Uses the previous scene type because it runs on leaving. Nothing is closed while the
        // current scene is Loading.
        PanelType defaultPanelType = GetDefaultPanelType(sceneManager.PreSceneType);
        if (sceneManager.CurSceneType == SceneType.Loading)
            return;

        UIManager uiManager = Singleton<UIManager>.Instance;
        uiManager.ClosePanel(defaultPanelType, false);
    }

    private static PanelType GetDefaultPanelType(SceneType sceneType)
    {
        // Loading maps to MainPanel, BattleScene to LevelPanel, and Arena and Butterfly to their
        // own panels; any other scene gives PanelType.None.
        PanelType defaultPanelType = PanelType.None;

        if (sceneType == SceneType.Loading)
        {
            defaultPanelType = PanelType.MainPanel;
        }
        else if (sceneType == SceneType.BattleScene)
        {
            //从主副本切换
            defaultPanelType = PanelType.LevelPanel;
        }
        else if (sceneType == SceneType.Arena)
        {
            defaultPanelType = PanelType.ArenaPanel;
        }
        else if (sceneType == SceneType.Butterfly)
        {
            defaultPanelType = PanelType.ButterflyPanel;
        }

        return defaultPanelType;
    }

    #endregion

    #region 切换场景

    /// <summary>
    /// 切换主场景
    /// </summary>
    /// <param name="sceneType">场景类型</param>
    /// <param name="isTeleport">是否瞬移到场景建筑物</param>
    public void MoveToScene(SceneType sceneType ,bool isTeleport = false ,int param1 = 0)
    {
        // If MainSceneManager starts a move, the mask goes up and OnSceneChanged later opens the
        // scene default panel because the flag is cleared. If no move starts, that panel opens at
        // once.
        bool isMoving = SceneSingleton<MainSceneManager>.Instance.MoveToScene(sceneType, isTeleport, param1);
        if (isMoving)
        {
            _isMoveToTargetSystem = false;
            Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel);
        }
        else
        {
            OpenSceneDefaultPanel();
        }
    }

    #endregion

    #region 上一个界面

    public void OpenPreSystem()
    {
        // With one entry or none, the player goes back to the main panel. Otherwise the last entry
        // is dropped and the one before it is reopened through OpenTargetSystem. That runs the
        // unlock check again, and OpenPanel does not add the entry a second time because its type
        // is still listed.
        if (_queueOfJump.Count <= 1)
        {
            OpenMainPanel();
        }
        else
        {
            //移除目标
            _queueOfJump.RemoveAt(_queueOfJump.Count - 1);

            //special handle
            JumpInfo info = _queueOfJump[_queueOfJump.Count - 1];

            TargetSystem targetSystem = new TargetSystem();
            targetSystem.systemType = (int)info.systemType;
            int param1 = 0;
            if (info.param != null)
            {
                // The stored param is read back as an int. For Camp it is replaced by 1 before the
                // jump.
                param1 = (int)info.param;
                if (info.systemType == SystemType.Camp)
                {
                    //尼玛的阵营系统有bug 干脆把上一个角色系统复写为阵营
                    param1 = 1;
                }
            }
            else if (info.systemType == SystemType.Character)
            {
                // A Character entry stored with no param is rebuilt from live state as the current
                // character index times 1000 plus the cached sub-panel value. For example,
                // character 3 with sub-panel value 2 gives 3002.
                OpenClosePanel characterPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.CharacterPanel);
                CharacterPanel.CharacterSubPanelType cacheType = characterPanel.GetComponent<CharacterPanel>().CacheSubPanelType;
                int charIndex = Singleton<GameManager>.Instance.MainPlayer.CurCharacter;
                param1 = charIndex * 1000 + (int)cacheType;
            }
            targetSystem.param1 = param1;
            OpenTargetSystem(targetSystem);
        }
    }


    /// <summary>
    /// 回到主界面
    /// </summary>
    public void OpenMainPanel()
    {
        // A new TargetSystem is passed unfilled, and OpenTargetSystem sends the none type to
        // MoveToPlayerScene.
        TargetSystem targetSystem = new TargetSystem();
        OpenTargetSystem(targetSystem);
    }

    #endregion


    /// <summary>
    /// 关闭主城界面，显示默认界面,并且移除跳转列表上的该项
    /// </summary>
    /// <param name="panelType"></param>
    public void ClosePanel(PanelType panelType)
    {
        // Panels with no systemInfoList entry are refused.
        bool isExist = false;
        SystemItem systemInfo = GetSystemInfo(panelType, out isExist);
        if (!isExist)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("forbid use this method to closePanel:{0}", panelType));
            }
            return;
        }

        // Removes the first history entry of this system type wherever it sits, not only the last
        // one.
        int listIndex = GetJumpInfoIndex(systemInfo.systemType);
        if (listIndex != -1)
        {
            _queueOfJump.RemoveAt(listIndex);
        }
        else
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("Can't find systemType:{0} in queueOfJumpList", systemInfo.systemType));
            }
        }

        //special handle：互斥界面关闭之后打开主界面
        UIManager uiManager = Singleton<UIManager>.Instance;
        uiManager.ClosePanel(panelType, false);
        // Closing an exclusive system also returns to the main panel.
        if (systemInfo.isExclusive)
        {
            OpenMainPanel();
        }
    }

    /// <summary>
    /// Linear scan that returns the first index with the given system type, or -1.
    /// </summary>
    private int GetJumpInfoIndex(SystemType systemType)
    {
        for (int i = 0; i < _queueOfJump.Count; i++)
        {
            if (_queueOfJump[i].systemType == systemType)
            {
                return i;
            }
        }

        return -1;
    }

    #region 跳转到具体系统


    /// <summary>
    /// Works in two steps: record history, then open the panel. Panels with no systemInfoList entry
    /// are refused before either step.
    /// </summary>
    public void OpenPanel(PanelType panelType, bool isCloseOther = false, object param1 = null)
    {
        bool isExist = false;
        SystemItem systemInfo = GetSystemInfo(panelType, out isExist);
        if (!isExist)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("forbid use this method to openPanel:{0}", panelType));
            }
            return;
        }

        //1 把跳转信息添加到列表里，除主菜单外
        if (systemInfo.systemType == SystemType.None && _queueOfJump.Count > 0)
        {
            _queueOfJump.Clear();
        }
        else
        {
            // A type already in history keeps its old position and stored param.
            int listIndex = GetJumpInfoIndex(systemInfo.systemType);
            if (listIndex == -1)
            {
                object param2 = param1;
                // For Levels with no param, the mission's current difficulty id is recorded.
                // OpenPreSystem later passes it as param1, and OpenTargetSystem uses that as the
                // difficulty id.
                if (systemInfo.systemType == SystemType.Levels && param2 == null)
                {
                    param2 = Singleton<GameManager>.Instance.Mission.DifficultyConfig.Id;
                }
                JumpInfo info = new JumpInfo()
                {
                    systemType = systemInfo.systemType,
                    param = param2
                };
                _queueOfJump.Add(info);
            }
        }

        //2 打开界面
        UIManager uiManager = Singleton<UIManager>.Instance;

        if (isCloseOther)
        {
            uiManager.CloseAllPanel(PanelGroup.Main, true);
        }

        // The panel receives the caller's param1, not the value recorded in history.
        uiManager.OpenPanel(panelType, false, param1);
    }

    public bool OpenTargetSystemEx(TargetSystem targetSystem)
    {
        // Recharge and Exchange open alerts instead of navigating, and the result comes from the
        // alert. Exchange reads param1 as a player attribute: Health selects ExchangePower, while
        // Gold or any other value selects ExchangeGold. All other types go to OpenTargetSystem.
        bool ret = true;
        switch ((SystemType)targetSystem.systemType)
        {
            case SystemType.Recharge:
                ret = Singleton<AlertMgr>.Instance.OpenRechargeSoul();
                break;
            case SystemType.Exchange:
                PlayerAttributeType attrType = (PlayerAttributeType)targetSystem.param1;
                ExchangeType exType = ExchangeType.ExchangeGold;
                if (attrType == PlayerAttributeType.Gold)
                {
                    exType = ExchangeType.ExchangeGold;
                }
                else if (attrType == PlayerAttributeType.Health)
                {
                    exType = ExchangeType.ExchangePower;
                }
                ret = Singleton<AlertMgr>.Instance.OpenExchangePanel(exType);
                break;
            default:
                ret = this.OpenTargetSystem(targetSystem);
                break;
        }
        return ret;
    }

    /// <summary>
    /// 跳转到一个具体的系统目标
    /// </summary>
    public bool OpenTargetSystem(TargetSystem targetSystem)
    {
        // Returns false after a tip when the system is locked. Otherwise it stores the target,
        // starts the move and returns true, including when no move starts and the panel opens at
        // once.
        SystemType systemType = (SystemType)targetSystem.systemType;
        bool isUnlock = IsSystemUnlock(systemType, targetSystem.param1);
        if (!isUnlock)
        {
            // The tip text depends on the system type. Gang instance and bag get their own text
            // only when Gang itself is unlocked, which by IsSystemUnlock means the player has no
            // gang.
            string warningText = LanUtil.GetLanStr(4206);//该功能还未开放，请先完成对应的前置任务
            if (systemType == SystemType.Levels)
            {
                warningText = LanUtil.GetLanStr(3817);       //该副本还未解锁.请先完成前置任务
            }
            else if (systemType == SystemType.Exchange)
            {
                warningText = LanUtil.GetLanStr(2318);
            }
            else if (systemType == SystemType.GangInstance || systemType == SystemType.GangBag)
            {
                if (Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock(SystemType.Gang, 0))
                {
                    warningText = LanUtil.GetLanStr(2549);
                }
            }
            Singleton<AlertMgr>.Instance.OpenSimpleTips(warningText);

            return false;
        }

        // Kept so the panel can be opened after the scene move completes.
        _curTarget = targetSystem;

        //判断打开类型
        SystemItem systemInfo = GetSystemInfo(systemType);
        //直接跳转具体系统的场景
        SceneType sceneType = GetSceneType(systemInfo);
        // Levels read param1 as a difficulty id, and the none type goes to the player's own scene.
        // Every other system moves with teleport on to the scene from GetSceneType, carrying
        // param1.
        if (systemType == SystemType.Levels)
        {
            int difficultId = targetSystem.param1;
            MoveToLevel(difficultId, sceneType);
        }
        else if (systemType == SystemType.None)
        {
            MoveToPlayerScene();
        }
        else
        {
            MoveToTargetSystem(sceneType, true, targetSystem.param1);
        }

        return true;

    }

    private void MoveToTargetSystem(SceneType sceneType, bool isTeleport = false, int param1 = 0)
    {
        // Same as MoveToScene except that it sets the flag, so arrival opens the target's panel.
        // When no move starts, that panel opens immediately.
        bool isMoving = SceneSingleton<MainSceneManager>.Instance.MoveToScene(sceneType, isTeleport, param1);
        if (isMoving)
        {
            _isMoveToTargetSystem = true;
            Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel);
        }
        else
        {
            OpenTargetSystemDefaultPanel();
        }
    }

    private void OpenTargetSystemDefaultPanel()
    {
        SystemType systemType = (SystemType)_curTarget.systemType;
        SystemItem systemInfo = GetSystemInfo(systemType);
        // A non-exclusive system opens on top of the scene default panel. An exclusive one skips
        // that panel and opens with isCloseOther, which clears the Main group.
        if(!systemInfo.isExclusive)
        {
            OpenSceneDefaultPanel();
        }

        // A param1 of 0 reaches the panel as null.
        object param1 = _curTarget.param1 == 0 ? null : (object)_curTarget.param1;
        OpenPanel(systemInfo.panelType, systemInfo.isExclusive, param1);

        //clear
        _curTarget.systemType = 0;
        _curTarget.param1 = 0;
        _curTarget.param2 = 0;
    }

    /// <summary>
    /// 直接跳转主角所在的场景建筑
    /// </summary>
    private void MoveToPlayerScene()
    {
        // Teleports to the scene the player is in with param1 0. On arrival, the panel configured
        // for the none type opens.
        SceneType sceneType = SceneSingleton<MainSceneManager>.Instance.PlayerSceneType;
        MoveToTargetSystem(sceneType, true);
    }

    private void MoveToLevel(int difficultId, SceneType sceneType)
    {
        // The difficulty id yields both the level and its difficulty. The mission's current level
        // is set before the move, and the level's scene id goes along as param1.
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        int levelId = LevelConfigs.GetLevelIdByDifficultId(difficultId);
        LevelDifficulty difficulty = LevelConfigs.GetDifficultByDifficultId(difficultId);
        LevelConfig config = Singleton<ConfigManager>.Instance.Level.GetConfigById(levelId);
        missionMgr.SetCurLevel(config.Id, difficulty);

        int sceneId = LevelConfigs.GetSceneIdByLevelId(levelId);

        MoveToTargetSystem(sceneType, true, sceneId);
    }
    #endregion

    #region 辅助方法

    #region 是否解锁
    /// <summary>
    /// Type 0 (main panel) is always unlocked; Lottery uses param1 as a character quality,
    /// Levels use it as a difficulty id, and Camp its entrance (the low 16 bits).
    /// </summary>
    public static bool IsSystemUnlock(SystemType systemType, int param1)
    {
        // Gang instance and bag need the Gang system unlocked and gang membership. Any type not
        // singled out here is checked with the unlock manager using parameter 0.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        SystemUnlockMgr unlockMgr = gameMgr.SystemUnLockMgr;
        bool isUnlock = false;
        if (systemType == SystemType.Lottery)
        {
            isUnlock = MainSceneUIManager.IsLotteryOpen(systemType, (Character.CharacterQualityType)param1);
        }
        else if (systemType == SystemType.GangInstance || systemType == SystemType.GangBag)
        {
            //是否加入军团 军团副本和战狼客栈需要   IsHaveGang
            isUnlock = unlockMgr.IsSystemUnlock(SystemType.Gang, 0) && gameMgr.GangMgr.HasGang;
        }
        else if (systemType == SystemType.Levels)
        {
            isUnlock = MainSceneUIManager.IsLevelUnlocked(param1);
        }
        else if (systemType == SystemType.Camp)
        {
            isUnlock = unlockMgr.IsSystemUnlock(systemType, param1 & 0xFFFF);
        }
        else if (systemType == SystemType.None)
        {
            isUnlock = true;
        }
        else
        {
            isUnlock = unlockMgr.IsSystemUnlock(systemType, 0);
        }
        return isUnlock;
    }

    private static bool IsLotteryOpen(SystemType systemType, Character.CharacterQualityType type)
    {
        // Gold quality also needs the LotterySpecial VIP privilege to be open; every other quality
        // needs only the Lottery unlock.
        SystemUnlockMgr unlockMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        bool ret = unlockMgr.IsSystemUnlock(systemType, 0);
        if (type == Character.CharacterQualityType.Gold)
        {
            PrivilegeInfo special = Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.LotterySpecial);
            ret = ret && special.IsFunctionOpen();
        }

        return ret;
    }

    public static bool IsLevelUnlocked(int difficultId)
    {
        // A level counts as unlocked only when its scene state at that difficulty is Normal and
        // the level state is not Locked. The scene check runs first.
        int levelId = LevelConfigs.GetLevelIdByDifficultId(difficultId);
        LevelDifficulty difficulty = LevelConfigs.GetDifficultByDifficultId(difficultId);
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        int sceneId = LevelConfigs.GetSceneIdByLevelId(levelId);
        LevelSceneState state = missionMgr.GetLevelSceneState(sceneId, difficulty);
        if (state != LevelSceneState.Normal)
            return false;
        LevelState lstate = missionMgr.GetLevelState(levelId, difficulty);
        if (lstate == LevelState.Locked)
            return false;

        return true;
    }
    #endregion

    #region 系统信息
    public SystemItem GetSystemInfo(SystemType systemType)
    {
        // First match by system type. A miss logs only in debug builds and returns
        // default(SystemItem) with no found flag.
        for (int i = 0; i < systemInfoList.Count; i++)
        {
            if (systemInfoList[i].systemType == systemType)
            {
                return systemInfoList[i];
            }
        }
        if (Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning(string.Format("Can't find systemInfo for system type:{0}", systemType));
        }
        return default(SystemItem);
    }

    /// <summary>
    /// 根据面板类型获取结构体
    /// </summary>
    /// <param name="panelType"></param>
    /// <returns></returns>
    private SystemItem GetSystemInfo(PanelType panelType, out bool isExist)
    {
        // OpenPanel and ClosePanel rely on isExist to refuse panels with no entry.
        for (int i = 0; i < systemInfoList.Count; i++)
        {
            SystemItem systemItem = systemInfoList[i];
            if (systemItem.panelType == panelType)
            {
                isExist = true;
                return systemItem;
            }
        }

        if (Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning(string.Format("Can't find SystemItem for panel type :{0}", panelType));
        }
        isExist = false;
        return default(SystemItem);
    }

    /// <summary>
    /// Same search by panel type, but with no found flag and no debug log.
    /// </summary>
    private SystemItem FindSystemInfo(PanelType panelType)
    {
        for (int i = 0; i < systemInfoList.Count; i++)
        {
            SystemItem systemItem = systemInfoList[i];
            if (systemItem.panelType == panelType)
            {
                return systemItem;
            }
        }

        return default(SystemItem);
    }

    private static SceneType GetSceneType(SystemItem system)
    {
        // Returns the first listed scene when the current scene is not among the system's scenes,
        // and SceneType.Max when it is. For example, a list of Arena and Butterfly while in Arena
        // gives Max.
        List<SceneType> scenes = system.sceneTypeList;
        if (scenes.Count == 0 && Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning(string.Format("SystemInfo：{0} sceneTypeList is empty", system.systemType));
        }

        SceneType curSceneType = SceneSingleton<MainSceneManager>.Instance.CurSceneType;
        if (!scenes.Contains(curSceneType))
        {
            return scenes[0];
        }
        else
        {
            return SceneType.Max;
        }
    }

    #endregion

    public static void OpenMainPanelFunction(PanelType panelType, object param = null)
    {
        OpenMainPanelFunction(panelType, true, param);
    }

    public static void CloseMainPanelFunction(PanelType panelType, object param = null)
    {
        OpenMainPanelFunction(panelType, false, param);
    }
    
    /// <summary>
    /// Static entry points for callers without an instance reference; both do nothing when no
    /// MainSceneUIManager instance exists.
    /// </summary>
    private static void OpenMainPanelFunction(PanelType panelType, bool isOpen, object param)
    {
        if (SceneSingleton<MainSceneUIManager>.Instance != null)
        {
            if (isOpen)
            {
                SceneSingleton<MainSceneUIManager>.Instance.OpenPanel(panelType, false, param);
            }
            else
            {
                SceneSingleton<MainSceneUIManager>.Instance.ClosePanel(panelType);
            }
        }
    }

    #endregion

    #region 附属类型
    /// <summary>
    /// One history record. param holds what OpenPanel received, or the current difficulty id for
    /// Levels, and OpenPreSystem casts it back to int.
    /// </summary>
    public struct JumpInfo
    {
        public SystemType systemType;
        public object param;
    }
    #endregion
}
