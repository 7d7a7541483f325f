using System;
using System.Collections.Generic;

using UnityEngine;

public class GangBattleMgr : GameSystem
{
    /// <summary>
    /// Exact number of characters an entry must contain; CanApply, CanUpdateApplyInfo and
    /// IsValidCharacterList all test Count for equality, so two or four characters are both
    /// rejected.
    /// </summary>
    public const int MAX_CHARACTER_COUNT = 3;

    /// <summary>
    /// Results of CanApply, checked in the order shown there, with the first failing check
    /// returned; a locked system reports SystemLocked even if the player has already applied.
    /// </summary>
    public enum ApplyResult
    {
        Success=0,
        SystemLocked=1,
        NotOpen=2,
        PeriodInvalid=3,
        CharacterNotEnough=4,
        AlreadyApply=5,
    }

    /// <summary>
    /// Same checks as ApplyResult except the last one is inverted: updating an entry requires that
    /// the player has already applied.
    /// </summary>
    public enum UpdateApplyResult
    {
        Success = 0,
        SystemLocked = 1,
        NotOpen = 2,
        PeriodInvalid = 3,
        CharacterNotEnough = 4,
        NotApply = 5,
    }

    /// <summary>
    /// Server integers are cast straight into this enum in ResGangBattleInfo and
    /// ResGangBattleWinOrLost, so the numeric values must match the server's.
    /// </summary>
    public enum GangBattleResult
    {
        Failed=0,
        Win =1,
        NoResult=2
    }

    /// <summary>
    /// Cast directly from the server's period number, so the values must match the server. The
    /// BattlePeriod setter reacts specially to Finish→Apply and Prepare→Fight.
    /// </summary>
    public enum Period
    {
        Apply = 0,
        Prepare=1,
        Fight =2,
        Finish = 3,
    }

    /// <summary>
    /// NoError is an alias with the same value as Success, so comparing against either gives the
    /// same answer.
    /// </summary>
    public enum StartGangBattleResult
    {
        Success = 0,
        SystemLocked =1,
        NotOpen=2,
        NotApply = 3,
        PeriodInvalid=4,
        ExceedMaxFightTimes=5,
        InGangBattleIgnored = 6,
        InvalidOpponent=7,
        IsLuckyGang=8,
        GangApplyFailed = 9,
        NoError = Success,
    }

    //服务器端数据或者派生数据，一般来说视图仅只读

    //number Entry
    private int _fightTimes;

    /// <summary>
    /// Changed only by OnGangLevelChange, which can only set it to true, and by
    /// ClearGangBattleInfo, which resets it; every request and Can* check gates on it.
    /// </summary>
    private bool _isSystemUnlock;
    /// <summary>
    /// Server open flag, written through IsOpen by ResGangBattleOpenFlag and forced to true by
    /// ResGangBattleInfo.
    /// </summary>
    private bool _isOpen;
    /// <summary>
    /// End time on the TimeManager.SystemTime clock: the server's LastTime divided by 1000, added
    /// to SystemTime in UpdateOverLeftTime. Tick subtracts the current time from it.
    /// </summary>
    private float _overTime;
    /// <summary>
    /// Written directly by UpdateOverLeftTime and ClearGangBattleBasicInfo, bypassing the clamping
    /// setter and its event; only Tick goes through OverLeftTime.
    /// </summary>
    private float _overLeftTime;
    /// <summary>
    /// Handle of the running countdown; ClearTimer cancels it before any new timer is added, so at
    /// most one Tick timer belongs to this manager.
    /// </summary>
    private TimerEvent _timerEvent;

    /// <summary>
    /// Mutable struct kept as a field so handlers can assign its members in place; the public
    /// getter hands out a copy.
    /// </summary>
    private GangBattleBaseInfo _selfGangBaseInfo;
    /// <summary>
    /// Filled by ResGangBattleOpponentFightersInfo, with score also updated by
    /// ResGangBattleEnemyScore.
    /// </summary>
    private OpponentGangBattleBaseInfo _opponentGangBaseInfo;

    private Period _battlePeriod;
    private bool _isApplyed;
    private float _playerFightAbility;
    /// <summary>
    /// Number of own-gang applicants, taken from the applicant list count or from
    /// ResGangBattleSelfApplyedCount, whichever arrives last.
    /// </summary>
    private int _applyedNum;

    /// <summary>
    /// Mirrored into Battle.IsBattleLocked by its setter, so it also blocks battles started
    /// elsewhere while a gang battle is pending or running.
    /// </summary>
    private bool _isInBattle;
    /// <summary>
    /// Holds the local battle result or the server result, whichever handler wrote last.
    /// </summary>
    private bool _isGangBattleSuccess;
    /// <summary>
    /// Set by ResEndGangBattle; together with _isGangBattleFinished it gates
    /// GangBattleFinishedEvent, and both are reset in StartGangBattle.
    /// </summary>
    private bool _isResultConfirmed;
    private bool _isGangBattleFinished;
    /// <summary>
    /// Derived flag; only UpdateCanApplyOrFightState and ClearGangBattleBasicInfo write it.
    /// </summary>
    private bool _canApplyOrFight;

    //List Entry
    private List<int> _soulResonanceIds = new List<int>();

    /// <summary>
    /// Chosen character ids: they are sent in apply and update requests, passed to StartBattle, and
    /// summed into PlayerFightAbility.
    /// </summary>
    private List<int> _applyCharacterList = new List<int>();
    /// <summary>
    /// Own-gang applicants sorted by SortGangBattleFighterInfo. ResGangBattleApplyedInfos replaces
    /// the whole list, so a reference taken from ApplyedInfos earlier keeps pointing at the old
    /// list.
    /// </summary>
    private List<GangBattleFighterInfo> _applyedInfos = new List<GangBattleFighterInfo>();
    private List<GangBattleFighterInfo> _oppoApplyedInfos = new List<GangBattleFighterInfo>();
    /// <summary>
    /// Candidate opponents for the Fight period; SelectOpponent and IsValidOpponent look players up
    /// here by PlayerId.
    /// </summary>
    private List<ArenaOpponentInfo> _opponentInfos = new List<ArenaOpponentInfo>();

    //当前选中的
    private ArenaOpponentInfo _selectedOpponent;

    //complex Entry
    private FighterGroup _opponetFightGroup = new FighterGroup(FighterGroupType.Enemy);

    /// <summary>
    /// Only score and the three flags are stored; the name, flag and level properties read the
    /// login and gang managers on every access, so even a copy returns current values.
    /// </summary>
    public struct GangBattleBaseInfo
    {
        public int score;
        public bool isLuckyGang;
        public bool isGangApplySuccess;
        public GangBattleResult battleResult;

        /// <summary>
        /// NoResult is the neutral value here; the struct's default of 0 would mean Failed.
        /// </summary>
        public void Clear()
        {
            score = 0;
            isLuckyGang = false;
            isGangApplySuccess = false;
            battleResult = GangBattleResult.NoResult;
        }

