/*
 * Binds the world boss battle HUD to the main player and drives its panels through the battle.
 * Awake subscribes to LevelManager and WorlBossMgr events, and OnDestroy removes them.
 * OnLevelPreStart opens the HUD panels and OnPlayerSpawn binds the player's widgets; battle end,
 * level end and disabling unbind them. The settlement panel is requested on spawn, battle end and
 * rank list changes, but opens only once WorlBossMgr reports the battle confirmed.
 */
using UnityEngine;

public class WorldBossHudManager : SceneSingleton<WorldBossHudManager>
{
    public CharacterHpBarPanel mainCharacterHpBar;
    public BuffListPanel characterBuffPanel;
    public SkillCoolDownPanel skillCoolDown;
    public JoyStickController joyStick;
    public AssistSkillCast assistSkillCast;
    public WarningPanel warningPanel;
    public OpenClosePanel battleRankPanel;

    public OpenClosePanel settlementPanel;    
    #region Unity
	/// <summary>
	/// Set once OnPlayerSpawn has bound the widgets, so UnBindActor does its work once and is a
	/// no-op on later calls.
	/// </summary>
	private bool _isActorBinded;
	
    protected override void Awake()
    {
        base.Awake();
        if (mainCharacterHpBar == null || skillCoolDown == null || joyStick == null || battleRankPanel == null ||
			assistSkillCast == null || characterBuffPanel == null || warningPanel == null || settlementPanel == null)
        {
            if(Global.DEBUG)
                Debug.LogWarning("WorldBossHudManager not bind properly.");
        }

        LevelManager levelManager = Singleton<LevelManager>.Instance;
        levelManager.PlayerSpawnEvent += OnPlayerSpawn;
        levelManager.LevelPreStartEvent += OnLevelPreStart;
        levelManager.LevelFinishedEvent += OnLevelFinished;

        WorldBossMgr worldBossMgr = Singleton<GameManager>.Instance.WorlBossMgr;
        worldBossMgr.BattleFinishedEvent += OnEndBattle;
        worldBossMgr.FightRankListChangedEvent += OnFinalFightRankListChange;
    }

    protected override void OnDestroy()
	{
        // Either singleton may already be gone during teardown, so each is null-checked before
        // unsubscribing.
        LevelManager manager = Singleton<LevelManager>.Instance;
        if (manager != null) 
		{
            manager.PlayerSpawnEvent -= OnPlayerSpawn;
            manager.LevelPreStartEvent -= OnLevelPreStart;
            manager.LevelFinishedEvent -= OnLevelFinished;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if(gameManager != null)
        {
            gameManager.WorlBossMgr.BattleFinishedEvent -= OnEndBattle;
            gameManager.WorlBossMgr.FightRankListChangedEvent -= OnFinalFightRankListChange;
        }

        base.OnDestroy();
    }

    private void OnDisable() {
        UnBindActor();
    }

    /// <summary>
    /// Widgets are released before the settlement panel opens, whatever the value of isSucess.
    /// </summary>
    private void OnEndBattle(bool isSucess)
    {
        UnBindActor();
        OpenSettlementPanel();
    }

    private void OnLevelFinished() 
	{
        // The subscriptions made in Awake stay in place while this object is inactive, so an
        // inactive HUD ignores the event here.
        if (!gameObject.activeInHierarchy)
		{
			return;
		}
        UnBindActor();
    }

    public void GoToMainScene()
    {
		UnBindActor();
        battleRankPanel.ClosePanel();
        settlementPanel.ClosePanel();

        UIManager uiManager = Singleton<UIManager>.Instance;
        uiManager.ClosePanel(PanelType.WarningPanel, false);
        uiManager.ClosePanel(PanelType.BattleMainHudWorldBossPanel, false);

        GameManager gm = Singleton<GameManager>.Instance;
        BattleMgr battleMgr = gm.Battle;
        // The main scene is switched to the system matching the current battle type. The battle is
        // cancelled with ForceQuit only if it is still running.
        SystemType systemType = BattleMgr.GetSystemType(battleMgr.CurBattleSystemType);
        MainSceneUIManager.SetCurSystem(systemType, 0, 0);
        if(battleMgr.IsInBattle)
        {
            battleMgr.CancelBattle(BattleMgr.BattleQuitType.ForceQuit);
        }
    }

    private void OnFinalFightRankListChange()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        OpenSettlementPanel();
    }

