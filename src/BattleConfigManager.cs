/*
 * Holds battle-wide control settings: whether auto battle is on, the control mode, and the AI
 * types given to players and bosses when they spawn or appear. Auto battle choices are kept per
 * battle system type in a dictionary that is read from a cached JSON text file in Awake and
 * written back on each game save. On level load the stored choice for the current battle system is
 * applied. Auto battle is switched off on level unload, on a dying event, and on any player
 * command other than run or skill. At game start, each stored choice is forced off if the auto
 * battle privilege is closed or the system does not enable auto attack.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class BattleConfigManager : Singleton<BattleConfigManager>
{
    public float minDamageFactor = 0.05f;   // 连击衰减保底系数
    public float soulTrialInvincibleTime;  // 魂境无敌时间
    /// <summary>
    /// Set on level load and consumed by the first spawn afterwards, so only later spawns in the
    /// level get Soul Trial invincibility.
    /// </summary>
    private bool _isFirstTime = false;

    public event Callback<bool> AutoBattleEnabledEvent;
    public event Callback<ControllMode> ControllModeChangedEvent;

    private bool _isAutoBattleEnabled;
    private ActorAIType _playerAiType = ActorAIType.Invalid;
    private ActorAIType _bossAiType = ActorAIType.Invalid;
    private ControllMode _controllMode = ControllMode.Manual;
    private ActorController _playerController;
    /// <summary>
    /// Keyed by battle system type; a missing key means auto battle is off.
    /// </summary>
    private Dictionary<BattleSystemType, bool> _autoBattleSettingCache;

    public ActorAIType PlayerAiType
    {
        set { _playerAiType = value; }
        get { return _playerAiType; }
    }

    public ActorAIType BossAiType
    {
        set { _bossAiType = value; }
        get { return _bossAiType; }
    }

    public bool IsAutoBattleEnabled
    {
        set
        {
            // Changes are ignored while actors are paused or when the value is unchanged.
            // Otherwise the value is stored for the current battle system, applied to the main
            // player if present, and broadcast.
            if (Singleton<LevelManager>.Instance.IsActorPaused)
            {
                return;
            }

            if (_isAutoBattleEnabled == value)
            {
                return;
            }
            _isAutoBattleEnabled = value;

            UpdateAutoBattleSetting(Singleton<GameManager>.Instance.Battle.CurBattleSystemType);
            ActorBasicState mainPlayer = Singleton<LevelManager>.Instance.MainPlayer;
            if (mainPlayer != null)
            {
                SetupAutoBattle(mainPlayer);
            }

            if (AutoBattleEnabledEvent != null)
            {
                AutoBattleEnabledEvent(_isAutoBattleEnabled);
            }
        }
        get { return _isAutoBattleEnabled; }
    }

    public ControllMode ControllMode
    {
        set
        {
            // Control mode is fixed during a battle level; a change is dropped, with a warning
            // only in debug builds.
            if (Singleton<LevelManager>.Instance.IsBattleLevel)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("ControllMode can't be changed during battle!");
                }
                return;
            }

            if (_controllMode == value)
            {
                return;
            }
            _controllMode = value;

            if (ControllModeChangedEvent != null)
            {
                ControllModeChangedEvent(_controllMode);
            }
        }
        get { return _controllMode; }
    }

    private ActorController PlayerController
    {
        // Moves the command subscription from the old controller to the new one, so only the
        // current main player's commands can switch auto battle off; null detaches it.
        set
        {
            if (_playerController == value)
            {
                return;
            }

            if (_playerController != null)
            {
                _playerController.OnActionEvent -= OnPlayerControllerCommand;
            }
            _playerController = value;

            if (_playerController != null)
            {
                _playerController.OnActionEvent += OnPlayerControllerCommand;
            }
        }
    }

    private void LoadAutoBattleSetting()
    {
        string json = ResourceManager.LoadTextFile("Cache/AutoBattleSetting", ".txt");
        // A missing or empty cache file starts an empty dictionary.
        if (string.IsNullOrEmpty(json))
        {
            _autoBattleSettingCache = new Dictionary<BattleSystemType, bool>();
        }
        else
        {
            _autoBattleSettingCache = JsonConvert.DeserializeObject<Dictionary<BattleSystemType, bool>>(json);
        }
    }

    private void SaveAutoBattleSetting()
    {
        string json = JsonConvert.SerializeObject(_autoBattleSettingCache, Formatting.None);
        ResourceManager.SaveTextFile("Cache/AutoBattleSetting", json, ".txt");
    }

    private void UpdateAutoBattleSetting(BattleSystemType battleSystemType)
    {
        // Stores the current flag rather than a passed value, so it must run after
        // _isAutoBattleEnabled is assigned.
        _autoBattleSettingCache[battleSystemType] = _isAutoBattleEnabled;
    }

    private bool GetAutoBattleSetting(BattleSystemType battleSystemType)
    {
        bool isAutoBattleEnabled;
        if (!_autoBattleSettingCache.TryGetValue(battleSystemType, out isAutoBattleEnabled))
        {
            isAutoBattleEnabled = false;
        }
        return isAutoBattleEnabled;
    }

    private void SetupAutoBattle(ActorBasicState mainPlayer)
    {
        // Auto battle on maps to the Agent AI type and off to Invalid. The controller also gets
        // the current control mode and cancels any defend.
        ActorAIType aiType = _isAutoBattleEnabled ? ActorAIType.Agent : ActorAIType.Invalid;
        ActorAIState aiState = mainPlayer.AIState;
        if (aiState != null)
        {
            aiState.AIType = aiType;
        }

        if (_playerController != null)
        {
            _playerController.ControllMode = ControllMode;

            _playerController.CancelDefend();
        }
    }

    protected override void Awake()
    {
        base.Awake();

        var levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartLoadingEvent += OnLevelUnload;
        levelMgr.LevelLoadedEvent += OnLevelLoaded;
        levelMgr.PlayerSpawnEvent += OnPlayerSpawn;
        levelMgr.PlayerDyingEvent += OnPlayerDying;
        levelMgr.BossAppearEvent += OnBossAppear;

        var gameMgr = Singleton<GameManager>.Instance;
        gameMgr.GameStartEvent += OnGameStart;
        gameMgr.GameSaveEvent += OnGameSave;

        LoadAutoBattleSetting();
    }

    protected override void OnDestroy()
    {
        var levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartLoadingEvent -= OnLevelUnload;
            levelMgr.LevelLoadedEvent -= OnLevelLoaded;
            levelMgr.PlayerSpawnEvent -= OnPlayerSpawn;
            levelMgr.PlayerDyingEvent -= OnPlayerDying;
            levelMgr.BossAppearEvent -= OnBossAppear;
        }

        var gameMgr = Singleton<GameManager>.Instance;
        if(gameMgr != null)
        {
            gameMgr.GameStartEvent -= OnGameStart;
            gameMgr.GameSaveEvent -= OnGameSave;
        }
        base.OnDestroy();
    }

    private void OnGameStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        PrivilegeInfo autoBattleVipInfo = gameMgr.VipMgr.GetVipInfo(PrivilegeID.AutoBattle);
        bool isAutoBattleOpen = autoBattleVipInfo.IsFunctionOpen();

        // Iterates over a copy of the keys because entries are written during the loop.
        List<BattleSystemType> battleSystemTypes = new List<BattleSystemType>(_autoBattleSettingCache.Keys);
        foreach(var battleSystemType in battleSystemTypes)
        {
            bool isAutoBattle = _autoBattleSettingCache[battleSystemType];
            if (isAutoBattle)
            {
                SystemGlobalConfig globalConfig = SystemGlobalConfigs.GetSystemGlobalConfig(battleSystemType);
                // An entry stays on only when the privilege is open and the system's AutoAttack
                // equals Enable.
                if (!isAutoBattleOpen || globalConfig.AutoAttack != (int)BattleAttackMode.Enable)
                {
                    _autoBattleSettingCache[battleSystemType] = false;
                }
            }
        }
    }

    private void OnGameSave()
    {
        SaveAutoBattleSetting();
    }

    private void OnLevelUnload(string newLevel)
    {
        // Resets the field directly rather than through the property, so no event fires and the
        // stored per-system choice is kept.
        PlayerController = null;
        _isAutoBattleEnabled = false;
        _playerAiType = ActorAIType.Invalid;
        _bossAiType = ActorAIType.Invalid;
    }

    private void OnLevelLoaded()
    {
        _isFirstTime = true;
        // The flag was reset on unload, so a stored true fires the change event here. If the main
        // player does not exist yet, OnPlayerSpawn applies auto battle later.
        IsAutoBattleEnabled = GetAutoBattleSetting(Singleton<GameManager>.Instance.Battle.CurBattleSystemType);
    }

    private void OnPlayerSpawn(ActorBasicState actor)
    {
        ActorAIState aiState = actor.AIState;
        if (aiState != null)
        {
            // Every spawned actor with an AI state first gets the player AI type; for the main
            // player, SetupAutoBattle then overrides it when auto battle is on.
            aiState.AIType = _playerAiType;
        }

        if (actor.MiscType == ActorMiscType.MainPlayer)
        {
            PlayerController = actor.Controller;
            if (IsAutoBattleEnabled)
            {
                SetupAutoBattle(actor);
            }
        }

        // 关卡通关后重生不算
        if (_isFirstTime)
        {
            _isFirstTime = false;
        }
        else
        {
            BattleSystemType battleSystemType = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
            // Only Soul Trial respawns become invincible, for soulTrialInvincibleTime.
            if (battleSystemType == BattleSystemType.SoulTrial)
            {
                actor.SetInvincible(true, soulTrialInvincibleTime);
            }
        }
    }

    private void OnBossAppear(ActorBasicState actor, bool isAppear)
    {
        if (!isAppear)
        {
            return;
        }

        ActorAIState aiState = actor.AIState;
        if (aiState != null)
        {
            // Bosses get the boss AI type only on appearing.
            aiState.AIType = _bossAiType;
        }
    }

    private void OnPlayerDying(ActorBasicState actor)
    {
        if (actor.MiscType == ActorMiscType.MainPlayer)
        {
            PlayerController = null;
        }
        // Runs for every dying event, whether or not the actor is the main player.
        IsAutoBattleEnabled = false;
    }

    private void OnPlayerControllerCommand(PlayerActionType action)
    {
        if (!IsAutoBattleEnabled)
        {
            return;
        }

        // Run and skill commands leave auto battle on; any other command switches it off.
        if (action == PlayerActionType.Run || action == PlayerActionType.Skill)
        {
            return;
        }

        IsAutoBattleEnabled = false;
    }
}
