/*
 * Keeps the player's arena state on the client. It listens to server arena messages, battle
 * manager events, player attribute changes and camp activity changes, updates local state, and
 * raises change events for other code. The server sends a full opponent list, which is shown three
 * at a time through RefreshOpponentList; a new list is requested when the batches run out or a
 * rank change makes them stale. A battle starts with StartBattle, which sets IsInBattle and sends
 * the start request; OnArenaFinishedEvent fires only once both the server's end message and the
 * battle manager's finished event have arrived. A timer drives the countdowns and ages defend
 * records, and a per-player JSON cache holds the chosen fighters and the defend ids already seen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;

public sealed class ArenaMgr : GameSystem
{
    /// <summary>
    /// Size of each opponent batch, and the amount _leftOpponetCount drops on each refresh.
    /// </summary>
    public const int OPPONENT_LIST_COUNT = 3;
    /// <summary>
    /// Upper limit on auto-picked fighters in InitCharacterList, and also the minimum length
    /// IsValidCharacterList accepts, so a valid fight list has at least this many ids.
    /// </summary>
    public const int MAX_CHARACTER_COUNT = 3;

    public event Callback<ArenaInfoType> OnArenaInfoChangedEvent;
    public event Callback<bool> OnArenaFinishedEvent;
    public event Callback OnArenaDefendsChanged;
    public event Callback OnArenaDefendNewEvent;
    public event Callback<int> OnArenaRankChanged;
    public event Callback<int> OnBestRankChangedEvent;
    public event Callback OnArenaCdUpdateEvent;
    public event Callback OnArenaDefendTimeUpdateEvent;
    public event Callback OnFightCharacterChangedEvent;
    public event Callback OnArenaRewardEvent;
    public event Callback OnCurOpponentChangedEvent;
    public event Callback OnArenaSettleTickEvent;
    public event Callback OnCanStartBattleChangedEvent;
    public event Callback OnWinTimesChangedEvent;
    public event Callback OnAddTimesDiscountChangedEvent;

    /// <summary>
    /// Null until the first ranking message arrives; UpdateRankInfo ignores updates until then.
    /// Kept sorted by ascending Rank.
    /// </summary>
    private List<ArenaRankingBean> _arenaRanks;
    private bool _hasNewDefendInfo;
    /// <summary>
    /// Unscaled time of the last defend-record aging step, compared against DEFEND_UNIT.
    /// </summary>
    private float _defendUpdateSeconds;
    /// <summary>
    /// Defend records, kept sorted with the highest DefendId first.
    /// </summary>
    private List<ArenaDefendInfo> _arenaDefendInfos = new List<ArenaDefendInfo>();
    public static ArenaSetting ArenaSetting
    {
        get
        {
            // Arena settings always come from config entry 1 and are looked up again on each
            // access.
            return Singleton<ConfigManager>.Instance.ArenaSetting.GetConfigById(1);
        }
    }
    /// <summary>
    /// Sum of FightAbility over _selfCharacterList, rebuilt by UpdatePlayerFightAbility.
    /// </summary>
    private float _playerFightAbility;
    private List<int> _selfCharacterList = new List<int>();
    private ArenaInfo _selfArenaInfo = new ArenaInfo();
    /// <summary>
    /// Full opponent list from the last server response. It is null until a response arrives and
    /// again after a login reset; the shown batch is a window into it.
    /// </summary>
    private List<ArenaOpponentInfo> _arenaOpponetInfos;
    /// <summary>
    /// Batch currently shown: at most OPPONENT_LIST_COUNT entries taken from _arenaOpponetInfos.
    /// </summary>
    private List<ArenaOpponentInfo> _opponentList = new List<ArenaOpponentInfo>();
    private ArenaOpponentInfo _selectedOpponent;
    /// <summary>
    /// Reused across selections; UpdateFighterGroup overwrites its fighter entries in place.
    /// </summary>
    private FighterGroup _opponetFightGroup = new FighterGroup(FighterGroupType.Enemy);
    /// <summary>
    /// Entries of the full list not yet shown. It can go below zero after the last batch (7
    /// opponents: 7, 4, 1, -2), and HasOpponents treats anything at zero or below as none left.
    /// </summary>
    private int _leftOpponetCount;
    /// <summary>
    /// Blocks a second opponent request while one is pending; cleared by the response and on every
    /// login.
    /// </summary>
    private bool _isRequestingOpponent;
    private bool _isOpponentRankChanged;
    /// <summary>
    /// Cache entries keyed by player id, loaded from the text file in Init and written back by
    /// Save.
    /// </summary>
    private Dictionary<long, ArenaCacheInfo> _arenaInfoDict;
    /// <summary>
    /// Entry for the current player. It is assigned only by InitArenaCacheByPlayerId, which runs
    /// when self info arrives; the fighter list setter, the defend-record code and the unlock check
    /// read it.
    /// </summary>
    private ArenaCacheInfo _arenaCacheInfo;
    private bool _isOpened;
    private int _totalWinTimes;
    public int TotalWinTimes
    {
        get { return _totalWinTimes; }
        // Raises OnWinTimesChangedEvent on every assignment, even when the value is unchanged.
        private set
        {
            _totalWinTimes = value;

            if (OnWinTimesChangedEvent != null)
                OnWinTimesChangedEvent();
        }
    }
    public ArenaInfo SelfArenaInfo { get { return _selfArenaInfo; } }
    public List<ArenaDefendInfo> DefendHistory { get { return _arenaDefendInfos; } }
    public bool HasNewDefendInfo { get { return _hasNewDefendInfo; } }
    public List<ArenaRankingBean> RankList { get { return _arenaRanks; } }
    public bool IsOpponentRankChanged
    {
        get { return _isOpponentRankChanged; }
        // Setting true discards every remaining opponent and clears the shown batch. Inside the
        // arena it refreshes at once; with nothing left, that refresh sets the flag back to false
        // and requests a new list. Outside the arena the flag stays true until the next
        // RefreshOpponentList. Setting false only records the value.
        private set
        {
            if (_isOpponentRankChanged == value)
                return;

            _isOpponentRankChanged = value;

            if (_isOpponentRankChanged)
            {
                _leftOpponetCount = 0;
                _opponentList.Clear();

                if (_isInArena)
                    RefreshOpponentList();
            }
        }
    }
    public List<ArenaOpponentInfo> CurOpponetList { get { return _opponentList; } }
    public bool HasOpponents { get { return _leftOpponetCount > 0; } }

    private float _arenaSettleTime;
    private float _arenaSettleCd;
    public float ArenaSettleCD
    {
        get { return _arenaSettleCd; }
        // Clamped at zero and raises the tick event only on change, so once the countdown reaches
        // zero the event stops firing.
        private set
        {
            value = Mathf.Max(value, 0f);
            if (_arenaSettleCd == value)
                return;

            _arenaSettleCd = value;
            if (OnArenaSettleTickEvent != null)
                OnArenaSettleTickEvent();
        }
    }

    private float _fightTime;
    private float _fightCd;
    public float FightCD
    {
        get { return _fightCd; }
        // Clamped at zero. Each change updates IsInCD, which can recompute CanStartBattle.
        private set
        {
            value = Mathf.Max(value, 0f);
            if (_fightCd == value)
                return;

            _fightCd = value;
            IsInCD = _fightCd > 0f;

            if (OnArenaCdUpdateEvent != null)
                OnArenaCdUpdateEvent();
        }
    }
    private bool _isInCD;
    public bool IsInCD
    {
        get { return _isInCD; }
        // Only a flip between cooling and not cooling recomputes CanStartBattle. Per-second CD
        // changes do not.
        private set
        {
            if (value == _isInCD)
                return;

            _isInCD = value;
            CanStartBattle = (CheckCanStartBattle(false) == ArenaFailType.None);
        }
    }

    private bool _canStartBattle;
    /// <summary>
    /// Cached result of CheckCanStartBattle(false). It does not reflect in-battle state and is only
    /// recomputed on CD flips, LeftCount changes and unlock.
    /// </summary>
    public bool CanStartBattle
    {
        get { return _canStartBattle; }
        private set
        {
            if (value == _canStartBattle)
                return;

            _canStartBattle = value;
            if (OnCanStartBattleChangedEvent != null)
                OnCanStartBattleChangedEvent();
        }
    }

    public ArenaOpponentInfo CurOpponentInfo
    {
        // Logs a warning when nothing is selected but still returns null, so callers must handle
        // null.
        get
        {
            if (_selectedOpponent == null)
            {
                Debug.LogWarning("CurOpponentInfo is null");
            }
            return _selectedOpponent;
        }
        // Ignores null, so a selection can be replaced but never cleared through here. Each
        // assignment rebuilds the opponent fight group before the event is raised.
        private set
        {
            if (value == null)
                return;

            _selectedOpponent = value;
            UpdateFighterGroup();

            if (OnCurOpponentChangedEvent != null)
                OnCurOpponentChangedEvent();
        }
    }
    public FighterGroup OpponetFightGroup { get { return _opponetFightGroup; } }

    public float PlayerFightAbility { get { return _playerFightAbility; } }
    public List<int> FightingCharacterList
    {
        get { return _selfCharacterList; }
        // Copies into the existing list rather than replacing it, so a list obtained from the
        // getter sees the new ids. The cache is updated only when the new list has at least
        // MAX_CHARACTER_COUNT ids.
        set
        {
            _selfCharacterList.Clear();
            _selfCharacterList.AddRange(value);
            UpdatePlayerFightAbility();

            if (IsValidCharacterList(value))
            {
                _arenaCacheInfo.fightCharacter.Clear();
                _arenaCacheInfo.fightCharacter.AddRange(_selfCharacterList);
            }
        }
    }

    private bool _isInArena;


    private bool _isInBattle;
    private int _battleStartRank;
    private bool _isResultConfirmed;
    private bool _isBattleSuccess;
    private bool _isBattleFinish;

    public bool IsInBattle
    {
        get { return _isInBattle; }
        // Mirrors the flag into BattleMgr.IsBattleLocked, so entering arena battle state also
        // locks other battles.
        private set
        {
            if (_isInBattle == value)
                return;

            _isInBattle = value;
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    /// <summary>
    /// Own rank captured when StartBattle sends the request.
    /// </summary>
    public int BattleStartRank { get { return _battleStartRank; } }

    /// <summary>
    /// Set by ResUpdateEnemyArenaInfo and reset to None when the battle ends.
    /// </summary>
    private OpponentChangedState _opponentChangedState;
    public OpponentChangedState OpponentChangedState { get { return _opponentChangedState; } }

    /// <summary>
    /// Replaced wholesale by each arena reward message and cleared when a start request succeeds.
    /// </summary>
    private List<ItemInfo> _arenaReward = new List<ItemInfo>();
    public List<ItemInfo> ArenaReward { get { return _arenaReward; } }

    /// <summary>
    /// Built once from config in Init.
    /// </summary>
    private List<ItemInfo> _fixedReward = new List<ItemInfo>();
    public List<ItemInfo> FixedReward { get { return _fixedReward; } }


    public int AddTimesCost
    {
        // Costs come per purchase from a table indexed by BuyTime, with the discount in units of
        // 1/10000. Example: table [50, 100, 200], BuyTime 1 and discount 8000 give RoundToInt(100
        // * 8000 * 0.0001) = 80. Once BuyTime reaches the table length, the last entry is returned
        // as is with no discount applied: BuyTime 3 gives 200.
        get
        {
            int[] buyCosts = ArenaSetting.AddTimesCost;
            int count = buyCosts.Length;
            if (_selfArenaInfo.BuyTime >= count)
                return buyCosts[count - 1];

            return MathUtil.RoundToInt(buyCosts[_selfArenaInfo.BuyTime]
                                       * _addTimesDiscount * 0.0001f);
        }
    }
    /// <summary>
    /// 10000 means full price. OnLogin resets it and UpdateDiscount sets it.
    /// </summary>
    private int _addTimesDiscount = 10000;
    public int AddTimesDiscount
    {
        get { return _addTimesDiscount; }
        private set
        {
            if (_addTimesDiscount == value)
                return;

            _addTimesDiscount = value;
            if (OnAddTimesDiscountChangedEvent != null)
                OnAddTimesDiscountChangedEvent();
        }
    }

    public enum ArenaInfoType
    {
        Base,
        OpponentList,
        /// <summary>
        /// Alias of Base with the same value, so handlers cannot tell the two apart.
        /// </summary>
        SelfInfo = Base,
    }

    public enum ArenaFailType
    {
        None,
        SystemLocked,
        ExceedMaxCount,
        Cooling,
        InvalidFightList,
        InvalidOpponent,
        InBattle,
        /// <summary>
        /// Alias of None, so a successful check and "no failure" compare equal.
        /// </summary>
        Success = None,
    }

    private TimerEvent _timerEvent;

    public ArenaMgr()
    {
        SubscribeEvent();
        // Registers Tick on unscaled time, so the countdowns keep running when game time is
        // scaled. Destroy cancels the handle kept here.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 1f, TimeType.Unscaled);
    }

    public bool IsArenaOpen { get { return _isOpened; } }
    /// <summary>
    /// Entering needs the system unlocked and the player not already inside. It requests opponents
    /// only when no unshown ones remain, then asks for the total-win reward if the threshold is
    /// met.
    /// </summary>
    public void EnterArena()
    {
        if (!_isOpened)
        {
            if (Global.DEBUG)
                Debug.LogWarning("ArenaSystem Is Locked!");
            return;
        }
        if (_isInArena)
        {
            if (Global.DEBUG)
                Debug.LogWarning("Already in ArenaSystem!");

            return;
        }

        _isInArena = true;

        if (!HasOpponents)
            RefreshOpponentList();

        ReqTotalWinTimesReward();
    }

    /// <summary>
    /// Only clears the flag; the remaining opponent batches are kept, so re-entering resumes them.
    /// </summary>
    public void ExitArena()
    {
        if (!_isInArena)
        {
            if (Global.DEBUG)
                Debug.LogWarning("Not in ArenaSystem!");
            return;
        }
        _isInArena = false;
    }

    public void RefreshOpponentList()
    {
        // With nothing left to show, this clears the stale flag and requests a new list instead of
        // showing a batch.
        if (!HasOpponents)
        {
            IsOpponentRankChanged = false;
            ReqOpponentList();
            return;
        }
        // Next window start. For 7 opponents the windows start at 0 and 3; the third would start
        // at 6 and is pulled back to 4, so the last batch overlaps the previous one rather than
        // running past the end.
        int start = _arenaOpponetInfos.Count - _leftOpponetCount;
        int minStart = Mathf.Max(_arenaOpponetInfos.Count - OPPONENT_LIST_COUNT, 0);
        // Clamp to the last full window; with fewer than three opponents minStart is 0.
        start = (start > minStart) ? minStart : start;

        _leftOpponetCount -= OPPONENT_LIST_COUNT;
        _opponentList.Clear();

        // With fewer than three opponents in total, all of them are shown.
        int count = Mathf.Min(_arenaOpponetInfos.Count, OPPONENT_LIST_COUNT);
        for (int i = 0; i < count; ++i)
            _opponentList.Add(_arenaOpponetInfos[start + i]);

        if (OnArenaInfoChangedEvent != null)
            OnArenaInfoChangedEvent(ArenaInfoType.OpponentList);
    }

    /// <summary>
    /// Marks the current records as seen by writing their ids into the cache. With no records it
    /// returns early and leaves the flag as it is.
    /// </summary>
    public void ClearHasNewDefendInfoFlag()
    {
        if (_arenaDefendInfos.Count == 0)
            return;

        SaveArenaDefendInfos();
        _hasNewDefendInfo = false;
        if (OnArenaDefendNewEvent != null)
            OnArenaDefendNewEvent();
    }

    /// <summary>
    /// Seconds of unscaled time between FightTime increments of defend records.
    /// </summary>
    const float DEFEND_UNIT = 60f;
    /// <summary>
    /// Both countdowns are derived from absolute deadlines minus the current system time, so a late
    /// or skipped tick does not make them drift.
    /// </summary>
    private void Tick()
    {
        float timestamp = Singleton<TimeManager>.Instance.SystemTime;
        ArenaSettleCD = _arenaSettleTime - timestamp;
        FightCD = _fightTime - timestamp;

        UpdateDefendRecordTime();
    }

    /// <summary>
    /// Adds one to every record's FightTime each time DEFEND_UNIT seconds have passed since the
    /// last step or since the records were loaded.
    /// </summary>
    private void UpdateDefendRecordTime()
    {
        if (_arenaDefendInfos.Count == 0)
            return;

        // Only one increment per check, and the reference time moves to now, so a gap longer than
        // DEFEND_UNIT still counts as one step.
        if (Time.unscaledTime - _defendUpdateSeconds < DEFEND_UNIT)
            return;

        _defendUpdateSeconds = Time.unscaledTime;
        for (int i = 0; i < _arenaDefendInfos.Count; i++)
            _arenaDefendInfos[i].FightTime++;

        if (OnArenaDefendTimeUpdateEvent != null)
            OnArenaDefendTimeUpdateEvent();
    }

    /// <summary>
    /// Removes every subscription and stops the tick timer.
    /// </summary>
    public override void Destroy()
    {
        UnsubscribeEvent();
        if (_timerEvent != null)
            _timerEvent.Cancel();
    }

    /// <summary>
    /// Network handlers are attached only when a Protocol exists. The battle, player and camp
    /// handlers are attached unconditionally.
    /// </summary>
    private void SubscribeEvent()
    {
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        Protocol protocol = unityNetWork.Protocol;
        if (protocol != null)
        {
            protocol.OnResPlayerArenaInfoMessage += ResArenaSelfInfo;
            protocol.OnResArenaDefendInfoMessage += ResArenaDefendinfos;
            protocol.OnResArenaOpponentInfoMessage += ResOpponentList;
            protocol.OnResAddArenaDefendInfoMessage += ResAddArenaDefendInfo;
            protocol.OnResArenaRankingInfoMessage += ResArenaRanks;
            protocol.OnResArenaRankingUpdateMessage += ResArenaRankUpdate;
            protocol.OnResStartArenaMessage += ResStartArena;
            protocol.OnResEndArenaMessage += ResArenaEnd;
            protocol.OnResRewardResultMessage += ResRewardResult;
            protocol.OnResUpdateEnemyArenaInfoMessage += ResUpdateEnemyArenaInfo;
            protocol.OnResArenaCountdownMessage += ResArenaSettlementTime;
            protocol.OnResArenaTotalWinCountMessage += ResArenaTotalWinCount;
            protocol.OnResArenaFighterListMessage += ResArenaFighterList;
            unityNetWork.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        BattleMgr battleMgr = gameManager.Battle;
        battleMgr.OnBattleStartEvent += OnBattleStart;
        battleMgr.OnBattleFinishedEvent += OnBattleFinished;
        battleMgr.OnBattleEndEvent += OnBattleEnd;

        MainPlayer mainPlayer = gameManager.MainPlayer;
        mainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        mainPlayer.OnCharacterAttributeChangedEvent += OnCharacterAttributeChanged;

        CampMgr campMgr = gameManager.CampMgr;
        campMgr.OnActivitiesChangeEvent += OnActivitiesChange;
        campMgr.OnActivityChangeEvent += OnActivityChange;
    }

    /// <summary>
    /// Each group is detached only when its singleton is still available.
    /// </summary>
    private void UnsubscribeEvent()
    {
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        if (unityNetWork != null)
        {
            Protocol protocol = unityNetWork.Protocol;
            protocol.OnResPlayerArenaInfoMessage -= ResArenaSelfInfo;
            protocol.OnResArenaDefendInfoMessage -= ResArenaDefendinfos;
            protocol.OnResArenaOpponentInfoMessage -= ResOpponentList;
            protocol.OnResAddArenaDefendInfoMessage -= ResAddArenaDefendInfo;
            protocol.OnResArenaRankingInfoMessage -= ResArenaRanks;
            protocol.OnResArenaRankingUpdateMessage -= ResArenaRankUpdate;
            protocol.OnResStartArenaMessage -= ResStartArena;
            protocol.OnResEndArenaMessage -= ResArenaEnd;
            protocol.OnResRewardResultMessage -= ResRewardResult;
            protocol.OnResUpdateEnemyArenaInfoMessage -= ResUpdateEnemyArenaInfo;
            protocol.OnResArenaCountdownMessage -= ResArenaSettlementTime;
            protocol.OnResArenaTotalWinCountMessage -= ResArenaTotalWinCount;
            protocol.OnResArenaFighterListMessage -= ResArenaFighterList;
            unityNetWork.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            BattleMgr battleMgr = gameManager.Battle;
            battleMgr.OnBattleStartEvent -= OnBattleStart;
            battleMgr.OnBattleFinishedEvent -= OnBattleFinished;
            battleMgr.OnBattleEndEvent -= OnBattleEnd;

            MainPlayer mainPlayer = gameManager.MainPlayer;
            mainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            mainPlayer.OnCharacterAttributeChangedEvent -= OnCharacterAttributeChanged;

            CampMgr campMgr = gameManager.CampMgr;
            campMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
            campMgr.OnActivityChangeEvent -= OnActivityChange;
        }
    }

    /// <summary>
    /// Builds the fixed reward from config, then loads the on-disk cache that
    /// InitArenaCacheByPlayerId reads later.
    /// </summary>
    public override void Init()
    {
        InitFixedReward();
        LoadLocalCache();
    }

    /// <summary>
    /// The request guard is cleared on every login so a lost reply cannot block later requests. The
    /// full reset happens only when isInit is true.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        _isRequestingOpponent = false;

        if (!isInit)
            return;

        _arenaDefendInfos.Clear();
        _hasNewDefendInfo = false;
        _defendUpdateSeconds = 0f;

        _selfCharacterList.Clear();
        _playerFightAbility = 0f;
        // Fields are written directly, so none of the property setters or change events run during
        // the reset.
        _arenaOpponetInfos = null;
        _opponentList.Clear();
        _selectedOpponent = null;
        _leftOpponetCount = 0;
        _isOpponentRankChanged = false;

        _addTimesDiscount = 10000;

        // Locked again so OnStart re-runs the unlock check for this login.
        _isOpened = false;
    }

    /// <summary>
    /// After a fresh start, clears battle state and runs the level unlock check once, as if the
    /// level had changed.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
            return;

        IsInBattle = false;
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    private void ResUpdateEnemyArenaInfo(Message msg)
    {
        ResUpdateEnemyArenaInfoMessage resMsg = msg as ResUpdateEnemyArenaInfoMessage;
        ArenaOpponentInfo newOpponentInfo = resMsg.ArenaInfo;

        // Compared against the current selection before anything is replaced; a None result leaves
        // everything untouched, even if other fields differ.
        _opponentChangedState = GetOpponentChangedState(CurOpponentInfo.PlayerId, newOpponentInfo.PlayerId,
                                                        CurOpponentInfo.GetOppoCharacterInfos(), newOpponentInfo.GetOppoCharacterInfos());

        if (_opponentChangedState == OpponentChangedState.None)
            return;

        // Both loops match on the old player id, because CurOpponentInfo is only replaced at the
        // end.
        int i = 0;
        for (i = 0; i < _arenaOpponetInfos.Count; ++i)
        {
            if (_arenaOpponetInfos[i].PlayerId == CurOpponentInfo.PlayerId)
            {
                _arenaOpponetInfos[i] = newOpponentInfo;
                break;
            }
        }

        for (i = 0; i < _opponentList.Count; ++i)
        {
            if (_opponentList[i].PlayerId == CurOpponentInfo.PlayerId)
            {
                _opponentList[i] = newOpponentInfo;
                break;
            }
        }

        // Assigning through the property rebuilds the fight group and raises
        // OnCurOpponentChangedEvent.
        CurOpponentInfo = newOpponentInfo;
    }

    private void ResRewardResult(Message msg)
    {
        ResRewardResultMessage resMessage = msg as ResRewardResultMessage;

        // Reward results from other systems arrive on the same message and are ignored here.
        if (resMessage.SystemType != (int)SystemType.Arena)
            return;

        _arenaReward = resMessage.GetRewardInfo();

        if (OnArenaRewardEvent != null)
            OnArenaRewardEvent();
    }
    private void ResArenaRanks(Message msg)
    {
        ResArenaRankingInfoMessage resMsg = msg as ResArenaRankingInfoMessage;
        // The list is replaced wholesale and re-sorted by ascending Rank. The -1 sent to listeners
        // marks a full-list change rather than a single rank.
        _arenaRanks = resMsg.GetArenaRankingData();
        _arenaRanks.Sort(SortRankInfo);

        if (OnArenaRankChanged != null)
            OnArenaRankChanged(-1);
    }

    private void ResArenaRankUpdate(Message msg)
    {
        ResArenaRankingUpdateMessage resMsg = msg as ResArenaRankingUpdateMessage;
        UpdateRankInfo(resMsg.ArenaRankingData);
    }

    private void ResAddArenaDefendInfo(Message msg)
    {
        ResAddArenaDefendInfoMessage resMsg = msg as ResAddArenaDefendInfoMessage;

        if (resMsg == null)
            return;

        // New record is inserted, then the list is re-sorted by descending DefendId. The flag is
        // set without checking the seen-id cache.
        _arenaDefendInfos.Insert(0, resMsg.ArenaDefendInfo);
        _arenaDefendInfos.Sort(SortDefendInfo);

        _hasNewDefendInfo = true;

        if (OnArenaDefendsChanged != null)
            OnArenaDefendsChanged();

        if (OnArenaDefendNewEvent != null)
            OnArenaDefendNewEvent();
    }

    public static OpponentChangedState GetOpponentChangedState(long oldPlayerId, long newplayerId,
                                                               List<ArenaFightCharacterInfo> oldCharInfo,
                                                               List<ArenaFightCharacterInfo> newCharInfo)
    {
        if (oldPlayerId != newplayerId)
            return OpponentChangedState.Player;

        for (int i = 0; i < oldCharInfo.Count; ++i)
        {
            int oldCharacterId = oldCharInfo[i].CharacterId;
            bool isFound = false;
            for (int j = 0; j < newCharInfo.Count; ++j)
            {
                if (oldCharacterId == newCharInfo[j].CharacterId)
                {
                    isFound = true;
                    break;
                }
            }
            if (!isFound)
                return OpponentChangedState.Character;
        }

        return OpponentChangedState.None;
    }

    private static int SortDefendInfo(ArenaDefendInfo left, ArenaDefendInfo right)
    {
        // Higher DefendId sorts first, so index 0 is the newest record.
        return left.DefendId > right.DefendId ? -1 : 1;
    }

    private void ResArenaDefendinfos(Message msg)
    {
        ResArenaDefendInfoMessage resMsg = msg as ResArenaDefendInfoMessage;

        _arenaDefendInfos = resMsg.GetArenaDefendInfo();
        _arenaDefendInfos.Sort(SortDefendInfo);
        // Resets the aging clock so FightTime starts counting from this load.
        _defendUpdateSeconds = Time.unscaledTime;

        // 更新是否有新的防守记录
        List<long> oldDefendInfo = _arenaCacheInfo.defendInfo;
        // A different count, or any differing id at the same position, counts as new. Example:
        // cached [9, 8] and received [10, 9] have the same length but differ at index 0, so the
        // flag is set. The cache itself is updated only by ClearHasNewDefendInfoFlag.
        if (oldDefendInfo.Count != _arenaDefendInfos.Count)
        {
            _hasNewDefendInfo = true;

            if (OnArenaDefendNewEvent != null)
                OnArenaDefendNewEvent();

            return;
        }

        for (int i = 0; i < _arenaDefendInfos.Count; ++i)
        {
            if (oldDefendInfo[i] != _arenaDefendInfos[i].DefendId)
            {
                _hasNewDefendInfo = true;

                if (OnArenaDefendNewEvent != null)
                    OnArenaDefendNewEvent();

                break;
            }
        }
    }

    /// <summary>
    /// Writes only the in-memory cache entry; the data reaches disk through Save.
    /// </summary>
    private void SaveArenaDefendInfos()
    {
        List<long> defendIds = _arenaCacheInfo.defendInfo;
        defendIds.Clear();
        for (int i = 0; i < _arenaDefendInfos.Count; i++)
            defendIds.Add(_arenaDefendInfos[i].DefendId);
    }

    private void ResArenaSelfInfo(Message msg)
    {
        ResPlayerArenaInfoMessage resMsg = msg as ResPlayerArenaInfoMessage;

        // Old values are kept so the new message can be compared with them once _selfArenaInfo is
        // replaced.
        int oldBestRank = _selfArenaInfo.BestRank;
        int oldRank = _selfArenaInfo.Rank;
        int oldLeftCount = _selfArenaInfo.LeftCount;

        _selfArenaInfo = resMsg.ArenaInfo;

        // A smaller number is a better rank, so a positive delta means improvement. Example:
        // BestRank 50 to 30 raises the event with 20.
        int deltaBestRank = oldBestRank - _selfArenaInfo.BestRank;
        if (deltaBestRank > 0 && OnBestRankChangedEvent != null)
            OnBestRankChangedEvent(deltaBestRank);

        // A rank change makes the shown opponents stale.
        if (oldRank != resMsg.ArenaInfo.Rank)
            IsOpponentRankChanged = true;

        if (oldLeftCount != _selfArenaInfo.LeftCount)
            CanStartBattle = (CheckCanStartBattle(false) == ArenaFailType.None);

        // The cooldown is stored as an absolute deadline that Tick counts down from.
        _fightTime = _selfArenaInfo.CdTime + Singleton<TimeManager>.Instance.SystemTime;
        FightCD = _selfArenaInfo.CdTime;

        TotalWinTimes = _selfArenaInfo.TotalWinCount;

        // Selects or creates this player's cache entry each time self info arrives.
        InitArenaCacheByPlayerId();

        if (OnArenaInfoChangedEvent != null)
            OnArenaInfoChangedEvent(ArenaInfoType.Base);
    }

    private void ResArenaEnd(Message msg)
    {
        // An end message outside a battle is ignored.
        if (!IsInBattle)
        {
            if (Global.DEBUG)
                Debug.LogWarning("Arena not in Battle!");
            return;
        }

        ResEndArenaMessage resMsg = msg as ResEndArenaMessage;

        // Result 0 is a win. The battle finished event's own success flag is not used.
        _isBattleSuccess = (resMsg.Result == 0);
        _isResultConfirmed = true;

        // Raises the finished event only if the local battle has already finished; otherwise
        // OnBattleFinished raises it later.
        OnFinishedAndConfirmed();
    }

    private void ResStartArena(Message msg)
    {
        ResStartArenaMessage resMsg = msg as ResStartArenaMessage;
        int result = resMsg.Result;

        GameManager gameManager = Singleton<GameManager>.Instance;
        // Result 0 starts the local battle, and IsInBattle takes StartBattle's return value. Any
        // other result clears IsInBattle; code 4 also marks the opponents stale before the error
        // is forwarded.
        if (result == 0)
        {
            _arenaReward.Clear();
            ArenaSetting setting = ArenaSetting;
            IsInBattle = gameManager.Battle.StartBattle(BattleSystemType.Arena, setting.UseLevel,
                                                        _selfCharacterList, setting.TimeLimit);
        }
        else
        {
            IsInBattle = false;
            if (result == 4)
                IsOpponentRankChanged = true;

            gameManager.ErrorMgr.SendErrorEvent(SystemType.Arena, 0, result);
        }
    }

    private void ResOpponentList(Message msg)
    {
        _isRequestingOpponent = false;

        ResArenaOpponentInfoMessage resMsg = msg as ResArenaOpponentInfoMessage;
        _arenaOpponetInfos = resMsg.GetArenaOpponetInfo();

        // Every opponent in the new list starts out unshown.
        _leftOpponetCount = _arenaOpponetInfos.Count;

        // An empty list is handled here, because RefreshOpponentList with nothing left would send
        // another request.
        if (_leftOpponetCount == 0)
        {
            _opponentList.Clear();
            if (OnArenaInfoChangedEvent != null)
                OnArenaInfoChangedEvent(ArenaInfoType.OpponentList);
            return;
        }

        RefreshOpponentList();
    }

    private void ResArenaSettlementTime(Message msg)
    {
        ResArenaCountdownMessage resMsg = msg as ResArenaCountdownMessage;

        // Converted into an absolute deadline, like the fight cooldown.
        _arenaSettleTime = (float)resMsg.Countdown + Singleton<TimeManager>.Instance.SystemTime;
        ArenaSettleCD = (float)resMsg.Countdown;
    }

    private void ResArenaTotalWinCount(Message msg)
    {
        ResArenaTotalWinCountMessage resMsg = msg as ResArenaTotalWinCountMessage;
        TotalWinTimes = resMsg.Count;
    }

    private void ResArenaFighterList(Message msg)
    {
        ResArenaFighterListMessage resMsg = msg as ResArenaFighterListMessage;
        List<int> fighterCharList = resMsg.GetFighterList();

        // An empty list from the server falls back to the first unlocked characters.
        FightingCharacterList = (fighterCharList.Count != 0) ? fighterCharList : InitCharacterList();
    }

    /// <summary>
    /// Uses _selectedOpponent without a null check; StartBattle validates it before calling this.
    /// </summary>
    private void ReqStartArena()
    {
        ReqStartArenaMessage reqMessage = new ReqStartArenaMessage();
        reqMessage.EnemyPlayerId = _selectedOpponent.PlayerId;
        reqMessage.EnemyPlayerRank = _selectedOpponent.Rank;
        reqMessage.SetCharacterIds(_selfCharacterList);

        Singleton<UnityNetWork>.Instance.SendMessage(reqMessage);
    }

    private void ReqOpponentList()
    {
        // Dropped while a request is pending or the system is locked.
        if (_isRequestingOpponent || !_isOpened)
            return;

        _isRequestingOpponent = true;

        ReqChangeArenaOpponentMessage reqMessage = new ReqChangeArenaOpponentMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(reqMessage);
    }

    private void ReqTotalWinTimesReward()
    {
        // Asked for only once the total wins reach the configured condition.
        if (TotalWinTimes >= ArenaSetting.AwardCondition)
        {
            ReqTotalWinRewardMessage reqMessage = new ReqTotalWinRewardMessage();
            Singleton<UnityNetWork>.Instance.SendMessage(reqMessage);
        }
    }

    private void ReqFighterList()
    {
        ReqArenaFighterListMessage reqMessage = new ReqArenaFighterListMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(reqMessage);
    }

    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        // When a start request times out, IsInBattle is cleared, which also releases the battle
        // lock.
        if (lockMsgInfo.MsgType == typeof(ReqStartArenaMessage))
        {
            IsInBattle = false;
        }
    }

    private void UpdateRankInfo(ArenaRankingBean info)
    {
        // Updates arriving before the full ranking list are dropped.
        if (_arenaRanks == null)
            return;

        bool isDirty = false;
        for (int i = 0; i < _arenaRanks.Count; ++i)
        {
            ArenaRankingBean oldInfo = _arenaRanks[i];
            // Replaces the entry whose Rank equals info.Rank, then re-sorts. With no match it logs
            // and returns without raising any event.
            if (oldInfo.Rank == info.Rank)
            {
                _arenaRanks[i] = info;
                isDirty = true;
                break;
            }
        }

        _arenaRanks.Sort(SortRankInfo);

        if (!isDirty)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("ArenaRankingBean NewRank:{0} Not In RankList!", info.Rank));
            return;
        }

        // Opponents are stale if either the old or the new rank falls in the player's opponent
        // window.
        bool isOpponent = CheckOpponentRankChanged(info.NewRank) || CheckOpponentRankChanged(info.Rank);
        if (isOpponent)
            IsOpponentRankChanged = true;

        if (OnArenaRankChanged != null)
            OnArenaRankChanged(info.Rank);
    }

    /// <summary>
    /// For the top three ranks the window is the other two top ranks plus rank 4. Any self rank of
    /// 3 or less other than 1 and 2, including zero or below, takes the default branch. Otherwise
    /// the window runs from (int)(selfRank * 0.8) to selfRank. Example: self 100 gives 80..100;
    /// self 7 gives (int)5.6 = 5, so 5..7.
    /// </summary>
    private bool CheckOpponentRankChanged(int rank)
    {
        int selfRank = _selfArenaInfo.Rank;
        if (selfRank <= 3)
        {
            switch (selfRank)
            {
                case 1:
                    return (rank == 2 || rank == 3 || rank == 4);

                case 2:
                    return (rank == 1 || rank == 3 || rank == 4);

                default:
                    return (rank == 1 || rank == 2 || rank == 4);
            }
        }

        int beginRank = (int)(selfRank * 0.8f);
        return (rank >= beginRank && rank <= selfRank);
    }

    /// <summary>
    /// Clears battle state and both result flags so the next battle waits for both signals again.
    /// </summary>
    private void OnBattleEnd()
    {
        if (!IsInBattle)
            return;

        IsInBattle = false;

        _isResultConfirmed = false;
        _isBattleFinish = false;

        _opponentChangedState = OpponentChangedState.None;
    }

    /// <summary>
    /// Ignores isSuccess; the outcome comes from the server's end message.
    /// </summary>
    private void OnBattleFinished(bool isSuccess)
    {
        if (!IsInBattle)
            return;

        _isBattleFinish = true;
        OnFinishedAndConfirmed();
    }

    /// <summary>
    /// Raises the event only when both the server result and the local finish have arrived, in
    /// either order.
    /// </summary>
    private void OnFinishedAndConfirmed()
    {
        if (!_isResultConfirmed || !_isBattleFinish)
            return;

        if (OnArenaFinishedEvent != null)
            OnArenaFinishedEvent(_isBattleSuccess);
    }

    /// <summary>
    /// A failed local start clears IsInBattle. A success keeps it set.
    /// </summary>
    private void OnBattleStart(bool isSuccess)
    {
        if (!IsInBattle)
            return;

        IsInBattle = isSuccess;
    }

    /// <summary>
    /// Sums FightAbility over the selected characters and raises OnFightCharacterChangedEvent on
    /// every call, including calls after attribute changes.
    /// </summary>
    private void UpdatePlayerFightAbility()
    {
        _playerFightAbility = 0;
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        for (int i = 0; i < _selfCharacterList.Count; ++i)
        {
            int charId = _selfCharacterList[i];
            Character character = mainPlayer.GetCharacterById(charId);
            _playerFightAbility += character.FightAbility;
        }

        if (OnFightCharacterChangedEvent != null)
            OnFightCharacterChangedEvent();
    }

    /// <summary>
    /// Takes unlocked characters in CharacterList order, up to MAX_CHARACTER_COUNT. With fewer
    /// unlocked characters the list is shorter, so IsValidCharacterList rejects it and the cache is
    /// not updated.
    /// </summary>
    private List<int> InitCharacterList()
    {
        List<int> fighterCharList = new List<int>();
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        List<Character> charList = mainPlayer.CharacterList;
        for (int i = 0; i < charList.Count; ++i)
        {
            Character character = charList[i];
            if (!character.IsUnlocked)
                continue;

            fighterCharList.Add(character.Info.CharId);
            if (fighterCharList.Count >= MAX_CHARACTER_COUNT)
                break;
        }

        return fighterCharList;
    }

    /// <summary>
    /// Searches only the shown batch, not the full list.
    /// </summary>
    public ArenaOpponentInfo GetCurOpponentInfo(long playerId)
    {
        for (int i = 0; i < _opponentList.Count; ++i)
        {
            ArenaOpponentInfo opponentInfo = _opponentList[i];
            if (opponentInfo.PlayerId == playerId)
                return opponentInfo;
        }

        if (Global.DEBUG)
            Debug.LogWarning(string.Format("Can't Find CurOpponentInfo:{0}", playerId));

        return null;
    }

    public bool SelectOpponent(long playerId)
    {
        ArenaOpponentInfo opponentInfo = GetCurOpponentInfo(playerId);

        if (opponentInfo == null)
            return false;

        // The opponent must also still be in the full list.
        if (!_arenaOpponetInfos.Contains(opponentInfo))
        {
            if (Global.DEBUG)
                Debug.LogWarning("Invalid oppent!");
            return false;
        }

        CurOpponentInfo = opponentInfo;

        return true;
    }

    private void UpdateFighterGroup()
    {
        // Existing FighterMin objects are reused. If the group holds more fighters than the
        // opponent has, it is cleared and rebuilt.
        List<ArenaFightCharacterInfo> characterInfos = _selectedOpponent.GetOppoCharacterInfos();
        List<FighterMin> fightChars = _opponetFightGroup.FighterList;
        if (fightChars.Count > characterInfos.Count)
            fightChars.Clear();

        for (int i = 0; i < characterInfos.Count; ++i)
        {
            FighterMin fighterInfo;
            if (i < fightChars.Count)
                fighterInfo = fightChars[i];
            else
            {
                fighterInfo = new FighterMin();
                fightChars.Add(fighterInfo);
            }

            ArenaFightCharacterInfo charInfo = characterInfos[i];
            List<FightSkillInfo> skillInfos = charInfo.GetAssistSkills();
            int skillId = 0;
            int skillLv = 0;
            // An assist skill is used only when exactly one exists; otherwise the skill id and
            // level stay 0.
            if (skillInfos.Count != 1)
            {
                if (Global.DEBUG)
                    Debug.LogWarning("SoulSkillList is empty.");
            }
            else
            {
                skillId = skillInfos[0].SkillId;
                skillLv = skillInfos[0].SkillLevel;
            }
            fighterInfo.Set(charInfo.CharacterId, charInfo.CharacterStageLevel,
                            charInfo.GrowthLevel, charInfo.Fighting, skillId, skillLv);

            fightChars[i] = fighterInfo;
        }

        // Player-level data is applied after the per-character entries.
        _opponetFightGroup.SetFigherInfo(_selectedOpponent.PlayerLevel, _selectedOpponent.PlayerName,
                                         _selectedOpponent.SkeletonStage);

        _opponetFightGroup.SetSoulResonanceList(_selectedOpponent.GetResonanceSkills());
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure is returned: locked, in battle (only when
    /// checkInBattle is true), cooling, then no counts left. Example: cooling with no counts left
    /// reports Cooling.
    /// </summary>
    public ArenaFailType CheckCanStartBattle(bool checkInBattle = true)
    {
        if (!_isOpened)
            return ArenaFailType.SystemLocked;

        if (checkInBattle)
        {
            if (Singleton<GameManager>.Instance.Battle.IsBattleLocked || IsInBattle)
                return ArenaFailType.InBattle;
        }

        if (FightCD > 0f)
            return ArenaFailType.Cooling;

        if (SelfArenaInfo.LeftCount <= 0)
            return ArenaFailType.ExceedMaxCount;

        return ArenaFailType.None;
    }

    /// <summary>
    /// An opponent is valid only if its id is in the currently shown batch.
    /// </summary>
    private bool IsValidOpponent(ArenaOpponentInfo opponent)
    {
        if (opponent == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("opponent is null!");

            return false;
        }

        ArenaOpponentInfo opponentInfo = GetCurOpponentInfo(opponent.PlayerId);
        if (opponentInfo == null)
            return false;

        return true;
    }

    public ArenaFailType StartBattle()
    {
        // The opponent check runs after the fight-list check, so when both fail, InvalidOpponent
        // is the result.
        ArenaFailType failType = CheckCanStartBattle();

        if (failType == ArenaFailType.None)
        {
            if (!IsValidCharacterList(_selfCharacterList))
                failType = ArenaFailType.InvalidFightList;

            if (!IsValidOpponent(_selectedOpponent))
                failType = ArenaFailType.InvalidOpponent;
        }

        if (failType == ArenaFailType.None)
        {
            // IsInBattle is set before the reply arrives, locking battles early. An error result,
            // a request timeout or OnBattleEnd clears it.
            IsInBattle = true;
            _battleStartRank = _selfArenaInfo.Rank;
            ReqStartArena();
        }

        return failType;
    }

    /// <summary>
    /// Only checks Soul locally. True means the request was sent, not that the cooldown was
    /// cleared.
    /// </summary>
    public bool ClearCDTime()
    {
        int curSoul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        if (ArenaSetting.FightNowCost > curSoul)
            return false;

        ReqFightNowMessage reqMessage = new ReqFightNowMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(reqMessage);
        return true;
    }

    /// <summary>
    /// Same pattern as ClearCDTime, using the discounted AddTimesCost.
    /// </summary>
    public bool AddArenaFightCount()
    {
        int curSoul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        if (AddTimesCost > curSoul)
            return false;

        ReqAddArenaCountMessage reqMessage = new ReqAddArenaCountMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(reqMessage);
        return true;
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        // Unlocking is one-way: once opened, later level changes are ignored.
        if (_isOpened || attType != PlayerAttributeType.Level)
            return;

        GameManager gameManager = Singleton<GameManager>.Instance;
        int curLv = gameManager.MainPlayer.PlayerInfo.PlayerLevel;
        int unlockLv = ArenaSetting.Level;
        if (curLv >= unlockLv)
        {
            _isOpened = true;
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Arena, true);

            // Cached fighters are restored if present; otherwise the server is asked for the list.
            List<int> charIds = _arenaCacheInfo.fightCharacter;
            if (charIds.Count != 0)
                FightingCharacterList = charIds;
            else
                ReqFighterList();

            CanStartBattle = (CheckCanStartBattle(false) == ArenaFailType.None);
        }
    }

    private void OnCharacterAttributeChanged(Character character, int changeType)
    {
        // Only changes to a selected fighter affect fight ability.
        if (!_selfCharacterList.Contains(character.Info.CharId))
            return;

        UpdatePlayerFightAbility();
    }

    private void OnActivitiesChange()
    {
        UpdateDiscount();
    }

    private void OnActivityChange(CampType type)
    {
        if (type == CampType.ArenaBuyTimesCostDiscount)
            UpdateDiscount();
    }

    private void UpdateDiscount()
    {
        // -1 from the camp manager means no discount is active, so full price (10000) applies.
        int newDiscount = 10000;
        int discount = Singleton<GameManager>.Instance.CampMgr
                                             .GetOpenedSystemParam(CampType.ArenaBuyTimesCostDiscount);
        if (discount != -1)
            newDiscount = discount;

        AddTimesDiscount = newDiscount;
    }

    private void LoadLocalCache()
    {
        // A null deserialization result is replaced by an empty dictionary.
        string cacheJson = ResourceManager.LoadTextFile("Cache/ArenaCache");
        _arenaInfoDict = JsonConvert.DeserializeObject<Dictionary<long, ArenaCacheInfo>>(cacheJson);
        if (_arenaInfoDict == null)
            _arenaInfoDict = new Dictionary<long, ArenaCacheInfo>();
    }

    private void InitArenaCacheByPlayerId()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        // Creates and registers an empty entry for a player seen for the first time.
        if (!_arenaInfoDict.TryGetValue(playerId, out _arenaCacheInfo))
        {
            _arenaCacheInfo = new ArenaCacheInfo();
            _arenaInfoDict.Add(playerId, _arenaCacheInfo);
        }
    }

    public override void Save()
    {
        // Nothing is written while the system is locked or before the cache has loaded.
        if (!_isOpened || _arenaInfoDict == null)
            return;

        string cacheJson = JsonConvert.SerializeObject(_arenaInfoDict, Formatting.None);
        ResourceManager.SaveTextFile("Cache/ArenaCache", cacheJson);
    }

    /// <summary>
    /// Only the length is checked; ids are not checked for duplicates or ownership.
    /// </summary>
    private bool IsValidCharacterList(List<int> list)
    {
        if (list == null || list.Count < MAX_CHARACTER_COUNT)
            return false;

        return true;
    }

    /// <summary>
    /// Sums Fighting over the given characters; a null list gives 0.
    /// </summary>
    public static int GetFightAbility(List<ArenaFightCharacterInfo> characterInfos)
    {
        if (characterInfos == null)
            return 0;

        int fightAbility = 0;
        for (int i = 0; i < characterInfos.Count; i++)
            fightAbility += characterInfos[i].Fighting;

        return fightAbility;
    }

    /// <summary>
    /// Serialized per player: the defend ids already seen and the chosen fighter ids.
    /// </summary>
    public class ArenaCacheInfo
    {
        public List<long> defendInfo = new List<long>();
        public List<int> fightCharacter = new List<int>();
    }

    /// <summary>
    /// Ascending Rank, so rank 1 comes first.
    /// </summary>
    private static int SortRankInfo(ArenaRankingBean a, ArenaRankingBean b)
    {
        return a.Rank.CompareTo(b.Rank);
    }

    /// <summary>
    /// Copies each configured victory reward entry into a new ItemInfo.
    /// </summary>
    private void InitFixedReward()
    {
        _fixedReward.Clear();

        foreach (var rewardItem in ArenaSetting.VictoryReward)
        {
            ItemInfo itemInfo = new ItemInfo();
            itemInfo.ItemId = rewardItem.itemId;
            itemInfo.ItemCount = rewardItem.itemCount;

            _fixedReward.Add(itemInfo);
        }
    }
}
