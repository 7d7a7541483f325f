/*
 * Runs the client side of one battle. StartBattle records the level and fighters, and the server's
 * start reply then supplies a battle key and an enemy factor and loads the level. After that,
 * level-manager events drive the finish, and the battle only counts as finished once two flags are
 * set: _isBattleFinished from the level-finished event and _isResultConfirmed from the server's
 * end reply. Whichever of the two arrives second raises OnBattleFinishedEvent. While the fight
 * runs, each character that dies or survives to the end is snapshotted once into played lists,
 * which go into the end request. A quit type set by logout or CancelBattle reroutes the finish
 * path, and EndBattle unloads the level and can return to the main level.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Driven by the GameSystem hooks Init, OnStart, OnLogout and Destroy, plus server replies and
/// LevelManager events subscribed in the constructor.
/// </summary>
public class BattleMgr : GameSystem
{
    /// <summary>
    /// How a battle is being left outside the normal finish; it decides whether a loss is reported
    /// to the server and whether EndBattle returns to the main level.
    /// </summary>
    public enum BattleQuitType
    {
        None,
        AutoReconnect,
        Logout,
        ForceQuit
    }
    /// <summary>
    /// Read by StartBattleImpl to look up the level resource once the server's start reply arrives.
    /// </summary>
    private int _currentLevelId;
    private float _timeLimit;                   // second
    /// <summary>
    /// Comes from the server's start reply; sending it back in FightResultInfo.Success reports a
    /// win, and any other value reports a loss.
    /// </summary>
    private int _battleKey;
    /// <summary>
    /// StartBattle sets this to true before the server replies. StartBattleImpl then overwrites it
    /// with the level-load outcome, and EndBattle clears it.
    /// </summary>
    private bool _isInBattle;
    /// <summary>
    /// Set when the finish begins on either the normal or the quit path; from then on
    /// IsBattleRunning is false, so deaths, fighter changes and their replies are ignored.
    /// </summary>
    private bool _isBattleFinishing;
    private bool _isBattleFinished;
    private bool _isBattleSuccess;
    /// <summary>
    /// Set by the server's end reply, or forced on the quit and logout paths; together with
    /// _isBattleFinished it gates both BattleFinished and EndBattle.
    /// </summary>
    private bool _isResultConfirmed;
    /// <summary>
    /// Non-None while a logout, reconnect or forced quit is in progress; OnLevelFinished resets it
    /// to None after handling it.
    /// </summary>
    private BattleQuitType _battleQuitType = BattleQuitType.None;
    private bool _isBattleInvalid;
    private bool _isBattleLocked;
    private bool _hideSkillButton;
    /// <summary>
    /// Set by StartBattle and read for the soul-suppress config, the World Boss main-level load and
    /// FightPassTime.
    /// </summary>
    private BattleSystemType _curBattleSystemType;

    /// <summary>
    /// Ids of the characters currently on the field; StartBattle copies into it, and
    /// ChangeFightCharacter replaces it with a single id.
    /// </summary>
    private readonly List<int> _curFightCharacterList = new List<int>();
    /// <summary>
    /// Roster held by reference to the caller's list, so the isUsed and hp rewrites made here are
    /// visible to whoever passed it in; null means no character can be switched in.
    /// </summary>
    private List<CharacterExtra> _fightCharacterList;

    /// <summary>
    /// Scratch list for the single-character StartBattle overload; it can be reused because the
    /// main overload copies its contents.
    /// </summary>
    private readonly List<int> _tmpFightList = new List<int>();

    /// <summary>
    /// Number of used roster entries at which HasFightableCharacter starts reporting false.
    /// </summary>
    private int _limitCharCount = int.MaxValue;

    /// <summary>
    /// These four are replaced wholesale by the attribute messages rather than filled in place.
    /// </summary>
    private GlobalBattleAttributeInfo _playerGlobalAttribute = new GlobalBattleAttributeInfo();
    private GlobalBattleAttributeInfo _enemyGlobalAttribute = new GlobalBattleAttributeInfo();
    private List<CharacterAttributeInfo> _characterAttributeList = new List<CharacterAttributeInfo>();
    private List<CharacterAttributeInfo> _enemyAttributeList = new List<CharacterAttributeInfo>();

    /// <summary>
    /// One snapshot per character id, added when a character dies or when the level finishes, and
    /// sent with the end request; cleared at each StartBattle.
    /// </summary>
    private readonly List<FightCharacterInfo> _playedPlayerCharacterList = new List<FightCharacterInfo>();
    private readonly List<FightCharacterInfo> _playedEnemyCharacterList = new List<FightCharacterInfo>();

    /// <summary>
    /// Scale for enemies taken from the server's start reply; the setter keeps it at 1 or above.
    /// </summary>
    private float _enemyEnhanceFactor = 1.0f;

    /// <summary>
    /// Both soul-press lists are rebuilt by InitSoulPresSkill on every server start reply.
    /// </summary>
    private readonly List<FightSkillInfo> _selfSoulPressSkill = new List<FightSkillInfo>();
    private readonly List<FightSkillInfo> _enemySoulPressSkill = new List<FightSkillInfo>();

    public bool HideSkillButton
    {
        get { return _hideSkillButton; }
        set { _hideSkillButton = value; }
    }

    public List<FightSkillInfo> SelfSoulPressSkill
    {
        get { return _selfSoulPressSkill; }
    }

    public List<FightSkillInfo> EnemySoulPressSkill
    {
        get { return _enemySoulPressSkill; }
    }

    public bool IsBattleLocked
    {
        get
        {
            if (_isBattleLocked && Global.DEBUG) 
                Debug.LogWarning("Battle is locked");
            return _isBattleLocked;
        }
        set
        {
            if (_isBattleLocked == value) 
                return;
            _isBattleLocked = value;
        }
    }

    public BattleSystemType CurBattleSystemType
    {
        get { return _curBattleSystemType; }
    }

    /// <summary>
    /// Maps a battle type to its system type; any battle type not listed falls through to
    /// SystemType.None. Names do not always match: Mission maps to Levels and IchigoTrial to Trial.
    /// </summary>
    public static SystemType GetSystemType(BattleSystemType battleSystemType)
    {
        var systemType = SystemType.None;
        switch (battleSystemType)
        {
            case BattleSystemType.Destiny:
                systemType = SystemType.Destiny;
                break;

            case BattleSystemType.SoulTrial:
                systemType = SystemType.Soultrial;
                break;

            case BattleSystemType.Mission:
                systemType = SystemType.Levels;
                break;

            case BattleSystemType.Arena:
                systemType = SystemType.Arena;
                break;

            case BattleSystemType.Butterfly:
                systemType = SystemType.Butterfly;
                break;

            case BattleSystemType.GangActivity:
                systemType = SystemType.GangInstance;
                break;

            case BattleSystemType.LimitArena:
                systemType = SystemType.LimitArena;
                break;

            case BattleSystemType.MemoryRoad:
                systemType = SystemType.MemoryRoad;
                break;

            case BattleSystemType.Unlimit:
                systemType = SystemType.Unlimit;
                break;

            case BattleSystemType.GangBattle:
                systemType = SystemType.GangBattle;
                break;
            case BattleSystemType.TopArena:
                systemType = SystemType.TopArena;
                break;
            case BattleSystemType.Warriors:
                systemType = SystemType.Warriors;
                break;

            case BattleSystemType.AdvanceTrial:
                systemType = SystemType.AdvanceTrial;
                break;
            case BattleSystemType.Escort:
                systemType = SystemType.Escort;
                break;
            case BattleSystemType.WorldBoos:
                systemType = SystemType.WorldBoss;
                break;
            case BattleSystemType.IchigoTrial:
                systemType = SystemType.Trial;
                break;
        }

        return systemType;
    }

    public bool IsInBattle
    {
        get { return _isInBattle; }
    }

    /// <summary>
    /// True from StartBattle until the finish begins; deaths, fighter changes and change replies
    /// are only handled in this window.
    /// </summary>
    public bool IsBattleRunning
    {
        get { return IsInBattle && !_isBattleFinishing; }
    }

    /// <summary>
    /// Needs both the local level-finished flag and the server confirmation, e.g. after the level
    /// finishes but before the end reply arrives it is still false.
    /// </summary>
    private bool IsBattleFinished
    {
        get { return IsInBattle && _isBattleFinished && _isResultConfirmed; }
    }

    public List<int> CurFightCharacterList
    {
        get { return _curFightCharacterList; }
    }

    /// <summary>
    /// First id on the field, or 0 when the list is empty.
    /// </summary>
    public int CurFightCharacter
    {
        get { return _curFightCharacterList.Count > 0 ? _curFightCharacterList[0] : 0; }
    }

    public List<CharacterExtra> FightCharacterList
    {
        get { return _fightCharacterList; }
    }

    public bool IsBattleSuccess
    {
        get { return _isBattleSuccess; }
    }

    /// <summary>
    /// Returns the live list, which ResPlayerAttributes replaces with a new object, so a caller
    /// holding an earlier result will not see later server updates.
    /// </summary>
    public List<CharacterAttributeInfo> PlayerAttributeList
    {
        get
        {
            if (Global.DEBUG && _characterAttributeList.Count == 0)
                Debug.LogWarning("Player attribute not sync from server!!!");
            return _characterAttributeList;
        }
    }

    /// <summary>
    /// Linear search by id that returns null on a miss without logging; GetPlayerAttribute does the
    /// same search but logs the miss in debug builds.
    /// </summary>
    public CharacterAttributeInfo FindPlayerAttribute(int id)
    {
        for (int i = 0; i < _characterAttributeList.Count; ++i)
        {
            var attributeInfo = _characterAttributeList[i];
            if (attributeInfo.CharacterId == id) 
                return attributeInfo;
        }
        return null;
    }

    public CharacterAttributeInfo GetPlayerAttribute(int id)
    {
        for (var i = 0; i < _characterAttributeList.Count; ++i)
        {
            var attributeInfo = _characterAttributeList[i];
            if (attributeInfo.CharacterId == id) 
                return attributeInfo;
        }
        if (Global.DEBUG) Debug.LogWarning(string.Format("Failed to find character attribute for id {0}!", id));
        return null;
    }

    /// <summary>
    /// Returns null instead of throwing for an index outside the list, e.g. -1 or Count.
    /// </summary>
    public CharacterAttributeInfo GetPlayerAttributeByIndex(int index)
    {
        if (index < 0 || index >= _characterAttributeList.Count)
        {
            if (Global.DEBUG) 
                Debug.LogWarning(string.Format("Index {0} is out of player list!!!", index));
            return null;
        }
        return _characterAttributeList[index];
    }

    public List<CharacterAttributeInfo> EnemyAttributeList
    {
        get
        {
            if (Global.DEBUG && _enemyAttributeList.Count == 0)
                Debug.LogWarning("Enemy attribute not sync from server!!!");
            return _enemyAttributeList;
        }
    }

    /// <summary>
    /// Same search as FindPlayerAttribute over the enemy list; OnBossDying and UpdateFihgtCharState
    /// use it to skip bosses without server attributes.
    /// </summary>
    public CharacterAttributeInfo FindEnemyAttribute(int id)
    {
        for (int i = 0; i < _enemyAttributeList.Count; ++i)
        {
            var attributeInfo = _enemyAttributeList[i];
            if (attributeInfo.CharacterId == id)
                return attributeInfo;
        }
        return null;
    }

    public CharacterAttributeInfo GetEnemyAttribute(int id)
    {
        for (int i = 0; i < _enemyAttributeList.Count; ++i)
        {
            var attributeInfo = _enemyAttributeList[i];
            if (attributeInfo.CharacterId == id)
                return attributeInfo;
        }
        if (Global.DEBUG) 
            Debug.LogWarning(string.Format("Failed to find enemy attribute for id {0}!", id));
        return null;
    }

    public CharacterAttributeInfo GetEnemyAttributeByIndex(int index)
    {
        if (index < 0 || index >= _enemyAttributeList.Count)
        {
            if (Global.DEBUG) 
                Debug.LogWarning(string.Format("Index {0} is out of enemy list!!!", index));
            return null;
        }
        return _enemyAttributeList[index];
    }

    /// <summary>
    /// CampA selects the player side; every other camp value selects the enemy side.
    /// </summary>
    public CharacterAttributeInfo GetCharacterAttributeById(Camp camp, int id)
    {
        return camp == Camp.CampA ? GetPlayerAttribute(id) : GetEnemyAttribute(id);
    }

    public CharacterAttributeInfo GetCharacterAttributeByIndex(Camp camp, int index)
    {
        return camp == Camp.CampA ? GetPlayerAttributeByIndex(index) : GetEnemyAttributeByIndex(index);
    }

    public GlobalBattleAttributeInfo GetGlobalAttribute(Camp camp)
    {
        return camp == Camp.CampA ? _playerGlobalAttribute : _enemyGlobalAttribute;
    }

    public GlobalBattleAttributeInfo PlayerGlobalAttribute
    {
        get { return _playerGlobalAttribute; }
    }

    public GlobalBattleAttributeInfo EnemyGlobalAttribute
    {
        get { return _enemyGlobalAttribute; }
    }

    public float TimeLimit
    {
        get { return _timeLimit; }
    }

    #region Event
    /// <summary>
    /// Start passes whether the level loaded, Finishing passes the local outcome, and Finished
    /// passes the outcome after the server result has been ANDed into it.
    /// </summary>
    public event Callback<bool> OnBattleStartEvent;
    public event Callback<bool> OnBattleFinishingEvent;
    public event Callback<bool> OnBattleFinishedEvent;
    public event Callback OnBattleEndEvent;

    public event Callback OnPlayerSpawnEvent;
    public event Callback OnBattleInvalidEvent;
    #endregion Event

    #region Object methods
    /// <summary>
    /// Subscribes at once, so the network protocol and LevelManager singletons must already exist
    /// when the manager is constructed.
    /// </summary>
    public BattleMgr()
    {
        SubscribeEvent();
    }

    public override void Destroy()
    {
        UnsubscribeEvent();
    }

    private void SubscribeEvent()
    {
        var protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResStartBattleMessage += ResStartBattleMsg;
        protocol.OnResEndBattleMessage += ResFinishBattleMsg;
        protocol.OnResEnemyFightAttributeMessage += ResEnemyAttributes;
        protocol.OnResPlayerFightAttributeMessage += ResPlayerAttributes;
        protocol.OnResChangeFightCharacterMessage += ResChangeFightCharacter;

        var levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartEvent += OnLevelStart;
        levelMgr.PlayerDyingEvent += OnPlayerDying;
        levelMgr.BossDyingEvent += OnBossDying;
        levelMgr.LevelFinishingEvent += OnLevelFinishing;
        levelMgr.LevelFinishedEvent += OnLevelFinished;
    }

    /// <summary>
    /// The null checks let teardown run after either singleton is gone; protocol handlers and level
    /// handlers are removed independently.
    /// </summary>
    private void UnsubscribeEvent()
    {
        var unw = Singleton<UnityNetWork>.Instance;
        if (unw != null)
        {
            var protocol = unw.Protocol;
            protocol.OnResStartBattleMessage -= ResStartBattleMsg;
            protocol.OnResEndBattleMessage -= ResFinishBattleMsg;
            protocol.OnResEnemyFightAttributeMessage -= ResEnemyAttributes;
            protocol.OnResPlayerFightAttributeMessage -= ResPlayerAttributes;
            protocol.OnResChangeFightCharacterMessage -= ResChangeFightCharacter;
        }

        var levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
            levelMgr.PlayerDyingEvent -= OnPlayerDying;
            levelMgr.BossDyingEvent -= OnBossDying;
            levelMgr.LevelFinishingEvent -= OnLevelFinishing;
            levelMgr.LevelFinishedEvent -= OnLevelFinished;
        }
    }
    #endregion Object methods

    #region GameSystem methods
    /// <summary>
    /// Reads global setting id 1 for the default time limit; StartBattle falls back to the same
    /// value when given 0.
    /// </summary>
    public override void Init()
    {
        var config = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        _timeLimit = config.DefaultLevelTime;
    }

    /// <summary>
    /// On a start that is not the initial one, a battle whose finish was reported but never
    /// confirmed sends its end request again with the stored outcome.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit && IsInBattle)
        {
            if (_isBattleFinishing && !_isResultConfirmed)
            {
                ReqFinishBattleMsg(_isBattleSuccess);
            }
        }
    }

    /// <summary>
    /// A reconnecting login keeps the battle but marks it AutoReconnect and raises
    /// OnBattleInvalidEvent, unless it had already finished. A plain logout forces both finish
    /// flags so that EndBattle's check will pass, then cancels with Logout.
    /// </summary>
    public override void OnLogout()
    {
        if (!IsInBattle)
            return;

        var mgr = Singleton<GameManager>.Instance;
        if (mgr.IsReconnectLogin)
        {
            if (!IsBattleFinished)
            {
                _battleQuitType = BattleQuitType.AutoReconnect;
                if (OnBattleInvalidEvent != null)
                    OnBattleInvalidEvent();
            }
        }
        else
        {
            _isResultConfirmed = true;
            _isBattleFinished = true;
            CancelBattle(BattleQuitType.Logout);
        }
    }
    #endregion GameSystem

    #region Battle

    /// <summary>
    /// Spawning waits for the level-start event, so the player is created only after the level is
    /// up and only while a battle is active.
    /// </summary>
    private void OnLevelStart()
    {
        if (!IsInBattle) 
            return;
        SpawnPlayer();
    }

    /// <summary>
    /// Skeleton-form deaths are skipped, and only ids in the current fight list are recorded; the
    /// snapshot also marks the roster entry used if health is exactly 0.
    /// </summary>
    private void OnPlayerDying(ActorBasicState actor)
    {
        if (actor.FormType == FormType.Skeleton)
            return;

        if (!IsBattleRunning) 
            return;
        var uid = actor.Id;
        var fight = _curFightCharacterList.Contains(uid);
        if (!fight)
        {
            if (Global.DEBUG) 
                Debug.LogWarning(string.Format("Invalid fighting character {0}!", uid));
            return;
        }
        var playerStat = Singleton<BattleStatisticsManager>.Instance.GetPlayerStatistics(uid);
        if (playerStat != null)
            UpdatePlayerCharacterFightState(playerStat);
    }

    /// <summary>
    /// Builds the skeleton config id from the stage, e.g. stage 3 gives 3 * 100 + 1 = 301, and
    /// returns that entry's inherit percentage.
    /// </summary>
    public SkeletonRighteousnessConfig.InheritAttributesRatio GetSkeletonInheritRatio(CharacterAttributeInfo characterAttributeInfo)
    {
        int skeletonStage = characterAttributeInfo.SkeletonStage;
        int id = skeletonStage * 100 + 1;

        return Singleton<ConfigManager>.Instance.SkeletonConfig.GetConfigById(id).Percentage;
    }

    /// <summary>
    /// Only bosses present in the enemy attribute list are recorded.
    /// </summary>
    private void OnBossDying(ActorBasicState actor)
    {
        if (!IsBattleRunning) 
            return;
        var uid = actor.Id;
        var attributeInfo = FindEnemyAttribute(uid);
        if (attributeInfo == null)
        {
            if (Global.DEBUG) 
                Debug.LogWarning(string.Format("Boss {0} is invalid!", uid));
            return;
        }
        var bossStat = Singleton<BattleStatisticsManager>.Instance.GetBossStatistics(uid);
        if (bossStat != null)
            UpdateEnemyCharacterFightState(bossStat);
    }

    /// <summary>
    /// Duplicate ids are ignored, so the first snapshot taken of a boss is the one sent to the
    /// server.
    /// </summary>
    private void UpdateEnemyCharacterFightState(ActorStatistics actorStat)
    {
        if (FindFightCharacterInfo(_playedEnemyCharacterList, actorStat.Actor.Id) != null)
        {
            if (Global.DEBUG) 
                Debug.LogWarning(string.Format("Character {0} is already played!!!", actorStat.Actor.Id));
            return;
        }
        var fightInfo = CreateFightCharacterInfo(actorStat);
        _playedEnemyCharacterList.Add(fightInfo);
    }

    /// <summary>
    /// Builds the same end request as ReqFinishBattleMsg, but calls SendMessage without the extra
    /// flag and logs the reported value in log builds; OnLevelFinishing uses it for a forced quit.
    /// </summary>
    private void ReqFinishBattle(bool isPassed)
    {
        var reqMsg = new ReqEndBattleMessage();
        var fightResultInfo = new FightResultInfo();
        // A win echoes the server key. A loss sends a random value from 0 to int.MaxValue - 1,
        // bumped by 1 if it equals the key, so a loss never matches. The bump cannot overflow
        // because Range excludes int.MaxValue.
        if (isPassed)
        {
            fightResultInfo.Success = _battleKey;
        }
        else
        {
            int ret = Random.Range(0, int.MaxValue);
            fightResultInfo.Success = ret == _battleKey ? ret + 1 : ret;
        }
        var statisticsMgr = Singleton<BattleStatisticsManager>.Instance;
        // The int casts truncate the float statistics, e.g. 12.9 seconds is sent as 12.
        fightResultInfo.BattleTime = (int)statisticsMgr.ElaspedTime;
        fightResultInfo.PauseTime = (int)statisticsMgr.BattlePausedTime;
        fightResultInfo.Hurt = (int)statisticsMgr.TotalDamage;
        fightResultInfo.Disrupt = statisticsMgr.BrokeDefenceCount;
        fightResultInfo.Combo = statisticsMgr.MaxComboHitCount;
        fightResultInfo.SetPlayerInfo(_playedPlayerCharacterList);
        fightResultInfo.SetEnemyInfo(_playedEnemyCharacterList);
        reqMsg.FightResultInfo = fightResultInfo;
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
        if (Global.LOG)
        {
            Debug.Log(string.Format("battleMgr ReqEndBattleMessage isPassed:{0}Success:{1} ", isPassed,
                fightResultInfo.Success));
        }
    }

    /// <summary>
    /// Snapshots characters still alive when the level finishes; dead ones were already captured by
    /// the dying handlers, and the duplicate checks stop a second entry for anyone.
    /// </summary>
    private void UpdateFihgtCharState()
    {
        var levelMgr = Singleton<LevelManager>.Instance;
        var playerList = levelMgr.PlayerList;
        for (int i = 0; i < playerList.Count; ++i)
        {
            var actor = playerList[i];
            if (actor.IsAlive)
            {
                var statMgr = Singleton<BattleStatisticsManager>.Instance;
                var playerStat = statMgr.GetPlayerStatistics(actor.Id);
                if (playerStat != null)
                    UpdatePlayerCharacterFightState(playerStat);
            }
        }

        var bossList = Singleton<LevelManager>.Instance.BossList;
        for (int i = 0; i < bossList.Count; ++i)
        {
            var actor = bossList[i];
            var uid = actor.Id;
            var attributeInfo = FindEnemyAttribute(uid);
            if (attributeInfo == null) 
                continue;
            if (actor.IsAlive)
            {
                var statMgr = Singleton<BattleStatisticsManager>.Instance;
                var bossStat = statMgr.GetBossStatistics(uid);
                if (bossStat != null)
                    UpdateEnemyCharacterFightState(bossStat);
            }
        }
    }

    /// <summary>
    /// On the quit path, survivors are snapshotted and the battle is marked finishing, but only
    /// ForceQuit reports a loss here. On the normal path, the result is sent first, then the flags
    /// are set and the finishing event is raised.
    /// </summary>
    private void OnLevelFinishing(bool isSuccess)
    {
        UpdateFihgtCharState();
        if (_battleQuitType != BattleQuitType.None)
        {
            _isBattleFinishing = true;
            if (_battleQuitType == BattleQuitType.ForceQuit)
            {
                ReqFinishBattle(false);
            }
        }
        else
        {
            // Stops a repeated finishing event from sending a second end request once
            // _isBattleFinishing is set.
            if (!IsBattleRunning)
            {
                if (Global.DEBUG) 
                    Debug.LogWarning("Not in Battle!");
                return;
            }
            // send battle finish
            ReqFinishBattleMsg(isSuccess);

            _isBattleFinishing = true;
            _isBattleSuccess = isSuccess;
            if (OnBattleFinishingEvent != null)
                OnBattleFinishingEvent(_isBattleSuccess);
        }
    }

    /// <summary>
    /// On a quit path, both flags are forced so EndBattle accepts the call; AutoReconnect and
    /// ForceQuit return to the main level, while Logout does not. Otherwise only the local flag is
    /// set, and BattleFinished raises its event only if the server reply came first.
    /// </summary>
    private void OnLevelFinished()
    {
        if (_battleQuitType != BattleQuitType.None)
        {
            _isResultConfirmed = true;
            _isBattleFinished = true;
            var needBackToMainLevel = _battleQuitType == BattleQuitType.AutoReconnect || _battleQuitType == BattleQuitType.ForceQuit;
            EndBattle(needBackToMainLevel);
            _battleQuitType = BattleQuitType.None;
        }
        else if (IsInBattle)
        {
            _isBattleFinished = true;
            BattleFinished();
        }
    }

    /// <summary>
    /// Reached from both the level-finished handler and the end-reply handler; the event is raised
    /// only when both halves are present.
    /// </summary>
    private void BattleFinished()
    {
        if (!IsBattleFinished) 
            return;

        if (OnBattleFinishedEvent != null)
            OnBattleFinishedEvent(_isBattleSuccess);
    }

    /// <summary>
    /// Refused while the battle is not running, while any current fighter is still unused, or when
    /// the requested id is missing or used. On success the list holds only the new id and the
    /// server is asked to switch.
    /// </summary>
    public bool ChangeFightCharacter(int characterId)
    {
        if (!IsBattleRunning) 
            return false;
        if (IsCharacterFighting())
        {
            if (Global.DEBUG) 
                Debug.LogWarning("Only one character allowed!");
            return false;
        }
        if (!IsCharacterFightable(characterId)) 
            return false;
        _curFightCharacterList.Clear();
        _curFightCharacterList.Add(characterId);
        ReqChangeFightCharacterMsg();
        return true;
    }

    /// <summary>
    /// The first roster entry with the id decides: a used first match returns false even if a later
    /// duplicate is unused.
    /// </summary>
    public bool IsCharacterFightable(int charId)
    {
        if (_fightCharacterList == null) 
            return false;
        for (ushort i = 0; i < _fightCharacterList.Count; i++)
        {
            if (_fightCharacterList[i].charId == charId)
            {
                if (!_fightCharacterList[i].isUsed) 
                    return true;
                break;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts used entries, not free ones: with a limit of 3, two used entries return true and
    /// three return false.
    /// </summary>
    public bool HasFightableCharacter()
    {
        if (_fightCharacterList == null) 
            return false;
        int count = 0;
        for (int i = 0; i < _fightCharacterList.Count; ++i)
        {
            if (_fightCharacterList[i].isUsed)
                ++count;
        }
        return count < _limitCharCount;
    }

    /// <summary>
    /// True while any current fighter's roster entry is still unused, that is, not yet snapshotted
    /// at 0 health; ids missing from the roster count as not fighting.
    /// </summary>
    private bool IsCharacterFighting()
    {
        for (int i = 0; i < _curFightCharacterList.Count; ++i)
        {
            if (IsCharacterFightable(_curFightCharacterList[i]))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Copies the actor's final values and per-skill statistics into a message object. Hp goes
    /// through MathUtil.RoundToInt, the other floats are truncated by int casts, and MinInterval is
    /// rounded up, e.g. 1.2 becomes 2.
    /// </summary>
    private FightCharacterInfo CreateFightCharacterInfo(ActorStatistics playerStat)
    {
        var actor = playerStat.Actor;
        var fightInfo = new FightCharacterInfo();
        fightInfo.CharacterId = actor.Id;
        fightInfo.Hp = MathUtil.RoundToInt(actor.Health);
        fightInfo.MaxHp = (int)actor.MaxHealth;
        fightInfo.MaxMp = (int)actor.MaxMana;
        fightInfo.Atk = (int)actor.Attack.BaseAtk;
        fightInfo.Defence = (int)actor.BaseDefence;
        fightInfo.TotalDamage = (int)playerStat.TotalDamage;
        fightInfo.StaticHp = (int)actor.StaticHp;
        fightInfo.MaxStaticHp = (int)actor.MaxStaticHp;

        fightInfo.MaxDamage = (int)playerStat.MaxDamage;
        fightInfo.MaxDamageEnemyId = playerStat.MaxDamageEnemyId;
        fightInfo.TotalRecovery = (int)playerStat.TotalRecovery;
        fightInfo.TotalInjury = (int)playerStat.TotalInjury;
        fightInfo.TotalMpCost = (int)playerStat.TotalMpCost;
        fightInfo.TotalMpRecovery = (int)playerStat.TotalMpRecovery;

        // Buff lists are read up to their size field rather than a Count.
        var selfBuffs = fightInfo.GetSelfBuffIds();
        var buffIds = playerStat.SelfBuffList;
        var buffCnt = buffIds.size;
        for (int i = 0; i < buffCnt; ++i)
        {
            selfBuffs.Add(buffIds[i]);
        }

        var enemyBuffs = fightInfo.GetEnemyBuffIds();
        buffIds = playerStat.EnemyBuffList;
        buffCnt = buffIds.size;
        for (int i = 0; i < buffCnt; ++i)
        {
            enemyBuffs.Add(buffIds[i]);
        }

        var skillStatList = fightInfo.GetSkillStat();
        var statList = playerStat.SkillStatisticsList;
        for (int j = 0; j < statList.Count; j++)
        {
            var skillStat = statList[j];
            var fightSkillStat = new FightSkillStat();
            fightSkillStat.SkillId = skillStat.Id;
            fightSkillStat.SkillCount = skillStat.CastCount;
            fightSkillStat.MinInterval = Mathf.CeilToInt(skillStat.MinInterval);
            fightSkillStat.MaxDamage = (int)skillStat.MaxDamage;
            fightSkillStat.MaxDamageEnemyId = skillStat.MaxDamageEnemyId;
            selfBuffs = fightSkillStat.GetSelfBuffIds();
            buffIds = skillStat.SelfBuffList;
            buffCnt = buffIds.size;
            for (int i = 0; i < buffCnt; ++i)
            {
                selfBuffs.Add(buffIds[i]);
            }

            enemyBuffs = fightSkillStat.GetEnemyBuffIds();
            buffIds = skillStat.EnemyBuffList;
            buffCnt = buffIds.size;
            for (int i = 0; i < buffCnt; ++i)
            {
                enemyBuffs.Add(buffIds[i]);
            }

            skillStatList.Add(fightSkillStat);
        }

        return fightInfo;
    }

    private static FightCharacterInfo FindFightCharacterInfo(List<FightCharacterInfo> playedCharacterList, int id)
    {
        for (int i = 0; i < playedCharacterList.Count; ++i)
        {
            var fightInfo = playedCharacterList[i];
            if (fightInfo.CharacterId == id) 
                return fightInfo;
        }
        return null;
    }

    /// <summary>
    /// Besides adding the snapshot, this rewrites the matching roster entry: hp becomes health over
    /// max health (e.g. 250 of 1000 gives 0.25), isUsed is true only at exactly 0 health, and state
    /// resets to None.
    /// </summary>
    private void UpdatePlayerCharacterFightState(ActorStatistics playerStat)
    {
        if (FindFightCharacterInfo(_playedPlayerCharacterList, playerStat.Actor.Id) != null)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("Character {0} is already played!!!", playerStat.Actor.Id));
            return;
        }

        var fightInfo = CreateFightCharacterInfo(playerStat);
        _playedPlayerCharacterList.Add(fightInfo);
        if (_fightCharacterList != null)
        {
            var playerActor = playerStat.Actor;
            var uid = playerActor.Id;
            for (int i = 0; i < _fightCharacterList.Count; i++)
            {
                if (_fightCharacterList[i].charId == uid)
                {
                    var curHealth = playerActor.Health;
                    var hpRate = curHealth / playerActor.MaxHealth;
                    _fightCharacterList[i] = new CharacterExtra
                    {
                        charId = uid,
                        hp = hpRate,
                        isUsed = curHealth == 0,
                        state = CharacterExtraState.None
                    };
                    break;
                }
            }
        }
    }

    /// <summary>
    /// An explicit quit type overrides the stored one. With a quit type set, a battle already
    /// finishing goes straight to OnLevelFinished; otherwise the level is finished as failed. With
    /// no quit type, only a running battle is failed.
    /// </summary>
    public void CancelBattle(BattleQuitType quitType = BattleQuitType.None)
    {
        if (quitType != BattleQuitType.None)
            _battleQuitType = quitType;

        var levelMgr = Singleton<LevelManager>.Instance;
        if (_battleQuitType != BattleQuitType.None)
        {
            if (_isBattleFinishing)
                OnLevelFinished();
            else
                levelMgr.FinishLevel(false);
        }
        else if (IsBattleRunning)
        {
            levelMgr.FinishLevel(false);
        }
    }

    /// <summary>
    /// Only records state and sets _isInBattle; the level is not loaded until the server's start
    /// reply reaches StartBattleImpl. Returns false without changing anything when a battle is
    /// already active.
    /// </summary>
    public bool StartBattle(BattleSystemType type, int levelId, List<int> fightCharacterList, float timeLimit = 0f, List<CharacterExtra> fightableCharacterList = null, int limitCharCount = int.MaxValue)
    {
        if (IsInBattle)
        {
            if (Global.DEBUG) 
                Debug.LogWarning("Already in battle.");
            return false;
        }
        _curBattleSystemType = type;

        _curFightCharacterList.Clear();
        _curFightCharacterList.AddRange(fightCharacterList);
        _fightCharacterList = fightableCharacterList;
        _currentLevelId = levelId;
        _limitCharCount = limitCharCount;

        _playedPlayerCharacterList.Clear();
        _playedEnemyCharacterList.Clear();

        // A limit of 0 means the configured default.
        _timeLimit = timeLimit != 0f ? timeLimit : Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).DefaultLevelTime;
        _isInBattle = true;
        _isBattleFinishing = false;
        _isBattleFinished = false;
        _isResultConfirmed = false;

        return true;
    }

    public bool StartBattle(BattleSystemType type, int levelId, int fightCharacter, float timeLimit = 0f,
        List<CharacterExtra> fightableCharacterList = null, int limitCharCount = int.MaxValue)
    {
        _tmpFightList.Clear();
        _tmpFightList.Add(fightCharacter);
        return StartBattle(type, levelId, _tmpFightList, timeLimit, fightableCharacterList, limitCharCount);
    }

    /// <summary>
    /// A failed start, or a level whose resource name is empty, leaves _isInBattle false so that
    /// StartBattle can be called again; listeners are told the outcome either way.
    /// </summary>
    private void StartBattleImpl(bool isSuccess)
    {
        if (!isSuccess)
        {
            if (Global.DEBUG) 
                Debug.LogWarning("Start battle failed!");
        }
        else
        {
            var levRes = SceneSingleton<LevelResourceConfig>.Instance;
            var levelResource = levRes.GetLevelResource(_currentLevelId);
            if (levelResource.levelName == string.Empty)
            {
                isSuccess = false;
                if (Global.DEBUG) 
                    Debug.LogError(string.Format("Level {0} not found!", _currentLevelId));
            }
            else
            {
                if (Global.LOG)
                    Debug.Log(string.Format("StartBattleImpl:levelId:{0}, levelName:{1}", _currentLevelId, levelResource.levelName));
                var levelMgr = Singleton<LevelManager>.Instance;
                isSuccess = levelMgr.StartLevel(levelResource.levelName, false);

                levelMgr.LevelContext = new LevelContext(levelResource.preloadPrefab,
                    levelResource.asyncPreloadPrefab, levelResource.asyncPreloadPrefabBasePos);

                if (!isSuccess && Global.DEBUG) 
                    Debug.LogError(string.Format("Level {0} load failed!", _currentLevelId));
            }
        }
        _isInBattle = isSuccess;
        if (OnBattleStartEvent != null)
            OnBattleStartEvent(isSuccess);
    }

    /// <summary>
    /// Requires both finish flags. It unloads the battle level before clearing _isInBattle and
    /// raising OnBattleEndEvent. World Boss battles pass true as the second StartLevel argument
    /// when returning to the main level.
    /// </summary>
    public void EndBattle(bool isBackToMainLevel)
    {
        if (!IsBattleFinished)
        {
            if (Global.DEBUG) 
                Debug.LogWarning("Battle not finished!");
            return;
        }
        var levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.EndLevel();
        _isInBattle = false;

        if (OnBattleEndEvent != null)
            OnBattleEndEvent();

        if (isBackToMainLevel)
        {
            var isWorldBoss = CurBattleSystemType == BattleSystemType.WorldBoos;
            var started = levelMgr.StartLevel(levelMgr.MainLevel, isWorldBoss);
            if (!started && Global.DEBUG) Debug.LogError("Main level load failed!");
        }
    }

    /// <summary>
    /// Used for the normal finish and for the resend in OnStart; passes true as the second
    /// SendMessage argument.
    /// </summary>
    private void ReqFinishBattleMsg(bool isPassed)
    {
        var reqMsg = new ReqEndBattleMessage();
        var fightResultInfo = new FightResultInfo();
        if (isPassed)
        {
            fightResultInfo.Success = _battleKey;
        }
        else
        {
            int ret = Random.Range(0, int.MaxValue);
            fightResultInfo.Success = ret == _battleKey ? ret + 1 : ret;
        }
        var statisticsMgr = Singleton<BattleStatisticsManager>.Instance;
        fightResultInfo.BattleTime = (int)statisticsMgr.ElaspedTime;
        fightResultInfo.PauseTime = (int)statisticsMgr.BattlePausedTime;
        fightResultInfo.Hurt = (int)statisticsMgr.TotalDamage;
        fightResultInfo.Disrupt = statisticsMgr.BrokeDefenceCount;
        fightResultInfo.Combo = statisticsMgr.MaxComboHitCount;
        fightResultInfo.SetPlayerInfo(_playedPlayerCharacterList);
        fightResultInfo.SetEnemyInfo(_playedEnemyCharacterList);
        reqMsg.FightResultInfo = fightResultInfo;
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg, true);
    }

    /// <summary>
    /// Sends only the first current fighter; ChangeFightCharacter leaves exactly one id there.
    /// </summary>
    private void ReqChangeFightCharacterMsg()
    {
        var reqMsg = new ReqChangeFightCharacterMessage();
        reqMsg.CharacterId = _curFightCharacterList[0];
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg, false);
    }

    /// <summary>
    /// Overwrites six fields in place with ObscuredInt-encrypted values, so any code reading them
    /// must decrypt them first.
    /// </summary>
    private static void EncryptCharacterAttribute(CharacterAttributeInfo attributeInfo)
    {
        attributeInfo.Hp = ObscuredInt.Encrypt(attributeInfo.Hp);
        attributeInfo.MaxHp = ObscuredInt.Encrypt(attributeInfo.MaxHp);
        attributeInfo.Mp = ObscuredInt.Encrypt(attributeInfo.Mp);

        attributeInfo.Atk = ObscuredInt.Encrypt(attributeInfo.Atk);
        attributeInfo.Def = ObscuredInt.Encrypt(attributeInfo.Def);
        attributeInfo.Crit = ObscuredInt.Encrypt(attributeInfo.Crit);
    }

    /// <summary>
    /// Takes the message's objects instead of filling the old list, which drops any entries added
    /// earlier by ResChangeFightCharacter.
    /// </summary>
    private void ResPlayerAttributes(Message msg)
    {
        var resMsg = msg as ResPlayerFightAttributeMessage;
        _playerGlobalAttribute = resMsg.GbAttributeInfo;
        _characterAttributeList = resMsg.GetCharacterAttributeInfo();
        for (int i = 0; i < _characterAttributeList.Count; ++i)
        {
            EncryptCharacterAttribute(_characterAttributeList[i]);
        }
    }

    private void ResEnemyAttributes(Message msg)
    {
        var resMsg = msg as ResEnemyFightAttributeMessage;
        _enemyGlobalAttribute = resMsg.GbAttributeInfo;
        _enemyAttributeList = resMsg.GetCharacterAttributeInfo();
        for (int i = 0; i < _enemyAttributeList.Count; ++i)
        {
            EncryptCharacterAttribute(_enemyAttributeList[i]);
        }
    }

    /// <summary>
    /// A nonzero result cancels the battle as failed. On success, the attribute list is left
    /// holding only the new fighter, which is then spawned.
    /// </summary>
    private void ResChangeFightCharacter(Message msg)
    {
        if (!IsBattleRunning) 
            return;
        var resMsg = msg as ResChangeFightCharacterMessage;
        if (resMsg.Result != 0)
        {
            if (Global.DEBUG) 
                Debug.LogWarning("Change fight character failed, Battle failed.");
            CancelBattle();
            return;
        }
        _characterAttributeList.Clear();
        var attributeInfo = resMsg.CharacterAttributeInfo;
        EncryptCharacterAttribute(attributeInfo);
        _characterAttributeList.Add(attributeInfo);

        SpawnPlayer();
    }

    private void SpawnPlayer()
    {
        if (OnPlayerSpawnEvent != null)
            OnPlayerSpawnEvent();
    }

    /// <summary>
    /// Only handled after StartBattle has set _isInBattle. The factor and key are stored and
    /// soul-press skills rebuilt before the level loads. Because InitSoulPresSkill reads both
    /// attribute lists, the attribute messages must already have arrived when soul suppression is
    /// on.
    /// </summary>
    private void ResStartBattleMsg(Message msg)
    {
        if (!IsInBattle)
        {
            if (Global.DEBUG) 
                Debug.LogWarning("Ignore start battle msg, already in battle!");
            return;
        }
        var resMsg = msg as ResStartBattleMessage;
        // A scaled factor below 1 is rejected by the setter, which keeps the previous value.
        EnemyEnhanceFactor = resMsg.Factor * Global.INT_TO_FLOAT_FACTOR;
        _battleKey = resMsg.BattleKey;
        var success = resMsg.Result == 0;

        InitSoulPresSkill();

        StartBattleImpl(success);
    }

    /// <summary>
    /// Not gated on battle state. The server result is ANDed into the local outcome, so a local win
    /// with a nonzero result becomes a loss, while a local loss stays a loss. Clearing both
    /// attribute lists means lookups after the finish return null.
    /// </summary>
    private void ResFinishBattleMsg(Message msg)
    {
        var resMsg = msg as ResEndBattleMessage;
        var isSuccess = resMsg.Result == 0;
        _isBattleSuccess &= isSuccess;
        _characterAttributeList.Clear();
        _enemyAttributeList.Clear();
        _isResultConfirmed = true;
        BattleFinished();
    }
    #endregion Server method

    /// <summary>
    /// Skips the server handshake, so the key and enemy factor keep their previous values and the
    /// soul-press lists are not rebuilt.
    /// </summary>
    public void StartBattleTest(int levelId, int fightCharacter, float timeLimit)
    {
        StartBattle(BattleSystemType.Mission, levelId, fightCharacter, timeLimit);
        StartBattleImpl(true);
    }

    /// <summary>
    /// Reads the fighter from the manager for that mode; types not listed, such as Arena, return 0.
    /// </summary>
    public static int GetCurFightCharacterId(BattleSystemType type)
    {
        var gameMgr = Singleton<GameManager>.Instance;
        int fightCharacter = 0;
        switch (type)
        {
            case BattleSystemType.GangActivity:
                fightCharacter = gameMgr.GangActivityMgr.FightingCharacter;
                break;

            case BattleSystemType.Mission:
                fightCharacter = gameMgr.Mission.FightingCharacter;
                break;

            case BattleSystemType.Destiny:
                fightCharacter = gameMgr.DestinyMgr.CharacterId;
                break;

            case BattleSystemType.MemoryRoad:
                fightCharacter = gameMgr.MemoryRoadMgr.FightingCharacter;
                break;

            case BattleSystemType.Unlimit:
                fightCharacter = gameMgr.UnlimitMgr.FightingCharacter;
                break;
            case BattleSystemType.AdvanceTrial:
                fightCharacter = gameMgr.AdvanceTrialMgr.FightingCharacter;
                break;
            default:
                fightCharacter = 0;
                break;
        }

        return fightCharacter;
    }

    /// <summary>
    /// Equal values and values below 1 are ignored, e.g. setting 0.8 keeps the current factor.
    /// </summary>
    public float EnemyEnhanceFactor
    {
        get { return _enemyEnhanceFactor; }
        set
        {
            if (_enemyEnhanceFactor == value) 
                return;

            if (value < 1.0f)
            {
                if (Global.DEBUG) 
                    Debug.LogWarning("Enemy enhance factor can't less than 1.");
                return;
            }

            _enemyEnhanceFactor = value;
        }
    }

    /// <summary>
    /// Only runs when the system's SoulSuppress setting is 1, and then needs at least one entry in
    /// each attribute list. The stage gap goes to one list: self 5 against enemy 2 gives diff 3 and
    /// a level-3 skill in the enemy list, while 2 against 5 puts a level-3 skill in the self list.
    /// The higher stage must also exceed 1.
    /// </summary>
    private void InitSoulPresSkill()
    {
        _selfSoulPressSkill.Clear();
        _enemySoulPressSkill.Clear();

        var systemConfig = SystemGlobalConfigs.GetSystemGlobalConfig(CurBattleSystemType);
        if (systemConfig.SoulSuppress != 1) 
            return;
        var charA = _characterAttributeList[0];
        var charB = _enemyAttributeList[0];
        var sps = charA.SoulPressStage;
        var spss = charB.SoulPressStage;
        var setting = SoulPressMgr.GetSoulSuppressSetting();
        var skills = setting.SkillCondition;
        if (skills.Length > 2)
        {
            if (Global.DEBUG) Debug.LogWarning(string.Format("Invalid soulPressSetting.SkillCondition length:{0}", skills.Length));
        }
        var skill = new FightSkillInfo();
        // Falls back to a fixed id when the setting has no entries; more than two entries only
        // trigger a warning.
        skill.SkillId = skills.Length > 0 ? skills[0].skillId : 50007;
        var diff = sps - spss;
        if (diff > 0 && sps > 1)
        {
            skill.SkillLevel = diff;
            _enemySoulPressSkill.Add(skill);
        }
        if (diff < 0 && spss > 1)
        {
            skill.SkillLevel = -diff;
            _selfSoulPressSkill.Add(skill);
        }

        // The same normalSkill instance is added to both lists when both stages reach the maximum.
        var normalSkill = new FightSkillInfo();
        normalSkill.SkillId = 50009;
        normalSkill.SkillLevel = 1;

        var maxSkillId = skills.Length > 1 ? skills[1].skillId : 50008;
        var stage = SoulPressMgr.GetSoulSuppressSetting().MaxStage;
        // Each side at or above MaxStage gets the max-stage skill at level 1 plus the normal skill
        // in its own list, on top of any gap skill.
        if (spss >= stage)
        {
            skill = new FightSkillInfo();
            skill.SkillId = maxSkillId;
            skill.SkillLevel = 1;
            _enemySoulPressSkill.Add(skill);
            _enemySoulPressSkill.Add(normalSkill);
        }

        if (sps >= stage)
        {
            skill = new FightSkillInfo();
            skill.SkillId = maxSkillId;
            skill.SkillLevel = 1;
            _selfSoulPressSkill.Add(skill);
            _selfSoulPressSkill.Add(normalSkill);
        }
    }

    /// <summary>
    /// Only World Boss battles report a pass time; every other type returns 0.
    /// </summary>
    public float FightPassTime
    {
        get
        {
            var type = CurBattleSystemType;
            if (type == BattleSystemType.WorldBoos)
                return Singleton<GameManager>.Instance.WorlBossMgr.FightPassTime;
            return 0;
        }
    }
}