        public string ServerName
        {
            get
            {
                return Singleton<LoginManager>.Instance.CurServer.name;
            }
        }

        public string GangName
        {
            get
            {
                return Singleton<GameManager>.Instance.GangMgr.GangDetail.Info.Name;
            }
        }

        public int GangFlag
        {
            get
            {
                return Singleton<GameManager>.Instance.GangMgr.GangDetail.Info.Flag;
            }
        }

        public string LeaderName
        {
            get
            {
                return Singleton<GameManager>.Instance.GangMgr.GangDetail.Info.CaptainName;
            }
        }

        public int GangLevel
        {
            get
            {
                return Singleton<GameManager>.Instance.GangMgr.GangDetail.Info.GangLevel;
            }
        }
    }

    /// <summary>
    /// Every field is stored because the opponent gang is known only through server messages.
    /// </summary>
    public struct OpponentGangBattleBaseInfo
    {
        public string serverName;
        public int gangFlag;
        public string leaderName;
        public string gangName;
        public int gangLevel;
        public int score;

        /// <summary>
        /// Resets strings to String.Empty rather than null, so readers can use them without null
        /// checks.
        /// </summary>
        public void Clear()
        {
            serverName = String.Empty;
            gangFlag = 0;
            leaderName = String.Empty;
            score = 0;
            gangName = String.Empty;
            gangLevel = 0;
        }
    }

    //public member functions
    public GangBattleMgr()
    {
        // Clear runs first so battleResult starts as NoResult instead of the default 0, which is
        // Failed.
        _selfGangBaseInfo.Clear();
        _opponentGangBaseInfo.Clear();

        // Each handler added here is removed in Destroy by constructing an equal delegate;
        // delegates on the same instance and method compare equal, so removal works.
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        Protocol protocol = netWork.Protocol;
        protocol.OnResGangBattleInfoMessage += new MessageEvent.MessageDelegate(ResGangBattleInfo);
        protocol.OnResGangBattleOpenFlagMessage += new MessageEvent.MessageDelegate(ResGangBattleOpenFlag);
        protocol.OnResGangBattlePeriodInfoMessage += new MessageEvent.MessageDelegate(ResGangBattlePeriodInfo);
        protocol.OnResGangBattleApplyMessage += new MessageEvent.MessageDelegate(ResGangBattleApply);
        protocol.OnResGangBattleApplyedInfosMessage += new MessageEvent.MessageDelegate(ResGangBattleApplyedInfos);
        protocol.OnResGangBattlePlayerFightTimeInfoMessage += new MessageEvent.MessageDelegate(ResGangBattlePlayerFightTimeInfo);
        protocol.OnResUpdateBattleFighterInfoMessage += new MessageEvent.MessageDelegate(ResUpdateBattleFighterInfo);
        protocol.OnResGangBattleOppoFightersInfoMessage += new MessageEvent.MessageDelegate(ResGangBattleOpponentFightersInfo);
        protocol.OnResGangBattleOpponentMessage += new MessageEvent.MessageDelegate(ResGangBattleOpponent);
        protocol.OnResStartGangBattleMessage += new MessageEvent.MessageDelegate(ResStartGangBattle);
        protocol.OnResEndGangBattleMessage += new MessageEvent.MessageDelegate(ResEndGangBattle);
        protocol.OnResGangBattleWinOrLostMessage += new MessageEvent.MessageDelegate(ResGangBattleWinOrLost);
        protocol.OnResGangBattleFightTimeInfoMessage += new MessageEvent.MessageDelegate(ResGangBattleFightTimeInfo);
        protocol.OnResGangBattleIsLuckyMessage += new MessageEvent.MessageDelegate(ResGangBattleIsLucky);
        protocol.OnResGangBattleSelfScoreMessage += new MessageEvent.MessageDelegate(ResGangBattleSelfScore);
        protocol.OnResGangBattleEnemyScoreMessage += new MessageEvent.MessageDelegate(ResGangBattleEnemyScore);
        protocol.OnResGangBattleGangApplyMessage += new MessageEvent.MessageDelegate(ResGangBattleGangApplyResult);      
        protocol.OnResGangBattleSelfApplyedCountMessage += new MessageEvent.MessageDelegate(ResGangBattleSelfApplyedCount);
        netWork.OnLockMsgTimeOutEvent += new Callback<LockMsgInfo>(OnLockMsgTimeOut);

        // Requires GameManager and its Battle, GangLevelMgr, GangMgr and MainPlayer to exist when
        // this manager is constructed.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        BattleMgr battleMgr = gameMgr.Battle;
        battleMgr.OnBattleStartEvent += new Callback<bool>(OnBattleStart);
        battleMgr.OnBattleFinishedEvent += new Callback<bool>(OnBattleFinished);
        battleMgr.OnBattleEndEvent += new Callback(OnBattleEnd);

        gameMgr.GangLevelMgr.OnGangLevelChangeEvent += new Callback(OnGangLevelChange);
        gameMgr.GangMgr.OnQuitGangEvent += new Callback<long>(OnQuitGang);
        gameMgr.MainPlayer.OnCharacterAttributeChangedEvent += new Callback<Character, int>(OnCharacterAttributeChanged);
    }

    public event Callback InitEvent;

    public event Callback OpenStateChangedEvent;

    public event Callback ApplyFinishedEvent;

    public event Callback ApplyedInfosChangedEvent;

    public event Callback ApplyedNumChangedEvent;

    public event Callback ApplyedFightTimesChangedEvent;

    public event Callback OpponentApplyedInfosChangedEvent;

    public event Callback OpponentListChangedEvent;

    public event Callback CurOpponentChangedEvent;

    /// <summary>
    /// The bool is _isGangBattleSuccess at the moment both the finished and confirmed flags are
    /// true.
    /// </summary>
    public event Callback<bool> GangBattleFinishedEvent;

    public event Callback PeriodTypeChangedEvent;

    public event Callback GangBattleResultChangedEvent;

    public event Callback GangBattleScoreChangedEvent;

    /// <summary>
    /// Raised by the OverLeftTime setter, that is on each Tick whose clamped value differs from the
    /// stored one.
    /// </summary>
    public event Callback OverTimeUpdateEvent;

    public event Callback CanApplyOrFightStateChangedEvent;

    /// <summary>
    /// Example: ChallengeTimes 5 with _fightTimes 4 gives true; with 5 it gives false.
    /// </summary>
    public bool HasFightTimes
    {
        get
        {
            return _fightTimes < GetGangBattleSetting().ChallengeTimes;
        }
    }

    /// <summary>
    /// Not clamped: if the server reports more fights than ChallengeTimes, the result is negative.
    /// </summary>
    public int LeftFightTimes
    {
        get
        {
            return GetGangBattleSetting().ChallengeTimes - _fightTimes;
        }
    }

