/*
 * Runs the client side of a timed PvP mode in which the player picks one of the opponents offered
 * by the server and fights to rob butterflies from them. Server responses come in through protocol
 * handlers hooked up in the constructor. They fill in the base info, the opponent pool, the
 * defence records, the protection and cooldown times, and the open window. A timer with unscaled
 * time recomputes each countdown from an absolute deadline (server seconds + SystemTime) through
 * property setters, which re-evaluate CanStartBattle and raise tick events. ButterflyFinishedEvent
 * fires only after both the server's end result and the local battle-finished event have arrived.
 * Seen defence record IDs and the chosen team are cached per player ID in a JSON text file that is
 * loaded in Init and written in Save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class ButterflyMgr : GameSystem
{
    #region Define
    /// <summary>
    /// Raw Result codes of ResStartButterflyMessage, where 0 is success. ResStartButterfly casts
    /// nonzero results to this enum and reloads the opponent list for the three opponent-side
    /// failures.
    /// </summary>
    public enum ServerStartButterflyResult
    {
        None = 0,
        IsInCD = 1,
        OpponentHasNoButterfly = 2,
        OpponentGraduated = 3,
        Graduated = 4,
        OpponentProtected = 5,
    }

    /// <summary>
    /// Argument of OnButterflyInfoChangedEvent. Base is sent after ResButterflyInfo replaces the
    /// info. OpponentList is sent whenever the shown opponents are refilled or cleared.
    /// </summary>
    public enum ButterflyInfoType
    {
        Base = 0,
        OpponentList = 1,
    }

    /// <summary>
    /// Returned by the local start checks. None means the battle may start; otherwise the value is
    /// the first failing check in the order those checks run.
    /// </summary>
    public enum ButterflyFailType
    {
        None = 0,
        SystemLocked = 1,	//系统开启
        Cooling = 2,	    //冷却中
        Graduated = 3,	    //蝴蝶已满
        InvalidTime = 4,	//不在开放时间内
        InvalidFightList = 5,//首发角色无效
        InBattle = 6,//某系统正在战斗中, 禁止蝴蝶，固定PVP挑战
        InvalidOpponent = 7,//无效对手,或者已经被选择
        OpponentGraduated = 8,//对手蝴蝶已满，无法被抢
        OpponentHasNoButterfly = 9,//对手少于10个蝴蝶
    }
    #endregion

    /// <summary>
    /// Set when a Type 0 defence record is not matched by the cached IDs. Cleared only by
    /// ClearHasNewDefendInfoFlag, which also snapshots the current IDs.
    /// </summary>
    private bool _hasNewDefendInfo = false;
    /// <summary>
    /// Time.unscaledTime of the last record load or minute bump. Tick compares against it to age
    /// the records once more than ONE_MINUTE has passed.
    /// </summary>
    private float _defendUpdateSecond = 0f;

    private ButterflyInfo _butterflyInfo = new ButterflyInfo();
    /// <summary>
    /// Kept sorted by RobId, highest first, after every load or insert.
    /// </summary>
    private List<ButterflyRobRecord> _defendInfos = new List<ButterflyRobRecord>();
    /// <summary>
    /// Character IDs of the player's team. The FightingCharacterList setter refills this same list
    /// in place rather than replacing it, so references to it stay current.
    /// </summary>
    private List<int> _selfCharacterList = new List<int>();
    private float _fightAbility = 0f;
    /// <summary>
    /// Full opponent pool from the last ResChangeOpponent. It is null until the first pool arrives,
    /// and RefreshOpponentList pages through it.
    /// </summary>
    private List<ButterflyOpponentInfo> _opponentInfos = null;
    /// <summary>
    /// The page of at most OPPONENT_LIST_COUNT opponents currently offered. Selection and rob
    /// checks only look here.
    /// </summary>
    private List<ButterflyOpponentInfo> _opponentList = new List<ButterflyOpponentInfo>();
    private ButterflyOpponentInfo _selectedOpponent = null;
    /// <summary>
    /// Number of pool entries at the end of _opponentInfos that have not been shown yet. When it
    /// reaches zero, the next refresh asks the server for a new pool.
    /// </summary>
    private int _leftOpponetCount = 0;
    /// <summary>
    /// A single reused group that describes the selected opponent's fighters. UpdateFightGroup
    /// rebuilds it each time the selection changes.
    /// </summary>
    private FighterGroup _opponetFightGroup = new FighterGroup(FighterGroupType.Enemy);

    /// <summary>
    /// Per-player entry of the local cache. It holds the rob IDs present when the new-record flag
    /// was last cleared and the last complete team.
    /// </summary>
    public class ButterflyCacheInfo
    {
        public List<long> defendInfoList = new List<long>();
        public List<int> fightCharacter = new List<int>();
    }

    /// <summary>
    /// Keyed by player ID. It is filled in Init from the cache file and serialized whole in Save.
    /// </summary>
    private Dictionary<long, ButterflyCacheInfo> _butterflyInfoDict = null;
    /// <summary>
    /// Entry for the logged-in player, chosen in InitButtflyCacheByPlayerId when ResButterflyInfo
    /// arrives. OnLogin resets it to null. The record handlers and the team setter dereference it,
    /// so they rely on the info response having come first.
    /// </summary>
    private ButterflyCacheInfo _butterflyCacheInfo = null;


    /// <summary>
    /// Level unlock for this player, set once by OnPlayerAttributeChanged. It is separate from
    /// _isServerOpened, which follows the server's time window.
    /// </summary>
    private bool _isSystemOpened = false;
    private bool _isServerOpened = false;
    /// <summary>
    /// Absolute SystemTime at which the window opens (0 while open) or closes (0 while closed). The
    /// LeftTime fields are the countdowns that Tick derives from these.
    /// </summary>
    private float _serverOpenWaitTime = 0f;
    private float _serverOpenWaitLeftTime = 0f;
    private float _serverOpenLastTime = 0f;
    private float _serverOpenLastLeftTime = 0f;

    /// <summary>
    /// _fightTime and _protectTime are absolute SystemTime deadlines. _fightCD and _protectCD are
    /// the clamped seconds remaining, updated each tick.
    /// </summary>
    private float _fightTime = 0f;
    private float _fightCD = 0f;
    private float _protectTime = 0f;
    private float _protectCD = 0f;

    /// <summary>
    /// Cached result of CheckSelfCanStartBattle(false). It is recomputed only when the open state
    /// or the cooled state changes.
    /// </summary>
    private bool _canStartBattle = false;
    private bool _isCooled = true;
    private bool _isInBattle = false;
    /// <summary>
    /// _isRobSuccess and _robButterflyCount come from the server's end message.
    /// _isButterflyResultConfirmed and _isBattleFinish are the two conditions that
    /// OnFinishedAndConfirmed waits for.
    /// </summary>
    private bool _isRobSuccess = false;
    private int _robButterflyCount = 0;
    private bool _isButterflyResultConfirmed = false;
    private bool _isBattleFinish = false;
    
    private TimerEvent _timerEvent;

    private bool _canClearCD = false;

    /// <summary>
    /// Butterfly count at which the player or an opponent counts as full. It equals MaxNumer times
    /// _graduateCountMultiply.
    /// </summary>
    private int _graduateMaxCount;
    /// <summary>
    /// Both multipliers default to 1 and are replaced by camp activity parameters when such an
    /// activity is open.
    /// </summary>
    private int _initialCountMultiply = 1;
    private int _graduateCountMultiply = 1;
    /// <summary>
    /// Result of the last opponent comparison in ResUpdateButterflyEnemyInfo. OnBattleEnd resets it
    /// to None.
    /// </summary>
    private OpponentChangedState _opponentChangedState;
    #region Event & Property

    public event Callback<ButterflyInfoType> OnButterflyInfoChangedEvent;
    public event Callback<bool> ButterflyFinishedEvent;
    public event Callback DefenceRecordChangedEvent;
    public event Callback OnButterflyDefendNewEvent;
    public event Callback<bool> OnServerOpenedEvent;
    public event Callback OnFightCharacterChangedEvent;
    public event Callback OnCurOpponentChangedEvent;
    public event Callback OnCanStartButterflyChangedEvent;/// 是否可以开始蝴蝶事件
    public event Callback OnCanClearCDStateChangedEvent;
    public event Callback OnButterflyInitialCountMultiplyEvent;
    public event Callback OnButterflyGraduateCountMultiplyEvent;
    public event Callback OpenStateTickEvent;
    public event Callback FightCDTickEvent;
    public event Callback DefenceRecordUpdateTimeTickEvent;
    public event Callback ProtectCDTickEvent;

	public const int OPPONENT_LIST_COUNT = 3;
    public const int MAX_CHARACTER_COUNT = 3;
    public const int ONE_MINUTE = 60;

    /// <summary>
    /// Looks up config row 1 on every access instead of caching it.
    /// </summary>
    public static ButterflySetting ButterflySetting
    {
        get { return Singleton<ConfigManager>.Instance.ButterflySetting.GetConfigById(1); }
    }

    /// <summary>
    /// The setter acts only on a real change. The field is assigned before the follow-up steps,
    /// because RefreshOpponentList checks IsServerOpened and would refuse to run if it were still
    /// false.
    /// </summary>
    public bool IsServerOpened
    {
        get
        {
            return _isServerOpened;
        }
        private set
        {
            if (_isServerOpened == value)
            {
                return;
            }
            _isServerOpened = value;
            //开闭状态改变也影响是否可以开始蝴蝶，需要更新
            CanStartBattle = CheckSelfCanStartBattle(false) == ButterflyFailType.None;
            if (_isServerOpened)
            {
                RefreshOpponentList();
            }
            else
            {
                ClearOpponentList();
            }
            if (OnServerOpenedEvent != null)
            {
				OnServerOpenedEvent(IsServerOpened);
            }
        }
    }

    public bool IsCooled
    {
        get
        {
            return _isCooled;
        }
        private set
        {
            if (_isCooled == value)
            {
                return;
            }
            _isCooled = value;
            CanStartBattle = CheckSelfCanStartBattle(false) == ButterflyFailType.None;
        }
    }

    public float FightCD
    {
        get
        {
            return _fightCD;
        }
        private set
        {
            // Negative remaining time is clamped to 0. For example, with _fightTime 1000 and
            // SystemTime 1003 the value -3 becomes 0, IsCooled turns true, and UpdateFightCD stops
            // recomputing.
            value = Mathf.Max(value, 0);
            if (_fightCD == value)
            {
                return;
            }
            _fightCD = value;
            IsCooled = _fightCD <= 0;
            if (FightCDTickEvent != null)
            {
                FightCDTickEvent();
            }
        }
    }

    public float ProtectCD
    {
        get
        {
            return _protectCD;
        }
        private set
        {
            // Clamped like FightCD. Once it reaches 0, UpdateProtectCD skips further updates until
            // ResButterflyProtectTime sets a new value.
            value = Mathf.Max(value, 0);
            if (_protectCD == value)
            {
                return;
            }
            _protectCD = value;
            if (ProtectCDTickEvent != null)
            {
                ProtectCDTickEvent();
            }
        }
    }

    public bool HasNewDefendInfo
    {
        get { return _hasNewDefendInfo; }
    }

    /// <summary>
    /// With no records this does nothing, and the flag stays as it is. Otherwise it snapshots the
    /// current RobIds into the cache, so later record loads compare against what the player has
    /// already seen.
    /// </summary>
    public void ClearHasNewDefendInfoFlag()
    {
        if (_defendInfos.Count == 0)
        {
            return;
        }
        _hasNewDefendInfo = false;
        SaveButterflyDefendInfos();
        if (OnButterflyDefendNewEvent != null)
        {
            OnButterflyDefendNewEvent();
        }
    }

    public ButterflyInfo ButterFlyInfo
    {
        get { return _butterflyInfo; }
    }

    public List<ButterflyRobRecord> DefendInfos
    {
        get { return _defendInfos; }
    }

    public List<ButterflyOpponentInfo> CurOpponentList
    {
        get { return _opponentList; }
    }

    /// <summary>
    /// True while pool entries remain unshown. This is independent of whether the currently shown
    /// list is empty.
    /// </summary>
    public bool HasOpponents
    {
        get { return this._leftOpponetCount > 0; }
    }

    /// <summary>
    /// Reaching 0 does not flip the open state locally; it asks the server instead. Because of the
    /// equality check, the request goes out only when the value changes to 0, not on every tick
    /// that stays at 0.
    /// </summary>
    public float ServerOpenWaitLeftTime
    {
        get
        {
            return _serverOpenWaitLeftTime;
        }
        private set
        {
            value = Mathf.Max(value, 0);
            if (_serverOpenWaitLeftTime == value)
            {
                return;
            }
            _serverOpenWaitLeftTime = value;
            if (_serverOpenWaitLeftTime == 0)
            {
                //倒计时结束，清空所有对手信息
                ReqIsButterflyOpened();
            }
            if (OpenStateTickEvent != null)
            {
                OpenStateTickEvent();
            }
        }
    }

    /// <summary>
    /// Same pattern as the wait countdown. When the open window runs out, the server is asked for
    /// the new open state.
    /// </summary>
    public float ServerOpenLastLeftTime
    {
        get
        {
            return _serverOpenLastLeftTime;
        }
        private set
        {
            value = Mathf.Max(value, 0);
            if (_serverOpenLastLeftTime == value)
            {
                return;
            }
            _serverOpenLastLeftTime = value;
            if (_serverOpenLastLeftTime == 0)
            {
                //倒计时结束，清空所有对手信息
                ReqIsButterflyOpened();
            }
            if (OpenStateTickEvent != null)
            {
                OpenStateTickEvent();
            }
        }
    }

    public int RobButterflyCount
    {
        get { return _robButterflyCount; }
    }

    /// <summary>
    /// Mirrors the value onto the shared Battle.IsBattleLocked, so other systems see the lock.
    /// CheckSelfCanStartBattle reads both flags.
    /// </summary>
    public bool IsInBattle
    {
        get
        {
            return _isInBattle;
        }
        private set
        {
            if (_isInBattle == value)
            {
                return;
            }

            _isInBattle = value;
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    public OpponentChangedState OpponentChangedState
    {
        get { return _opponentChangedState; }
    }

    public bool CanStartBattle
    {
        get
        {
            return _canStartBattle;
        }
        private set
        {
            if (_canStartBattle == value)
            {
                return;
            }
            _canStartBattle = value;
            if (OnCanStartButterflyChangedEvent != null)
            {
                OnCanStartButterflyChangedEvent();
            }
        }
    }

    #endregion Event & Property

    /// <summary>
    /// Registers Tick on the shared timer manager with unscaled time. The handle is kept so Destroy
    /// can cancel it.
    /// </summary>
    public ButterflyMgr()
    {
        SubscribeEvent();
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 1f, TimeType.Unscaled);
    }

    /// <summary>
    /// Undoes both registrations made in the constructor.
    /// </summary>
    public override void Destroy()
    {
        UnsubscribeEvent();
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    /// <summary>
    /// Each handler attached here is detached in UnsubscribeEvent, so any new subscription has to
    /// be added to both methods.
    /// </summary>
    private void SubscribeEvent()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        Protocol protocol = network.Protocol;
        protocol.OnResStartButterflyMessage += ResStartButterfly;
        protocol.OnResEndButterflyMessage += ResEndButfly;
        protocol.OnResButterflyInfoMessage += ResButterflyInfo;
        protocol.OnResButterflyRobRecordMessage += ResDefenceRecordInfo;
        protocol.OnResButterflyProtectTimeMessage += ResButterflyProtectTime;
        protocol.OnResButterflyOpponentInfoMessage += ResChangeOpponent;
        protocol.OnResButterflyFightNowMessage += ResCleanCd;
        protocol.OnResAddButterflyRobRecordMessage += ResAddDefendInfo;
        protocol.OnResIsButterflyOpenMessage += ResIsButterflyOpened;
        protocol.OnResUpdateButterflyEnemyInfoMessage += ResUpdateButterflyEnemyInfo;
        protocol.OnResButterflyFighterListMessage += ResButterflyFighterList;
        network.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.Battle.OnBattleStartEvent += OnBattleStart;
        gameManager.Battle.OnBattleFinishedEvent += OnBattleFinished;
        gameManager.Battle.OnBattleEndEvent += OnBattleEnd;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameManager.MainPlayer.OnCharacterAttributeChangedEvent += OnCharacterAttributeChanged;
        gameManager.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
        gameManager.CampMgr.OnActivitiesChangeEvent += OnActivitiesChange;
        gameManager.CampMgr.OnActivityChangeEvent += OnActivityChange;
    }

    /// <summary>
    /// Each singleton is null-checked before its handlers are detached.
    /// </summary>
    private void UnsubscribeEvent()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResStartButterflyMessage -= ResStartButterfly;
            protocol.OnResEndButterflyMessage -= ResEndButfly;
            protocol.OnResButterflyRobRecordMessage -= ResDefenceRecordInfo;
            protocol.OnResButterflyProtectTimeMessage -= ResButterflyProtectTime;
            protocol.OnResButterflyOpponentInfoMessage -= ResChangeOpponent;
            protocol.OnResButterflyFightNowMessage -= ResCleanCd;
            protocol.OnResButterflyInfoMessage -= ResButterflyInfo;
            protocol.OnResAddButterflyRobRecordMessage -= ResAddDefendInfo;
            protocol.OnResIsButterflyOpenMessage -= ResIsButterflyOpened;
            protocol.OnResUpdateButterflyEnemyInfoMessage -= ResUpdateButterflyEnemyInfo;
            protocol.OnResButterflyFighterListMessage -= ResButterflyFighterList;
            network.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            BattleMgr battle = gameManager.Battle;
            battle.OnBattleStartEvent -= OnBattleStart;
            battle.OnBattleFinishedEvent -= OnBattleFinished;
            battle.OnBattleEndEvent -= OnBattleEnd;

            MainPlayer mainPlayer = gameManager.MainPlayer;
            mainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            mainPlayer.OnCharacterAttributeChangedEvent -= OnCharacterAttributeChanged;
            gameManager.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
            gameManager.CampMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
            gameManager.CampMgr.OnActivityChangeEvent -= OnActivityChange;
        }
    }

    #region Logic

    /// <summary>
    /// Sets the full count at multiplier 1 and loads the cache file before any server info arrives.
    /// That way InitButtflyCacheByPlayerId can find the player's saved entry.
    /// </summary>
    public override void Init()
    {
        _graduateMaxCount = ButterflySetting.MaxNumer;
		LoadLocalCache();
    }

    /// <summary>
    /// On a fresh login, per-account state is reset by writing the fields directly. No setter runs,
    /// so no events fire and CanStartBattle keeps its old value.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (isInit)
        {
            _defendInfos.Clear();
            _hasNewDefendInfo = false;
            _defendUpdateSecond = 0f;

            _selfCharacterList.Clear();
            _fightAbility = 0f;
            _opponentInfos = null;
            _opponentList.Clear();
            _selectedOpponent = null;
            _leftOpponetCount = 0;
            _butterflyCacheInfo = null;

            _isServerOpened = false;
            _isSystemOpened = false;
        }
    }

    /// <summary>
    /// Clears any leftover battle lock, then replays a level change with delta 0. An
    /// already-eligible player thereby unlocks the system and sends the initial team and open-state
    /// requests.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (isInit)
        {
            IsInBattle = false;
            OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
        }
    }

    /// <summary>
    /// Updates the open-window countdowns first, then the fight cooldown and the protection time.
    /// The defence records are aged only once more than ONE_MINUTE of unscaled time has passed
    /// since the last bump.
    /// </summary>
    private void Tick()
    {
        UpdateServerOpenWaitAndLastTime();
        UpdateFightCD();
        UpdateProtectCD();
        if (Time.unscaledTime - _defendUpdateSecond > ONE_MINUTE)
        {
            _defendUpdateSecond = Time.unscaledTime;
            UpdateDefenceRecordUpdateTime();
        }
    }

    /// <summary>
    /// Adds one to every record's FightTime per elapsed minute of unscaled time, and raises the
    /// tick event only when there are records.
    /// </summary>
    private void UpdateDefenceRecordUpdateTime()
    {
        if (_defendInfos.Count == 0)
        {
            return;
        }
        for (int i = 0; i < _defendInfos.Count; i++)
        {
            _defendInfos[i].FightTime++;
        }
        if (DefenceRecordUpdateTimeTickEvent != null)
        {
            DefenceRecordUpdateTimeTickEvent();
        }
    }

    /// <summary>
    /// Each countdown is recomputed only while it is positive. Once it hits 0, its setter asks the
    /// server for the open state, and the countdown stays at 0 until ResIsButterflyOpened sets a
    /// new value.
    /// </summary>
    private void UpdateServerOpenWaitAndLastTime()
    {
        if (ServerOpenWaitLeftTime > 0)
        {
            ServerOpenWaitLeftTime = _serverOpenWaitTime - Singleton<TimeManager>.Instance.SystemTime;
        }
        if (ServerOpenLastLeftTime > 0)
        {
            ServerOpenLastLeftTime = _serverOpenLastTime - Singleton<TimeManager>.Instance.SystemTime;
        }
    }

    private void UpdateFightCD()
    {
        if (IsCooled)
        {
            return;
        }
        FightCD = _fightTime - Singleton<TimeManager>.Instance.SystemTime;
    }

    private void UpdateProtectCD()
    {
        if (ProtectCD == 0)
        {
            return;
        }
        ProtectCD = _protectTime - Singleton<TimeManager>.Instance.SystemTime;
    }

    private void ReqIsButterflyOpened()
    {
        ReqIsButterflyOpenMessage reqMsg = new ReqIsButterflyOpenMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg, false);
    }

    /// <summary>
    /// Turns the relative CdTime into an absolute deadline. For example, CdTime 300 at SystemTime
    /// 10000 gives _fightTime 10300 and FightCD 300, and IsCooled becomes false until the ticks
    /// count down to 0. It also selects the player's cache entry, which the record and team code
    /// needs.
    /// </summary>
    private void ResButterflyInfo(Message msg)
    {
        ResButterflyInfoMessage resMsg = msg as ResButterflyInfoMessage;
        _butterflyInfo = resMsg.ButterflyInfo;
        _fightTime = _butterflyInfo.CdTime + Singleton<TimeManager>.Instance.SystemTime;
        FightCD = _butterflyInfo.CdTime;
        InitButtflyCacheByPlayerId();
        if (OnButterflyInfoChangedEvent != null)
        {
            OnButterflyInfoChangedEvent(ButterflyInfoType.Base);
        }
    }

    /// <summary>
    /// IsOpen 1 means open. Only the matching deadline is kept: closed with WaitSeconds 600 at
    /// SystemTime 5000 gives _serverOpenWaitTime 5600 and a countdown of 600. IsServerOpened is set
    /// last, so the countdowns are already current when listeners react.
    /// </summary>
    private void ResIsButterflyOpened(Message msg)
    {
        ResIsButterflyOpenMessage resMsg = (ResIsButterflyOpenMessage)msg;
        bool isOpen = (resMsg.IsOpen == 1);
        float systemTime = Singleton<TimeManager>.Instance.SystemTime;
        _serverOpenWaitTime = isOpen ? 0 : (resMsg.WaitSeconds + systemTime);
        ServerOpenWaitLeftTime = resMsg.WaitSeconds;
        _serverOpenLastTime = isOpen ? (resMsg.LastSeconds + systemTime) : 0;
        ServerOpenLastLeftTime = resMsg.LastSeconds;
        IsServerOpened = isOpen;
    }

    /// <summary>
    /// An empty saved team from the server falls back to the first unlocked characters, up to
    /// MAX_CHARACTER_COUNT of them.
    /// </summary>
    private void ResButterflyFighterList(Message msg)
    {
        ResArenaFighterListMessage resMsg = (ResArenaFighterListMessage)msg;
        List<int> characterList = resMsg.GetFighterList();
        FightingCharacterList = characterList.Count > 0 ? characterList : InitFightCharacterList();
    }

    /// <summary>
    /// Compares the new data with the current selection and returns early when nothing changed.
    /// Otherwise it swaps the entry with the old selection's PlayerId in both the pool and the
    /// shown page, then reselects it, which rebuilds the fight group and raises the change event.
    /// </summary>
    private void ResUpdateButterflyEnemyInfo(Message msg)
    {
        ResUpdateButterflyEnemyInfoMessage resMsg = (ResUpdateButterflyEnemyInfoMessage)msg;
        ButterflyOpponentInfo opponentInfo = resMsg.OpponentInfo;

        //Check Fight Character Change
        _opponentChangedState = ArenaMgr.GetOpponentChangedState(CurOpponentInfo.PlayerId, opponentInfo.PlayerId, CurOpponentInfo.GetOppoCharacterInfos(), opponentInfo.GetOppoCharacterInfos());
        if (_opponentChangedState == OpponentChangedState.None)
        {
            return;
        }

        //Update Opponent
        int i = 0;
        for (i = 0; i < _opponentInfos.Count; i++)
        {
            if (_opponentInfos[i].PlayerId == CurOpponentInfo.PlayerId)
            {
                _opponentInfos[i] = opponentInfo;
                break;
            }
        }
        for (i = 0; i < _opponentList.Count; i++)
        {
            if (_opponentList[i].PlayerId == CurOpponentInfo.PlayerId)
            {
                _opponentList[i] = opponentInfo;
                break;
            }
        }
        CurOpponentInfo = opponentInfo;
    }

    /// <summary>
    /// Pages backward from the end of the pool. For example, with 7 opponents: start 0 shows 0–2
    /// and leaves 4, start 3 shows 3–5 and leaves 1, start 6 shows only 6 and leaves 0. The next
    /// call then requests a new pool.
    /// </summary>
    public void RefreshOpponentList()
    {
        if (!_isSystemOpened)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Butterfly System is not Open");
            }
            return;
        }
        if (!IsServerOpened)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Butterfly Activity is not Open");
            }
            return;
        }
        if (_leftOpponetCount <= 0)
        {
            ReqOpponentList();
            return;
        }
        int pickCount = Mathf.Min(_leftOpponetCount, OPPONENT_LIST_COUNT);
        int startIndex = _opponentInfos.Count - _leftOpponetCount;
        _leftOpponetCount -= pickCount;
        _opponentList.Clear();
        // The loop always runs OPPONENT_LIST_COUNT times but skips indices at or beyond pickCount,
        // so a short final page adds fewer entries.
        for (int i = 0; i < OPPONENT_LIST_COUNT; i++)
        {
            if (i > pickCount - 1)
            {
                continue;
            }
            _opponentList.Add(_opponentInfos[startIndex + i]);
        }
        if (OnButterflyInfoChangedEvent != null)
        {
            OnButterflyInfoChangedEvent(ButterflyInfoType.OpponentList);
        }
    }

    /// <summary>
    /// Does nothing until a pool has been received. It empties the pool and the page but leaves
    /// _selectedOpponent as it was.
    /// </summary>
    private void ClearOpponentList()
    {
        if (_opponentInfos == null || _opponentList == null)
        {
            return;
        }
        _leftOpponetCount = 0;
        _opponentInfos.Clear();
        _opponentList.Clear();
        if (OnButterflyInfoChangedEvent != null)
        {
            OnButterflyInfoChangedEvent(ButterflyInfoType.OpponentList);
        }
    }

    private void ReqOpponentList()
    {
        ReqChangeButterflyOpponentMessage reqMsg = new ReqChangeButterflyOpponentMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg, false);
    }

    /// <summary>
    /// A nonzero result is reported through the error manager. On success, zeroing FightCD sets
    /// IsCooled, which recomputes CanStartBattle.
    /// </summary>
    private void ResCleanCd(Message msg)
    {
        ResButterflyFightNowMessage resMsg = (ResButterflyFightNowMessage)msg;
        int result = resMsg.Result;
        if (result != 0)
        {
            Singleton<GameManager>.Instance.ErrorMgr.SendErrorEvent(SystemType.Butterfly, (int)ErrorType.Butterfly_ResetTime, 0);
            return;
        }
        _butterflyInfo.CdTime = 0;
        _fightTime = 0;
        FightCD = 0;
    }

    /// <summary>
    /// Replaces the whole pool and shows its first page. An empty pool leaves the shown page
    /// untouched with a count of 0, so the next refresh asks the server again.
    /// </summary>
    private void ResChangeOpponent(Message msg)
    {
        ResButterflyOpponentInfoMessage resMsg = (ResButterflyOpponentInfoMessage)msg;
        _opponentInfos = resMsg.GetButterflyOpponentInfo();
        _leftOpponetCount = _opponentInfos.Count;
        if (_leftOpponetCount <= 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Butterfly opponent list is empty!");
            }
            return;
        }
        RefreshOpponentList();
    }

    /// <summary>
    /// Inserts the record and then sorts, so the list stays ordered by RobId. Only Type 0 records
    /// raise the new-record flag; other types just refresh the list.
    /// </summary>
    private void ResAddDefendInfo(Message msg)
    {
        ResAddButterflyRobRecordMessage resMsg = (ResAddButterflyRobRecordMessage)msg;
        ButterflyRobRecord info = resMsg.ButterflyRobRecord;
        _defendInfos.Insert(0, info);
        _defendInfos.Sort(SortDefendInfo);
        if (DefenceRecordChangedEvent != null)
        {
            DefenceRecordChangedEvent();
        }
        if (info.Type == 0)
        {
            _hasNewDefendInfo = true;
            if (OnButterflyDefendNewEvent != null)
            {
                OnButterflyDefendNewEvent();
            }
        }
    }

    /// <summary>
    /// Orders by RobId from highest to lowest.
    /// </summary>
    private static int SortDefendInfo(ButterflyRobRecord left, ButterflyRobRecord right)
    {
        return left.RobId > right.RobId ? -1 : 1;
    }

    /// <summary>
    /// Replaces the records and restarts the minute aging clock. An unseen Type 0 record is then
    /// detected in one of three ways. With an empty cache, any Type 0 record counts as new. With
    /// equal lengths, records are compared by position; this works because both lists are sorted by
    /// RobId. For example, cache [9,7,5] against [10,9,7], where 10 is Type 0, differs at position
    /// 0. With other lengths, membership in the cache is checked.
    /// </summary>
    private void ResDefenceRecordInfo(Message msg)
    {
        ResButterflyRobRecordMessage resMsg = (ResButterflyRobRecordMessage)msg;
        _defendInfos = resMsg.GetButterflyRobRecord();
        _defendInfos.Sort(SortDefendInfo);
        _defendUpdateSecond = Time.unscaledTime;
        if (DefenceRecordChangedEvent != null)
        {
            DefenceRecordChangedEvent();
        }

        var cachedList = _butterflyCacheInfo.defendInfoList;
        if (cachedList.Count == 0)
        {
            for (int i = 0; i < _defendInfos.Count; i++)
            {
                if (_defendInfos[i].Type == 0)
                {
                    _hasNewDefendInfo = true;
                    break;
                }
            }
        }
        else if (cachedList.Count == _defendInfos.Count)
        {
            for (int i = 0; i < _defendInfos.Count; i++)
            {
                if (_defendInfos[i].Type == 0 && cachedList[i] != _defendInfos[i].RobId)
                {
                    _hasNewDefendInfo = true;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < _defendInfos.Count; i++)
            {
                if (_defendInfos[i].Type == 0 && !cachedList.Contains(_defendInfos[i].RobId))
                {
                    _hasNewDefendInfo = true;
                    break;
                }
            }
        }
        // This handler only ever sets the flag. Clearing it is left to ClearHasNewDefendInfoFlag.
        if (_hasNewDefendInfo && OnButterflyDefendNewEvent != null)
        {
            OnButterflyDefendNewEvent();
        }
    }

    /// <summary>
    /// Converts the relative seconds into an absolute deadline that Tick counts down, as with the
    /// fight cooldown.
    /// </summary>
    private void ResButterflyProtectTime(Message msg)
    {
        ResButterflyProtectTimeMessage resMsg = (ResButterflyProtectTimeMessage)msg;
        int timeInSecond = resMsg.ProtectTimeSeconds;
        _protectTime = timeInSecond + Singleton<TimeManager>.Instance.SystemTime;
        ProtectCD = timeInSecond;
    }

    /// <summary>
    /// Writes only to the in-memory cache entry. The file is updated when Save runs.
    /// </summary>
    private void SaveButterflyDefendInfos()
    {
        List<long> list = _butterflyCacheInfo.defendInfoList;
        list.Clear();
        for (int i = 0; i < _defendInfos.Count; i++)
        {
            list.Add(_defendInfos[i].RobId);
        }
    }

    /// <summary>
    /// Ignored unless a battle started here is running. A Result of 0 means the rob succeeded. This
    /// marks the server half as done and tries to finish.
    /// </summary>
    private void ResEndButfly(Message msg)
    {
        if (!IsInBattle)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Butterfly not in Battle!");
            }
            return;
        }
        ResEndButterflyMessage resMsg = (ResEndButterflyMessage)msg;
        int result = resMsg.Result;
        _isRobSuccess = (result == 0 ? true : false);
        _robButterflyCount = resMsg.RobCount;
        _isButterflyResultConfirmed = true;
        OnFinishedAndConfirmed();
    }

    /// <summary>
    /// Sends the current team and the selected opponent's ID, so an opponent must already be
    /// selected.
    /// </summary>
    private void ReqStartButterfly()
    {
        ReqStartButterflyMessage reqMsg = new ReqStartButterflyMessage();
        reqMsg.SetCharacterIds(_selfCharacterList);
        reqMsg.EnemyPlayerId = _selectedOpponent.PlayerId;
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg, false);
    }

    /// <summary>
    /// On failure, the battle lock is released and the code is reported. For opponent-side
    /// failures, the next page of opponents is shown. On success, IsInBattle takes the value
    /// returned by StartBattle, so a failed local start also releases the lock.
    /// </summary>
    private void ResStartButterfly(Message msg)
    {
        ResStartButterflyMessage resMsg = (ResStartButterflyMessage)msg;
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (resMsg.Result != 0)
        {
            IsInBattle = false;
            gameManager.ErrorMgr.SendErrorEvent(SystemType.Butterfly, (int)ErrorType.Butterfly_Start, resMsg.Result);
            ServerStartButterflyResult result = (ServerStartButterflyResult)resMsg.Result;
            if (result == ServerStartButterflyResult.OpponentHasNoButterfly || result == ServerStartButterflyResult.OpponentGraduated || result == ServerStartButterflyResult.OpponentProtected)
            {
                RefreshOpponentList();
            }
            return;
        }
        var setting = ButterflySetting;
        IsInBattle = gameManager.Battle.StartBattle(BattleSystemType.Butterfly, setting.UseLevel, _selfCharacterList, setting.TimeLimit, (List<CharacterExtra>)null, int.MaxValue);
        // Clears the server-result half again right after the local battle starts.
        _isButterflyResultConfirmed = false;
    }

    /// <summary>
    /// Releases the lock that StartBattle set when the start request times out with no reply.
    /// </summary>
    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        if (lockMsgInfo.MsgType == typeof(ReqStartButterflyMessage))
        {
            IsInBattle = false;
        }
    }

    /// <summary>
    /// Releases the lock only for battles this class started, and resets the opponent comparison
    /// state.
    /// </summary>
    private void OnBattleEnd()
    {
        if (!IsInBattle)
        {
            return;
        }
        IsInBattle = false;
        _opponentChangedState = OpponentChangedState.None;
    }

    /// <summary>
    /// The local outcome is ignored because success comes from the server's end message. This only
    /// marks the local half as done.
    /// </summary>
    private void OnBattleFinished(bool isSuccess)
    {
        if (!IsInBattle)
        {
            return;
        }
        _isBattleFinish = true;
        OnFinishedAndConfirmed();
    }

    /// <summary>
    /// Called from both halves, so it fires only on whichever arrives second, in either order. For
    /// example, if the server result comes first, this returns, and the later battle-finished call
    /// fires the event.
    /// </summary>
    private void OnFinishedAndConfirmed()
    {
        if (!_isButterflyResultConfirmed || !_isBattleFinish)
        {
            return;
        }
        if (ButterflyFinishedEvent != null)
        {
            ButterflyFinishedEvent(_isRobSuccess);
        }
    }

    /// <summary>
    /// Only for battles this class started. A failed local start clears the lock.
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
    /// Searches only the shown page, not the whole pool, and returns null when the ID is absent.
    /// </summary>
    ButterflyOpponentInfo GetCurOpponentInfo(long playerId)
    {
        for (int index = 0; index < _opponentList.Count; index++)
        {
            ButterflyOpponentInfo info = _opponentList[index];
            if (info.PlayerId == playerId)
            {
                return info;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't Find ButterflyOpponent:{0}", playerId));
        }
        return null;
    }

    /// <summary>
    /// The opponent must be on the shown page and also in the current pool. Selecting it rebuilds
    /// the fight group through the CurOpponentInfo setter.
    /// </summary>
    public bool SelectOpponent(long playerId)
    {
        ButterflyOpponentInfo opponentInfo = GetCurOpponentInfo(playerId);
        if (opponentInfo == null)
        {
            return false;
        }
        if (!_opponentInfos.Contains(opponentInfo))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Invalid oppent!");
            }
            return false;
        }

        CurOpponentInfo = opponentInfo;
        return true;
    }

    /// <summary>
    /// Existing FighterMin objects are reused in place, and new ones are appended only when the
    /// opponent has more characters than before. Only the first assist skill is used; with none,
    /// the fighter gets skill ID and level 0.
    /// </summary>
    private void UpdateFightGroup()
    {
        var characters = _selectedOpponent.GetOppoCharacterInfos();
        var fighterList = _opponetFightGroup.FighterList;
        if (fighterList.Count > characters.Count)
        {
            //wave source是共享的
            fighterList.Clear();
        }

        FighterMin fighter;
        for (int i = 0; i < characters.Count; i++)
        {
            if (i < fighterList.Count)
            {
                fighter = fighterList[i];
            }
            else
            {
                fighter = new FighterMin();
                fighterList.Add(fighter);
            }

            var info = characters[i];
            var skillInfos = info.GetAssistSkills();
            int skillId = 0;
            int skillLevel = 0;
            if (skillInfos.Count == 0)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("SoulSkillList is empty.");
                }
            }
            else
            {
                skillId = skillInfos[0].SkillId;
                skillLevel = skillInfos[0].SkillLevel;
            }
            fighter.Set(info.CharacterId, info.CharacterStageLevel, info.GrowthLevel, info.Fighting, skillId, skillLevel);
            fighterList[i] = fighter;
        }
        _opponetFightGroup.SetFigherInfo(_selectedOpponent.PlayerLevel, _selectedOpponent.PlayerName, _selectedOpponent.SkeletonStage);
        _opponetFightGroup.SetSoulResonanceList(_selectedOpponent.GetResonanceSkills());
    }

    /// <summary>
    /// Requires a selected opponent, since its ID is read first. The lock is set before the request
    /// goes out, so repeated calls return InBattle, and both completion halves are reset for the
    /// new battle.
    /// </summary>
    public ButterflyFailType StartBattle()
    {
        ButterflyFailType ret = CheckCanStartBattle(_selectedOpponent.PlayerId);
        if (ret == ButterflyFailType.None && !IsValidCharacterList(_selfCharacterList))
        {
            ret = ButterflyFailType.InvalidFightList;
        }
        if (ret == ButterflyFailType.None)
        {
            IsInBattle = true;
            this._isBattleFinish = false;
            _isButterflyResultConfirmed = false;
            ReqStartButterfly();
        }
        return ret;
    }

    private void ReqFighterList()
    {
        ReqButterflyFighterListMessage msg = new ReqButterflyFighterListMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// Checks the Soul cost locally and returns true once the request is sent. The cooldown is
    /// actually cleared only when ResCleanCd reports success.
    /// </summary>
    public bool ReqClearCDTime()
    {
        int playerSoul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        if (ButterflySetting.ClearCDCost > playerSoul)
        {
            return false;
        }
        ReqButterflyFightNowMessage msg = new ReqButterflyFightNowMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
        return true;
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        // Opens the hunt once the player reaches its level (OnStart calls this for the level at login).
        if (_isSystemOpened || attType != PlayerAttributeType.Level)
        {
            return;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager.MainPlayer.PlayerInfo.PlayerLevel < ButterflySetting.RequireLevel)
        {
            return;
        }
        // Marks the system unlocked, then requests the saved team and the open state. The
        // open-state response can then load opponents.
        _isSystemOpened = true;
        gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Butterfly, true);
        ReqFighterList();
        ReqIsButterflyOpened();
    }

    /// <summary>
    /// The clear-cooldown option follows whether the VIP privilege is active. Listeners are
    /// notified only on a change.
    /// </summary>
    private void OnVipPrivilegeChange()
    {
        PrivilegeInfo vipInfo = Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.ButterflyRefreshCD);
        CanClearCD = vipInfo.IsFunctionOpen();
    }

    public bool CanClearCD
    {
        get { return _canClearCD; }
        private set
        {
            if (_canClearCD == value)
            {
                return;
            }
            _canClearCD = value;
            if (OnCanClearCDStateChangedEvent != null)
            {
                OnCanClearCDStateChangedEvent();
            }
        }
    }

    /// <summary>
    /// Fight ability is recomputed only when the changed character is in the team.
    /// </summary>
    private void OnCharacterAttributeChanged(Character character, int changeType)
    {
        if (!_selfCharacterList.Contains(character.Info.CharId))
        {
            return;
        }
        UpdateFightAbility();
    }

    public bool IsButterflyOpen
    {
        get { return _isSystemOpened; }
    }

    /// <summary>
    /// A missing or empty cache file gives an empty dictionary, so later lookups simply create new
    /// entries.
    /// </summary>
    private void LoadLocalCache()
    {
        string json = ResourceManager.LoadTextFile("Cache/ButterflyCache", ".txt");
        if (!string.IsNullOrEmpty(json))
        {
            _butterflyInfoDict = JsonConvert.DeserializeObject<Dictionary<long, ButterflyCacheInfo>>(json);
        }
        else
        {
            _butterflyInfoDict = new Dictionary<long, ButterflyCacheInfo>();
        }
    }

    /// <summary>
    /// 每个账号的防守编队，反击列表缓存
    /// </summary>
    private void InitButtflyCacheByPlayerId()
    {
        // Creates and registers an empty entry on first use, so later writes to the entry never
        // need a missing-key check.
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        if (!_butterflyInfoDict.TryGetValue(playerId, out _butterflyCacheInfo))
        {
            _butterflyCacheInfo = new ButterflyCacheInfo();
            _butterflyInfoDict.Add(playerId, _butterflyCacheInfo);
        }
    }

    /// <summary>
    /// Nothing is written until the system is unlocked for this player. The file is overwritten
    /// with every player's entries.
    /// </summary>
    public override void Save()
    {
        if (!_isSystemOpened || _butterflyInfoDict == null)
        {
            return;
        }
        string json = JsonConvert.SerializeObject(_butterflyInfoDict, Formatting.None);
        ResourceManager.SaveTextFile("Cache/ButterflyCache", json, ".txt");
    }

    /// <summary>
    /// 能否开始蝴蝶战斗
    /// </summary>
    /// <param name="opponentId"></param>
    /// <returns></returns>
    public ButterflyFailType CheckCanStartBattle(long opponentId)
    {
        // Player-side checks run first, and the opponent is checked only when they all pass.
        ButterflyFailType ret = CheckSelfCanStartBattle();
        if (ret != ButterflyFailType.None)
        {
            return ret;
        }
        return IsOpponentCanRob(opponentId);
    }

    /// <summary>
    /// Checks run in a fixed order: level unlock, the optional battle locks, the full count, the
    /// cooldown, then the open window. The first one that fails decides the result.
    /// </summary>
    private ButterflyFailType CheckSelfCanStartBattle(bool checkInBattle = true)
    {
        if (!_isSystemOpened)
        {
            return ButterflyFailType.SystemLocked;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (checkInBattle)
        {
            if (gameManager.Battle.IsBattleLocked)
            {
                return ButterflyFailType.InBattle;
            }
            if (IsInBattle)
            {
                return ButterflyFailType.InBattle;
            }
        }

        int curButterflyCount = gameManager.MainPlayer.PlayerInfo.ButterflyCount;
        if (curButterflyCount >= _graduateMaxCount)
        {
            return ButterflyFailType.Graduated;
        }

        if (!IsCooled)
        {
            return ButterflyFailType.Cooling;
        }

        if (!IsServerOpened)
        {
            return ButterflyFailType.InvalidTime;
        }

        return ButterflyFailType.None;
    }

    /// <summary>
    /// The opponent must be on the shown page and hold more than MinNumber but fewer than
    /// _graduateMaxCount butterflies. For example, with MinNumber 10 and a maximum of 100, a count
    /// of 10 or 100 fails and 11 through 99 pass.
    /// </summary>
    public ButterflyFailType IsOpponentCanRob(long opponentId)
    {
        ButterflyOpponentInfo opponentInfo = GetCurOpponentInfo(opponentId);
        if (opponentInfo == null)
        {
            return ButterflyFailType.InvalidOpponent;
        }

        var setting = Singleton<ConfigManager>.Instance.ButterflySetting.GetConfigById(1);
        if (opponentInfo.ButterflyCount <= setting.MinNumber)
        {
            return ButterflyFailType.OpponentHasNoButterfly;
        }

        if (opponentInfo.ButterflyCount >= _graduateMaxCount)
        {
            return ButterflyFailType.OpponentGraduated;
        }
        return ButterflyFailType.None;
    }

    /// <summary>
    /// Sums the current FightAbility of every team member from the player's character data and
    /// raises the change event.
    /// </summary>
    private void UpdateFightAbility()
    {
        _fightAbility = 0;
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        for (int i = 0; i < _selfCharacterList.Count; i++)
        {
            int charId = _selfCharacterList[i];
            Character character = mainPlayer.GetCharacterById(charId);
            _fightAbility += character.FightAbility;
        }
        if (OnFightCharacterChangedEvent != null)
        {
            OnFightCharacterChangedEvent();
        }
    }

    /// <summary>
    /// Takes unlocked characters in CharacterList order, stopping at MAX_CHARACTER_COUNT. With
    /// fewer unlocked characters, the list is shorter and IsValidCharacterList rejects it.
    /// </summary>
    private List<int> InitFightCharacterList()
    {
        List<int> list = new List<int>();
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        List<Character> characters = mainPlayer.CharacterList;
        for (int i = 0; i < characters.Count; i++)
        {
            Character c = characters[i];
            if (!c.IsUnlocked)
            {
                continue;
            }
            list.Add(c.Info.CharId);
            if (list.Count >= MAX_CHARACTER_COUNT)
            {
                break;
            }
        }
        return list;
    }

    private bool IsValidCharacterList(List<int> list)
    {
        // A team is valid only when it has exactly MAX_CHARACTER_COUNT entries.
        return list != null && list.Count == MAX_CHARACTER_COUNT;
    }

    // 战斗队伍
    public List<int> FightingCharacterList
    {
        // Returns the live list, not a copy.
        get
        {
            return _selfCharacterList;
        }
        // Copies the values into the existing list and recomputes the ability. Only a complete
        // team is stored in the player's cache entry.
        set
        {
            _selfCharacterList.Clear();
            _selfCharacterList.AddRange(value);
            UpdateFightAbility();
            if (IsValidCharacterList(value))
            {
                _butterflyCacheInfo.fightCharacter.Clear();
                _butterflyCacheInfo.fightCharacter.AddRange(_selfCharacterList);
            }
        }
    }

    public float FightAbility
    {
        get { return _fightAbility; }
    }

    public ButterflyOpponentInfo CurOpponentInfo
    {
        get
        {
            return _selectedOpponent;
        }
        // Null is ignored, so the selection can only move to another opponent, never back to none.
        private set
        {
            if (value == null)
            {
                return;
            }
            _selectedOpponent = value;
            UpdateFightGroup();
            if (OnCurOpponentChangedEvent != null)
            {
                OnCurOpponentChangedEvent();
            }
        }
    }

    public FighterGroup OpponetFightGroup
    {
        get { return _opponetFightGroup; }
    }

    /// <summary>
    /// Sums the Fighting values; a null list gives 0.
    /// </summary>
    public static int GetFightAbility(List<ArenaFightCharacterInfo> characterInfos)
    {
        if (characterInfos == null)
        {
            return 0;
        }
        int ret = 0;
        for (int index = 0; index < characterInfos.Count; index++)
        {
            ret += characterInfos[index].Fighting;
        }
        return ret;
    }

    public int GraduateMaxCount
    {
        get { return _graduateMaxCount; }
    }

    private void OnActivitiesChange()
    {
        UpdateInitialCountMultiply();
        UpdateGraduteCountMultiply();
    }

    /// <summary>
    /// Only activity changes of the butterfly count type refresh the multipliers.
    /// </summary>
    private void OnActivityChange(CampType type)
    {
        if (type == CampType.ButterflyCount)
        {
            UpdateInitialCountMultiply();
            UpdateGraduteCountMultiply();
        }
    }

    /// <summary>
    /// Parameter index 0 is the initial-count multiplier. The value -1 means the activity is not
    /// open and gives 1.
    /// </summary>
    private void UpdateInitialCountMultiply()
    {
        int multiple = Singleton<GameManager>.Instance.CampMgr.GetOpenedSystemParam(CampType.ButterflyCount, 0);
        int newMultiply = multiple != -1 ? multiple : 1;
        if (newMultiply != _initialCountMultiply)
        {
            _initialCountMultiply = newMultiply;
            if (OnButterflyInitialCountMultiplyEvent != null)
            {
                OnButterflyInitialCountMultiplyEvent();
            }
        }
    }

    /// <summary>
    /// Parameter index 1 scales the full count. For example, MaxNumer 50 with a multiplier of 2
    /// gives _graduateMaxCount 100, and -1 falls back to 1.
    /// </summary>
    private void UpdateGraduteCountMultiply()
    {
        int multiple = Singleton<GameManager>.Instance.CampMgr.GetOpenedSystemParam(CampType.ButterflyCount, 1);
        int newMultiply = multiple != -1 ? multiple : 1;
        if (newMultiply != _graduateCountMultiply)
        {
            _graduateCountMultiply = newMultiply;
            _graduateMaxCount = ButterflySetting.MaxNumer * _graduateCountMultiply;
            if (OnButterflyGraduateCountMultiplyEvent != null)
            {
                OnButterflyGraduateCountMultiplyEvent();
            }
        }
    }

    public int InitialCountMultiply
    {
        get { return _initialCountMultiply; }
    }

    public int GraduateCountMultiply
    {
        get { return _graduateCountMultiply; }
    }

    #endregion Logic
}
