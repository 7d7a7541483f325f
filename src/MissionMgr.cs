/*
 * Tracks the player's campaign progress and runs level play. It keeps progress for each
 * difficulty, clear records with star ratings and world records, and the current level and
 * fighting character, and it rebuilds chapter and star reward states from server replies. Requests
 * go out through UnityNetWork; the matching replies and the battle events from GameManager.Battle
 * update this shared state and raise this class's events. Starting a level runs through
 * StartLevel, the enter-level reply, the battle start and finish events and the clearance reply,
 * and LevelFinished completes only when both the battle and the server result are in.
 * ResClearanceInfos must arrive before any reward lookup, because it builds the reward
 * dictionaries that later handlers index by scene id.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public sealed class MissionMgr : GameSystem
{

	
	
    /// <summary>
    /// Marks a difficulty with no recorded progress. The three _lastLevelId slots start at this
    /// value, ResClearanceInfos resets them to it, and GetLastLevelDifficultId returns 0 for it.
    /// UpdateLastLevel only ever raises a slot, so only larger level ids replace it.
    /// </summary>
    private const int INVALID_LEVEL = 100;

    
    /// <summary>
    /// Stars a level can hold. A clear with fewer evaluated stars counts as not three-starred, and
    /// a chapter's star total is its level count times this.
    /// </summary>
    private const int MAX_STAR_LEVEL = 3;

    
    /// <summary>
    /// The sweep count that needs the hundred-sweep VIP privilege, and whose results are merged
    /// into one summary list.
    /// </summary>
    private const int HUNDRED_RAIDS = 100;

    
    private LevelDifficulty _difficulty;

    
    /// <summary>
    /// Config for the current level at the current difficulty. CacheLevelDifficultyConfig refreshes
    /// it, and it supplies the stamina cost, the enter request, sweeps and battle start.
    /// </summary>
    private LevelDifficultyConfig _difficultyConfig;

    
    /// <summary>
    /// Highest passed level id for each difficulty, indexed by the enum's int value, with three
    /// slots.
    /// </summary>
    private int[]                          _lastLevelId     = new int[] {
        INVALID_LEVEL,
        INVALID_LEVEL,
        INVALID_LEVEL,
    };

    
    /// <summary>
    /// Clear records and world records for each level id. The clearance and record handlers create
    /// entries when they first need them.
    /// </summary>
    private Dictionary<int, LevelInfo> _levelInfos = new Dictionary<int, LevelInfo>();

    
    private bool _isInBattle;

    
    private bool _isLevelFinished;

    
    private bool _isLevelSuccess;

    
    /// <summary>
    /// Battle finishing sets this to true only on a failure. A success stays unconfirmed until the
    /// server's clearance reply sets it, so LevelFinished waits for the server result.
    /// </summary>
    private bool _isLevelResultConfirmed;

    
    /// <summary>
    /// True when the latest clearance raised the highest passed level. LevelFinished then moves the
    /// selection to the newest unlocked level.
    /// </summary>
    private bool _isLastLevelChanged;

    
    /// <summary>
    /// Stars the level held before the latest clearance. They are captured before the new stars are
    /// merged, so callers can compare the old and new ratings.
    /// </summary>
    private List<int> _lastLevelStarList = new List<int>();

    
    private int _curCharacter;

    
    private int _fightingCharacter;

    
    /// <summary>
    /// Character actually sent in the enter request and the battle: the difficulty config's
    /// temporary character on the next unplayed level, otherwise _fightingCharacter.
    /// </summary>
    private int _finalFightingCharacter;

    
    /// <summary>
    /// Selected level for each difficulty, indexed like _lastLevelId. CurLevel reads the slot of
    /// the current difficulty.
    /// </summary>
    private int[] _curSelectLevel = new int[3];

    
    /// <summary>
    /// The level that was current when the last battle was started.
    /// </summary>
    private int _preLevel = INVALID_LEVEL;

    
    private bool     _isSweepOpen;
    
    /// <summary>
    /// Reward multiplier from activities. It stays 1 when no fight-reward activity supplies a
    /// value.
    /// </summary>
    private int      _rewardMulitply                  = 1;
    

    
    private LevelRewardInfo        _LevelPassedReward;

    
    private List<LevelRewardInfo>  _LevelCleanedReward;
    

    
    /// <summary>
    /// Merged totals of a hundred-times sweep, with one entry per item id, sorted by id in
    /// ascending order.
    /// </summary>
    private List<RewardItem> _hundredSweepRewardList = new List<RewardItem>();

    
    
    
    

    
    private List<SceneConfig> _levelChapterConfigLists = new List<SceneConfig>();

    
    /// <summary>
    /// After Init this refers to ConfigManager's scene dictionary, and the list above holds its
    /// values in enumeration order.
    /// </summary>
    private Dictionary<int, SceneConfig> _levelChapterConfigDics = new Dictionary<int, SceneConfig>();

    
    /// <summary>
    /// Chapter and star reward state per scene for Normal. The hard list and both dictionaries are
    /// rebuilt together in ResClearanceInfos, and every non-Normal difficulty reads the hard ones.
    /// </summary>
    private List<SceneReward> _normalRewardsList = new List<SceneReward>();

    
    
    private List<SceneReward> _hardRewardsList = new List<SceneReward>();

    
    /// <summary>
    /// Holds the same SceneReward objects as the list, keyed by scene id, so a state change made
    /// through either one is seen by both.
    /// </summary>
    private Dictionary<int, SceneReward> _normalRewardsDic = new Dictionary<int, SceneReward>();

    
    
    private Dictionary<int, SceneReward> _hardRewardsDic = new Dictionary<int, SceneReward>();

    
    
    
    #region 缓存选择的出战角色

    
    /// <summary>
    /// Maps a player id to that player's chosen fighting character. It is loaded from the local
    /// cache file and written back by Save.
    /// </summary>
    private Dictionary<long, int> _cachedFightingCharacterDict;
    
    /// <summary>
    /// Whether hundred-sweep is allowed. It is refreshed from the VIP privilege whenever that
    /// privilege changes.
    /// </summary>
    private bool _isMopEnabledHundred;

    #endregion 缓存选择的出战角色

    
    /// <summary>
    /// Subscribes during construction, so the handlers are live before Init runs; Destroy removes
    /// the same handlers.
    /// </summary>
    public MissionMgr()
    {
        SubscribeEvent();
    }
    

    
    public event Callback OnDifficultyChangedEvent;

    
    public event Callback OnPrepareLevelEvent;

    
    public event Callback<bool> OnLevelStartEvent;

    
    public event Callback<bool> OnLevelFinishedEvent;

    
    public event Callback<int> OnLevelCleanedEvent;

    
    public event Callback OnLevelRecordChangedEvent;

    
    public event Callback<int> OnFightingCharacterChangedEvent;

    
    public event Callback OnSweepOpenEvent;

    
    public event Callback OnCurLevelChangedEvent;

    public event Callback OnRewardMultiplyChangeEvent;

    
    public List<RewardItem> HundredSweepRewardList
    {
        get { return _hundredSweepRewardList; }
    }
    
    public bool IsMopEnabledHundred
    {
        get { return _isMopEnabledHundred; }
        private set
        {
            if (_isMopEnabledHundred == value)
                return;
            
            _isMopEnabledHundred = value;
        }
    }
    

    
    public bool IsLastLevelChanged
    {
        get { return _isLastLevelChanged; }
    }

    
    
    /// <summary>
    /// Ignores a value equal to the current one, or one the main player can't fight with. An
    /// accepted value is cached for the player before the change event fires.
    /// </summary>
    public int FightingCharacter
    {
        get { return _fightingCharacter; }
        set
        {
            if (_fightingCharacter == value)
                return;

            var player = Singleton<GameManager>.Instance.MainPlayer;
            if (!player.IsCharacterCanFighting(value))
                return;

            
            _fightingCharacter = value;
            CacheFightingCharacter();
            if (OnFightingCharacterChangedEvent != null)
                OnFightingCharacterChangedEvent(_fightingCharacter);
        }
    }

    /// <summary>
    /// Example: with TempCharacter 5 and the current level in NewUnLocked state (the level right
    /// after the highest passed one), character 5 fights. For a Passed level, the player's chosen
    /// character fights instead.
    /// </summary>
    private void UpdateFinalFightingCharacter()
    {
        var tempCharacter = _difficultyConfig.TempCharacter;
        if (tempCharacter != 0
        &&  GetLevelState(CurLevel, Difficulty) == LevelState.NewUnLocked)
        {
            _finalFightingCharacter = tempCharacter;
        }
        else
        {
            _finalFightingCharacter = _fightingCharacter;
        }
    }

    
    public LevelRewardInfo  LevelPassedReward
    {
        get { return this._LevelPassedReward; }
    }

    
    public List<LevelRewardInfo>    LevelCleanedReward
    {
        get { return this._LevelCleanedReward; }
    }
    

    
    public List<int> LastLevelStarList
    {
        get { return _lastLevelStarList; }
    }

    /// <summary>
    /// Elite gate. It reads global setting 1 and compares the level-difficulty id of Normal
    /// progress with the setting's threshold; with no Normal progress, that id is 0.
    /// </summary>
    public bool IsHardLevelOpen()
    {
        GlobalSetting globalSetting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        int normalLastId = GetLastLevelDifficultId(LevelDifficulty.Normal);
        return normalLastId >= globalSetting.UnlockHardNeedLevel;
    }
    

    public bool IsInBattle
    {
        get { return _isInBattle; }
        
        // Copies the flag into Battle.IsBattleLocked. CanStartLevel checks that lock to refuse
        // another start while one is pending or running.
        private set
        {
            if (_isInBattle == value)
                return;

            _isInBattle = value;
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    
    public bool IsLevelFinished
    {
        get { return _isLevelFinished; }
    }

    
    public bool IsLevelSuccess
    {
        get { return _isLevelSuccess; }
    }

    public override void Destroy()
    {
        UnsubscribeEvent();
    }

    /// <summary>
    /// Protocol replies are wired to the Res handlers, and the lock timeout clears the in-battle
    /// flag. Battle events drive the finish sequence, and player, activity and VIP events refresh
    /// the character, the multiplier and the hundred-sweep right.
    /// </summary>
    private void SubscribeEvent()
    {
        var network =  Singleton<UnityNetWork>.Instance;
        var protocol = network.Protocol;
        protocol.OnResClearanceInfosMessage += new MessageEvent.MessageDelegate(ResClearanceInfos);
        protocol.OnResEnterLevelMessage += new MessageEvent.MessageDelegate(ResStartLevelMsg);
        protocol.OnResClearanceInfoMessage += new MessageEvent.MessageDelegate(ResFinishLevelMsg);
        protocol.OnResMopInfoMessage += new MessageEvent.MessageDelegate(ResCleanLevelMsg);
        protocol.OnResAllLevelRecordMessage += new MessageEvent.MessageDelegate(ResAllWorldRecordMsg);
        protocol.OnResSingleLevelRecordMessage += new MessageEvent.MessageDelegate(ResSingleWorldRecordMsg);
        protocol.OnResReceiveLevelRewardMessage += OnResReceiveLevelRewardMessage;
        protocol.OnResReceiveLevelStarRewardMessage += OnResReceiveLevelStarRewardMessage;
        protocol.OnResReceiveAllLevelStarRewardMessage += OnResReceiveAllLevelStarRewardMessage;
        protocol.OnResRewardResultMessage += OnResRewardResultMessage;

        network.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        var gameManager = Singleton<GameManager>.Instance;
        var battle      = gameManager.Battle;
        battle.OnBattleStartEvent   += OnBattleStart;
        battle.OnBattleFinishingEvent   += OnBattleFinishing;
        battle.OnBattleFinishedEvent    += OnBattleFinished;
        battle.OnBattleEndEvent     += OnBattleEnd;

        gameManager.MainPlayer.OnCharacterListReceivedEvent += OnCharacterListReceived;
        gameManager.CampMgr.OnActivitiesChangeEvent  += OnActivitiesChange;
        gameManager.CampMgr.OnActivityChangeEvent    += OnActivityChange;
        // VIP变化时刷新百次扫荡权限
        gameManager.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
    }

    /// <summary>
    /// Each manager is null-checked before handlers are removed. Using -= with a new delegate
    /// removes the earlier one, because delegates compare equal by target and method.
    /// </summary>
    private void UnsubscribeEvent()
    {
        // 网络事件
        var network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            var protocol = network.Protocol;
            protocol.OnResClearanceInfosMessage -= new MessageEvent.MessageDelegate(ResClearanceInfos);
            protocol.OnResClearanceInfoMessage -= new MessageEvent.MessageDelegate(ResFinishLevelMsg);
            protocol.OnResMopInfoMessage -= new MessageEvent.MessageDelegate(ResCleanLevelMsg);
            protocol.OnResEnterLevelMessage -= new MessageEvent.MessageDelegate(ResStartLevelMsg);
            protocol.OnResAllLevelRecordMessage -= new MessageEvent.MessageDelegate(ResAllWorldRecordMsg);
            protocol.OnResSingleLevelRecordMessage -= new MessageEvent.MessageDelegate(ResSingleWorldRecordMsg);
            protocol.OnResReceiveLevelRewardMessage -= OnResReceiveLevelRewardMessage;
            protocol.OnResReceiveLevelStarRewardMessage -=OnResReceiveLevelStarRewardMessage;
            protocol.OnResReceiveAllLevelStarRewardMessage -= OnResReceiveAllLevelStarRewardMessage;
            protocol.OnResRewardResultMessage -= OnResRewardResultMessage;
            network.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }

        var gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            // Battle event
            var battle = gameManager.Battle;
            battle.OnBattleStartEvent -= OnBattleStart;
            battle.OnBattleFinishingEvent -= OnBattleFinishing;
            battle.OnBattleFinishedEvent -= OnBattleFinished;
            battle.OnBattleEndEvent -= OnBattleEnd;

            gameManager.MainPlayer.OnCharacterListReceivedEvent -= OnCharacterListReceived;
            gameManager.CampMgr.OnActivitiesChangeEvent  -= OnActivitiesChange;
            gameManager.CampMgr.OnActivityChangeEvent    -= OnActivityChange;
            gameManager.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
        }
    }

    
    public List<SceneConfig> LevelChapterConfigLists
    {
        get { return _levelChapterConfigLists; }
    }

    
    public Dictionary<int, SceneConfig> LevelChapterConfigDics
    {
        get { return _levelChapterConfigDics; }
    }

    /// <summary>
    /// Points the dictionary at the config's scene table and rebuilds the list from it. It then
    /// loads the cached character choices that CacheFightingCharacter and
    /// GetCachedFightingCharacter depend on.
    /// </summary>
    public override void Init()
    {
        _levelChapterConfigDics.Clear();
        _levelChapterConfigLists.Clear();
        _levelChapterConfigDics = Singleton<ConfigManager>.Instance.Scene.Configs;
        foreach (var kv in _levelChapterConfigDics)
        {
            _levelChapterConfigLists.Add(kv.Value);
        }

        LoadLocalCache();
    }

    /// <summary>
    /// Only a fresh login resets sweep-open, so RefreshSweepOpen recomputes it from the next
    /// clearance data.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
            return;

        _isSweepOpen = false;
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
            return;

        var gameMgr = Singleton<GameManager>.Instance;
        // A reconnect keeps the existing level selections; otherwise each difficulty is set to its
        // newest unlocked level.
        if (!gameMgr.IsReconnectLogin)
        {
            InitCurLevel();
        }

        // Clears any stale battle flag, which also releases the battle lock.
        IsInBattle = false;

        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Levels, true, 0);
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.LevelChapter, true, 0);
    }

    private void InitCurLevel()
    {
        // Walks difficulty indices 0 to 2 by casting each to the enum. The current difficulty goes
        // through SetCurLevel, so its config is cached and events fire; the others only store the
        // level.
        for (int i = 0; i < _curSelectLevel.Length; ++i)
        {
            LevelDifficulty difficult = (LevelDifficulty)i;
            int level = GetNewestUnlockedLevel(difficult);
            if (difficult == this.Difficulty)
            {
                SetCurLevel(level, difficult);
            }
            else
            {
                _curSelectLevel[i] = level;
            }
        }
    }

	/// <summary>
	/// Hundred-sweep follows whether the VIP hundred-sweep privilege is open.
	/// </summary>
	private void OnVipPrivilegeChange()
    {
        
        var vipMgr = Singleton<GameManager>.Instance.VipMgr;
        var hundredSweepPrivilegeInfo = vipMgr.GetVipInfo(PrivilegeID.HundredSweep);
        IsMopEnabledHundred = hundredSweepPrivilegeInfo.IsFunctionOpen();
        
    }
    

    /// <summary>
    /// Picks the fighting character in priority order: the cached choice for this player if it is
    /// unlocked, then DefaultFightCharacter from character setting 1, then the first unlocked
    /// character in list order. Every assignment still goes through the FightingCharacter setter
    /// and its fight check.
    /// </summary>
    private void OnCharacterListReceived()
    {
        var player = Singleton<GameManager>.Instance.MainPlayer;

        var cachedId = GetCachedFightingCharacter();
        if (cachedId != -1 && player.IsCharacterUnlocked(cachedId))
        {
            FightingCharacter = cachedId;
            return;
        }

        var characterSettings = Singleton<ConfigManager>.Instance.CharacterSetting;
        var characterSetting = characterSettings.GetConfigById(1);
        if (player.IsCharacterUnlocked(characterSetting.DefaultFightCharacter))
        {
            FightingCharacter = characterSetting.DefaultFightCharacter;
        }
        else
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("CharacterSetting DefaultFightCharacter is unlocked.");
            }

            var characters = player.CharacterList;
            for (int i = 0; i < characters.Count; ++i)
            {
                if(characters[i].IsUnlocked)
                {
                    FightingCharacter = characters[i].Info.CharId;
                    break;
                }
            }
        }
    }

    
    /// <summary>
    /// Selects the level, then resets battle preparation with the level's enemy team and the
    /// recommended fight ability of the current difficulty config, and then notifies listeners.
    /// </summary>
    public void PrepareLevel(int levelId, LevelDifficulty difficulty)
    {
        SetCurLevel(levelId, difficulty);

        var level = Singleton<ConfigManager>.Instance.Level.GetConfigById(CurLevel);
        var enemyTeamId = level.EnemyId;

        Singleton<GameManager>.Instance.BattlePrepareMgr.ResetPrepareBattle(
            BattleSystemType.Mission, FightingCharacter, enemyTeamId,
            0, 0, this.DifficultyConfig.RecommendFightAbility, 0,
            null, false);

        if (OnPrepareLevelEvent != null)
            OnPrepareLevelEvent();
    }

    
    /// <summary>
    /// Ignores locked levels, and does nothing when the level and difficulty are already current.
    /// Otherwise it stores the slot, raises the difficulty event on a difficulty change, recaches
    /// the config and fires OnCurLevelChangedEvent.
    /// </summary>
    public void SetCurLevel(int level, LevelDifficulty difficulty)
    {
        if (this.GetLevelState(level, difficulty) == LevelState.Locked)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("level:{0} is locked", level));
            }
            return;
        }

        int difficultyIndex = (int)difficulty;
        if (_curSelectLevel[difficultyIndex] == level && this._difficulty == difficulty)
        {
            return;
        }

        _curSelectLevel[difficultyIndex] = level;
        if (this._difficulty != difficulty)
        {
            this._difficulty = difficulty;
            if (OnDifficultyChangedEvent != null)
                OnDifficultyChangedEvent();
        }
        CacheLevelDifficultyConfig();
        if (OnCurLevelChangedEvent != null)
        {
            OnCurLevelChangedEvent();
        }
    }

    
    public int GetCurLevel(LevelDifficulty difficult)
    {
        return _curSelectLevel[(int)difficult];
    }

    
    public int CurLevel
    {
        get
        {
            return _curSelectLevel[(int)Difficulty];
        }
    }

    
    public int PreLevel
    {
        get { return _preLevel; }
    }
    

    
    /// <summary>
    /// Elite is checked against Normal and Bleach against Elite. Normal checks its own scene, and
    /// any other value gives false.
    /// </summary>
    public bool IsLowerDifficultyScenePassed(LevelDifficulty difficulty, int scene)
    {
        if (difficulty == LevelDifficulty.Normal)
        {
            return IsScenePassed(LevelDifficulty.Normal, scene);
        }
        else if (difficulty == LevelDifficulty.Elite)
        {
            return IsScenePassed(LevelDifficulty.Normal, scene);
        }
        else if (difficulty == LevelDifficulty.Bleach)
        {
            return IsScenePassed(LevelDifficulty.Elite , scene);
        }
        return false;
    }

    
    public LevelDifficulty Difficulty
    {
        get { return _difficulty; }
        // Changes only the difficulty. The config is recached for the level already stored in that
        // difficulty's slot before listeners are told.
        set
        {
            if (_difficulty == value)
                return;

            _difficulty = value;
            CacheLevelDifficultyConfig();
            if (OnDifficultyChangedEvent != null)
                OnDifficultyChangedEvent();
        }
    }

    private void CacheLevelDifficultyConfig()
    {
        _difficultyConfig = Singleton<ConfigManager>.Instance.
            LevelDifficulty.GetLevelDifficutyConfig(this.CurLevel, (int)_difficulty);
    }

    
    public LevelDifficultyConfig DifficultyConfig
    {
        get { return _difficultyConfig; }
    }

    
    public int GetLastLevel(LevelDifficulty difficulty)
    {
        return _lastLevelId[(int)difficulty];
    }
    

    
    /// <summary>
    /// Converts the highest passed level of a difficulty into its level-difficulty id, or 0 when
    /// none is recorded, so that setting thresholds can be compared with it.
    /// </summary>
    public int GetLastLevelDifficultId(LevelDifficulty difficulty)
    {
        int lastLevel = GetLastLevel(difficulty);
        if (lastLevel == INVALID_LEVEL)
        {
            return 0;
        }

        return Singleton<ConfigManager>.Instance.Level.GetLevelDifficultId(lastLevel, difficulty);
    }

    /// <summary>
    /// Only raises the stored level, and _isLastLevelChanged reports whether this call raised it.
    /// Example: with 105 stored, level 104 keeps 105 and sets false, while level 106 stores 106 and
    /// sets true.
    /// </summary>
    private void UpdateLastLevel(int level, LevelDifficulty difficulty)
    {
        int diff = (int)difficulty;
        if (_lastLevelId[diff] >= level)
        {
            _isLastLevelChanged = false;
        }
        else
        {
            _lastLevelId[diff] = level;
            _isLastLevelChanged = true;
        }
    }
    

    
    /// <summary>
    /// Returns the three-slot clear array indexed by difficulty, or null when the level has no
    /// record.
    /// </summary>
    public ClearanceInfo[] GetLevelClearInfo(int levelId)
    {
        LevelInfo info;
        if (_levelInfos.TryGetValue(levelId, out info))
        {
            return info.clearInfos;
        }

        return null;
    }
    

    
    /// <summary>
    /// Returns null both when the level has no record and when that difficulty's slot is empty.
    /// </summary>
    public ClearanceInfo GetLevelClearInfo(int levelId, LevelDifficulty difficulty)
    {
        var clearInfoArray = GetLevelClearInfo(levelId);
        if (clearInfoArray == null)
        {
            return null;
        }

        return clearInfoArray[(int)difficulty];
    }
    
    public ClearanceInfo GetCurLevelClearInfo()
    {
        return GetLevelClearInfo(CurLevel, Difficulty);
    }
    

    
    public LevelRecord[] GetWorldRecord(int levelId)
    {
        LevelInfo info;
        if (_levelInfos.TryGetValue(levelId, out info))
        {
            return info.worldRecords;
        }

        return null;
    }

    
    /// <summary>
    /// Elite stays locked until IsHardLevelOpen. A level is locked when its prerequisite level is
    /// beyond the highest passed level, or the player is below its minimum level. It is NewUnLocked
    /// when the prerequisite equals the highest passed level, and Passed otherwise. Example: with
    /// 105 as the highest passed, a prerequisite of 106 gives Locked, 105 gives NewUnLocked and 104
    /// gives Passed.
    /// </summary>
    public LevelState GetLevelState(int levelId, LevelDifficulty difficulty)
    {
        if (difficulty == LevelDifficulty.Elite && !IsHardLevelOpen())
        {
            return LevelState.Locked;
        }
        
        var level            = Singleton<ConfigManager>.Instance.Level.GetConfigById(levelId);
        var preCond          = level.PreCondition;
        var lastLevel        = GetLastLevel(difficulty);

        var gameMgr          = Singleton<GameManager>.Instance;

        if(preCond.preLevel > lastLevel || preCond.playerMinLevel > gameMgr.MainPlayer.PlayerInfo.PlayerLevel)
            return LevelState.Locked;

        if (lastLevel == preCond.preLevel)
        {
            return LevelState.NewUnLocked;
        }
        
        return LevelState.Passed;
    }

    
    /// <summary>
    /// Checks in order: Elite open, the player level needed for the scene's first level, then the
    /// lower-difficulty gate. Normal scene 1 and Bleach skip the gate. Other Normal scenes need the
    /// previous Normal scene passed, and Elite needs the same scene passed on Normal.
    /// </summary>
    public LevelSceneState GetLevelSceneState(int scene, LevelDifficulty difficulty)
    {
        //困难难度未开启
        if (difficulty == LevelDifficulty.Elite && !IsHardLevelOpen())
        {
            return LevelSceneState.NotMeetPrecondition;
        }
        //玩家等级不满足
        var isMeetLevel = IsMeetSceneRequiredLevel(scene);
        if (!isMeetLevel)
        {
            return LevelSceneState.PlayerLevelNotMeet;
        }

        //低难度未完成
        if ((difficulty == LevelDifficulty.Normal) && scene != 1)
        {
            if (!IsLowerDifficultyScenePassed(difficulty, scene - 1))
            {
                return LevelSceneState.LowerNormalSceneNotPass;
            }
        }
        else if (difficulty == LevelDifficulty.Elite)
        {
            if (!IsLowerDifficultyScenePassed(difficulty, scene))
            {
                return LevelSceneState.LowerDifficultySceneNotPass;
            }
        }

        return LevelSceneState.Unlocked;

    }

    /// <summary>
    /// Maps the newest unlocked level of the current Difficulty property to its scene id.
    /// </summary>
    public int GetNewestUnlockedScene(LevelDifficulty difficulty)
    {
        int levelId = GetNewestUnlockedLevel(Difficulty);
        return LevelConfigs.GetSceneIdByLevelId(levelId);
    }

    /// <summary>
    /// Finds the next level to play. In the middle of a scene it is the highest passed id plus one.
    /// At a scene's last level it moves to the next scene's first level if that scene is Unlocked,
    /// and stays on the passed level at the final scene or when the next scene is blocked. Example:
    /// passing 105 in a scene that ends at 110 gives 106.
    /// </summary>
    private int    GetNewestUnlockedLevel(LevelDifficulty difficultyType)
    {
        var scenesConfig = Singleton<ConfigManager>.Instance.Scene;
        int lastLevelId          = GetLastLevel(difficultyType);
        int curSceneId           = LevelConfigs.GetSceneIdByLevelId(lastLevelId);
        SceneConfig sceneConfig  = scenesConfig.GetConfigById(curSceneId);
        
        int level                = lastLevelId;
        if (sceneConfig.GetLastLevel().Id == lastLevelId)
        {
            if (curSceneId == scenesConfig.GetLastScene().SceneId)
            {
                level            = lastLevelId;
            }
            else
            {
                int nextSceneId = curSceneId + 1;
                var state = GetLevelSceneState(nextSceneId, difficultyType);
                if (state == LevelSceneState.Unlocked)
                {
                    sceneConfig = scenesConfig.GetConfigById(nextSceneId);
                    level         = sceneConfig.GetFirstLevel().Id;
                }
            }
        }
        else
        {
            level = lastLevelId + 1;
        }
        return level;
    }

    /// <summary>
    /// Battle events matter only while a mission start is active. A failed battle start clears the
    /// flag.
    /// </summary>
    private void OnBattleStart(bool isSuccess)
    {
        if (!IsInBattle)
        {
            return;
        }

        IsInBattle = isSuccess;
    }

    /// <summary>
    /// Records the provisional result. A failure needs no server result, so it is confirmed at
    /// once; a success waits for ResFinishLevelMsg.
    /// </summary>
    private void OnBattleFinishing(bool isSuccess)
    {
        if (!IsInBattle)
        {
            return;
        }

        _isLevelSuccess         = isSuccess;
        _isLevelResultConfirmed = !_isLevelSuccess;
    }

    /// <summary>
    /// Marks the battle finished and tries LevelFinished. ResFinishLevelMsg also calls it, and
    /// whichever arrives second completes the level.
    /// </summary>
    private void OnBattleFinished(bool isSuccess)
    {
        if (!IsInBattle)
        {
            return;
        }

        _isLevelSuccess  = isSuccess;
        _isLevelFinished = true;

        LevelFinished();
    }

    /// <summary>
    /// Runs only when the battle has finished and the result is confirmed. After listeners are
    /// notified, a raised highest passed level moves the selection to the newest unlocked level.
    /// </summary>
    private void LevelFinished()
    {
        if (!_isLevelFinished || !_isLevelResultConfirmed)
        {
            return;
        }

        if (OnLevelFinishedEvent != null)
            OnLevelFinishedEvent(_isLevelSuccess);

        // 设置最新的关卡信息
        if (_isLastLevelChanged)
        {
            var nextLevelId = GetNewestUnlockedLevel(Difficulty);
            SetCurLevel(nextLevelId, Difficulty);
        }
    }

    /// <summary>
    /// Battle teardown: leaves the in-battle state, which also releases the battle lock.
    /// </summary>
    private void OnBattleEnd()
    {
        if (!IsInBattle)
        {
            return;
        }

        this.IsInBattle = false;
        _isLevelFinished = false;
    }

    /// <summary>
    /// Applies one clearance. It raises the highest passed level, merges the record into the
    /// level's entry (creating the entry if needed), rechecks the sweep unlock and notifies
    /// listeners.
    /// </summary>
    private void RefreshLevelInfo(ClearanceInfo clearInfo)
    {
        LevelDifficultyInfo info = LevelDifficultyConfigs.GetLevelDifficultyInfo(
            clearInfo.LevelDifficultyId);

        this.UpdateLastLevel(info.levelId, info.difficulty);

        LevelInfo levelInfo = null;
        if(!_levelInfos.TryGetValue(info.levelId, out levelInfo))
        {
            levelInfo = new LevelInfo();
            _levelInfos.Add(info.levelId, levelInfo);
        }

        levelInfo.SetClearInfo(clearInfo);
        RefreshSweepOpen();
        if (OnLevelRecordChangedEvent != null)
        {
            OnLevelRecordChangedEvent();
        }
    }

    /// <summary>
    /// On success, the character and the previous level are fixed before the enter request is sent.
    /// The attempt's flags are then reset, and IsInBattle blocks further starts until the reply, a
    /// timeout or the battle end clears it.
    /// </summary>
    public StartLevelResult StartLevel()
    {
        var result = CanStartLevel();
        if (result == StartLevelResult.Success)
        {
            UpdateFinalFightingCharacter();

            _preLevel = CurLevel;

            ReqStartLevel();

            _isLevelFinished = false;
            _isLastLevelChanged = false;

            this.IsInBattle = true;
        }

        return result;
    }

    /// <summary>
    /// Checks in order: the battle lock, stamina against the cost, the level lock, then whether a
    /// level resource exists for the config id. The first failure found is returned.
    /// </summary>
    public StartLevelResult CanStartLevel()
    {
        var gameManager         = Singleton<GameManager>.Instance;
        if (gameManager.Battle.IsBattleLocked)
        {
            return StartLevelResult.InMissionIgnored;
        }

        if (!IsEnoughHealth(_difficultyConfig))
        {
            return StartLevelResult.NoStamina;
        }

        var levelState           = GetLevelState(CurLevel, Difficulty);
        if (levelState == LevelState.Locked)
        {
            return StartLevelResult.LevelLocked;
        }

        var resConfig = SceneSingleton<LevelResourceConfig>.Instance;
        if (resConfig.GetLevelResource(_difficultyConfig.Id).levelName == string.Empty)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("Level {0} is not found!", _difficultyConfig.Id));
            }
            return StartLevelResult.InvalidLevel;
        }
        return StartLevelResult.Success;
    }

    
    /// <summary>
    /// Stamina must be at least the config's cost; an equal amount is enough.
    /// </summary>
    public bool IsEnoughHealth(LevelDifficultyConfig difficultyConfig)
    {
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Health < difficultyConfig.Cost)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True once Normal progress reaches the level-difficulty id of the first scene's first level
    /// on Normal.
    /// </summary>
    public bool IsCompleteFirstLevel()
    {
        var configs = Singleton<ConfigManager>.Instance;
        var scenes = configs.Scene;
        int firstLevelId = scenes.GetFirstScene().GetFirstLevel().Id;
        int levelDifficultyId = configs.LevelDifficulty.GetLevelDifficutyConfig(
            firstLevelId, (int)LevelDifficulty.Normal).Id;
        return GetLastLevelDifficultId(LevelDifficulty.Normal) >= levelDifficultyId;
    }

    /// <summary>
    /// Treats scene ids as 1-based indices into the scene table, so scene n is read at index n-1.
    /// The scene counts as passed when the highest passed level reaches the scene's last level id.
    /// </summary>
    public bool IsScenePassed(LevelDifficulty difficulty, int sceneId)
    {
        var scenes = Singleton<ConfigManager>.Instance.Scene;
        if (!scenes.IsValidScene(sceneId))
        {
            return false;
        }
        int lastLevel   = GetLastLevel(difficulty);
        
        
        var sceneConfig = scenes.GetSceneByIndex(sceneId - 1);
        var lastSceneId = scenes.GetLastScene().SceneId;
        
        return lastLevel >= sceneConfig.GetLastLevel().Id && !(sceneConfig.SceneId > lastSceneId);
    }

    /// <summary>
    /// A scene's required player level is the minimum player level of its first level.
    /// </summary>
    public static int GetSceneRequiredLevel(int sceneId)
    {
        var sceneConfig     = Singleton<ConfigManager>.Instance.Scene.GetConfigById(sceneId);
        return sceneConfig.GetFirstLevel().PreCondition.playerMinLevel;
    }

    public static bool IsMeetSceneRequiredLevel(int sceneId)
    {
        var requiredLevel   = GetSceneRequiredLevel(sceneId);
        return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel >= requiredLevel;
    }

    
    /// <summary>
    /// Searches Normal first, then Elite. A result of 0 means neither has a level left to
    /// three-star.
    /// </summary>
    public int GetFirstNotReachThreeStarLevel()
    {
        int levelDifficultyId;

        levelDifficultyId = GetFirstNotReachThreeStarLevel(LevelDifficulty.Normal);
        if (levelDifficultyId != 0)
        {
            return levelDifficultyId;
        }

        levelDifficultyId = GetFirstNotReachThreeStarLevel(LevelDifficulty.Elite);
        if (levelDifficultyId != 0)
        {
            return levelDifficultyId;
        }

        return 0;
    }

    /// <summary>
    /// Returns the level-difficulty id of the lowest level id whose clear at this difficulty has
    /// fewer than three stars. If there is none, it falls back to the newest unlocked level when
    /// that differs from the highest passed one; otherwise it returns 0.
    /// </summary>
    private int GetFirstNotReachThreeStarLevel(LevelDifficulty difficulty)
    {
        int NotReachThreeStarLevelId = int.MaxValue;
        var diff = (int) difficulty;

        foreach (var kv in _levelInfos)
        {
            var infos = kv.Value.clearInfos;
            ClearanceInfo info;
            // Levels with no clear at this difficulty are skipped.
            if ((info = infos[diff]) != null)
            {
                var id = LevelDifficultyConfigs.GetLevelId(info.LevelDifficultyId);
                if (id < NotReachThreeStarLevelId &&
                    info.GetEvaluateStars().Count < MAX_STAR_LEVEL)
                {
                    NotReachThreeStarLevelId = id;
                }
            }
        }

        if (NotReachThreeStarLevelId == int.MaxValue)
        {
            var id = GetNewestUnlockedLevel(difficulty);
            if (id != GetLastLevel(difficulty))
            {
                NotReachThreeStarLevelId = id;
            }
        }

        if (NotReachThreeStarLevelId != int.MaxValue)
        {
            return Singleton<ConfigManager>.Instance.Level.GetLevelDifficultId(NotReachThreeStarLevelId, difficulty);
        }

        return 0;
    }

    
    /// <summary>
    /// Full resync. It resets the progress slots and records, replays every clearance, then
    /// rebuilds both reward lists from the scene configs with everything CanNotGet and applies the
    /// server's states on top. The dictionaries are then filled from the same objects, and Add
    /// would throw on a repeated scene id.
    /// </summary>
    private void ResClearanceInfos(Message msg)
    {
        ResClearanceInfosMessage res            = msg as ResClearanceInfosMessage;
        List<ClearanceInfo> infos               = res.GetClearanceInfo();
        _lastLevelId[0]                         = INVALID_LEVEL;
        _lastLevelId[1]                         = INVALID_LEVEL;
        _lastLevelId[2]                         = INVALID_LEVEL;

        _levelInfos.Clear();
        for (int i = 0; i < infos.Count; ++i)
        {
            ClearanceInfo info                  = infos[i];

            LevelDifficultyInfo diffInfo        = LevelDifficultyConfigs.GetLevelDifficultyInfo(info.LevelDifficultyId);
            // Clearances may come in any order, because UpdateLastLevel keeps the maximum.
            this.UpdateLastLevel(diffInfo.levelId, diffInfo.difficulty);

            LevelInfo levelInfo = null;
            if (!_levelInfos.TryGetValue(diffInfo.levelId, out levelInfo))
            {
                levelInfo                       = new LevelInfo();
                _levelInfos.Add(diffInfo.levelId, levelInfo);
            }
            levelInfo.SetClearInfo(info);
        }
        RefreshSweepOpen();
        if (OnLevelRecordChangedEvent != null)
        {
            OnLevelRecordChangedEvent();
        }

        _normalRewardsList.Clear();
        _hardRewardsList.Clear();
        _normalRewardsDic.Clear();
        _hardRewardsDic.Clear();

        // New lists replace the cleared ones, so SceneReward objects from an earlier sync are no
        // longer referenced here.
        _normalRewardsList = InitRewardList();
        _hardRewardsList = InitRewardList();

        SetRewardState(_normalRewardsList,res.GetNormalRewards());
        SetRewardState(_hardRewardsList,res.GetHardRewards());

        for (int i = 0, count = _normalRewardsList.Count; i < count; i++)
        {
            SceneReward reward = _normalRewardsList[i];
            _normalRewardsDic.Add(reward.SceneId,reward);
        }

        for (int i = 0,count = _hardRewardsList.Count; i < count; i++)
        {
            SceneReward reward = _hardRewardsList[i];
            _hardRewardsDic.Add(reward.SceneId, reward);
        }
    }

    /// <summary>
    /// A non-zero Msg is a failure and raises nothing. The per-sweep rewards are kept as received.
    /// Only a result of exactly a hundred sweeps is merged into the summary list, with experience
    /// under id 1, money under id 2, and each random item under its own id.
    /// </summary>
    private void ResCleanLevelMsg(Message msg)
    {
        ResMopInfoMessage res = msg as ResMopInfoMessage;
        if (res.Msg != 0)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("clean level failed ");
            }
            return;
        }

        this._LevelCleanedReward = res.GetLevelRewardInfos();

        // 合并一百次扫荡的奖励
        int length = this._LevelCleanedReward.Count;
        if (length == HUNDRED_RAIDS)
        {
            _hundredSweepRewardList.Clear();

            for (int i = 0; i < length; ++i)
            {
                var levelRewardInfo = _LevelCleanedReward[i];
                MergeHundredRewardList(1, levelRewardInfo.FixedRewardInfo.Exp);
                MergeHundredRewardList(2, levelRewardInfo.FixedRewardInfo.Money);

                var randomRewards   = levelRewardInfo.GetRandomRewardInfo();
                for (int j = 0; j < randomRewards.Count; ++j)
                {
                    var item        = randomRewards[j];
                    MergeHundredRewardList(item.ItemId, item.ItemCount);
                }
            }
            // Sorts the summary by item id.
            _hundredSweepRewardList.Sort(this.SortReward);
        }
        
        if (this.OnLevelCleanedEvent != null)
        {
            this.OnLevelCleanedEvent(length);
        }
    }

    /// <summary>
    /// Orders items by itemId in ascending order for List.Sort.
    /// </summary>
    private int SortReward(RewardItem a, RewardItem b)
    {
        return a.itemId <= b.itemId ? -1 : 1;
    }

    /// <summary>
    /// Adds the count to the entry with the same id, or appends a new entry. Example: merging id 2
    /// with 50 and then with 30 leaves one entry of 80.
    /// </summary>
    private void MergeHundredRewardList(int itemId, int count)
    {
        for (int i=0; i < _hundredSweepRewardList.Count; ++i)
        {
            var rewardItem = _hundredSweepRewardList[i];
            if (rewardItem.itemId == itemId)
            {
                rewardItem.itemCount += count;
                _hundredSweepRewardList[i] = rewardItem;
                return;
            }
        }

        var newItem = new RewardItem
        {
            itemId      = itemId,
            itemCount   = count
        };
        _hundredSweepRewardList.Add(newItem);
    }
    

    /// <summary>
    /// A non-zero Msg drops the in-battle state. Otherwise the battle starts with the cached config
    /// id, the final character and the config's rank time, and IsInBattle takes StartBattle's
    /// return value. Listeners receive that final flag in both cases.
    /// </summary>
    private void ResStartLevelMsg(Message msg)
    {
        ResEnterLevelMessage res = msg as ResEnterLevelMessage;
        if (res.Msg != 0)
        {
            this.IsInBattle = false;
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("Start level failed");
            }
        }
        else
        {
            var battle          = Singleton<GameManager>.Instance.Battle;
            this.IsInBattle     = battle.StartBattle(BattleSystemType.Mission,
                _difficultyConfig.Id, _finalFightingCharacter,
                (float)this.DifficultyConfig.RankTime, null);
        }

        if (OnLevelStartEvent != null)
        {
            OnLevelStartEvent(this.IsInBattle);
        }
    }

    /// <summary>
    /// First saves the stars held before, then merges the new clearance, stores the passed reward
    /// and confirms the result so LevelFinished can complete.
    /// </summary>
    private void ResFinishLevelMsg(Message msg)
    {
        ResClearanceInfoMessage finishRes   = msg as ResClearanceInfoMessage;
        ClearanceInfo info                  = finishRes.ClearanceInfo;

        _lastLevelStarList.Clear();
        LevelDifficultyInfo diffInfo          = LevelDifficultyConfigs.GetLevelDifficultyInfo(info.LevelDifficultyId);
        ClearanceInfo oldClearInfo            = GetLevelClearInfo(diffInfo.levelId, diffInfo.difficulty);
        if (oldClearInfo != null)
        {
            _lastLevelStarList.AddRange(oldClearInfo.GetEvaluateStars());
        }

        RefreshLevelInfo(info);
        this._LevelPassedReward   = finishRes.LevelRewardInfo;
        this._isLevelResultConfirmed = true;
        LevelFinished();

        //星数达到要求时,将该场景的星级奖励设置为可领取状态
        var sceneId             = Singleton<ConfigManager>.Instance.Scene.GetSceneIdByLevelId(diffInfo.levelId);
        var sceneRewards        = GetSceneStarRewards(diffInfo.difficulty,sceneId);
        // Counts stars with the newly merged record included, since RefreshLevelInfo has already
        // run.
        var starCount           = GetChapterGetStarCount(diffInfo.difficulty, sceneId);
        var sceneConfig         = Singleton<ConfigManager>.Instance.Scene.FindConfigById(sceneId);

        for (int i = 0,count = sceneRewards.Count; i < count; i++)
        {
            var reward = sceneRewards[i];
            var starConfig = Singleton<ConfigManager>.Instance.ScenceStarRewardConfig.GetConfigById(reward.RewardId);
            // The star target comes from the star reward config. Only CanNotGet rewards change, so
            // rewards already claimed stay Get.
            if (starCount >= starConfig.StarNum && reward.State == ChapterRewardState.CanNotGet)
            {
                reward.State = ChapterRewardState.CanGet;
                if (OnChapterStarRewardStateChangeEvent != null)
                    OnChapterStarRewardStateChangeEvent(reward.RewardId);
                if (OnStarRewardChangeEvent != null)
                    OnStarRewardChangeEvent();
            }
        }

        int lastLevelInSceneId  = Singleton<ConfigManager>.Instance.Scene.GetSceneLastLevelId(sceneId);
        // Clearing the scene's last level makes its chapter reward claimable, but only when the
        // scene has reward items for this difficulty.
        if (lastLevelInSceneId == diffInfo.levelId)
        {
            var scene       = LevelChapterConfigDics[sceneId];
            // Normal uses NormalRewardItems and the normal dictionary; every other difficulty uses
            // the hard ones.
            var isHasReward = diffInfo.difficulty == LevelDifficulty.Normal?
                    scene.NormalRewardItems.Length > 0 : scene.HardRewardItems.Length > 0;
            if (isHasReward)
            {
                var dic = diffInfo.difficulty == LevelDifficulty.Normal? 
                    _normalRewardsDic : _hardRewardsDic;
                var reward = dic[sceneId];
                if (reward.State == ChapterRewardState.CanNotGet)
                {
                    reward.State = ChapterRewardState.CanGet;
                    if (OnChapterRewardStateChangeEvent != null)
                        OnChapterRewardStateChangeEvent(sceneId);
                    if (OnStarRewardChangeEvent != null)
                        OnStarRewardChangeEvent();
                }
            }
        }
    }

    /// <summary>
    /// Stores each world record under its level, creating entries as needed; clear data is left as
    /// it is.
    /// </summary>
    private void ResAllWorldRecordMsg(Message msg)
    {
        ResAllLevelRecordMessage res = msg as ResAllLevelRecordMessage;
        List<LevelRecord> worldRecords = res.GetLevelRecord();
        for (int i = 0; i < worldRecords.Count; ++i)
        {
            LevelRecord record = worldRecords[i];

            int levelId = record.LevelId;
            LevelInfo levelInfo = null;
            if (!_levelInfos.TryGetValue(levelId, out levelInfo))
            {
                levelInfo = new LevelInfo();
                _levelInfos.Add(levelId, levelInfo);
            }
            levelInfo.SetWorldRecord(record);
        }
    }

    private void ResSingleWorldRecordMsg(Message msg)
    {
        ResSingleLevelRecordMessage res= msg as ResSingleLevelRecordMessage;
        LevelRecord record = res.LevelRecord;

        int levelId = record.LevelId;
        LevelInfo levelInfo = null;
        if (!_levelInfos.TryGetValue(levelId, out levelInfo))
        {
            levelInfo = new LevelInfo();
            _levelInfos.Add(levelId, levelInfo);
        }
        levelInfo.SetWorldRecord(record);
    }

    /// <summary>
    /// Uses _finalFightingCharacter and the cached config, so UpdateFinalFightingCharacter must run
    /// first, as it does in StartLevel. The Mission assist characters are attached.
    /// </summary>
    private void ReqStartLevel()
    {
        ReqEnterLevelMessage msg   = new ReqEnterLevelMessage();
        msg.CharacterId            = _finalFightingCharacter;
        msg.LevelDifficultyId      = _difficultyConfig.Id;

        var assistMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
        msg.SetSupportCharacterId(assistMgr.GetSelfAssistFightCharacter(BattleSystemType.Mission));
        msg.SetSupportPlayerId(assistMgr.GetGangAssistFightCharacter(BattleSystemType.Mission));

        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// Hundred sweeps need the VIP privilege. When soul is allowed, tickets are used first and soul
    /// covers the rest, so 10 sweeps with 4 tickets need 6 soul. Without soul, tickets must cover
    /// every sweep. The request is sent only on Success.
    /// </summary>
    public SweepResult ReqCleanLevel(int times, bool isUseSoul)
    {
        var sweepRet = SweepResult.Success;

        if (times == HUNDRED_RAIDS && !IsMopEnabledHundred)
        {
            return SweepResult.VipLvLess;
        }

        
        var ticketCount = SweepTickeCount;

        if (isUseSoul)
        {
            var gameMgr  = Singleton<GameManager>.Instance;
            int needCountSoul = times - ticketCount;
            if (needCountSoul > gameMgr.MainPlayer.PlayerInfo.Soul)
            {
                sweepRet = SweepResult.SoulNotEnough;
            }
        }
        else
        {
            if (times > ticketCount)
            {
                sweepRet = SweepResult.SweepTicketNotEnough;
            }
        }

        if (sweepRet == SweepResult.Success)
        {
            var msg                     = new ReqMopMessage();
            msg.LevelDifficultyId       = _difficultyConfig.Id;
            msg.Num                     = times;
            Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
        }

        return sweepRet;
    }

    /// <summary>
    /// An enter request that times out ends the pending start, which releases the battle lock.
    /// </summary>
    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        if (lockMsgInfo.MsgType == typeof(ReqEnterLevelMessage))
        {
            this.IsInBattle = false;
        }
    }

    /// <summary>
    /// Missing or empty cache text gives an empty map; otherwise the JSON is read as player id to
    /// character id.
    /// </summary>
    private void LoadLocalCache()
    {
        string json = ResourceManager.LoadTextFile("Cache/MissionCache", ".txt");

        if (string.IsNullOrEmpty(json))
        {
            this._cachedFightingCharacterDict = new Dictionary<long, int>();
        }
        else
        {
            this._cachedFightingCharacterDict =
                JsonConvert.DeserializeObject<Dictionary<long, int>>(json);
        }
    }
    
    /// <summary>
    /// Skips when player info isn't available yet. Otherwise it stores the current choice under the
    /// player id, replacing any earlier one.
    /// </summary>
    private void CacheFightingCharacter()
    {
        var playerInfo  = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        if (playerInfo == null)
        {
            return;
        }
        var playerId    = playerInfo.PlayerId;

        if (this._cachedFightingCharacterDict.ContainsKey(playerId))
        {
            this._cachedFightingCharacterDict[playerId] = FightingCharacter;
        }
        else
        {
            this._cachedFightingCharacterDict.Add(playerId, FightingCharacter);
        }
    }

    

    
    /// <summary>
    /// Writes the whole map as compact JSON to the same file that LoadLocalCache reads.
    /// </summary>
    public override void Save()
    {
        if (this._cachedFightingCharacterDict == null) return;

        var json = JsonConvert.SerializeObject(_cachedFightingCharacterDict, Formatting.None);
        ResourceManager.SaveTextFile("Cache/MissionCache", json, ".txt");
    }

    private int GetCachedFightingCharacter()
    {
        var playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        int cachedId = -1;
        // Looks up the current player's entry in the map loaded during Init.
        _cachedFightingCharacterDict.TryGetValue(playerId, out cachedId);

        return cachedId;
    }
    

    /// <summary>
    /// Once open, it stays open until a fresh login resets it. The unlock compares Normal progress
    /// with UnlockSweepLevel of level setting 1. The event fires after every check made while still
    /// closed, whatever the result.
    /// </summary>
    private void RefreshSweepOpen()
    {
        if (_isSweepOpen)
        {
            return;
        }

        var gameMgr     = Singleton<GameManager>.Instance;
        var configMgr   = Singleton<ConfigManager>.Instance;

        var levelSetting = configMgr.LevelSetting.GetConfigById(1);
        _isSweepOpen = gameMgr.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal)
            >= levelSetting.UnlockSweepLevel;

        if (OnSweepOpenEvent != null)
            OnSweepOpenEvent();
    }

    public bool IsSweepOpen
    {
        get { return _isSweepOpen; }
    }


    /// <summary>
    /// Count of the sweep ticket item in the inventory, or 0 when the player has none.
    /// </summary>
    public static int SweepTickeCount
    {
        get
        {
            var itemInfo = Singleton<GameManager>.Instance.ItemMgr.GetItemInfo(SweepTicketId);
            int ticketCount = itemInfo != null ? itemInfo.ItemCount : 0;
            return ticketCount;
        }
    }

    /// <summary>
    /// The ticket's item id comes from SweepNeedItem of level setting 1.
    /// </summary>
    public static int SweepTicketId
    {
        get
        {
            var levelSettings = Singleton<ConfigManager>.Instance.LevelSetting;
            var levelSetting = levelSettings.GetConfigById(1);
            return levelSetting.SweepNeedItem;
        }
    }

    private void OnActivitiesChange()
    {
        UpdateRewardMultiply();
    }

    /// <summary>
    /// Only changes to the fight-reward activity affect the multiplier.
    /// </summary>
    private void OnActivityChange(CampType type)
    {
        if (type == CampType.FightReward)
        {
            UpdateRewardMultiply();
        }
    }

    /// <summary>
    /// A value of -1 from the activity manager means there is no open value, which leaves 1. The
    /// event fires only on a real change. Example: a parameter of 2 changes 1 to 2 and notifies,
    /// and a later -1 brings it back to 1.
    /// </summary>
    private void UpdateRewardMultiply()
    {
        int mulitply = 1;

        int curMulitply = Singleton<GameManager>.Instance.CampMgr.GetOpenedSystemParam(
            CampType.FightReward, (int)CampSystemType.RewardMulitply);
        if (curMulitply != -1)
        {
            mulitply = curMulitply;
        }

        if (mulitply != _rewardMulitply)
        { 
            _rewardMulitply = mulitply;
            if (OnRewardMultiplyChangeEvent != null)
                OnRewardMultiplyChangeEvent();
        }
    }

    public int RewardMulitply
    {
        get { return _rewardMulitply; }
    }
#region Reward相关

    public event Callback<int> OnChapterRewardStateChangeEvent;  //chapterId
    public event Callback<int> OnChapterStarRewardStateChangeEvent;  //星级奖励Id

    public event Callback       OnAllStarRewardStateChangeEvent;

    public event Callback<int> OnChapterErrorEvent; //Error Code
    public event Callback<List<ItemInfo>> OnGetRewardEvent;

    public event Callback OnStarRewardChangeEvent;
    

    /// <summary>
    /// Maximum stars in a chapter: level count times three, so 10 levels give 30.
    /// </summary>
    public int GetChapterStarCount(int chapterId)
    {
        return LevelChapterConfigDics[chapterId].GetLevelList().Count * MAX_STAR_LEVEL;
    }

    public int GetChapterGetStarCount(int chapterId)
    {
        return GetChapterGetStarCount(this.Difficulty, chapterId);
    }

    /// <summary>
    /// Zero unless the scene is Unlocked. Stars are summed over the levels in scene order while
    /// each is Passed, stopping at the first that isn't. Example: 3 and 2 stars followed by a
    /// NewUnLocked level give 5.
    /// </summary>
    public int GetChapterGetStarCount(LevelDifficulty levelDifficulty, int chapterId)
    {
        bool isUnlock = GetLevelSceneState(chapterId, levelDifficulty) == LevelSceneState.Unlocked;
        int starCount = 0;
        if (isUnlock)
        {
            var levelList = LevelChapterConfigDics[chapterId].GetLevelList();
            for (int i = 0,count = levelList.Count; i < count; i++)
            {
                var levelId = levelList[i];
                var levelState = GetLevelState(levelId, levelDifficulty);
                if (levelState == LevelState.Passed)
                {
                    var clearanceInfo = GetLevelClearInfo(levelId, levelDifficulty);
                    starCount += clearanceInfo.GetEvaluateStars().Count;
                }
                else
                {
                    break;
                }
            }
        }


        return starCount;
    }

    /// <summary>
    /// True when any star or chapter reward in either list is CanGet.
    /// </summary>
    public bool IsHaveChapterReward
    {
        get
        {
            return IsHaveNormalChapterStarReward || IsHaveHardChapterStarReward ||
                IsHaveNormalChatperReward || IsHaveHardChatperReward;
        }
    }

    public bool IsHaveNormalChapterStarReward
    {
        get
        {
            return IsCanReceiveStarReward(_normalRewardsList);
        }
    }

    public bool IsHaveHardChapterStarReward
    {
        get
        {
            return IsCanReceiveStarReward(_hardRewardsList);
        }
    }

    public bool IsHaveNormalChatperReward
    {
        get
        {
            return IsCanReceiveChapterReward(_normalRewardsList);
        }
    }

    public bool IsHaveHardChatperReward
    {
        get
        {
            return IsCanReceiveChapterReward(_hardRewardsList);
        }
    }

    /// <summary>
    /// Normal reads the normal dictionary and any other difficulty reads the hard one. A scene id
    /// missing from the dictionary throws.
    /// </summary>
    public SceneReward GetSceneRewardById(int chapterId)
    {
        if (this.Difficulty == LevelDifficulty.Normal)
        {
            return _normalRewardsDic[chapterId];
        }
        return _hardRewardsDic[chapterId];
    }

    public SceneReward GetSceneRewardById(LevelDifficulty levelDifficulty, int chapterId)
    {
        var dic = levelDifficulty == LevelDifficulty.Normal ? _normalRewardsDic : _hardRewardsDic;
        return dic[chapterId];
    }

    /// <summary>
    /// Uses the scene shown by MainSceneManager together with the current difficulty.
    /// </summary>
    public List<SceneStarReward> GetCurrentSceneStarRewards()
    {
        var sceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        return GetSceneStarRewards(this.Difficulty, sceneId);
    }

    private List<SceneStarReward> GetSceneStarRewards(LevelDifficulty difficulty, int sceneId)
    {
        if (difficulty == LevelDifficulty.Normal)
        {
            return _normalRewardsDic[sceneId].GetStarRewards();
        }

        return _hardRewardsDic[sceneId].GetStarRewards();
    }

    public bool CurDiffIsCanReceiveStarReward()
    {
        bool isCanReceive = false;
        // Uses the same Normal-or-hard choice as the dictionaries.
        var rewardList = Difficulty == LevelDifficulty.Normal ? _normalRewardsList : _hardRewardsList;
        isCanReceive = IsCanReceiveStarReward(rewardList);

        return isCanReceive;
    }


    
    #endregion

    #region private method
    /// <summary>
    /// Stops at the first CanGet star reward found in any scene.
    /// </summary>
    private bool IsCanReceiveStarReward(List<SceneReward> list)
    {
        List<SceneStarReward> rewards;
        bool isCanReceive = false;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            var reward = list[i];
            rewards = reward.GetStarRewards();
            for (int j = 0; j < rewards.Count; j++)
            {
                if (rewards[j].State == ChapterRewardState.CanGet)
                {
                    isCanReceive = true;
                    break;
                }
            }
            if (isCanReceive)
            {
                break;
            }
        }
        return isCanReceive;
    }

    /// <summary>
    /// Stops at the first scene whose chapter reward is CanGet.
    /// </summary>
    private bool IsCanReceiveChapterReward(List<SceneReward> list)
    {
        bool isCanReceive = false;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            var reward = list[i];
            isCanReceive = reward.State == ChapterRewardState.CanGet;
            if (isCanReceive)
            {
                break;
            }
        }
        return isCanReceive;
    }


    /// <summary>
    /// Creates one SceneReward per configured scene, all CanNotGet, each with a star reward for
    /// every star config of that chapter. SetRewardState applies the server state afterwards.
    /// </summary>
    private List<SceneReward> InitRewardList()
    {
        var rewardList = new List<SceneReward>();

        foreach (var kv in Singleton<ConfigManager>.Instance.Scene.Configs)
        {
            var reward = new SceneReward();
            reward.SceneId = kv.Key;
            reward.State = ChapterRewardState.CanNotGet;

            var starRewards = new List<SceneStarReward>();
            var starConfigs = Singleton<ConfigManager>.Instance.ScenceStarRewardConfig.GetStartRewardConfigByChapterId(kv.Key);
            for (int i = 0; i < starConfigs.Count; i++)
            {
                var starReward = new SceneStarReward();
                starReward.RewardId = starConfigs[i].ConfigId;
                starReward.State = ChapterRewardState.CanNotGet;
                starRewards.Add(starReward);
            }

            reward.SetStarRewards(starRewards);
            rewardList.Add(reward);
        }

        return rewardList;
    }

    /// <summary>
    /// Copies states from server entries onto client entries, matched by scene id and then, within
    /// a scene, by star reward id. Client entries the server leaves out stay CanNotGet, and server
    /// entries with no client match are ignored.
    /// </summary>
    private void SetRewardState(List<SceneReward> client, List<SceneReward> service)
    {
        List<SceneReward> serviceList = service;
        for (int i = 0; i < client.Count; i++)
        {
            var  cReward = client[i];
            for (int k = 0; k < serviceList.Count; k++)
            {
                var sReward = serviceList[k];
                if (cReward.SceneId == sReward.SceneId)
                {
                    cReward.State = sReward.State;
                    var cStarList = cReward.GetStarRewards();
                    for (int j = 0; j < cStarList.Count; j++)
                    {
                        var cStar = cStarList[j];
                        var sStarList = sReward.GetStarRewards();
                        for (int l = 0; l < sStarList.Count; l++)
                        {
                            var sStar = sStarList[l];
                            if (cStar.RewardId == sStar.RewardId)
                            {
                                cStar.State = sStar.State;
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
    #region request message

    /// <summary>
    /// Claims the chapter reward of a scene at the current difficulty; its state changes only when
    /// the reply arrives.
    /// </summary>
    public void ReqReceiveLevelRewardMessage(int chapterId)
    {
        var msg = new ReqReceiveLevelRewardMessage();
        msg.Difficulty = (int) Difficulty;
        msg.SceneId = chapterId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// The claim is tied to the scene shown by MainSceneManager, which the reply handler reads
    /// again.
    /// </summary>
    public void ReqReceiveLevelStarRewardMessage(int starRewardId)
    {
        var msg = new ReqReceiveLevelStarRewardMessage();
        msg.Difficulty = (int) Difficulty;
        msg.SceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        msg.RewardId = starRewardId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// Sends the request only when the current difficulty has a claimable star reward, and returns
    /// whether it sent one.
    /// </summary>
    public bool ReqReceiveAllLevelStarRewardMessage()
    {

        bool canGetAll = CurDiffIsCanReceiveStarReward();
        if (canGetAll)
        {
            var msg = new ReqReceiveAllLevelStarRewardMessage();
            msg.Difficulty = (int)Difficulty;
            Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
        }

        return canGetAll;
    }
    #endregion

    #region response message
    /// <summary>
    /// State 0 is success, and the chapter reward for the reply's difficulty and scene becomes Get.
    /// Any other state is passed to OnChapterErrorEvent.
    /// </summary>
    private void OnResReceiveLevelRewardMessage(Message message)
    {
        var msg = message as ResReceiveLevelRewardMessage;
        if (msg.State == 0)
        {
            var chapterRewardInfo = this.GetSceneRewardById((LevelDifficulty) msg.Difficulty, msg.SceneId);
            chapterRewardInfo.State = ChapterRewardState.Get;
            if (OnChapterRewardStateChangeEvent != null)
                OnChapterRewardStateChangeEvent(msg.SceneId);
            if (OnStarRewardChangeEvent != null)
                OnStarRewardChangeEvent();
        }
        else
        {
            if (OnChapterErrorEvent != null)
                OnChapterErrorEvent(msg.State);
        }
    }

    /// <summary>
    /// Finds the star reward by id within the scene currently shown by MainSceneManager and marks
    /// it Get.
    /// </summary>
    private void OnResReceiveLevelStarRewardMessage(Message message)
    {
        var msg = message as ResReceiveLevelStarRewardMessage;
        if (msg.State == 0)
        {
            var sceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
            SceneReward reward = this.GetSceneRewardById((LevelDifficulty) msg.Difficulty, sceneId);
            var stars = reward.GetStarRewards();
            for (int i = 0; i < stars.Count; i++)
            {
                var star = stars[i];
                if (star.RewardId == msg.RewardId)
                {
                    star.State = ChapterRewardState.Get;
                    if (OnChapterStarRewardStateChangeEvent != null)
                        OnChapterStarRewardStateChangeEvent(msg.RewardId);
                    if (OnStarRewardChangeEvent != null)
                        OnStarRewardChangeEvent();
                    break;
                }
            }
        }
        else
        {
            if (OnChapterErrorEvent != null)
                OnChapterErrorEvent(msg.State);
        }
    }

    /// <summary>
    /// Marks every CanGet star reward of the reply's difficulty as Get, across all scenes.
    /// </summary>
    private void OnResReceiveAllLevelStarRewardMessage(Message message)
    {
        var msg = message as ResReceiveAllLevelStarRewardMessage;
        if (msg.State == 0)
        {
            var rewardList = msg.Difficulty == (int)LevelDifficulty.Normal ? this._normalRewardsList : _hardRewardsList;
            for (int i = 0, count = rewardList.Count; i < count; i++)
            {
                var chapter = rewardList[i];
                var stars = chapter.GetStarRewards();
                for (int j = 0; j < stars.Count; j++)
                {
                    if (stars[j].State == ChapterRewardState.CanGet)
                        stars[j].State = ChapterRewardState.Get;
                }
            }

            if (OnAllStarRewardStateChangeEvent != null)
                OnAllStarRewardStateChangeEvent();
            if (OnStarRewardChangeEvent != null)
                OnStarRewardChangeEvent();
        }
        else
        {
            if (OnChapterErrorEvent != null)
                OnChapterErrorEvent(msg.State);
        }
    }

    /// <summary>
    /// Handles only rewards for the LevelChapter system, and sorts the items by id before
    /// OnGetRewardEvent.
    /// </summary>
    private void OnResRewardResultMessage(Message message)
    {
        var msg = message as ResRewardResultMessage;
        if (msg.SystemType != GameSystemId.LevelChapter) return;

        var reward = msg.GetRewardInfo();
        reward.Sort(SortReward);

        if (OnGetRewardEvent != null)
            OnGetRewardEvent(reward);
    }

    private static int SortReward(ItemInfo a, ItemInfo b)
    {
        return a.ItemId < b.ItemId ? -1 : 1;
    }

    #endregion

    
    /// <summary>
    /// Records for one level. Both arrays have three slots indexed by difficulty.
    /// </summary>
    public class LevelInfo
    {
        public ClearanceInfo[] clearInfos = new ClearanceInfo[3];

        public LevelRecord[]   worldRecords = new LevelRecord[3];

        public LevelInfo() { }

        /// <summary>
        /// The first clearance for a difficulty is stored as it is. Later ones add only star
        /// indices not already present, so stars accumulate: holding {0,1} and receiving {1,2}
        /// gives {0,1,2}.
        /// </summary>
        public void SetClearInfo(ClearanceInfo clearInfo)
        {
            if (!IsValidClearanceInfo(clearInfo))
            {
                return;
            }
            
            LevelDifficulty difficulty          = LevelDifficultyConfigs.GetLevelDifficulty(clearInfo.LevelDifficultyId);
            int i                               = (int)difficulty;

            if (this.clearInfos[i] != null)
            {
                List<int> stars                 = clearInfo.GetEvaluateStars();
                List<int> oldStars              = this.clearInfos[i].GetEvaluateStars();
                for (int j = 0; j < stars.Count; ++j)
                {
                    int star                    = stars[j];

                    if (!oldStars.Contains(star))
                    {
                        oldStars.Add(star);
                    }
                }
            }
            else
            {
                this.clearInfos[i]              = clearInfo;
            }
        }


        /// <summary>
        /// Checks each star index against the range 0 to 2, logging the level and difficulty of any
        /// index outside it.
        /// </summary>
        private bool IsValidClearanceInfo(ClearanceInfo info)
        {
            List<int> stars                 = info.GetEvaluateStars();
            for (int j = 0; j < stars.Count; ++j)
            {
                int star                    = stars[j];
                if (star < 0 || star > 2)
                {
                    if (Global.DEBUG)
                    {
                        var diffInfo = LevelDifficultyConfigs.GetLevelDifficultyInfo(info.LevelDifficultyId);
                        UnityEngine.Debug.LogWarning(
                            string.Format("ClearanceInfo is not valid, LevelId: {0}, difficulty: {1}, index: {2}",
                                                                            diffInfo.levelId, diffInfo.difficulty, star));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A difficulty value outside the enum's range is stored in the Normal slot.
        /// </summary>
        public void SetWorldRecord(LevelRecord worldRecord)
        {
            LevelDifficulty difficulty = (LevelDifficulty)worldRecord.LevelDifficulty;
            if (difficulty < LevelDifficulty.Normal || difficulty > LevelDifficulty.Bleach)
            {
                difficulty = LevelDifficulty.Normal;
                if (Global.DEBUG)
                {
                    UnityEngine.Debug.LogWarning(string.Format("Invalid levelDifficultyId:{0}", difficulty));
                }
            }

            this.worldRecords[(int) difficulty] = worldRecord;
        }
        
    }
}