    public int FightTimes
    {
        get
        {
            return _fightTimes;
        }

        // Equal values return early, so CanApplyOrFight is recomputed only when the count really
        // changes.
        private set
        {
            if (_fightTimes == value)
            {
                return;
            }
            _fightTimes = value;
            UpdateCanApplyOrFightState();
        }
    }

    public bool CanApplyOrFight
    {
        get
        {
            return _canApplyOrFight;
        }

        // The event fires only on an actual change, so repeated recomputations that give the same
        // answer stay silent.
        private set
        {
            if (_canApplyOrFight == value)
            {
                return;
            }
            _canApplyOrFight = value;
            if (CanApplyOrFightStateChangedEvent != null)
            {
                CanApplyOrFightStateChangedEvent();
            }
        }
    }

    public bool IsOpen
    {
        get
        {
            return _isOpen;
        }

        // The derived flag is recomputed before OpenStateChangedEvent, so listeners already see
        // the updated CanApplyOrFight.
        private set
        {
            if (_isOpen == value)
            {
                return;
            }
            _isOpen = value;
            UpdateCanApplyOrFightState();

            if (OpenStateChangedEvent != null)
            {
                OpenStateChangedEvent();
            }
        }
    }

    /// <summary>
    /// Sum of FightAbility over the chosen characters, recomputed by the ApplyCharacterList setter
    /// and by OnCharacterAttributeChanged.
    /// </summary>
    public float PlayerFightAbility
    {
        get
        {
            return _playerFightAbility;
        }
    }
    
    public int ApplyedNum
    {
        get
        {
            return _applyedNum;
        }

        private set
        {
            if (_applyedNum == value)
            {
                return;
            }
            _applyedNum = value;
            if (ApplyedNumChangedEvent != null)
            {
                ApplyedNumChangedEvent();
            }
        }
    }

    /// <summary>
    /// Returns a copy of the struct; changing the copy does not affect the manager.
    /// </summary>
    public GangBattleBaseInfo SelfGangBaseInfo
    {
        get
        {
            return _selfGangBaseInfo;
        }
    }

    public OpponentGangBattleBaseInfo OpponentGangBaseInfo
    {
        get
        {
            return _opponentGangBaseInfo;
        }
    }

    /// <summary>
    /// One group object that is reused for every selection and refilled by UpdateFighterGroup when
    /// CurOpponentInfo changes.
    /// </summary>
    public FighterGroup OpponetFightGroup
    {
        get
        {
            return _opponetFightGroup;
        }
    }

    public List<ArenaOpponentInfo> OpponentInfos
    {
        get
        {
            return _opponentInfos;
        }
    }

    public bool HasOpponent
    {
        get
        {
            return _opponentInfos.Count > 0;
        }
    }

    public bool HasApplyedInfos
    {
        get
        {
            return _applyedInfos.Count > 0;
        }
    }

    /// <summary>
    /// Copies into the existing list instead of replacing it, so references obtained from the
    /// getter stay valid.
    /// </summary>
    public List<int> SoulResonanceIds
    {
        get
        {
            return _soulResonanceIds;
        }

        set
        {
            _soulResonanceIds.Clear();
            _soulResonanceIds.AddRange(value);
        }
    }

    public List<int> ApplyCharacterList
    {
        get
        {
            return _applyCharacterList;
        }

        // Copies the ids and then recomputes the fight ability; each id must resolve through
        // MainPlayer.GetCharacterById.
        set
        {
            _applyCharacterList.Clear();
            _applyCharacterList.AddRange(value);
            UpdatePlayerFightAbility();
        }
    }

    public List<GangBattleFighterInfo> ApplyedInfos
    {
        get
        {
            return _applyedInfos;
        }
    }

    public List<GangBattleFighterInfo> OppoApplyedInfos
    {
        get
        {
            return _oppoApplyedInfos;
        }
    }

    public bool IsSystemUnlock
    {
        get
        {
            return _isSystemUnlock;
        }
    }

    public bool IsApplyed
    {
        get
        {
            return _isApplyed;
        }

        // ApplyFinishedEvent fires only on the false→true transition; resetting to false raises
        // nothing besides the CanApplyOrFight recomputation.
        private set
        {
            if (_isApplyed == value)
            {
                return;
            }
            _isApplyed = value;
            UpdateCanApplyOrFightState();
            if (_isApplyed)
            {
                //刷新为成功
                if (ApplyFinishedEvent != null)
                {
                    ApplyFinishedEvent();
                }
            }
        }
    }

