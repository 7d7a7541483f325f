/*
 * Runs the battle HUD panels for the main player through a level. Awake subscribes to four
 * LevelManager events. Pre-start opens the HUD and warning panels and sets which controls show. A
 * player spawn binds the main actor to the HP bar, buff list, skill cooldown, warning panel and
 * either the joystick or the assist skills. A scene start opens the finish-condition panel for
 * some battle types, and finishing unbinds everything and closes the panels.
 */
using UnityEngine;

/// <summary>
/// 战斗的HUD控制器
/// </summary>
public class BattleHudManager : SceneSingleton<BattleHudManager>
{
    public CharacterHpBarPanel mainCharacterHpBar;
    public BuffListPanel characterBuffPanel;
    public SkillCoolDownPanel skillCoolDown;
    public JoyStickController joyStick;
    public AssistSkillCast assistSkillCast;
    public WarningPanel warningPanel;
    public AutoBattlePanel autoBattlePanel;

    private bool _isActorBinded;

    protected override void Awake()
    {
        base.Awake();

        // Missing references are only logged when Global.DEBUG is set, and Awake carries on.
        // OnLevelPreStart and OnPlayerSpawn use these fields without null checks, so all of them
        // must be assigned.
        if (mainCharacterHpBar == null ||
            skillCoolDown == null ||
            joyStick == null ||
            assistSkillCast == null ||
            characterBuffPanel == null ||
            warningPanel == null ||
            autoBattlePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("BattleHudManager not bind properly.");
            }
        }

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.PlayerSpawnEvent += OnPlayerSpawn;
        levelMgr.LevelPreStartEvent += OnLevelPreStart;
        levelMgr.LevelFinishedEvent += OnLevelFinished;
        levelMgr.LevelSceneEvent += OnLevelSceneEvent;
    }

    protected override void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.PlayerSpawnEvent -= OnPlayerSpawn;
            levelMgr.LevelPreStartEvent -= OnLevelPreStart;
            levelMgr.LevelFinishedEvent -= OnLevelFinished;
            levelMgr.LevelSceneEvent -= OnLevelSceneEvent;
        }
        base.OnDestroy();
    }

    private void OnDisable()
    {
        // Disabling the HUD unbinds the actor. The binding flag makes this a no-op if
        // OnLevelFinished already did it.
        UnBindActor();
    }

    private void OnLevelFinished()
    {
        // An inactive HUD ignores the event and leaves its panels as they are.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        UnBindActor();
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.ClosePanel(PanelType.LevelFinishConditionPanel, false);
        uiMgr.ClosePanel(PanelType.WarningPanel, false);
        uiMgr.ClosePanel(PanelType.BattleMainHudPanel, false);
    }

    private void UnBindActor()
    {
        // Makes repeated calls, such as OnLevelFinished followed by OnDisable, do nothing after
        // the first.
        if (!_isActorBinded)
        {
            return;
        }

        if (mainCharacterHpBar != null)
        {
            mainCharacterHpBar.SetActor(null, 0);//设为null会解绑Actor.
            mainCharacterHpBar.IsOpen = false;
        }

        if (characterBuffPanel != null)
        {
            characterBuffPanel.SetActor(null);
        }

        if (skillCoolDown != null)
        {
            skillCoolDown.SetActor(null);
        }

        if (joyStick != null)
        {
            joyStick.SetActor(null);
        }

        if (assistSkillCast != null)
        {
            assistSkillCast.SetActor(null);
        }

        if (warningPanel != null)
        {
            warningPanel.SetActor(null);
        }

        _isActorBinded = false;
    }

    private void OnLevelPreStart()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // Acts only when the battle UI group is current.
        if (uiMgr.CurUiGroupType != UIGroupType.Battle)
        {
            return;
        }
        uiMgr.OpenPanel(PanelType.BattleMainHudPanel, false, null);
        uiMgr.OpenPanel(PanelType.WarningPanel, false, null);
        mainCharacterHpBar.InitInfo();

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Fixed to false here. As a result the assist skills stay hidden whatever the AssistSkill
        // setting, the skill state is not shown, and the joystick is shown.
        bool isMemoryPanel = false;
        SystemGlobalConfig sysGlobalConfig = SystemGlobalConfigs.GetSystemGlobalConfig(gameMgr.BattlePrepareMgr.SystemType);
        assistSkillCast.gameObject.SetActive(sysGlobalConfig.AssistSkill == 1 && isMemoryPanel);
        autoBattlePanel.gameObject.SetActive(false);
        skillCoolDown.IsShowSkillState = isMemoryPanel;
        joyStick.gameObject.SetActive(!isMemoryPanel);
    }

    /// <summary>
    /// 绑定主角的Actor
    /// </summary>
    private void OnPlayerSpawn(ActorBasicState actor)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        ActorBasicState mainActor = Singleton<LevelManager>.Instance.MainPlayer;
        // Spawns of other actors are ignored, and only the LevelManager's main player is bound.
        if (actor != mainActor)
        {
            return;
        }
        ActorAttackState attackState = mainActor.Attack;

        mainCharacterHpBar.IsOpen = true;
        int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        bool isSoulTrial = Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.SoulTrial;
        mainCharacterHpBar.SetActor(mainActor, playerLevel, isSoulTrial);
        characterBuffPanel.SetActor(attackState);

        bool isGestureMode = Singleton<BattleConfigManager>.Instance.ControllMode == ControllMode.Gesture;
 
        skillCoolDown.SetActor(attackState);
        // Only one of joystick and assist skills is bound, chosen by the control mode.
        if (!isGestureMode)
        {
            joyStick.SetActor(attackState);
        }
        else
        {
            assistSkillCast.SetActor(attackState);
        }
        warningPanel.SetActor(mainActor);

        // Set last. UnBindActor then clears every panel, including the control that was not bound
        // in this mode.
        _isActorBinded = true;
    }

    private void OnLevelSceneEvent(LevelSceneEventType eventType)
    {
        if (!gameObject.activeInHierarchy || eventType != LevelSceneEventType.Start)
        {
            return;
        }
        BattleSystemType teamType = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        // Only these three battle types show the finish-condition panel, which OnLevelFinished
        // closes.
        if (teamType == BattleSystemType.Mission 
            || teamType == BattleSystemType.MemoryRoad 
            || teamType == BattleSystemType.AdvanceTrial)
        {
            Singleton<UIManager>.Instance.OpenPanel(PanelType.LevelFinishConditionPanel, false, null);
        }
    }
}
