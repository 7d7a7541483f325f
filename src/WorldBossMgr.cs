/*
 * Runs the client side of a timed world-boss event. It holds the session info and per-character HP
 * sent by the server, counts down to the fight's opening and end, decides whether the player may
 * enter, and drives the enter, buff purchase, ranking and result requests. Server responses arrive
 * through the Protocol handlers registered in Init, and each one rewrites the shared fields and
 * raises events for listeners. ResWorldBossInfo starts a session: it fills the base info, HP list
 * and selected character and starts the Tick timer, whose countdown setters recompute CanEnterPop
 * and IsFightStart. The selected character per player id is kept in a JSON cache that Init loads
 * and Save writes.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// WorldBoss系统Mgr
/// </summary>
public class WorldBossMgr : GameSystem
{
    /// <summary>
    /// 世界boss战斗基础信息
    /// </summary>
    public struct BaseInfo
    {
        public int soulPrice;
        public int goldPrice;
        /// <summary>
        /// Passed to Battle.StartBattle, and also caps how many disabled characters
        /// HasAnyCanFighteCharater tolerates.
        /// </summary>
        public int maxUseCharacter;
        public string timeText;
        public int boosId;
        public string boosName;
        public int boosHp;
        public int boosLevel;
        public int buffLevel;
        public int enterMapLimitTime;   //战斗开始多久之内才能进入地图
        public int canNotEnterMapLimitFightEnd; //战斗完结之前多久的时间内不能进入地图
        public int totalFightTime;  //战斗总时间

        /// <summary>
        /// Resets values before a new info message is applied; enterMapLimitTime and totalFightTime
        /// are not touched here, and ResWorldBossInfo overwrites them instead.
        /// </summary>
        public void Clear()
        {
            soulPrice = 0;
            goldPrice = 0;
            maxUseCharacter = 0;
            timeText = string.Empty;
            boosId = 0;
            boosName = string.Empty;
            boosHp = 0;
            boosLevel = 0;
            buffLevel = 0;
            canNotEnterMapLimitFightEnd = 0;
        }
    }

    /// <summary>
    /// PrepareBattle compares this with the opening countdown: other players' data is requested
    /// only while more than 20 remains before opening, and otherwise the sync list is emptied.
    /// </summary>
    private const int OTHER_PLAYER_GET_LIMIT = 20;
    /// <summary>
    /// Tick raises FightAboutToStartEvent once the opening countdown falls to 3 or less.
    /// </summary>
    private const int ABOUT_TO_START_LIMIT = 3;

    /// <summary>
    /// 购买Buff结果
    /// </summary>
    public enum BuyBuffResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Succeed,
        /// <summary>
        /// 道具不够
        /// </summary>
        ItemNotEnough,
        /// <summary>
        /// 失败
        /// </summary>
        Failed,
        /// <summary>
        /// Buff已满
        /// </summary>
        TopLimit,
        /// <summary>
        /// 系统被锁住了
        /// </summary>
        SystemLock,
        /// <summary>
        /// 金币不足
        /// </summary>
        GoldNotEnough,
        /// <summary>
        /// 点券不足
        /// </summary>
        SoulNotEnough
    }

    /// <summary>
    /// Returned by CanEnterBattle and CheckCanStartBattle; each method returns its first failing
    /// check, so only one reason is reported.
    /// </summary>
    public enum BattleResult
    {
        Success,
        SystemLocked,
        InBattle,
        InvalidTime,
        /// <summary>
        /// 时间不够
        /// </summary>
        TimeNotEnough,
        HpNotEnough,
        NoCharacter,
        /// <summary>
        /// 没有这个时段
        /// </summary>
        NoTimes,
    }

    /// <summary>
    /// None is the value LastBuyBuffType holds after login, before any purchase.
    /// </summary>
    public enum BuffType
    {
        Gold,
        Soul,
        None,
    }

    /// <summary>
    /// Buff购买失败事件
    /// </summary>
    public event Callback<BuffType, BuyBuffResult> BuffBuyFaildEvent;
    /// <summary>
    /// 战斗结束事件 bool:战斗是否成功
    /// </summary>
    public event Callback<bool> BattleFinishedEvent;
    /// <summary>
    /// 准备战斗事件
    /// </summary>
    public event Callback PrepareBattleEvent;
    /// <summary>
    /// 初始化事件
    /// </summary>
    public event Callback InitEvent;
    /// <summary>
    /// 需要Tick的
    /// </summary>
    public event Callback TickEvent;
    /// <summary>
    /// 排名信息改变
    /// </summary>
    public event Callback RankInfoChangedEvent;
    /// <summary>
    /// Buff等级变化事件
    /// </summary>
    public event Callback BuffLevelChangedEvent;
    /// <summary>
    /// Raised only when IsFightStart turns true, after the post-fight rank data has been cleared;
    /// turning false raises nothing.
    /// </summary>
    public event Callback FightStartStateChangedEvent;
    /// <summary>
    /// Raised from Tick during the opening countdown once it reaches ABOUT_TO_START_LIMIT or less;
    /// the sync player list is emptied just before, and only when a handler is attached.
    /// </summary>
    public event Callback FightAboutToStartEvent;
    /// <summary>
    /// boss被打死后的战斗排行榜
    /// </summary>
    public event Callback FightRankListChangedEvent;

    /// <summary>
    /// Carries the non-zero result code from the enter-map response; IsInBattle is already false
    /// when it is raised.
    /// </summary>
    public event Callback<int> EnterMapFaildEvent;
    /// <summary>
    /// Raised by the CanEnterPop setter whenever the computed enter permission flips.
    /// </summary>
    public event Callback WorldBossStateChangedEvent;

    /// <summary>
    /// Receives true when fight data arrives and the list and total are rebuilt, and false when the
    /// fight-data request times out.
    /// </summary>
    public event Callback<bool> GetFightDataChangedEvent;

    /// <summary>
    /// 战斗经过时间
    /// </summary>
    public float FightPassTime { get { return _baseInfo.totalFightTime - FightLeftTime; } }

    /// <summary>
    /// Becomes true once the player's level reaches the configured NeedLevel and stays true until
    /// OnLogin resets it, because OnPlayerAttributeChanged returns early once unlocked.
    /// </summary>
    private bool _isSystemUnlock;
    /// <summary>
    /// Handle of the timer that calls Tick; ClearTimer cancels it before a new one is created, so
    /// only one Tick runs.
    /// </summary>
    private TimerEvent _tickEvent;

    /// <summary>
    /// 基础信息
    /// </summary>
    private BaseInfo _baseInfo;

    /// <summary>
    /// Exposes the live list, which ResWorldBossInfo clears and refills in place.
    /// </summary>
    public List<int> BuffIds { get { return _buffIds; } }
    private List<int> _buffIds = new List<int>();

    /// <summary>
    /// 本次战斗输出伤害总和
    /// </summary>
    public int FightDataSumDamage { get { return _fightDataSumDamage; } }

    /// <summary>
    /// 战斗结果的奖励
    /// </summary>
    private WorldBossRewardItem _lastAttackReward;

    /// <summary>
    /// ResWorldBossInfo replaces this list with the message's list sorted by MinRank ascending, so
    /// a reference taken earlier is not updated.
    /// </summary>
    private List<WorldBossRewardItem> _systemRewardList = new List<WorldBossRewardItem>();

    /// <summary>
    /// 中了最后一击的玩家
    /// </summary>
    private WorldBossRank _lastAttackRank;

    /// <summary>
    /// 战斗排行榜
    /// </summary>
    private List<WorldBossRank> _fightRankList = new List<WorldBossRank>();

    /// <summary>
    /// 本人本场战斗的排名信息
    /// </summary>
    private WorldBossRank _myRank;

    /// <summary>
    /// 参加幻境的玩家信息
    /// </summary>
    private List<SyncPlayer> _syncPlayerInfo = new List<SyncPlayer>();

    /// <summary>
    /// Hp
    /// </summary>
    private List<SoulTrialHp> _hpList = new List<SoulTrialHp>();

    /// <summary>
    /// 角色信息
    /// </summary>
    private List<CharacterExtra> _characterExtraInfo = new List<CharacterExtra>();

    /// <summary>
    /// 上次缓存的角色ID
    /// </summary>
    private Dictionary<long, int> _cachedCharacterDict;

    /// <summary>
    /// Set true when the server's end message arrives during battle, and reset to false on a
    /// successful map entry; while it is true, BattleFinished raises nothing.
    /// </summary>
    public bool IsBattleConfirmed
    {
        get { return _isBattleConfirmed; }
        private set { _isBattleConfirmed = value; }
    }

    private bool _isBattleConfirmed;

    /// <summary>
    /// Remembers the type of the last sent buff request so the failure event can report which
    /// purchase failed.
    /// </summary>
    public BuffType LastBuyBuffType
    {
        get { return _lastBuyBuffType; }
        private set { _lastBuyBuffType = value; }
    }
    private BuffType _lastBuyBuffType;

    /// <summary>
    /// Only a change to true has side effects: it clears the post-fight rank data and raises
    /// FightStartStateChangedEvent. The OpenLeftTime setter drives it, and so does ResWorldBossInfo
    /// when the opening countdown is already 0.
    /// </summary>
    public bool IsFightStart
    {
        get { return _isFightStart; }
        private set
        {
            if (_isFightStart == value) return;

            _isFightStart = value;
            if (_isFightStart)
            {
                ClearFightRankList();
                if (FightStartStateChangedEvent != null) FightStartStateChangedEvent();
            }
        }
    }

    /// <summary>
    /// The reference is replaced on every rank message, so read it again after RankInfoChangedEvent
    /// instead of keeping it.
    /// </summary>
    public List<WorldBossRank> RankList { get { return _rankList; } }
    private List<WorldBossRank> _rankList = new List<WorldBossRank>();
    private bool _isFightStart;

    /// <summary>
    /// The player's own live ranking from the last rank response.
    /// </summary>
    public WorldBossRank MyRealTimeRanking { get { return _myRealTimeRanking; } }
    private WorldBossRank _myRealTimeRanking;

    public BaseInfo Info { get { return _baseInfo; } }

    /// <summary>
    /// Cached result of CanEnterBattle() == Success; the setter raises WorldBossStateChangedEvent
    /// only when the value changes.
    /// </summary>
    public bool CanEnterPop
    {
        get { return _isCanEnterPop; }
        private set
        {
            if (_isCanEnterPop == value) return;

            _isCanEnterPop = value;
            if(WorldBossStateChangedEvent != null) WorldBossStateChangedEvent();
        }
    }
    private bool _isCanEnterPop;

    /// <summary>
    /// Time left before the fight opens. -1 means there is no session for this time slot and 0
    /// means the fight has begun. Each change recomputes CanEnterPop, and a value of 0 or below
    /// sets IsFightStart.
    /// </summary>
    public float OpenLeftTime
    {
        get { return _openLeftTime; }
        private set
        {
            if (_openLeftTime == value) return;

            _openLeftTime = value;
            UpdateCanEnterState();
            IsFightStart = _openLeftTime <= 0;
        }
    }

    /// <summary>
    /// Keeps CanEnterPop in step with every value CanEnterBattle reads; both countdown setters and
    /// the character list rebuild call it.
    /// </summary>
    void UpdateCanEnterState()
    {
        CanEnterPop = CanEnterBattle() == BattleResult.Success;
    }

    private float _openLeftTime;

    /// <summary>
    /// Time left before the fight ends. Tick counts it down only after OpenLeftTime has reached 0,
    /// so before opening it holds the remaining time the server sent.
    /// </summary>
    public float FightLeftTime
    {
        get { return _fightLeftTime; }
        private set
        {
            if (_fightLeftTime == value) return;

            _fightLeftTime = value;
            UpdateCanEnterState();
        }
    }
    private float _fightLeftTime;

    /// <summary>
    /// Set from the moment StartBattle sends the enter request until the battle ends or entry fails
    /// or times out; each change is copied into the battle manager's IsBattleLocked flag.
    /// </summary>
    public bool IsInBattle
    {
        get { return _isInBattle; }
        private set
        {
            if (_isInBattle == value) return;

            _isInBattle = value;
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }
    private bool _isInBattle;

    /// <summary>
    /// 本次战斗输出伤害总和
    /// </summary>
    int _fightDataSumDamage;
    /// <summary>
    /// 本次出战的卡
    /// </summary>
    int _curFightCharacterId;

    public bool IsSystemUnLock { get { return _isSystemUnlock; } }
    public List<SyncPlayer> SyncPlayerInfo { get { return _syncPlayerInfo; } }
    public List<WorldBossRewardItem> SystemRewardList { get { return _systemRewardList; } }
    public WorldBossRewardItem LastAttackReward { get { return _lastAttackReward; } }
    public List<WorldBossRank> FightRankList { get { return _fightRankList; } }
    public WorldBossRank LastAttackRank { get { return _lastAttackRank; } }
    public WorldBossRank MyRank { get { return _myRank; } }
    public List<CharacterExtra> CharacterExtraInfo { get { return _characterExtraInfo; } }
    public List<WorldBossFightData> FightDataList { get { return _fightDataList; } }

    /// <summary>
    /// 当前选择的卡
    /// </summary>
    public int CurFightCharacterId
    {
        get { return _curFightCharacterId; }
        // Each real change is written into the per-player cache in memory, and Save persists it;
        // InitFightCharacterId assigns the field directly for a low-HP character and so skips
        // this.
        set {
            if (_curFightCharacterId == value) return;

            _curFightCharacterId = value;
            CacheFightCharacter();
        }
    }

    /// <summary>
    /// Result of the last battle, taken from the local battle callback or from the server end
    /// message, where Result 0 means success.
    /// </summary>
    private bool _isBattleSuccess;
    /// <summary>
    /// Set when the local battle reports that it finished; BattleFinished needs it before raising
    /// its event.
    /// </summary>
    private bool _isBattleFinish;
    /// <summary>
    /// Absolute SystemTime at which the fight opens; Tick derives OpenLeftTime from it.
    /// </summary>
    private float _openTime;
    /// <summary>
    /// Absolute SystemTime at which the fight ends, counted from the opening time.
    /// </summary>
    private float _fightTime;

    /// <summary>
    /// 本次战斗所造成的伤害列表
    /// </summary>
    private List<WorldBossFightData> _fightDataList = new List<WorldBossFightData>();
    /// <summary>
    /// When true, each Tick sends a rank request while the player is in battle.
    /// </summary>
    private bool _isReqRank;

    /// <summary>
    /// Subscribes to the server responses, the lock-message timeout and the main player and battle
    /// events, then loads the character cache; Destroy removes the same handlers.
    /// </summary>
    public override void Init()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        Protocol protocol = net.Protocol;
        protocol.OnResWorldBossInfoMessage += ResWorldBossInfo;
        protocol.OnResWorldBossBuyBuffMessage += ResWorldBossBuyBuff;
        protocol.OnResEnterMapMessage += ResEnterMap;
        protocol.OnResWorldBossPlayerSyncMessage += ResWorldBossPlayerSync;
        protocol.OnResUpdateWorldBossHpMessage += ResUpdateWorldBossHp;
        protocol.OnResEndWorldBossMessage += ResEndWorldBoss;
        protocol.OnResWorldBossRankInfoMessage += ResWorldBossRankInfo;
        protocol.OnResFightResultMessage += ResFightResult;
        protocol.OnResWorldBossFightDataMessage += ResWorldBossFightData;
        net.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        GameManager gm = Singleton<GameManager>.Instance;
        gm.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gm.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gm.Battle.OnBattleFinishedEvent += OnBattleFinished;
        gm.Battle.OnBattleEndEvent += OnBattleEnd;
        gm.Battle.OnBattleStartEvent += OnBattleStart;
        LoadLocalCache();
    }

    /// <summary>
    /// Each singleton is checked for null before its handlers are removed, and the Tick timer is
    /// cancelled last.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            Protocol protocol = net.Protocol;
            protocol.OnResWorldBossInfoMessage -= ResWorldBossInfo;
            protocol.OnResWorldBossBuyBuffMessage -= ResWorldBossBuyBuff;
            protocol.OnResEnterMapMessage -= ResEnterMap;
            protocol.OnResWorldBossPlayerSyncMessage -= ResWorldBossPlayerSync;
            protocol.OnResUpdateWorldBossHpMessage -= ResUpdateWorldBossHp;
            protocol.OnResEndWorldBossMessage -= ResEndWorldBoss;
            protocol.OnResWorldBossRankInfoMessage -= ResWorldBossRankInfo;
            protocol.OnResFightResultMessage -= ResFightResult;
            protocol.OnResWorldBossFightDataMessage -= ResWorldBossFightData;
            net.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gm.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gm.Battle.OnBattleFinishedEvent -= OnBattleFinished;
            gm.Battle.OnBattleEndEvent -= OnBattleEnd;
            gm.Battle.OnBattleStartEvent -= OnBattleStart;
        }

        ClearTimer();
    }

    /// <summary>
    /// Only a fresh login (isInit true) resets state. Fields are assigned directly rather than
    /// through setters, so no state-change events fire during the reset.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (isInit == false) return;

        _isSystemUnlock = false;
        _systemRewardList.Clear();
        _syncPlayerInfo.Clear();
        _hpList.Clear();
        _characterExtraInfo.Clear();
        _baseInfo.Clear();
        _openLeftTime = 0;
        _fightLeftTime = 0;
        _rankList.Clear();
        _isReqRank = false;
        _isFightStart = false;
        _isCanEnterPop = false;

        _lastAttackRank = null;
        _myRank = null;
        _curFightCharacterId = 0;
        _lastBuyBuffType = BuffType.None;
        _buffIds.Clear();
        _fightDataList.Clear();
        _fightDataSumDamage = 0;
    }

    /// <summary>
    /// Calling the level handler with a zero change runs the unlock check against the current level
    /// without waiting for a level-up.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (isInit == false) return;

        IsInBattle = false;
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    void ClearTimer()
    {
        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
            _tickEvent = null;
        }
    }

    void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        // Only level changes matter, and the check is skipped once the system is unlocked.
        if(type != PlayerAttributeType.Level || _isSystemUnlock == true) return;
        GameManager gm = Singleton<GameManager>.Instance;
        // Example: with NeedLevel 20, PlayerLevel 19 keeps the system locked; reaching 20 unlocks
        // it and notifies the unlock manager once.
        _isSystemUnlock = gm.MainPlayer.PlayerInfo.PlayerLevel >= GetWorldBossSetting().NeedLevel;
        if (_isSystemUnlock) gm.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.WorldBoss, true);
    }

    void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        // A newly unlocked character gets a fresh HP entry so it can be picked for the boss fight.
        if (!IsSystemUnLock || changeType != CharacterChangedType.Unlock) return;

        SoulTrialHp hp = new SoulTrialHp();
        hp.CharacterId = character.Info.CharId;
        // Raw HP value for a new character; UpdateCharacterExtraInfo scales it by
        // INT_TO_FLOAT_FACTOR and treats a raw value of 0 as used up.
        hp.CharacterHp = 10000;
        _hpList.Add(hp);
        UpdateCharacterExtraInfo();
        // If the current pick has no HP left, the newly unlocked character is selected instead; a
        // pick of 0, or one not in the list, does not count as used.
        if (IsCharacterUsed(CurFightCharacterId))
        {
            CurFightCharacterId = hp.CharacterId;
        }
    }

    void ResUpdateWorldBossHp(Message msg)
    {
        ResUpdateWorldBossHpMessage message = msg as ResUpdateWorldBossHpMessage;
        List<SoulTrialHp> list = message.GetHpList();
        // Entries are replaced by CharacterId; ids the client has no entry for are ignored rather
        // than added.
        for (int i = 0; i < list.Count;i ++)
        {
            SoulTrialHp newHp = list[i];
            for (int j = 0; j < _hpList.Count;j ++)
            {
                SoulTrialHp hp = _hpList[j];
                if (hp.CharacterId == newHp.CharacterId)
                {
                    _hpList[j] = newHp;
                    break;
                }
            }
        }
        UpdateCharacterExtraInfo();
        // When the selected character's HP has dropped to zero, selection moves to the lowest-id
        // unused character, or to 0 if none remains.
        if (IsCharacterUsed(CurFightCharacterId))
        {
            CurFightCharacterId = GetNewFightCharacter();
        }
    }

    void ResWorldBossPlayerSync(Message arg)
    {
        // The list is cleared before the started check, so once the fight has begun it stays
        // empty.
        _syncPlayerInfo.Clear();
        if (IsFightStart)
        {
            if (Global.LOG) UnityEngine.Debug.Log("WorldBoss already start fight iglore syncPlayerInfo");
            return;
        }

        ResWorldBossPlayerSyncMessage message = arg as ResWorldBossPlayerSyncMessage;
        List<PlayerSyncInfo> syncList = message.GetPlayerSyncInfo();
        for (int i = 0; i < syncList.Count; i ++)
        {
            PlayerSyncInfo player = syncList[i];
            List<CharacterSyncInfo> ids = player.GetCharacterSyncInfo();
            // Orders each player's characters by Fighting, highest first, before one is picked.
            ids.Sort(SortCharacter);

            SyncPlayer sync = new SyncPlayer();
            sync.player = player;
            // The int overload of Random.Range excludes its upper bound, so cardId is a valid
            // index into a non-empty list.
            int cardId = UnityEngine.Random.Range(0, ids.Count);
            sync.character = ids[cardId];
            _syncPlayerInfo.Add(sync);
        }

        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("ResWorldBossPlayerSyncMessage create syncPlayerInfo:{0} time:{1}", _syncPlayerInfo.Count, Singleton<TimeManager>.Instance.SystemTimeInt));
        }
    }

    void ReqWorldBossPlayerSync()
    {
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("ReqWorldBossPlayerSyncMessage time:{0}", Singleton<TimeManager>.Instance.SystemTimeInt));
        }
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqWorldBossPlayerSyncMessage());
    }

    /// <summary>
    /// Looks the id up in the extra info list; an id that is not present returns false.
    /// </summary>
    bool IsCharacterUsed(int characterId)
    {
        for (int i = 0; i < _characterExtraInfo.Count;i ++)
        {
            var info = _characterExtraInfo[i];
            if (info.charId == characterId) return info.isUsed;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the per-character view from the HP list and skips ids the main player doesn't own.
    /// A raw HP of 0 marks a character as used, and hp holds the scaled value. The list is then
    /// sorted by id, so the "first unused" lookups pick the lowest id, and enter permission is
    /// recomputed.
    /// </summary>
    void UpdateCharacterExtraInfo()
    {
        _characterExtraInfo.Clear();
        CharacterExtra extra;
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        for (int i = 0, iMax = _hpList.Count; i < iMax;i ++)
        {
            SoulTrialHp hp = _hpList[i];
            Character character = mainPlayer.FindCharacterById(hp.CharacterId);
            if (character == null) continue;

            extra.charId = hp.CharacterId;
            extra.isUsed = hp.CharacterHp == 0 ? true : false;
            // The scaled value is the one GetAnyNotFullHPCharacter compares with 1.
            extra.hp = hp.CharacterHp * Global.INT_TO_FLOAT_FACTOR;
            extra.state = CharacterExtraState.None;
            _characterExtraInfo.Add(extra);
        }
        _characterExtraInfo.Sort(SortCharacter);
        UpdateCanEnterState();
    }

    /// <summary>
    /// Sorts ascending by charId.
    /// </summary>
    static int SortCharacter(CharacterExtra a, CharacterExtra b)
    {
        return a.charId < b.charId ? -1 : 1;
    }

    /// <summary>
    /// Sorts descending by Fighting.
    /// </summary>
    static int SortCharacter(CharacterSyncInfo left, CharacterSyncInfo right)
    {
        return left.Fighting > right.Fighting ? -1 : 1;
    }

    /// <summary>
    /// 初始化当前出战部位
    /// </summary>
    void InitFightCharacterId()
    {
        // First choice is any unused character whose scaled HP is below 1; it is assigned to the
        // field directly, so the cache is not updated.
        int hp1CardId = GetAnyNotFullHPCharacter();
        if (hp1CardId != 0)
        {
            _curFightCharacterId = hp1CardId;
            return;
        }
        // Otherwise the player's cached pick is used, unless there is none (0) or it has no HP
        // left, in which case the lowest-id unused character is taken.
        int cachedCardId = GetCachedFightCharacter();
        if (cachedCardId == 0)
        {
            CurFightCharacterId = GetNewFightCharacter();
        }
        else if (IsCharacterUsed(cachedCardId))
        {
            if (Global.DEBUG) UnityEngine.Debug.LogWarning(string.Format("Cached character {0} is invalid!", cachedCardId));
            CurFightCharacterId = GetNewFightCharacter();
        }
        else
        {
            CurFightCharacterId = cachedCardId;
        }
    }

    /// <summary>
    /// Returns the lowest-id unused character whose scaled hp is below 1, or 0 when none matches.
    /// </summary>
    int GetAnyNotFullHPCharacter()
    {
        for (int i = 0, iMax = _characterExtraInfo.Count; i < iMax; i++)
        {
            CharacterExtra extra = _characterExtraInfo[i];
            if (extra.isUsed == false && extra.hp < 1)
            {
                return extra.charId;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the lowest-id unused character, relying on the list's id order; 0 means none is
    /// left.
    /// </summary>
    int GetNewFightCharacter()
    {
        for (int i = 0, iMax = _characterExtraInfo.Count; i < iMax; i++)
        {
            CharacterExtra extra = _characterExtraInfo[i];
            if (extra.isUsed == false)
            {
                return extra.charId;
            }
        }
        return 0;
    }

    /// <summary>
    /// Ignored unless in battle. The battle is marked confirmed before BattleFinished is called, so
    /// that call raises no BattleFinishedEvent.
    /// </summary>
    void ResEndWorldBoss(Message msg)
    {
        ResEndWorldBossMessage message = msg as ResEndWorldBossMessage;
        if (!IsInBattle) return;
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("ResEndWorldBossMessage result:{0}", message.Result));
        }
        _isBattleSuccess = message.Result == 0;
        IsBattleConfirmed = true;
        BattleFinished();
    }

    /// <summary>
    /// Replaces the rank list reference and the player's own ranking with the response, then
    /// notifies listeners.
    /// </summary>
    void ResWorldBossRankInfo(Message msg)
    {
        ResWorldBossRankInfoMessage message = msg as ResWorldBossRankInfoMessage;
        _rankList = message.GetRankList();
        _myRealTimeRanking = message.MyRank;
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("ResWorldBossRankInfoMessage _rankList:{0}", _rankList.Count));
        }
        if (RankInfoChangedEvent != null) RankInfoChangedEvent();
    }

    /// <summary>
    /// Sends the request. The answer arrives in ResWorldBossFightData, or a timeout reports failure
    /// through GetFightDataChangedEvent(false).
    /// </summary>
    public void GetFightDataInfo()
    {
        ReqWorldBossFightDataMessage msg = new ReqWorldBossFightDataMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    void ResWorldBossFightData(Message arg)
    {
        ResWorldBossFightDataMessage msg = arg as ResWorldBossFightDataMessage;
        _fightDataList.Clear();
        _fightDataList.AddRange(msg.GetCharactorDamages());
        // Damage entries are sorted highest first before the total is summed.
        _fightDataList.Sort(SortFightDamageCompare);
        SetFightSumDamage();

        if (GetFightDataChangedEvent != null) GetFightDataChangedEvent(true);
    }

    /// <summary>
    /// Example: damages of 500, 300 and 200 give a total of 1000.
    /// </summary>
    void SetFightSumDamage()
    {
        _fightDataSumDamage = 0;
        for (int i = 0; i < _fightDataList.Count; i++)
        {
            _fightDataSumDamage += _fightDataList[i].Damage;
        }
    }

    /// <summary>
    /// Rebuilds the post-fight ranking. LastAtk is kept only when its PlayerId is positive, and the
    /// player's own entry is found by id before the list is sorted by Rank ascending.
    /// </summary>
    void ResFightResult(Message arg)
    {
        ResFightResultMessage msg = arg as ResFightResultMessage;
        _fightRankList.Clear();
        _lastAttackRank = null;
        _myRank = null;
        _fightRankList.AddRange(msg.GetRankList());
        if (msg.LastAtk.PlayerId > 0)
        {
            _lastAttackRank = msg.LastAtk;
        }

        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        for (int i = 0; i < _fightRankList.Count; i++)
        {
            if (_fightRankList[i].PlayerId == playerId)
            {
                _myRank = _fightRankList[i];
                break;
            }
        }
        _fightRankList.Sort(SortFightRankingCompare);
        if (FightRankListChangedEvent != null) FightRankListChangedEvent();
    }

    #region Battle
    /// <summary>
    /// Only matters for a battle this manager started; a failed start clears IsInBattle and with it
    /// the battle lock.
    /// </summary>
    void OnBattleStart(bool isSuccess)
    {
        if(!IsInBattle) return;

        //启动战斗失败
        IsInBattle = isSuccess;
    }

    /// <summary>
    /// Clearing IsInBattle releases the battle lock when the battle ends.
    /// </summary>
    void OnBattleEnd()
    {
        if (!IsInBattle) return;
        IsInBattle = false;
    }

    /// <summary>
    /// Records the local result and raises BattleFinishedEvent unless the server has already
    /// confirmed the end.
    /// </summary>
    void OnBattleFinished(bool isSuccess)
    {
        if (!IsSystemUnLock || !IsInBattle) return;
        _isBattleSuccess = isSuccess;
        _isBattleFinish = true;
        BattleFinished();
    }

    /// <summary>
    /// Raises the event only after a local finish and only while the battle is unconfirmed;
    /// ResEnterMap resets the confirmation on each successful entry.
    /// </summary>
    void BattleFinished()
    {
        if (!_isBattleFinish || IsBattleConfirmed) return;
        if (BattleFinishedEvent != null) BattleFinishedEvent(_isBattleSuccess);
    }
    #endregion

    /// <summary>
    /// 请求玩家进入世界Boss系统
    /// </summary>
    public void PrepareBattle()
    {
        // A closed entry window is only logged; preparation still continues.
        if (IsEnableEnterMap == false)
        {
            if (Global.LOG) UnityEngine.Debug.Log("Is not EnableEnterMap");
        }
        // With more than OTHER_PLAYER_GET_LIMIT left before opening, other players' data is
        // requested; closer to the start, the list is emptied instead.
        if (_openLeftTime > OTHER_PLAYER_GET_LIMIT)
        {
            ReqPlayerSync();
        }
        else
        {
            _syncPlayerInfo.Clear();
        }
        // Hands the current pick, the boss details and the per-character HP view to the battle
        // preparation manager.
        Singleton<GameManager>.Instance.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.WorldBoos, CurFightCharacterId, Info.boosId, Info.boosName, Info.boosLevel, CharacterExtraInfo);
        if (PrepareBattleEvent != null) PrepareBattleEvent();
    }

    /// <summary>
    /// 请求玩家数据
    /// </summary>
    public bool ReqPlayerSync()
    {
        // Refuses and returns false when the system is locked or the fight has begun.
        if (!_isSystemUnlock || IsFightStart) return false;
        ReqWorldBossPlayerSync();
        return true;
    }

    /// <summary>
    /// Starts a session: the base info and buffs are replaced, the HP list is taken from the
    /// message, the character view is rebuilt and a fighting character is chosen, all before the
    /// timers are set.
    /// </summary>
    void ResWorldBossInfo(Message arg)
    {
        _baseInfo.Clear();
        ResWorldBossInfoMessage message = arg as ResWorldBossInfoMessage;
        _baseInfo.soulPrice = message.SoulPrice;
        _baseInfo.goldPrice = message.GoldPrice;
        _baseInfo.maxUseCharacter = message.MaxUseCharacter;
        _baseInfo.timeText = message.TimeText;
        _baseInfo.boosId = message.BossInfo.ID;
        _baseInfo.boosName = message.BossInfo.Name;
        _baseInfo.boosHp = message.BossInfo.Hp;
        _baseInfo.boosLevel = message.BossInfo.Level;
        _baseInfo.enterMapLimitTime = message.EnterMapLimitTime;
        _baseInfo.canNotEnterMapLimitFightEnd = message.CannotEnterMapTime;
        _baseInfo.buffLevel = message.BuffLevel;
        _baseInfo.totalFightTime = message.TotalFightTime;
        _buffIds.Clear();
        _buffIds.AddRange(message.GetBuffIds());
        _hpList = message.GetHpList();
        UpdateCharacterExtraInfo();
        InitFightCharacterId();

        // The countdowns become absolute times. Example: now 1000, OpenLeftTime 60 and
        // FightLeftTime 600 give _openTime 1060 and _fightTime 1660.
        float now = Singleton<TimeManager>.Instance.SystemTime;
        _openTime = message.OpenLeftTime + now;
        // Assigned to the field without the setter; IsFightStart is set here only when the
        // countdown is already 0.
        _openLeftTime = message.OpenLeftTime;
        if (_openLeftTime == 0) IsFightStart = true;
        _fightTime = message.FightLeftTime + now + message.OpenLeftTime;
        // Goes through the setter, which recomputes CanEnterPop.
        FightLeftTime = message.FightLeftTime;
        _systemRewardList = message.GetRewardList();
        _systemRewardList.Sort(SortWorldBossRewardItem);
        _lastAttackReward = message.FinalAtkReward;
        // Reset directly, without raising WorldBossStateChangedEvent; the next UpdateCanEnterState
        // that finds Success sets it to true and raises the event.
        _isCanEnterPop = false;

        _syncPlayerInfo.Clear();

        ClearTimer();
        // A value of -1 means no session, so no Tick timer is started; otherwise Tick is
        // registered with TimerEventMgr on unscaled time.
        if (_openLeftTime != -1) _tickEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1.0f, TimeType.Unscaled);
        if (InitEvent != null) InitEvent();
    }

    /// <summary>
    /// 设置定时拉取排行榜
    /// </summary>
    public void SetReqRank()
    {
        // Polling is enabled only when the system is unlocked and a battle is running, either here
        // or through the battle manager's lock; Tick then sends rank requests until CancelReqRank.
        if (!_isSystemUnlock)
        {
            if(Global.DEBUG) UnityEngine.Debug.LogWarning("isReqRank set faild: isSystemUnlock");
            return;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        if (!IsInBattleEx)
        {
            if (Global.DEBUG) UnityEngine.Debug.LogWarning("isReqRank set faild: not in battle");
            return;
        }
        _isReqRank = true;
    }

    public void CancelReqRank()
    {
        // Clearing a flag that is not set only logs a warning.
        if (!_isReqRank)
        {
            if (Global.DEBUG) UnityEngine.Debug.LogWarning("isReqRank not set");
            return;
        }
        _isReqRank = false;
    }

    /// <summary>
    /// Recomputes both countdowns from the absolute times, so a late tick does not drift. Example:
    /// _openTime 1060 at now 1058 gives OpenLeftTime 2, which is at most ABOUT_TO_START_LIMIT and
    /// raises FightAboutToStartEvent. Rank polling and TickEvent follow.
    /// </summary>
    void Tick()
    {
        if (!IsSystemUnLock) return;

        float now = Singleton<TimeManager>.Instance.SystemTime;
        if (OpenLeftTime > 0)
        {
            // Setting the property recomputes CanEnterPop and sets IsFightStart on reaching 0.
            OpenLeftTime = Math.Max(0, _openTime - now);
            // Fires on each tick that begins above 0 and ends at 3 or below, including the tick
            // that reaches 0.
            if (OpenLeftTime <= ABOUT_TO_START_LIMIT && FightAboutToStartEvent != null)
            {
                _syncPlayerInfo.Clear();
                FightAboutToStartEvent();
            }
        }
        // Checked after the opening update, so the tick that reaches 0 also starts the fight
        // countdown.
        if (FightLeftTime > 0 && OpenLeftTime == 0)
        {
            FightLeftTime = Math.Max(0, _fightTime - now);
        }

        if (_isReqRank)
        {
            ReqRankInfo();
        }
        if (TickEvent != null) TickEvent();
    }

    /// <summary>
    /// Only the currency that matches the type is checked against its price; None passes straight
    /// through to Succeed.
    /// </summary>
    BuyBuffResult CanBuyBuff(BuffType type)
    {
        if (!IsSystemUnLock) return BuyBuffResult.SystemLock;
        PlayerBaseInfo baseInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        if (type == BuffType.Gold)
        {
            if (baseInfo.Gold < Info.goldPrice) return BuyBuffResult.GoldNotEnough;
        }
        if (type == BuffType.Soul)
        {
            if (baseInfo.Soul < Info.soulPrice) return BuyBuffResult.SoulNotEnough;
        }
        return BuyBuffResult.Succeed;
    }

    /// <summary>
    /// Checks the lock, a running battle, the opening window (IsEnableEnterMap) and that the chosen
    /// character has an HP entry above 0. Unlike CanEnterBattle, it does not check the cutoff
    /// before the fight ends.
    /// </summary>
    public BattleResult CheckCanStartBattle(int charId)
    {
        if (!IsSystemUnLock) return BattleResult.SystemLocked;
        if (IsInBattleEx) return BattleResult.InBattle;
        if (!IsEnableEnterMap)
        {
            return BattleResult.InvalidTime;
        }
        SoulTrialHp hp = FindHpByCharacterId(charId);
        if (hp == null || hp.CharacterHp <= 0) return BattleResult.HpNotEnough;
        return BattleResult.Success;
    }

    /// <summary>
    /// True if either this manager's flag or the battle manager's lock is set.
    /// </summary>
    bool IsInBattleEx { get { return Singleton<GameManager>.Instance.Battle.IsBattleLocked || IsInBattle; } }

    /// <summary>
    /// Returns null when the id has no HP entry.
    /// </summary>
    SoulTrialHp FindHpByCharacterId(int characterId)
    {
        for (int i = 0; i < _hpList.Count; i++)
        {
            SoulTrialHp hp = _hpList[i];
            if (hp.CharacterId == characterId)
            {
                return hp;
            }
        }
        return null;
    }

    /// <summary>
    /// Entry opens once OpenLeftTime is at most enterMapLimitTime; e.g. with a limit of 300, 301
    /// left is too early and 300 is allowed.
    /// </summary>
    public bool IsEnableEnterMap
    {
        get { return OpenLeftTime <= Info.enterMapLimitTime; }
    }

    /// <summary>
    /// IsInBattle is set before the enter request is sent, so a second call is refused as InBattle
    /// while waiting; the response or a timeout then keeps or clears it.
    /// </summary>
    public BattleResult StartBattle(int charId)
    {
        BattleResult result = CheckCanStartBattle(charId);
        if (result == BattleResult.Success)
        {
            IsInBattle = true;
            CurFightCharacterId = charId;
            ReqEnterMap();
        }
        return result;
    }

    /// <summary>
    /// Sends the chosen character together with the self and gang assist selections for the
    /// world-boss battle type.
    /// </summary>
    void ReqEnterMap()
    {
        ReqEnterWorldBossMapMessage msg = new ReqEnterWorldBossMapMessage();
        msg.CharId = CurFightCharacterId;
        AssistCharacterMgr mgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
        msg.SetSupportCharacterId(mgr.GetSelfAssistFightCharacter(BattleSystemType.WorldBoos));
        msg.SetSupportPlayerId(mgr.GetGangAssistFightCharacter(BattleSystemType.WorldBoos));
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Checks the polling flag, the unlock state and the battle state again on every call, so
    /// requests stop once the battle ends even if the flag stays set.
    /// </summary>
    void ReqRankInfo()
    {
        if (!_isReqRank) return;

        if (!_isSystemUnlock)
        {
            if (Global.DEBUG) UnityEngine.Debug.LogWarning("isReqRank set faild: isSystemUnlock");
            return;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        if (!IsInBattleEx)
        {
            if (Global.DEBUG) UnityEngine.Debug.LogWarning("isReqRank set faild: not in battle");
            return;
        }

        ReqWorldBossRankInfoMessage msg = new ReqWorldBossRankInfoMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Remembers the type for the failure event and sends the request; Succeed here only means the
    /// request was sent, and the real result comes in ResWorldBossBuyBuff.
    /// </summary>
    public BuyBuffResult ReqBuyBuff(BuffType type)
    {
        BuyBuffResult result = CanBuyBuff(type);
        if (result != BuyBuffResult.Succeed) return result;

        LastBuyBuffType = type;
        ReqWorldBossBuyBuffMessage msg = new ReqWorldBossBuyBuffMessage();
        // Gold is marked by Type 1; other types send the message's initial Type value.
        if (type == BuffType.Gold)
            msg.Type = 1;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
        return BuyBuffResult.Succeed;
    }

    void ResWorldBossBuyBuff(Message arg)
    {
        ResWorldBossBuyBuffMessage msg = arg as ResWorldBossBuyBuffMessage;
        // A non-zero result is cast straight to BuyBuffResult, so server codes map onto the enum
        // order (1 ItemNotEnough, 2 Failed, and so on).
        int result = msg.Result;
        if (result != 0)
        {
            if (Global.LOG)
            {
                UnityEngine.Debug.Log(string.Format("ResWorldBossBuyBuffMessage lastType {0} result:{1}", LastBuyBuffType, result));
            }
            if (BuffBuyFaildEvent != null) BuffBuyFaildEvent(LastBuyBuffType, (BuyBuffResult)result);
            return;
        }
        // On success the new buff level is stored and, if polling is on, ranks are requested
        // again.
        _baseInfo.buffLevel = msg.BuffLevel;
        ReqRankInfo();
        if (BuffLevelChangedEvent != null) BuffLevelChangedEvent();
    }

    /// <summary>
    /// On result 0 the battle is launched with the remaining fight time and the per-character view,
    /// and IsInBattle takes the value Battle.StartBattle returns. Any other result clears
    /// IsInBattle and passes the code to EnterMapFaildEvent.
    /// </summary>
    void ResEnterMap(Message arg)
    {
        ResEnterWorldBossMapMessage msg = arg as ResEnterWorldBossMapMessage;
        int result = msg.Result;
        GameManager gm = Singleton<GameManager>.Instance;
        if (result == 0)
        {
            float mapLeftTimer = FightLeftTime;
            IsBattleConfirmed = false;
            int stageId = GetWorldBossSetting().LevelId;
            IsInBattle = gm.Battle.StartBattle(BattleSystemType.WorldBoos, stageId, CurFightCharacterId, mapLeftTimer, CharacterExtraInfo, _baseInfo.maxUseCharacter);
        }
        else
        {
            IsInBattle = false;
            if (EnterMapFaildEvent != null) EnterMapFaildEvent(result);
        }
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("ResEnterWorldBossMapMessage result:{0} time:{1}", result, Singleton<TimeManager>.Instance.SystemTimeInt));
        }
    }

    /// <summary>
    /// Handles timeouts of three request types: a lost enter request clears IsInBattle, a lost
    /// end-battle request forces the battle to quit, and a lost fight-data request reports failure.
    /// </summary>
    void OnLockMsgTimeOut(LockMsgInfo arg1)
    {
        Type type = arg1.MsgType;
        if (type == typeof(ReqEnterWorldBossMapMessage))
        {
            // The enter response never arrived, so the flag that StartBattle set is cleared, which
            // also releases the battle lock.
            IsInBattle = false;
        }
        else if (type == typeof(ReqEndBattleMessage))
        {
            if (Global.DEBUG) UnityEngine.Debug.LogWarning("发送退出消息等待超时!");
            Singleton<GameManager>.Instance.Battle.CancelBattle(BattleMgr.BattleQuitType.ForceQuit);
        }
        else if (type == typeof(ReqWorldBossFightDataMessage))
        {
            if (Global.DEBUG) UnityEngine.Debug.LogWarning("拉取自身本次世界boss战斗详情超时!");
            if (GetFightDataChangedEvent != null) GetFightDataChangedEvent(false);
        }
    }

    /// <summary>
    /// Linear search by player id; it logs and returns null when the id is not found.
    /// </summary>
    public PlayerSyncInfo GetOtherPlayerInfoById(long id)
    {
        for (int i = 0; i < _syncPlayerInfo.Count;i++)
        {
            SyncPlayer player = _syncPlayerInfo[i];
            if (player.player.PlayerId == id)
            {
                return player.player;
            }
        }
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("can't find PlayerSyncInfo:{0}", id));
        }
        return null;
    }

    /// <summary>
    /// 从本地加载缓存
    /// </summary>
    void LoadLocalCache()
    {
        // A missing or empty file starts an empty dictionary; otherwise the JSON maps each player
        // id to a cached character id.
        string json = ResourceManager.LoadTextFile("Cache/WorldBossCache", ".txt");
        if (string.IsNullOrEmpty(json))
            _cachedCharacterDict = new Dictionary<long, int>();
        else
            _cachedCharacterDict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<long, int>>(json);
    }

    /// <summary>
    /// 缓存当前出战位部位
    /// </summary>
    void CacheFightCharacter()
    {
        // The cache is keyed by player id, so each account keeps its own pick; only memory is
        // updated here.
        PlayerBaseInfo playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        if (playerInfo == null) return;
        long playerId = playerInfo.PlayerId;
        if (_cachedCharacterDict.ContainsKey(playerId))
            _cachedCharacterDict[playerId] = CurFightCharacterId;
        else
            _cachedCharacterDict.Add(playerId, CurFightCharacterId);
    }

    //序列化缓存
    public override void Save()
    {
        // Writes the whole dictionary as compact JSON to the same file LoadLocalCache reads.
        if (_cachedCharacterDict == null) return;

        string json = Newtonsoft.Json.JsonConvert.SerializeObject(_cachedCharacterDict, Newtonsoft.Json.Formatting.None);
        ResourceManager.SaveTextFile("Cache/WorldBossCache", json, ".txt");
    }

    /// <summary>
    /// 取得当前玩家缓存的角色
    /// </summary>
    /// <returns></returns>
    int GetCachedFightCharacter()
    {
        // Returns 0 when this player has no cached pick, because TryGetValue leaves the default
        // value.
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        int characterId = 0;
        _cachedCharacterDict.TryGetValue(playerId, out characterId);
        return characterId;
    }

    /// <summary>
    /// 从配件表取得配置
    /// </summary>
    /// <returns></returns>
    public static WorldBossSetting GetWorldBossSetting()
    {
        // Reads config id 1.
        return Singleton<ConfigManager>.Instance.WorldBossSetting.GetConfigById(1);
    }

    /// <summary>
    /// 世界Boss奖励表的排序方式
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    static int SortWorldBossRewardItem(WorldBossRewardItem left, WorldBossRewardItem right)
    {
        // Sorts ascending by MinRank.
        return left.MinRank < right.MinRank ? -1 : 1;
    }

    static int SortFightRankingCompare(WorldBossRank left, WorldBossRank right)
    {
        // Sorts ascending by Rank.
        return left.Rank < right.Rank ? -1 : 1;
    }

    static int SortFightDamageCompare(WorldBossFightData left, WorldBossFightData right)
    {
        // Sorts descending by Damage.
        return left.Damage > right.Damage ? -1 : 1;
    }

    /// <summary>
    /// Checks run in order and the first failure is returned. Example with enterMapLimitTime 300
    /// and canNotEnterMapLimitFightEnd 60: 400 left before opening gives InvalidTime, and 30 fight
    /// time left after opening gives TimeNotEnough.
    /// </summary>
    public BattleResult CanEnterBattle()
    {
        if (!_isSystemUnlock) return BattleResult.SystemLocked;
        if (_openLeftTime == -1) return BattleResult.NoTimes;//没有这个时段
        if (_openLeftTime > _baseInfo.enterMapLimitTime) return BattleResult.InvalidTime; //战斗开始前免费的时间
        if (_fightLeftTime < _baseInfo.canNotEnterMapLimitFightEnd) return BattleResult.TimeNotEnough; //战斗结束前排名计算时间
        if (!HasAnyCanFighteCharater()) return BattleResult.NoCharacter;
        return BattleResult.Success;
    }

    /// <summary>
    /// Counts characters that are used or have 0 HP. Example with maxUseCharacter 3: five
    /// characters with one disabled give 1 &lt; min(3,5), so it returns true, and a third disabled
    /// one makes the loop return false. With two characters both disabled, 2 &lt; min(3,2) fails.
    /// </summary>
    bool HasAnyCanFighteCharater()
    {
        int disableCount = 0;
        for (int i = 0; i < _characterExtraInfo.Count; i++)
        {
            var info = _characterExtraInfo[i];
            if (info.isUsed || info.hp == 0)
            {
                ++disableCount;
                if (disableCount >= _baseInfo.maxUseCharacter) return false;
            }
        }

        return disableCount < UnityEngine.Mathf.Min(_baseInfo.maxUseCharacter, _characterExtraInfo.Count);
    }

    /// <summary>
    /// 在战斗开始 或者 战斗结束时 调用
    /// </summary>
    void ClearFightRankList()
    {
        // Runs when the fight starts, through the IsFightStart setter.
        _myRank = null;
        _lastAttackRank = null;
        _fightRankList.Clear();
    }

    /// <summary>
    /// Uses a strict comparison, so it is false at exactly enterMapLimitTime, where
    /// IsEnableEnterMap is already true.
    /// </summary>
    internal bool CanShowOpenLeftTime()
    {
        return _openLeftTime < _baseInfo.enterMapLimitTime;
    }
}