    public Period BattlePeriod
    {
        get
        {
            return _battlePeriod;
        }

        // The old value is kept so transitions can be detected; setting the same period returns
        // before any side effect.
        private set
        {
            if (_battlePeriod == value)
            {
                return;
            }
            Period oldPeriod = _battlePeriod;
            _battlePeriod = value;

            // A new cycle starting after Finish wipes the previous cycle's data. The wipe sets
            // _canApplyOrFight to false, then UpdateCanApplyOrFightState sees Apply with no entry,
            // sets it to true and raises CanApplyOrFightStateChangedEvent.
            if (_battlePeriod == Period.Apply && oldPeriod == Period.Finish)
            {
                //强制内部重置时间
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Force clear gang battle info!");
                }
                ClearGangBattleBasicInfo();
            }

            // Only the exact Prepare→Fight step fetches opponent fighters; a jump from Apply
            // straight to Fight does not.
            if (_battlePeriod == Period.Fight && oldPeriod == Period.Prepare)
            {
                RequestOpponentApplyedInfos();
            }
            UpdateCanApplyOrFightState();
            if (PeriodTypeChangedEvent != null)
            {
                PeriodTypeChangedEvent();
            }
        }
    }

    public float OverLeftTime
    {
        get
        {
            return _overLeftTime;
        }

        // Negative values clamp to 0. Example: _overTime − SystemTime = −0.4 stores 0 and raises
        // the event once; after that Tick returns early.
        private set
        {
            value = Mathf.Max(0, value);
            if (_overLeftTime == value)
            {
                return;
            }
            _overLeftTime = value;
            if (OverTimeUpdateEvent != null)
            {
                OverTimeUpdateEvent();
            }
        }
    }

    public bool IsGangBattleSuccess
    {
        get
        {
            return _isGangBattleSuccess;
        }
    }

    public bool IsInBattle
    {
        get
        {
            return _isInBattle;
        }
        // Writes Battle.IsBattleLocked on every change, which CanStartGangBattle checks alongside
        // IsInBattle.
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

    /// <summary>
    /// Null checks on the singletons let this run while they are already gone at shutdown.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        if (netWork != null)
        {
            Protocol protocol = netWork.Protocol;
            protocol.OnResGangBattleInfoMessage -= new MessageEvent.MessageDelegate(ResGangBattleInfo);
            protocol.OnResGangBattleOpenFlagMessage -= new MessageEvent.MessageDelegate(ResGangBattleOpenFlag);
            protocol.OnResGangBattleApplyMessage -= new MessageEvent.MessageDelegate(ResGangBattleApply);
            protocol.OnResGangBattleApplyedInfosMessage -= new MessageEvent.MessageDelegate(ResGangBattleApplyedInfos);
            protocol.OnResGangBattlePeriodInfoMessage -= new MessageEvent.MessageDelegate(ResGangBattlePeriodInfo);
            protocol.OnResGangBattlePlayerFightTimeInfoMessage -= new MessageEvent.MessageDelegate(ResGangBattlePlayerFightTimeInfo);
            protocol.OnResUpdateBattleFighterInfoMessage -= new MessageEvent.MessageDelegate(ResUpdateBattleFighterInfo);
            protocol.OnResGangBattleOppoFightersInfoMessage -= new MessageEvent.MessageDelegate(ResGangBattleOpponentFightersInfo);
            protocol.OnResGangBattleOpponentMessage -= new MessageEvent.MessageDelegate(ResGangBattleOpponent);
            protocol.OnResStartGangBattleMessage -= new MessageEvent.MessageDelegate(ResStartGangBattle);
            protocol.OnResEndGangBattleMessage -= new MessageEvent.MessageDelegate(ResEndGangBattle);
            protocol.OnResGangBattleWinOrLostMessage -= new MessageEvent.MessageDelegate(ResGangBattleWinOrLost);
            protocol.OnResGangBattleFightTimeInfoMessage -= new MessageEvent.MessageDelegate(ResGangBattleFightTimeInfo);
            protocol.OnResGangBattleIsLuckyMessage -= new MessageEvent.MessageDelegate(ResGangBattleIsLucky);
            protocol.OnResGangBattleSelfScoreMessage -= new MessageEvent.MessageDelegate(ResGangBattleSelfScore);
            protocol.OnResGangBattleEnemyScoreMessage -= new MessageEvent.MessageDelegate(ResGangBattleEnemyScore);
            protocol.OnResGangBattleGangApplyMessage -= new MessageEvent.MessageDelegate(ResGangBattleGangApplyResult);
            protocol.OnResGangBattleSelfApplyedCountMessage -= new MessageEvent.MessageDelegate(ResGangBattleSelfApplyedCount);
            netWork.OnLockMsgTimeOutEvent -= new Callback<LockMsgInfo>(OnLockMsgTimeOut);
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null) 
        {
            BattleMgr battleMgr = gameMgr.Battle;
            battleMgr.OnBattleStartEvent -= new Callback<bool>(OnBattleStart);
            battleMgr.OnBattleFinishedEvent -= new Callback<bool>(OnBattleFinished);
            battleMgr.OnBattleEndEvent -= new Callback(OnBattleEnd);            

            gameMgr.GangLevelMgr.OnGangLevelChangeEvent -= new Callback(OnGangLevelChange);
            gameMgr.GangMgr.OnQuitGangEvent -= new Callback<long>(OnQuitGang);

            gameMgr.MainPlayer.OnCharacterAttributeChangedEvent -= new Callback<Character, int>(OnCharacterAttributeChanged);
        }
        // Cancels the countdown so Tick no longer runs against this manager.
        ClearTimer();
    }

    /// <summary>
    /// Only an initial login wipes state; a login with isInit false keeps everything as it is.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        ClearGangBattleInfo();
    }

    /// <summary>
    /// Also drops the unlock and open flags; used on initial login and on quitting a gang. It
    /// writes fields directly, so no change events fire.
    /// </summary>
    private void ClearGangBattleInfo()
    {
        _isSystemUnlock = false;
        _isOpen = false;
        ClearGangBattleBasicInfo();
    }

    /// <summary>
    /// Writes backing fields directly, so no change events fire. It leaves the unlock and open
    /// flags, IsInBattle, the finish flags, the selected opponent and the fighter group as they
    /// are.
    /// </summary>
    private void ClearGangBattleBasicInfo()
    {        
        _overTime = 0;
        _overLeftTime = 0;
        _battlePeriod = Period.Apply;
        _isApplyed = false;
        _applyedNum = 0;
        _applyCharacterList.Clear();
        _playerFightAbility = 0;
        _soulResonanceIds.Clear();
        _applyedInfos.Clear();
        _oppoApplyedInfos.Clear();
        _opponentInfos.Clear();
        _canApplyOrFight = false;
        _fightTimes = 0;
        ClearTimer();
        _selfGangBaseInfo.Clear();
        _opponentGangBaseInfo.Clear();
    }

    /// <summary>
    /// Clearing IsInBattle through the property also releases Battle.IsBattleLocked.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        IsInBattle = false;
    }

    /// <summary>
    /// Chooses follow-up requests from the current state. In Apply it fetches only the own
    /// applicant list. Otherwise it needs a successful gang entry, not a lucky gang, and a personal
    /// entry; in Fight all three lists are requested.
    /// </summary>
    private void RequestApplyOrOpponentListInfo()
    {
        if (!_isSystemUnlock || !_isOpen)
        {
            //未开启
            return;
        }
        
        if (BattlePeriod == Period.Apply)
        {
            RequestApplyedInfos();
            return;
        }

        //开始战场
        if(_selfGangBaseInfo.isLuckyGang || !_selfGangBaseInfo.isGangApplySuccess)
        {
            return;
        }
        if (!IsApplyed)
        {
            return;
        }

        RequestApplyedInfos();
        RequestOpponentApplyedInfos();
        if (BattlePeriod == Period.Fight)
        {
            RequestOpponentInfo();
        }
    }

    /// <summary>
    /// One-way unlock: once unlocked, later level changes are ignored. Example: OpenBattleLevel 3
    /// with gang level 3 unlocks and notifies SystemUnLockMgr.
    /// </summary>
    private void OnGangLevelChange()
    {
        if (_isSystemUnlock)
        {
            return;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        _isSystemUnlock = gameMgr.GangLevelMgr.GangLevel >= GetGangBattleSetting().OpenBattleLevel;
        if (_isSystemUnlock)
        {
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.GangBattle, true);
        }
    }

    /// <summary>
    /// Apply: true only before applying. Fight: needs an entry, remaining fight times, no lucky
    /// gang and a successful gang entry. Prepare and Finish are always false.
    /// </summary>
    private void UpdateCanApplyOrFightState()
    {
        if (!_isSystemUnlock || !_isOpen)
        {
            CanApplyOrFight = false;
            return;
        }

        if (BattlePeriod == Period.Apply)
        {
            CanApplyOrFight = !_isApplyed;
        }
        else if (BattlePeriod == Period.Fight)
        {
            CanApplyOrFight = _isApplyed && HasFightTimes
                && !_selfGangBaseInfo.isLuckyGang && _selfGangBaseInfo.isGangApplySuccess;
        }
        else
        {
            CanApplyOrFight = false;
        }
    }

    /// <summary>
    /// The gang id is ignored; any quit clears all battle state.
    /// </summary>
    private void OnQuitGang(long gangId)
    {
        ClearGangBattleInfo();
    }

    /// <summary>
    /// Ignores battles this manager did not start. A failed local start clears IsInBattle, while
    /// success leaves it true.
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
    /// Records the local result; the event still waits until ResEndGangBattle confirms.
    /// </summary>
    private void OnBattleFinished(bool isSuccess)
    {
        if (!IsInBattle)
        {
            return;
        }
        _isGangBattleSuccess = isSuccess;
        _isGangBattleFinished = true;
        GangBattleFinished();
    }

    /// <summary>
    /// Called from both the local finish path and the server end path, and only the second of the
    /// two raises the event.
    /// </summary>
    private void GangBattleFinished()
    {
        if (!_isGangBattleFinished || !_isResultConfirmed)
        {
            return;
        }
        if (GangBattleFinishedEvent != null)
        {
            GangBattleFinishedEvent(_isGangBattleSuccess);
        }
    }

    /// <summary>
    /// Leaves _isResultConfirmed set until the next StartGangBattle resets it.
    /// </summary>
    private void OnBattleEnd()
    {
        if (!IsInBattle)
        {
            return;
        }
        IsInBattle = false;
        _isGangBattleFinished = false;
    }

    #region NetResponse
    /// <summary>
    /// Full snapshot on entering the feature. The setters used here each raise their own events
    /// before InitEvent. The base-info members are written directly, so UpdateCanApplyOrFightState
    /// is called afterwards to account for them.
    /// </summary>
    private void ResGangBattleInfo(Message msg)
    {
        ResGangBattleInfoMessage message = msg as ResGangBattleInfoMessage;
        IsOpen = true;
        GangBattleInfo info = message.GangBattleInfo;
        // Only 1 counts as applied; any other value is false.
        IsApplyed = info.PlayerApply == 1;
        FightTimes = info.FightTimes;
        ApplyCharacterList = info.GetFightCharacterIds();
        SoulResonanceIds = info.GetSoulResonanceIds();
        _selfGangBaseInfo.isGangApplySuccess = info.GangApply == 1;
        _selfGangBaseInfo.isLuckyGang = info.IsLucky == 1;
        _selfGangBaseInfo.battleResult = (GangBattleResult)info.GangBattleResult;
        _selfGangBaseInfo.score = info.GangBattleScore;
        UpdateCanApplyOrFightState();
        RequestApplyOrOpponentListInfo();
        if (InitEvent != null)
        {
            InitEvent();
        }
    }

    /// <summary>
    /// The period is set before the timer so that a Finish→Apply reset, which clears the timer,
    /// cannot cancel the new countdown.
    /// </summary>
    private void ResGangBattlePeriodInfo(Message msg)
    {
        ResGangBattlePeriodInfoMessage message = msg as ResGangBattlePeriodInfoMessage;
        BattlePeriod = (Period)message.Period;
        UpdateOverLeftTime(message.LastTime);
    }

    /// <summary>
    /// Only 1 means open.
    /// </summary>
    private void ResGangBattleOpenFlag(Message msg)
    {
        ResGangBattleOpenFlagMessage message = msg as ResGangBattleOpenFlagMessage;
        IsOpen = message.Flag == 1;
    }

    private void ClearTimer()
    {
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    /// <summary>
    /// Example: time 90500 gives diff 90 (integer division), and _overTime becomes SystemTime + 90.
    /// A zero or negative value starts no timer and stores the raw diff, for example −5, without
    /// the setter's clamp.
    /// </summary>
    private void UpdateOverLeftTime(long time)
    {
        long diff = time / 1000;
        _overTime = diff + Singleton<TimeManager>.Instance.SystemTime;
        _overLeftTime = diff;
        ClearTimer();
        if(_overLeftTime > 0)
        {
            _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1, TimeType.Unscaled);
        }
    }

    /// <summary>
    /// A non-zero result only logs in debug builds and leaves state unchanged; success is reported
    /// through ApplyFinishedEvent via IsApplyed.
    /// </summary>
    private void ResGangBattleApply(Message msg)
    {
        ResGangBattleApplyMessage message = msg as ResGangBattleApplyMessage;
        int result = message.Result;
        if (result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("apply gang battle faield:{0}", result));
            }
            return;
        }
        IsApplyed = true;
    }

    /// <summary>
    /// If _isApplyed is already true, assigning true is a no-op, so a successful update raises no
    /// ApplyFinishedEvent.
    /// </summary>
    private void ResUpdateBattleFighterInfo(Message msg)
    {
        ResUpdateBattleFighterInfoMessage message = msg as ResUpdateBattleFighterInfoMessage;
        int result = message.Result;
        if (result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("apply gang battle faield:{0}", result));
            }
            return;
        }
        IsApplyed = true;
    }

    private void ResGangBattleFightTimeInfo(Message msg)
    {
        ResGangBattleFightTimeInfoMessage message = msg as ResGangBattleFightTimeInfoMessage;
        FightTimes = message.FightTimes;
    }

    /// <summary>
    /// Only the stored result and its event change; CanApplyOrFight is not recomputed here.
    /// </summary>
    private void ResGangBattleWinOrLost(Message msg)
    {
        ResGangBattleWinOrLostMessage message = msg as ResGangBattleWinOrLostMessage;
        _selfGangBaseInfo.battleResult = (GangBattleResult)message.Result;

        if (GangBattleResultChangedEvent != null)
        {
            GangBattleResultChangedEvent();
        }
    }

    /// <summary>
    /// Higher score first, then higher Fighting first. Example with VictoryScore 3 and FailScore 1:
    /// 2 wins and 1 loss give 7, which ranks above 1 win and 3 losses at 6.
    /// </summary>
    private static int SortGangBattleFighterInfo(GangBattleFighterInfo left, GangBattleFighterInfo right)
    {
        int leftScore = GetFightScore(left);
        int rightScore = GetFightScore(right);
        if (leftScore != rightScore)
        {
            return leftScore > rightScore ? -1 : 1;
        }

        //战力排序
        if (left.Fighting == right.Fighting)
        {
            return 0;
        }
        return left.Fighting > right.Fighting ? -1 : 1;
    }


    /// <summary>
    /// Replaces the list and sorts it. ApplyedNumChangedEvent, if the count changed, fires before
    /// ApplyedInfosChangedEvent.
    /// </summary>
    private void ResGangBattleApplyedInfos(Message msg)
    {
        ResGangBattleApplyedInfosMessage message = msg as ResGangBattleApplyedInfosMessage;
        _applyedInfos = message.GetFighterInfos();
        _applyedInfos.Sort(SortGangBattleFighterInfo);
        ApplyedNum = _applyedInfos.Count;
        if (ApplyedInfosChangedEvent != null)
        {
            ApplyedInfosChangedEvent();
        }
    }

    private void ResGangBattlePlayerFightTimeInfo(Message msg)
    {
        ResGangBattlePlayerFightTimeInfoMessage message = msg as ResGangBattlePlayerFightTimeInfoMessage;
        UpdateApplyedInfos(message.PlayerId, message.FightTimes, message.WinTimes);
    }

    /// <summary>
    /// Writes new counts to the first entry whose PlayerId matches. An unknown player changes
    /// nothing, but the list is still re-sorted and the event still fires.
    /// </summary>
    private void UpdateApplyedInfos(long playerId, int fightTimes, int winTimes)
    {
        for (int i = 0; i < _applyedInfos.Count; i++)
        {
            GangBattleFighterInfo info = _applyedInfos[i];
            if (info.PlayerId != playerId)
            {
                continue;
            }
            info.FightTimes = fightTimes;
            info.WinTimes = winTimes;
            break;
        }
        _applyedInfos.Sort(SortGangBattleFighterInfo);

        if (ApplyedFightTimesChangedEvent != null)
        {
            ApplyedFightTimesChangedEvent();
        }
    }

    /// <summary>
    /// A single message carries both the sorted opponent fighter list and the opponent gang header.
    /// </summary>
    private void ResGangBattleOpponentFightersInfo(Message msg)
    {
        ResGangBattleOppoFightersInfoMessage message = msg as ResGangBattleOppoFightersInfoMessage;
        _oppoApplyedInfos = message.GetOppoFighterInfos();
        _oppoApplyedInfos.Sort(SortGangBattleFighterInfo);
        _opponentGangBaseInfo.serverName = message.ServerName;
        _opponentGangBaseInfo.gangFlag = message.GangFlag;
        _opponentGangBaseInfo.leaderName = message.LeaderName;
        _opponentGangBaseInfo.gangName = message.GangName;
        _opponentGangBaseInfo.gangLevel = message.GangLevel;
        _opponentGangBaseInfo.score = message.Score;
        if (OpponentApplyedInfosChangedEvent != null)
        {
            OpponentApplyedInfosChangedEvent();
        }
    }

    /// <summary>
    /// Replaces the list. _selectedOpponent keeps its old object, and IsValidOpponent accepts it
    /// later only if its PlayerId is still present.
    /// </summary>
    private void ResGangBattleOpponent(Message msg)
    {
        ResGangBattleOpponentMessage message = msg as ResGangBattleOpponentMessage;
        _opponentInfos = message.GetOpponentInfos();
        if (OpponentListChangedEvent != null)
        {
            OpponentListChangedEvent();
        }
    }

    /// <summary>
    /// On success IsInBattle takes StartBattle's return value, using the setting's LevelId and
    /// FightTime with the chosen characters.
    /// </summary>
    private void ResStartGangBattle(Message msg)
    {
        ResStartGangBattleMessage message = msg as ResStartGangBattleMessage;
        int result = message.Result;
        if (result == 0)
        {
            GangBattleSetting setting = GetGangBattleSetting();
            IsInBattle = Singleton<GameManager>.Instance.Battle.StartBattle(BattleSystemType.GangBattle, setting.LevelId, _applyCharacterList, setting.FightTime);
        }
        else
        {
            IsInBattle = false;
        }
    }

    /// <summary>
    /// Without this reset, a start request that times out would leave IsInBattle true, and every
    /// later CanStartGangBattle would return InGangBattleIgnored.
    /// </summary>
    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        if (lockMsgInfo.MsgType == typeof(ReqStartGangBattleMessage))
        {
            IsInBattle = false;
        }
    }

    /// <summary>
    /// Result 0 means success; it marks the result as confirmed and tries to raise the finished
    /// event.
    /// </summary>
    private void ResEndGangBattle(Message msg)
    {
        if (!IsInBattle)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GangBattle not in Battle!");
            }
            return;
        }
        ResEndGangBattleMessage message = msg as ResEndGangBattleMessage;
        _isGangBattleSuccess = message.Result == 0;
        _isResultConfirmed = true;

        GangBattleFinished();
    }

    /// <summary>
    /// CanApplyOrFight is not recomputed here, so it changes only at the next recomputation.
    /// </summary>
    private void ResGangBattleIsLucky(Message msg)
    {
        ResGangBattleIsLuckyMessage message = msg as ResGangBattleIsLuckyMessage;
        _selfGangBaseInfo.isLuckyGang = message.IsLucky == 1;
    }

    /// <summary>
    /// Own and enemy score updates share GangBattleScoreChangedEvent.
    /// </summary>
    private void ResGangBattleSelfScore(Message msg)
    {
        ResGangBattleSelfScoreMessage message = msg as ResGangBattleSelfScoreMessage;
        _selfGangBaseInfo.score = message.Score;

        if (GangBattleScoreChangedEvent != null)
        {
            GangBattleScoreChangedEvent();
        }
    }

    private void ResGangBattleEnemyScore(Message msg)
    {
        ResGangBattleEnemyScoreMessage message = msg as ResGangBattleEnemyScoreMessage;
        _opponentGangBaseInfo.score = message.Score;

        if (GangBattleScoreChangedEvent != null)
        {
            GangBattleScoreChangedEvent();
        }
    }

    /// <summary>
    /// Like the lucky flag, this does not recompute CanApplyOrFight.
    /// </summary>
    private void ResGangBattleGangApplyResult(Message msg)
    {
        ResGangBattleGangApplyMessage message = msg as ResGangBattleGangApplyMessage;
        _selfGangBaseInfo.isGangApplySuccess = message.Apply == 1;
    }

    private void ResGangBattleSelfApplyedCount(Message msg)
    {
        ResGangBattleSelfApplyedCountMessage message = msg as ResGangBattleSelfApplyedCountMessage;
        ApplyedNum = message.Count;
    }
    #endregion

    #region NetRequest
    /// <summary>
    /// Sends the current selections; nothing changes locally until ResGangBattleApply arrives.
    /// </summary>
    private void ReqGangBattleApply()
    {
        ReqGangBattleApplyMessage message = new ReqGangBattleApplyMessage();
        message.SetCharacterIds(_applyCharacterList);
        message.SetSoulResonanceIds(_soulResonanceIds);
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    private void ReqUpdateBattleFighterInfo()
    {
        ReqUpdateBattleFighterInfoMessage message = new ReqUpdateBattleFighterInfoMessage();
        message.SetCharacterIds(_applyCharacterList);
        message.SetSoulResonanceIds(_soulResonanceIds);
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    private void ReqGangBattleApplyedInfos()
    {
        ReqGangBattleApplyedInfosMessage message = new ReqGangBattleApplyedInfosMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    private void ReqGangBattleOppoFightersInfo()
    {
        ReqGangBattleOppoFightersInfoMessage message = new ReqGangBattleOppoFightersInfoMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    private void ReqStartGangBattle(long playerId)
    {
        ReqStartGangBattleMessage message = new ReqStartGangBattleMessage();
        message.EnemyPlayerId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    private void ReqGangBattleOpponent()
    {
        ReqGangBattleOpponentMessage message = new ReqGangBattleOpponentMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    #endregion

    /// <summary>
    /// IsInBattle is set before the response arrives so repeated calls return InGangBattleIgnored;
    /// both finish flags are reset for the new battle.
    /// </summary>
    public StartGangBattleResult StartGangBattle()
    {
        StartGangBattleResult result = CanStartGangBattle();
        if (result == StartGangBattleResult.Success)
        {
            IsInBattle = true;
            _isGangBattleFinished = false;
            _isResultConfirmed = false;
            ReqStartGangBattle(_selectedOpponent.PlayerId);
        }
        return result;
    }

    /// <summary>
    /// Checks run in this order and the first failure is returned, so the opponent is validated
    /// before the lucky-gang and gang-entry checks.
    /// </summary>
    public StartGangBattleResult CanStartGangBattle()
    {
        //检查相关条件
        if (!_isSystemUnlock)
        {
            return StartGangBattleResult.SystemLocked;
        }

        if (!IsOpen)
        {
            return StartGangBattleResult.NotOpen;
        }
        
        if (BattlePeriod != Period.Fight)
        {
            return StartGangBattleResult.PeriodInvalid;
        }

        if (!IsApplyed)
        {
            return StartGangBattleResult.NotApply;
        }

        if (!HasFightTimes)
        {
            return StartGangBattleResult.ExceedMaxFightTimes;
        }

        if (!IsValidOpponent(_selectedOpponent))
        {
            return StartGangBattleResult.InvalidOpponent;
        }

        if (_selfGangBaseInfo.isLuckyGang)
        {
            return StartGangBattleResult.IsLuckyGang;
        }

        if (!_selfGangBaseInfo.isGangApplySuccess)
        {
            return StartGangBattleResult.GangApplyFailed;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // IsBattleLocked also covers battles that other systems have locked.
        if (gameMgr.Battle.IsBattleLocked || IsInBattle)
        {
            return StartGangBattleResult.InGangBattleIgnored;
        }

        return StartGangBattleResult.Success;
    }

    /// <summary>
    /// Looks the opponent up by PlayerId in the current list, so an opponent that a refresh removed
    /// is rejected.
    /// </summary>
    private bool IsValidOpponent(ArenaOpponentInfo opponent)
    {
        if (opponent == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("opponent is null!");
            }
            return false;
        }

        ArenaOpponentInfo curOppoInfo = GetCurOpponentInfo(opponent.PlayerId);
        if (curOppoInfo == null)
        {
            //对手数据已经被替换
            return false;
        }
        return true;
    }

    public ApplyResult CanApply()
    {
        //是否开启
        if (!_isSystemUnlock)
        {
            return ApplyResult.SystemLocked;
        }

        //是否已开启
        if (!_isOpen)
        {
            return ApplyResult.NotOpen;
        }

        //开战阶段
        if (_battlePeriod != Period.Apply)
        {
            return ApplyResult.PeriodInvalid;
        }

        //选择武将
        if (_applyCharacterList.Count != MAX_CHARACTER_COUNT)
        {
            return ApplyResult.CharacterNotEnough;
        }

        //已申请
        if (_isApplyed)
        {
            return ApplyResult.AlreadyApply;           
        }

        return ApplyResult.Success;
    }

    public ApplyResult RequestApply()
    {
        ApplyResult result = CanApply();
        if(result == ApplyResult.Success)
        {
            ReqGangBattleApply();
        }
        return result;
    }

    public UpdateApplyResult CanUpdateApplyInfo()
    {
        //是否开启
        if (!_isSystemUnlock)
        {
            return UpdateApplyResult.SystemLocked;
        }

        //是否已开启
        if (!_isOpen)
        {
            return UpdateApplyResult.NotOpen;
        }

        //开战阶段
        if (_battlePeriod != Period.Apply)
        {
            return UpdateApplyResult.PeriodInvalid;
        }

        //选择武将
        if (_applyCharacterList.Count != MAX_CHARACTER_COUNT)
        {
            return UpdateApplyResult.CharacterNotEnough;
        }

        //未申请
        if (!_isApplyed)
        {
            return UpdateApplyResult.NotApply;
        }

        return UpdateApplyResult.Success;
    }

    public UpdateApplyResult RequestUpdateApplyInfo()
    {
        UpdateApplyResult result = CanUpdateApplyInfo();
        if (result == UpdateApplyResult.Success)
        {
            ReqUpdateBattleFighterInfo();
        }
        return result;
    }

    /// <summary>
    /// Checks only null and the count; duplicate ids are not checked.
    /// </summary>
    public static bool IsValidCharacterList(List<int> characterList)
    {
        if(characterList == null || characterList.Count != MAX_CHARACTER_COUNT)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Attribute changes on characters outside the chosen list are ignored.
    /// </summary>
    private void OnCharacterAttributeChanged(Character character, int changeType)
    {
        if (!_applyCharacterList.Contains(character.Info.CharId))
        {
            return;
        }
        UpdatePlayerFightAbility();
    }

    /// <summary>
    /// Rebuilds from zero each time; each id must exist on MainPlayer, since the returned character
    /// is used without a null check.
    /// </summary>
    private void UpdatePlayerFightAbility()
    {
        _playerFightAbility = 0;
        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
        for(int i = 0; i < _applyCharacterList.Count; i++)
        {
            int characterId = _applyCharacterList[i];
            Character character = player.GetCharacterById(characterId);
            _playerFightAbility += character.FightAbility;
        }
    }

    /// <summary>
    /// In Apply it always fetches; in other periods it fetches only while the list is empty, and
    /// after that per-player messages keep it up to date.
    /// </summary>
    public void RequestApplyedInfos()
    {
        if (!_isSystemUnlock || !_isOpen)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(String.Format("Can't request selfGangApplyedInfos isSystemUnlock:{0} or isOpen:{1}", _isSystemUnlock, _isOpen));
            }
            return;
        }

        bool canRequest = false;
        if (BattlePeriod == Period.Apply)
        {
            canRequest = true;
        }
        else
        {
            canRequest = !HasApplyedInfos;
        }

        if (canRequest)
        {
            ReqGangBattleApplyedInfos();
        }
    }

    public bool HasOpponentApplyedInfo
    {
        get
        {
            return _oppoApplyedInfos.Count > 0;
        }
    }

    /// <summary>
    /// Fetches only when no opponents are held; RefreshGangBattleOpponent further requires the
    /// Fight period.
    /// </summary>
    public void RequestOpponentInfo()
    {
        if (HasOpponent || !_isOpen || !_isSystemUnlock)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(String.Format("Can't requestOpponentInfo HasOpponent:{0} or isOpen:{1} or isSystemUnlock:{2}", HasOpponent, _isOpen, _isSystemUnlock));
            }
            return;
        }
        RefreshGangBattleOpponent();
    }

    /// <summary>
    /// The opponent gang has no entered characters during Apply, so only later periods request
    /// them.
    /// </summary>
    public void RequestOpponentApplyedInfos()
    {
        if (!_isApplyed || !_isOpen || !_isSystemUnlock)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(String.Format("Can't request opponentGang applyedInfos isApplyed:{0} or isOpen:{1} or isSystemUnlock:{2}", _isApplyed, _isOpen, _isSystemUnlock));
            }
            return;
        }
        //本期申请战场阶段 对手是没有报名的武将的
        if (BattlePeriod == Period.Apply)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Can't RequestOpponentApplyedInfos In Period Apply");
            }
            return;
        }
        ReqGangBattleOppoFightersInfo();
    }

    private void RefreshGangBattleOpponent()
    {
        if (_battlePeriod != Period.Fight || !_isOpen || !_isSystemUnlock)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(String.Format("Can't refreshGangBattleOpponent peroid:{0} or is open:{1} or is system unlock:{2}!", _battlePeriod, _isOpen, _isSystemUnlock));
            }
            return;
        }
        ReqGangBattleOpponent();
    }
    
    /// <summary>
    /// Reuses FighterMin entries and clears the list only when it has more entries than the new
    /// opponent. Example: 3 held and 2 new clears and adds 2; 2 held and 3 new reuses 2 and adds 1.
    /// A character whose assist-skill list does not have exactly one entry gets skill id and level
    /// 0.
    /// </summary>
    private void UpdateFighterGroup()
    {
        List<ArenaFightCharacterInfo> characterInfos = _selectedOpponent.GetOppoCharacterInfos();
        List<FighterMin> fighterList = _opponetFightGroup.FighterList;
        if(fighterList.Count > characterInfos.Count)
        {
            //当前显示武将多于实际武将只可能发生在对手信息刷新
            fighterList.Clear();
        }

        FighterMin info;

        for (int i = 0; i < characterInfos.Count; i++)
        {
            if (i < fighterList.Count)
            {
                info = fighterList[i];
            }
            else
            {
                info = new FighterMin();
                fighterList.Add(info);
            }

            ArenaFightCharacterInfo character = characterInfos[i];
            List<FightSkillInfo> soulSkillList = character.GetAssistSkills();
            int soulSkillId = 0;
            int soulSkillLevel = 0;
            if (soulSkillList.Count != 1)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("SoulSkillList is empty.");
                }
            }
            else
            {
                soulSkillId = soulSkillList[0].SkillId;
                soulSkillLevel = soulSkillList[0].SkillLevel;
            }
            info.Set(character.CharacterId, character.CharacterStageLevel, character.GrowthLevel, character.Fighting,
                soulSkillId, soulSkillLevel);
            fighterList[i] = info;
        }
        _opponetFightGroup.SetFigherInfo(_selectedOpponent.PlayerLevel, _selectedOpponent.PlayerName, _selectedOpponent.SkeletonStage);
        _opponetFightGroup.SetSoulResonanceList(_selectedOpponent.GetResonanceSkills());
    }

    /// <summary>
    /// Null is ignored. Selecting the same opponent again still rebuilds the group and raises the
    /// event.
    /// </summary>
    public ArenaOpponentInfo CurOpponentInfo
    {
        get
        {
            return _selectedOpponent;
        }
        private set
        {
            if (value == null)
            {
                return;
            }
            _selectedOpponent = value;
            UpdateFighterGroup();
            if (CurOpponentChangedEvent != null)
            {
                CurOpponentChangedEvent();
            }
        }
    }

    /// <summary>
    /// Works only in the Fight period with the feature open and unlocked, and only for a PlayerId
    /// in the current opponent list.
    /// </summary>
    public bool SelectOpponent(long playerId)
    {
        //战斗阶段
        if (BattlePeriod != Period.Fight || !_isOpen || !_isSystemUnlock)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(String.Format("Can't selectOpponent peroid:{0} or isOpen:{1} or isSystemUnlock:{2}", BattlePeriod, _isOpen, _isSystemUnlock));
            }
            return false;
        }

        ArenaOpponentInfo info = GetCurOpponentInfo(playerId);
        if (info == null)
        {
            return false;
        }

        CurOpponentInfo = info;
        return true;
    }

    /// <summary>
    /// Linear search that returns the first match by PlayerId, or null with a debug warning.
    /// </summary>
    public ArenaOpponentInfo GetCurOpponentInfo(long playerId)
    {
        for (int i = 0; i < _opponentInfos.Count; i++)
        {
            ArenaOpponentInfo info = _opponentInfos[i];
            if (info.PlayerId == playerId)
            {
                return info;
            }
        }

        if(Global.DEBUG)
        {
            Debug.LogWarning(String.Format("Can't Find CurOpponentInfo:{0}", playerId));
        }
        return null;
    }

    /// <summary>
    /// Stops updating once the remaining time reaches 0; the timer itself stays registered until
    /// ClearTimer.
    /// </summary>
    private void Tick()
    {
        if (OverLeftTime <= 0)
        {
            return;
        }
        OverLeftTime = _overTime - Singleton<TimeManager>.Instance.SystemTime;
    }

    public bool IsSoulResonanceChanged(List<int> list)
    {
        return IsListChanged(_soulResonanceIds, list);
    }

    public bool IsApplyCharacterChanged(List<int> list)
    {
        return IsListChanged(_applyCharacterList, list);
    }

    /// <summary>
    /// Order-insensitive comparison by count and membership. Example: [1,2,3] against [3,1,2] is
    /// unchanged, while a different count is always a change.
    /// </summary>
    private static bool IsListChanged(List<int>preList, List<int> curList)
    {
        if (preList.Count != curList.Count)
        {
            return true;
        }

        for (int i = 0; i < preList.Count; i++)
        {
            if (!curList.Contains(preList[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Plain sum of Fighting; a null list gives 0.
    /// </summary>
    public static int GetFightAbility(List<ArenaFightCharacterInfo> characterInfos)
    {
        if (characterInfos == null)
        {
            return 0;
        }
        int ability = 0;
        for(int i =0; i < characterInfos.Count; i++)
        {
            ability += characterInfos[i].Fighting;
        }
        return ability;
    }

    /// <summary>
    /// Losses are fights minus wins. Example: 5 fights with 3 wins, VictoryScore 3 and FailScore 1
    /// give 3·3 + 2·1 = 11.
    /// </summary>
    public static int GetFightScore(GangBattleFighterInfo info)
    {
        int victoryNum = info.WinTimes;
        int failNum = info.FightTimes - info.WinTimes;
        GangBattleSetting setting = GetGangBattleSetting();
        return victoryNum * setting.VictoryScore + failNum * setting.FailScore;
    }

    /// <summary>
    /// Reads config entry 1 on every call, so HasFightTimes and the sort comparator always use the
    /// current setting.
    /// </summary>
    public static GangBattleSetting GetGangBattleSetting()
    {
        return Singleton<ConfigManager>.Instance.GangBattleSetting.GetConfigById(1);
    }
}
