/*
 * Hosts the gang activity list. Awake registers for activity and gang manager events, wires the
 * buttons, and fills the grid with one GangActivityInstance per configured activity, reusing the
 * template as the first entry. Most event handlers return early while the panel is closed; the
 * full refresh on the panel's open event catches up on anything skipped. The open, enter and team
 * setup buttons act on the manager's CurActivityId, which an entry click sets. Entering a fight
 * resets battle preparation for the current boss, may first offer the hot spring, and turns failed
 * start results into tips.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(OpenClosePanel))]
public class GangActivityPanel : MonoBehaviour
{
    public UIButton closeBtn;
    public UIGrid grid;
    public UIScrollView scrollView;
    /// <summary>
    /// The entry already in the scene. It becomes the first list item, and the other entries are
    /// cloned from it.
    /// </summary>
    public GangActivityInstance template_instance;
    public UIButton openBtn;
    public UIButton enterBtn;
    public UIButton damageBtn;
    public UIButton characterSetBtn;

    public OpenClosePanel damageRankingPanel;

    /// <summary>
    /// Entries in the order the config is enumerated, with the template at index 0.
    /// </summary>
    private List<GangActivityInstance> _activityList = new List<GangActivityInstance>();
    /// <summary>
    /// Cached in Awake; every IsOpened check reads it.
    /// </summary>
    private OpenClosePanel _selfOpenClosePanel;

    void Awake()
    {
        if (closeBtn == null ||
            grid == null ||
            scrollView == null ||
            template_instance == null ||
            openBtn == null ||
            enterBtn == null ||
            damageBtn == null ||
            damageRankingPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogError("GangActivityPanel Bind Error: bind objects can not be null.");
            return;
        }

        // RequireComponent makes sure this OpenClosePanel is present on the same GameObject.
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenPanelStart;

        GangActivityMgr mgr = Singleton<GameManager>.Instance.GangActivityMgr;
        mgr.OnSingleGangActivityUpdateEvent += UpdateSingleActivity;
        mgr.OnAllGangActivitiesUpdateEvent += UpdateAllActivities;
        mgr.OnGangActivityCloseTimeTickEvent += OnCloseTimeTick;
        mgr.OnGangActivityFinishedEvent += OnActivityFinished;
        mgr.OnStartActivityResultEvent += OnStartActivityResult;

        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        gangMgr.OnOpenActivityResultEvent += OnOpenActivityResult;
        // A change in active points triggers the full refresh, since it decides the colour of each
        // entry's open hint.
        gangMgr.OnGangActivePointsChangeEvent += UpdateAllActivities;

        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
        EventDelegate.Add(openBtn.onClick, OnOpenClick);
        EventDelegate.Add(enterBtn.onClick, OnEnterClick);
        EventDelegate.Add(damageBtn.onClick, OnDamageClick);
        EventDelegate.Add(characterSetBtn.onClick, OnCharacterSetBtnlick);

        // The template is added before InitAllActivities so it is reused as the first entry
        // instead of being cloned.
        _activityList.Add(template_instance);

        InitAllActivities();
    }

    /// <summary>
    /// Undoes the Awake subscriptions. Manager events are removed only when the GameManager
    /// instance is not null.
    /// </summary>
    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            GangActivityMgr mgr = Singleton<GameManager>.Instance.GangActivityMgr;
            mgr.OnSingleGangActivityUpdateEvent -= UpdateSingleActivity;
            mgr.OnAllGangActivitiesUpdateEvent -= UpdateAllActivities;
            mgr.OnGangActivityCloseTimeTickEvent -= OnCloseTimeTick;
            mgr.OnGangActivityFinishedEvent -= OnActivityFinished;

            GangManager gangMgr = gameMgr.GangMgr;
            gangMgr.OnOpenActivityResultEvent -= OnOpenActivityResult;
            gangMgr.OnGangActivePointsChangeEvent -= UpdateAllActivities;
            mgr.OnStartActivityResultEvent -= OnStartActivityResult;
        }
    }

    /// <summary>
    /// Marks GangInstance as the current system and refreshes all entries, catching up on updates
    /// skipped while the panel was closed.
    /// </summary>
    private void OnOpenPanelStart(object param)
    {
        MainSceneUIManager.SetCurSystem(SystemType.GangInstance);
        UpdateAllActivities();
    }

    private void OnCloseClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    private void OnOpenClick()
    {
        GangActivityMgr mgr = Singleton<GameManager>.Instance.GangActivityMgr;

        // CurActivityId 0 means no entry has been selected yet.
        if (mgr.CurActivityId == 0)
            return;

        // Only the NotEnoughActive result turns into a tip here. Other results show nothing from
        // this method.
        OpenGangActivityResult result = mgr.OpenGangActivity(mgr.CurActivityId);
        if (result == OpenGangActivityResult.NotEnoughActive)
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4622));
    }

    private void OnEnterClick()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        if (gameMgr.GangActivityMgr.CurActivityId == 0)
            return;

        GotoFight();
    }

    private void OnDamageClick()
    {
        damageRankingPanel.Open();
    }

    #region 共用响应事件

    /// <summary>
    /// Turns the gang's open-activity result into a tip, and only while this panel is open. Result
    /// values not listed here show nothing.
    /// </summary>
    private void OnOpenActivityResult(GangOperationResult result)
    {
        if (!_selfOpenClosePanel.IsOpened)
            return;

        switch (result)
        {
            case GangOperationResult.Success:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602));
                break;
            case GangOperationResult.NoLimit:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4603));
                break;
            case GangOperationResult.SystemError:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4616));
                break;
            case GangOperationResult.InvalidParam:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4617));
                break;
            case GangOperationResult.ActivityAreadyOpen:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4618));
                break;
            case GangOperationResult.ActiveNotEnough:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4622));
                break;
            case GangOperationResult.ViceCaptainJoinTimeNotEnough:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2552));
                break;
        }
    }

    /// <summary>
    /// Unlike the other handlers, this one runs even while the panel is closed. Result values not
    /// listed show nothing.
    /// </summary>
    private void OnStartActivityResult(StartGangActivityResult result)
    {
        switch (result)
        {
            case StartGangActivityResult.Success:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602));
                break;
            case StartGangActivityResult.ActivityAlreadyFinished:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4619));
                break;
            case StartGangActivityResult.OtherInBattle:
                string playerName = Singleton<GameManager>.Instance.GangActivityMgr.CurActivityPlayerName;
                Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(4620), playerName));
                break;
            case StartGangActivityResult.NotEnoughChanllengeChance:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4621));
                break;
            case StartGangActivityResult.ActivityInCD:
                GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
                // ActivityCd is divided by 60 with integer division, so 150 shows as 2.
                Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(4810), gangSetting.ActivityCd / 60));
                break;
            case StartGangActivityResult.InJoinGangProtectionTime:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4654));
                break;
        }
    }
    #endregion

    #region 活动实例管理

    /// <summary>
    /// Calls UpdateActivity without isSingle, so no entry re-selects itself or changes the selected
    /// state.
    /// </summary>
    private void UpdateAllActivities()
    {
        if (!_selfOpenClosePanel.IsOpened)
            return;

        for (int i = 0; i < _activityList.Count; i++)
        {
            _activityList[i].UpdateActivity();
        }
    }

    /// <summary>
    /// Linear search by activity id; returns -1 when no entry matches.
    /// </summary>
    private int GetIndexOfInstanceByID(int id)
    {
        for (int i = 0; i < _activityList.Count; i++)
        {
            if (id == _activityList[i].ActivityId)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Reuses existing entries by position and clones the template for the rest. Clones are
    /// parented to the grid and given the template's scale. Example: with three configs, the
    /// template shows the first and two clones are added. listTotal == 1 marks only the first
    /// configured activity as the first instance.
    /// </summary>
    private void InitAllActivities()
    {
        GangInstanceConfigs config = Singleton<ConfigManager>.Instance.GangInstancesConfig;
        int listTotal = 0;
        foreach (var keyValuePair in config.Configs)
        {
            GangActivityInstance instance;
            int id = keyValuePair.Key;
            GangInstanceConfig conf = keyValuePair.Value;

            if (listTotal < _activityList.Count)
            {
                instance = _activityList[listTotal];
            }
            else
            {
                instance = UnityEngine.Object.Instantiate(template_instance) as GangActivityInstance;
                instance.transform.parent = grid.transform;
                instance.transform.localScale = template_instance.transform.localScale;
                _activityList.Add(instance);
            }

            listTotal++;
            // Each entry's GameObject is named after its activity id.
            instance.name = id.ToString();
            instance.InitActivity(conf, listTotal == 1);
        }

        // The grid is laid out once all entries exist, then the scroll view is reset to its start.
        grid.Reposition();
        scrollView.ResetPosition();
    }

    private void OnCloseTimeTick(int id)
    {
        if (!_selfOpenClosePanel.IsOpened)
            return;

        int index = GetIndexOfInstanceByID(id);
        // Only the entry with the ticking id refreshes its close time.
        _activityList[index].UpdateActivityCloseTime();
    }

    private void UpdateSingleActivity(int activityId)
    {
        if (!_selfOpenClosePanel.IsOpened)
            return;

        int index = GetIndexOfInstanceByID(activityId);
        // isSingle true also makes the entry re-select itself and redraw the buttons.
        _activityList[index].UpdateActivity(true);
    }

    private void OnActivityFinished(int activityId)
    {
        if (!_selfOpenClosePanel.IsOpened)
            return;

        GangInstanceConfig config = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(activityId);

        // Shows a confirmation panel with the activity's localised name in string 4714.
        Singleton<AlertMgr>.Instance.OpenYesPanel(string.Format(LanUtil.GetLanStr(4714), LanUtil.GetLanStr(config.Name)));

        // 结束了要刷新血量
        UpdateSingleActivity(activityId);
    }
    #endregion

    #region 挑战

    /// <summary>
    /// Battle preparation is reset for the current boss before the hot spring check, so it is
    /// already set up whichever way the player answers. When the hot spring is open and the player
    /// has no spring buff, a yes/no panel asks first.
    /// </summary>
    private void GotoFight()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        int bossMonsterId = GangActivityMgr.GetActivityBoss(gameMgr.GangActivityMgr.CurActivityId);
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.GangActivity, gameMgr.GangActivityMgr.FightingCharacter, bossMonsterId);

        HotSpringMgr hotSpringMgr = Singleton<GameManager>.Instance.HotSpringMgr;
        if (hotSpringMgr.IsHotSpringOpen && !hotSpringMgr.HasSpringBuff)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4024), GotoSpringCallBack, LanUtil.GetLanStr(4026), LanUtil.GetLanStr(4025));
        }
        else
        {
            CheckAssistCharacter();
        }
    }
    /// <summary>
    /// Yes opens the hot spring system, but only when the main scene UI exists, and no fight starts
    /// in that path. No goes on to the fight.
    /// </summary>
    private void GotoSpringCallBack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            MainSceneUIManager mainSceneUI = SceneSingleton<MainSceneUIManager>.Instance;
            if (mainSceneUI != null)
            {
                TargetSystem targetSys = new TargetSystem();
                targetSys.systemType = (int)SystemType.HotSpring;
                mainSceneUI.OpenTargetSystem(targetSys);
            }
        }
        else
        {
            CheckAssistCharacter();
        }
    }

    /// <summary>
    /// Currently passes straight through to StartGangActivity.
    /// </summary>
    private void CheckAssistCharacter()
    {
        StartGangActivity();
    }

    /// <summary>
    /// Only a non-success result opens a tip. Four result values get their own text, and the
    /// cooldown is shown in minutes by integer division.
    /// </summary>
    private void StartGangActivity()
    {
        StartGangActivityResult result = Singleton<GameManager>.Instance.GangActivityMgr.StartGangActivity();
        if (result != StartGangActivityResult.Success)
        {
            string msg = string.Empty;
            switch (result)
            {
                case StartGangActivityResult.ActivityNotOpen:
                    msg = LanUtil.GetLanStr(4811);
                    break;
                case StartGangActivityResult.NotEnoughChanllengeChance:
                    msg = LanUtil.GetLanStr(4621);
                    break;
                case StartGangActivityResult.ActivityInCD:
                    GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
                    msg = string.Format(LanUtil.GetLanStr(4810), gangSetting.ActivityCd / 60);
                    break;
                case StartGangActivityResult.AlreadyInBattle:
                    msg = LanUtil.GetLanStr(3854);
                    break;
            }
            Singleton<AlertMgr>.Instance.OpenSimpleTips(msg);
        }
    }
    #endregion

    #region 队伍设置

    /// <summary>
    /// Toggles the character select panel. Before either branch, battle preparation is reset with
    /// the current fighter and boss. On open, the select manager is set up from the preparation's
    /// fighter and extra data, and both handlers are subscribed; OnSelectionConfirmed removes them
    /// again.
    /// </summary>
    private void OnCharacterSetBtnlick()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        int bossMonsterId = GangActivityMgr.GetActivityBoss(gameMgr.GangActivityMgr.CurActivityId);
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.GangActivity, gameMgr.GangActivityMgr.FightingCharacter, bossMonsterId);

        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.IsPanelOpend(PanelType.CharacterSelectPanel))
        {
            uiMgr.ClosePanel(PanelType.CharacterSelectPanel);
        }
        else
        {
            SelectCharacterMgr selectMgr = gameMgr.SelectCharacterMgr;
            BattlePrepareMgr prepareMgr = gameMgr.BattlePrepareMgr;
            selectMgr.Init(SelectCharacterShowType.ShowUnlockHideUsedLimit, prepareMgr.SelfFighterId,
                 prepareMgr.SelectCharacterExtra, true, true, 3);

            selectMgr.SelectCharacterChangedEvent += OnCharacterSelected;
            selectMgr.SelectionConfirmedEvent += OnSelectionConfirmed;

            uiMgr.OpenPanel(PanelType.CharacterSelectPanel);
        }
    }

    /// <summary>
    /// Only a Select state is recorded, in both the activity manager and battle preparation. Other
    /// states, and any call while this panel is closed, are ignored.
    /// </summary>
    private void OnCharacterSelected(int charId, SelectState state)
    {
        if (!_selfOpenClosePanel.IsOpened)
            return;

        if (state == SelectState.Select)
        {
            GameManager gameMgr = Singleton<GameManager>.Instance;
            gameMgr.GangActivityMgr.FightingCharacter = charId;

            Singleton<GameManager>.Instance.BattlePrepareMgr.SetSelfFighter(charId);
        }
    }

    /// <summary>
    /// Stores the final character and removes both handlers, so the next opening does not subscribe
    /// them twice.
    /// </summary>
    private void OnSelectionConfirmed(int charId)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.GangActivityMgr.FightingCharacter = charId;

        SelectCharacterMgr selectMgr = gameMgr.SelectCharacterMgr;
        selectMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
        selectMgr.SelectionConfirmedEvent -= OnSelectionConfirmed;
    }

    #endregion
}