	#endregion

	#region private

	private void UnBindActor()
	{
		if(!_isActorBinded)
		{
			return;
		}
		
	    if (mainCharacterHpBar != null) 
		{
	        // The hp bar is given a null actor and level 0, then closed.
	        mainCharacterHpBar.SetActor(null, 0, false);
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

		if(assistSkillCast != null)
		{
			assistSkillCast.SetActor(null);
		}

        if(warningPanel != null)
        {
            warningPanel.SetActor(null);
        }
		_isActorBinded = false;
    }

    private void OnLevelPreStart() {
        UIManager uiManager = Singleton<UIManager>.Instance;
        // Nothing is opened unless the WorldBoss UI group is the current one.
        if (uiManager.CurUiGroupType != UIGroupType.WorldBoss) {
            return;
        }

        uiManager.OpenPanel(PanelType.BattleMainHudWorldBossPanel, false, null, null);
        uiManager.OpenPanel(PanelType.WarningPanel, false, null, null);
		
        battleRankPanel.OpenPanel();

        GameManager gameManager = Singleton<GameManager>.Instance;
        SystemGlobalConfig systemConfig = SystemGlobalConfigs.GetSystemGlobalConfig(gameManager.BattlePrepareMgr.SystemType);
		
		// The assist skill widget is shown only when the system config's AssistSkill equals 1.
		assistSkillCast.gameObject.SetActive(systemConfig.AssistSkill == 1);
		
        // In gesture mode the joystick is hidden and the cooldown panel shows skill state;
        // otherwise the joystick is shown.
        bool isGestureControl = (Singleton<BattleConfigManager>.Instance.ControllMode == ControllMode.Gesture);
        skillCoolDown.IsShowSkillState = isGestureControl;
        joyStick.gameObject.SetActive(!isGestureControl);
    }

    private void OnPlayerSpawn(ActorBasicState actor) 
	{
        if (!gameObject.activeInHierarchy) {
            return;
        }
        ActorBasicState mainPlayer = Singleton<LevelManager>.Instance.MainPlayer;
        // Only the main player's spawn binds the HUD; any other spawn is ignored.
        if (actor != mainPlayer) 
		{
            return;
        }

        ActorAttackState attackState = mainPlayer.Attack;

        mainCharacterHpBar.IsOpen = true;
        int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        mainCharacterHpBar.SetActor(mainPlayer, playerLevel, false);
        characterBuffPanel.SetActor(attackState);

        bool isGestureControl = (Singleton<BattleConfigManager>.Instance.ControllMode == ControllMode.Gesture);
        skillCoolDown.SetActor(attackState);
        // The joystick is bound only outside gesture mode, matching the visibility set in
        // OnLevelPreStart.
        if (!isGestureControl) 
		{
            joyStick.SetActor(attackState);
        }
        
        assistSkillCast.SetActor(attackState);
        warningPanel.SetActor(mainPlayer);

		_isActorBinded = true;
        // Calling this here opens the settlement panel at once if the battle is already confirmed
        // when the player spawns.
        OpenSettlementPanel();
    }

    void OpenSettlementPanel()
    {
        // Nothing opens until the battle is confirmed, so each of the three callers can invoke
        // this at any time.
        if (!Singleton<GameManager>.Instance.WorlBossMgr.IsBattleConfirmed)
        {
            return;
        }

        settlementPanel.OpenPanel();
    }
    #endregion
}
