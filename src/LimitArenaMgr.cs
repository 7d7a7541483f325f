/*
 * Client-side state for a timed arena mode driven by server messages. Handlers for opponent, wait
 * time, battle start and end, rule change, sweep ("mop") and daily stats update public properties,
 * and those raise their change events only when a value really changes. Public methods such as
 * StartBattle, MopLimitArena, ResetLimitArena and GetLimitArenaOpponent check local preconditions
 * in a fixed order and send a request only on success. A battle result is reported only after both
 * the local battle finish and the server's end message have arrived. Each player's chosen team is
 * kept in a JSON cache file that Init loads and Save writes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class LimitArenaMgr : GameSystem
{
    public enum StartLimitArenaResult
    {
        Success,    //成功
        SystemLocked,   //系统未开启
        InBattle,   //某玩法战斗中
        InvalidFightList,   //队伍角色少于2个
        InvalidOpponent,    //没有有效的对手信息
    }

    public enum ResetResult
    {
        Success,
        NotEnoughSoulReset,
        NotEnoughTimesReset
    }

    public enum MopFightResult
    {
        Success,
        VipNotEnough,
        InReady,    //上回合未结束
        MaxWinTimesNotEnough,   
        CurWinTimesEqualMaxWinTimes,    //当前回合已完成
        ExceedMaxLostTime,
        InvalidOpenTime
    }

    public enum RequestOpponentResult
    {
        Success,
        AlreadyCompleteThisRound, //当前回合已胜利
        AlreadyHasValidOpponent,    
        ExceedMaxLostTime,
        InvalidOpenTime
    }

    /// <summary>
    /// Team size: HasEnoughFightingCharacter requires exactly this many members, and the default
    /// team stops adding characters at this count.
    /// </summary>
    public const int MAX_CHARACTER_COUNT = 3;

    private int _limitArenaRuleId;

    /// <summary>
    /// The IsInBattle setter mirrors this flag into BattleMgr.IsBattleLocked, so the battle
    /// manager's lock follows it.
    /// </summary>
    private bool _isInBattle;

    /// <summary>
    /// Two-part completion: the server end message sets _isResultConfirmed and the local battle
    /// finish sets _isBattleFinish. StartBattle clears both, and OnFinishedAndConfirmed fires only
    /// once both are true, whichever arrives last.
    /// </summary>
    private bool _isResultConfirmed;
    /// <summary>
    /// Server verdict, true when the end message's Result is 0; it is passed to
    /// OnLimitArenaFinishedEvent.
    /// </summary>
    private bool _isBattleSuccess;
    private bool _isBattleFinish;

    /// <summary>
    /// Set once the player level reaches the setting's ActiveLevel; until then team initialization,
    /// character-unlock handling and Save do nothing.
    /// </summary>
    private bool _isOpened;
    
    private int _maxResetTimes;
    /// <summary>
    /// Starting at -1 means the first server value, even 0, differs in the setter's equality check,
    /// so ResetCost is computed on the first update.
    /// </summary>
    private int _usedResetTimes = -1;
    /// <summary>
    /// Cost of the next reset, looked up from RefreshCost by the used count in the UsedResetTimes
    /// setter.
    /// </summary>
    private int _resetCost;

    private bool _hasWinTimesReward;
    /// <summary>
    /// Number of win-count reward tiers already claimed; tiers from this value plus 1 up to
    /// CurMaxWinTimes are claimable.
    /// </summary>
    private int _gotWinTimesReward;

    private int _curWinTimes;
    private int _curLoseTimes;
    private int _curMaxWinTimes;
    /// <summary>
    /// Snapshot of CurMaxWinTimes taken in StartBattle, before the start request is sent.
    /// </summary>
    private int _preMaxWinTimes;

    private bool _hasOpponent;

    private List<int> _selfCharacterList = new List<int>();
    /// <summary>
    /// Last opponent received from the server; UpdateOpponentFighterGroup copies its fighters into
    /// _opponetFightGroup.
    /// </summary>
    private LimitArenaOpponentInfo _opponetInfo;
    private FighterGroup _opponetFightGroup = new FighterGroup(FighterGroupType.Enemy);
    /// <summary>
    /// Character ids allowed by the current rule, rebuilt by InitValidCharacterList; both team
    /// validation and the extra list read it.
    /// </summary>
    private List<int> _validCharacterList = new List<int>();

    /// <summary>
    /// Holds entries for unlocked characters that the current rule excludes, each marked used with
    /// 0 hp.
    /// </summary>
    private List<CharacterExtra> _selectCharacerExtraList = new List<CharacterExtra>();

    private List<ItemInfo> _battleRewards = new List<ItemInfo>();
    private List<ItemInfo> _winTimesRewards = new List<ItemInfo>();
    /// <summary>
    /// Scratch map from item id to summed amount; MergeReward fills it and UpdateWinTimesRewards
    /// turns it into _winTimesRewards.
    /// </summary>
    private Dictionary<int, LimitArenaReward> _winRewardsDic = new Dictionary<int,LimitArenaReward>();

    /// <summary>
    /// Cached team for one player: the rule id it was chosen under and the character ids. Save
    /// serializes it as JSON.
    /// </summary>
    public class LimitArenaCacheInfo
    {
        public List<int> fightCharacter = new List<int>();
        public int limitArenaRuleId;
    }

    /// <summary>
    /// All players' caches keyed by player id, loaded in Init. The logged-in player's entry is the
    /// same object held in _limitArenaCacheInfo, so edits to that object are what Save writes.
    /// </summary>
    private Dictionary<long, LimitArenaCacheInfo> _limitArenaInfoDict;
    private LimitArenaCacheInfo _limitArenaCacheInfo;

    private TimerEvent _timerEvent;
    private float _openLeftTime;
    /// <summary>
    /// Absolute SystemTime at which the wait ends. Tick derives OpenLeftTime from it instead of
    /// counting down, so time that passes between ticks is still subtracted.
    /// </summary>
    private float _nextOpenTime;

    private bool _isMopEnabled;
    /// <summary>
    /// Cached result of UpdateCanMopState; it leaves out the VIP and opponent checks that
    /// CanMopLimitArena also makes.
    /// </summary>
    private bool _isCanMop;

    /// <summary>
    /// Raised with the server verdict once both the battle finish and the server end message have
    /// arrived.
    /// </summary>
    public event Callback<bool> OnLimitArenaFinishedEvent;
    public event Callback OnResetTimesChangedEvent;
    public event Callback OnCanGetLimitArenaRewardEvent;
    public event Callback OnOpponetStateChangedEvent;
    public event Callback OnMaxWinTimesChangedEvent;
    public event Callback OnCurWinTimesChangedEvent;
    public event Callback OnCurLoseTimesChangedEvent;
    public event Callback OnLimitArenaRuleChangedEvent;
    public event Callback OnGotWinTimesRewardChangedEvent;
    public event Callback OnInvalidOpponentEvent;
    public event Callback OnLimitArenaTickEvent;
    public event Callback MopFinishedEvent;
    public event Callback MopEnabledChangedEvent;
    public event Callback CanMopStateChangedEvent;

    /// <summary>
    /// Subscribes to protocol responses, the lock-message timeout, the battle lifecycle, player
    /// changes and VIP changes; Destroy removes the same handlers.
    /// </summary>
    public LimitArenaMgr()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        Protocol protocol = network.Protocol;
        protocol.OnResPlayerLimitArenaInfoMessage += ResPlayerLimitArenaInfo;
        protocol.OnResLimitArenaRuleMessage += ResLimitArenaRule;
        protocol.OnResLimitArenaWaitSecondsMessage += ResLimitArenaWaitSeconds;
        protocol.OnResStartLimitArenaBattleMessage += ResStartLimitArenaBattle;
        protocol.OnResEndLimitArenaBattleMessage += ResEndLimitArenaBattle;
        protocol.OnResLimitArenaOpponentMessage += ResLimitArenaOpponent;
        protocol.OnResMopLimitArenaMessage += ResMopLimitArena;

        network.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        GameManager gameManager = Singleton<GameManager>.Instance;
        BattleMgr battleMgr = gameManager.Battle;
        battleMgr.OnBattleStartEvent += OnBattleStart;
        battleMgr.OnBattleFinishedEvent += OnBattleFinished;
        battleMgr.OnBattleEndEvent += OnBattleEnd;

        MainPlayer mainPlayer = gameManager.MainPlayer;
        mainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        mainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;

        gameManager.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
    }

    /// <summary>
    /// Like the other private setters here, it ignores a value equal to the current one, so its
    /// event fires only on a real change.
    /// </summary>
    public bool IsCanMop
    {
        get
        {
            return _isCanMop;
        }
        private set
        {
            if (_isCanMop == value)
            {
                return;
            }

            _isCanMop = value;

            if (CanMopStateChangedEvent != null)
            {
                CanMopStateChangedEvent();
            }
        }
    }

    public bool IsMopEnabled
    {
        get
        {
            return _isMopEnabled;
        }
        private set
        {
            if (_isMopEnabled == value)
            {
                return;
            }

            _isMopEnabled = value;

            if (MopEnabledChangedEvent != null)
            {
                MopEnabledChangedEvent();
            }
        }
    }

    private List<MopReward> _mopRewardList = new List<MopReward>();
    public List<MopReward> MopRewardList
    {
        get
        {
            return _mopRewardList;
        }
    }

    public bool HasWinTimesReward
    {
        get
        {
            return _hasWinTimesReward;
        }
        private set
        {
            if (_hasWinTimesReward == value)
            {
                return;
            }

            _hasWinTimesReward = value;

            if (OnCanGetLimitArenaRewardEvent != null)
            {
                OnCanGetLimitArenaRewardEvent();
            }
        }
    }

    public int UsedResetTimes
    {
        get
        {
            return _usedResetTimes;
        }
        private set
        {
            if (_usedResetTimes == value)
            {
                return;
            }

            _usedResetTimes = value;

            // The reset cost is refreshed only while the used count is below the VIP maximum; past
            // that, the previous ResetCost is kept. Example: used 1 with RefreshCost {10, 20, 30}
            // gives a cost of 20, while used 3 with that array is out of range and only logs in
            // debug builds.
            bool isEnoughTimes = _usedResetTimes < Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.LimitArenaResetTimes).MaxValue;
            if (isEnoughTimes)
            {
                int[] refreshCostList = GetLimitArenaSetting().RefreshCost;
                int refreshCostListLength = refreshCostList.Length;
                if (_usedResetTimes >= refreshCostListLength || _usedResetTimes < 0)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning(string.Format("Invalid refreshTime:{0} cross the refreshCostList border, refreshCostList length:{1}",
                            _usedResetTimes, refreshCostListLength));
                    }
                }
                else
                {
                    _resetCost = refreshCostList[_usedResetTimes];
                }     
            }

            if (OnResetTimesChangedEvent != null)
            {
                OnResetTimesChangedEvent();
            }
        }
    }

    public int MaxResetTimes
    {
        get
        {
            return _maxResetTimes;
        }
        private set
        {
            if (_maxResetTimes == value)
            {
                return;
            }

            _maxResetTimes = value;

            if (OnResetTimesChangedEvent != null)
            {
                OnResetTimesChangedEvent();
            }
        }
    }

    /// <summary>
    /// The VIP limit set by OnVipPrivilegeChange minus the server's used count;
    /// IsCanResetLimitArena blocks only when this is exactly 0.
    /// </summary>
    public int LeftResetTimes
    {
        get
        {
            return MaxResetTimes - UsedResetTimes;
        }
    }

    public int ResetCost
    {
        get
        {
            return _resetCost;
        }
    }
    
    /// <summary>
    /// Setting a new rule rebuilds the valid, extra and team lists through
    /// InitFightingCharacterList before listeners are told.
    /// </summary>
    public int LimitArenaRuleId 
    {
        get
        {
            return _limitArenaRuleId;
        }
        set
        {
            if (_limitArenaRuleId == value)
            {
                return;
            }

            _limitArenaRuleId = value;

            InitFightingCharacterList();

            if (OnLimitArenaRuleChangedEvent != null)
            {
                OnLimitArenaRuleChangedEvent();
            }
        }
    }

    public List<int> ValidCharacterList
    {
        get
        {
            return _validCharacterList;
        }
    }

    public int CurMaxWinTimes
    {
        get 
        {
            return _curMaxWinTimes;
        }
        private set
        {
            if (_curMaxWinTimes == value)
            {
                return;
            }

            _curMaxWinTimes = value;

            // Max wins, current wins, losses and remaining wait time all feed UpdateCanMopState,
            // so a change in any of them recomputes IsCanMop.
            UpdateCanMopState();

            if (OnMaxWinTimesChangedEvent != null)
            {
                OnMaxWinTimesChangedEvent();
            }
        }
    }

    public int CurWinTimes
    {
        get 
        {
            return _curWinTimes;
        }
        private set
        {
            if (_curWinTimes == value)
            {
                return;
            }

            _curWinTimes = value;

            UpdateCanMopState();

            if (OnCurWinTimesChangedEvent != null)
            {
                OnCurWinTimesChangedEvent();
            }
        }
    }

    public int CurLoseTimes
    {
        get 
        {
            return _curLoseTimes;
        }
        private set
        {
            if (_curLoseTimes == value)
            {
                return;
            }

            _curLoseTimes = value;

            UpdateCanMopState();

            if (OnCurLoseTimesChangedEvent != null)
            {
                OnCurLoseTimesChangedEvent();
            }
        }
    }

    public int GotWinTimesReward
    {
        get
        {
            return _gotWinTimesReward;
        }
        private set
        {
            if (_gotWinTimesReward == value)
            {
                return;
            }

            _gotWinTimesReward = value;

            if (OnGotWinTimesRewardChangedEvent != null)
            {
                OnGotWinTimesRewardChangedEvent();
            }
        }    
    }

    public bool HasOpponent
    {
        get 
        {
            return _hasOpponent;
        }
        private set
        {
            if (_hasOpponent == value)
            {
                return;
            }

            _hasOpponent = value;

            if (OnOpponetStateChangedEvent != null)
            {
                OnOpponetStateChangedEvent();
            }
        }
    }

    public int PreMaxWinTimes
    {
        get 
        {
            return _preMaxWinTimes;
        }
    }
    
    public FighterGroup OpponetFightGroup
    {
        get
        {
            return _opponetFightGroup;
        }
    }

    public List<int> SelfCharacterList
    {
        get
        {
            return _selfCharacterList;
        }
    }

    public List<ItemInfo> BattleRewards
    {
        get 
        {
            return _battleRewards;
        }
    }

    public List<ItemInfo> WinTimesRewards
    {
        get 
        {
            return _winTimesRewards;
        }
    }

    public LimitArenaOpponentInfo OpponetInfo
    {
        get
        {
            return _opponetInfo;
        }
    }

    public List<CharacterExtra> SelectCharacterExtraList
    {
        get
        {
            return _selectCharacerExtraList;
        }
    }

    public float OpenLeftTime
    {
        get 
        {
            return _openLeftTime;
        }
        private set
        {
            // Negative values are clamped to 0, which lets Tick detect the end of the wait with an
            // exact comparison against 0.
            value = Mathf.Max(0, value);

            if (_openLeftTime == value)
            {
                return;
            }

            _openLeftTime = value;

            UpdateCanMopState();

            if (OnLimitArenaTickEvent != null)
            {
                OnLimitArenaTickEvent();
            }
        }
    }

    /// <summary>
    /// True while a wait from ResLimitArenaWaitSeconds is still running; it blocks sweeping and
    /// opponent requests.
    /// </summary>
    public bool IsInCd
    {
        get
        {
            return _openLeftTime > 0;
        }
    }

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

            // Mirrors the flag into the battle manager's lock, which IsCanStartBattle also checks.
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    /// <summary>
    /// Requires exactly MAX_CHARACTER_COUNT members, so a default team with fewer eligible
    /// characters fails with InvalidFightList.
    /// </summary>
    private bool HasEnoughFightingCharacter
    {
        get
        {
            return _selfCharacterList.Count == MAX_CHARACTER_COUNT;
        }
    }

    public List<int> FightingCharacterList
    {
        get
        {
            return _selfCharacterList;
        }
        // An invalid list is ignored and the current team stays. A valid list replaces the team
        // and is also written into the player's cache with the current rule id. The setter clears
        // _selfCharacterList before reading value and then copies back from _selfCharacterList,
        // which keeps it working when value is the cache list itself, as InitFightingCharacterList
        // passes.
        set
        {
            if (!IsValidFightingCharacterList(value))
            {
                return;
            }

            _selfCharacterList.Clear();
            _selfCharacterList.AddRange(value);

            _limitArenaCacheInfo.limitArenaRuleId = _limitArenaRuleId;

            List<int> characterList = _limitArenaCacheInfo.fightCharacter;
            characterList.Clear();
            characterList.AddRange(_selfCharacterList);
        }
    }

    /// <summary>
    /// Every id must be unlocked by the player and present in _validCharacterList, and the first
    /// failing id ends the check. An empty list passes.
    /// </summary>
    private bool IsValidFightingCharacterList(List<int> characterList)
    {
        var mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        for (int i = 0; i < characterList.Count; ++i)
        {
            int charId = characterList[i];

            //角色未解锁
            bool isUnlock = mainPlayer.IsCharacterUnlocked(charId);
            if (!isUnlock || !IsValidFightingCharacter(charId))
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Character:{0} is invalid for limitArenaRuleId:{1}", charId, LimitArenaRuleId));
                }
                
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each singleton is null-checked before its handlers are removed, and the countdown timer is
    /// cancelled so Tick stops.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResLimitArenaOpponentMessage -= ResLimitArenaOpponent;
            protocol.OnResPlayerLimitArenaInfoMessage -= ResPlayerLimitArenaInfo;
            protocol.OnResLimitArenaWaitSecondsMessage -= ResLimitArenaWaitSeconds;
            protocol.OnResStartLimitArenaBattleMessage -= ResStartLimitArenaBattle;
            protocol.OnResEndLimitArenaBattleMessage -= ResEndLimitArenaBattle;
            protocol.OnResLimitArenaRuleMessage -= ResLimitArenaRule;
            protocol.OnResMopLimitArenaMessage -= ResMopLimitArena;

            network.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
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
            mainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;

            gameManager.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
        }

        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }
    
    public override void Init()
    {
        // Only reads the cache file; the player's entry is chosen later, when
        // ResPlayerLimitArenaInfo arrives.
        LoadLocalCache();
    }

    /// <summary>
    /// On an initial login, clears the team, rewards, rule id and sweep flag, and drops the player
    /// cache binding and the opened state, so the unlock check in OnStart runs again. Fields are
    /// written directly, so no change events fire.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _selfCharacterList.Clear();
        _limitArenaRuleId = 0;
        _battleRewards.Clear();
        _winTimesRewards.Clear();
        _mopRewardList.Clear();
        _isCanMop = false;      
        _limitArenaCacheInfo = null;
        _isOpened = false;
    }

    

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        IsInBattle = false;

        // Runs the level check with a Level attribute so the mode opens at start if the player
        // already meets ActiveLevel.
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        // After opening, a newly unlocked character is added to the extra list if the current rule
        // excludes it.
        if (!_isOpened || changeType != CharacterChangedType.Unlock)
        {
            return;
        }

        AddSelectCharacterExtra(character);
    }

    /// <summary>
    /// Rebuilt from the full player character list; it depends on _validCharacterList being
    /// current.
    /// </summary>
    private void InitSelectCharacterExtraList()
    {
        var mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        List<Character> characterList = mainPlayer.CharacterList;
        _selectCharacerExtraList.Clear();
        for (int i = 0; i < characterList.Count; ++i)
        {
            Character character = characterList[i];
            AddSelectCharacterExtra(character);
        }
    }

    private void AddSelectCharacterExtra(Character character)
    {
        if (!character.IsUnlocked)
        {
            return;
        }

        int charId = character.Info.CharId;

        // Only characters outside the rule's valid list get an entry, flagged used with 0 hp and
        // no state; valid characters are left out.
        if (!IsValidFightingCharacter(charId))
        {
            CharacterExtra characterExtraInfo;
            characterExtraInfo.isUsed = true;
            characterExtraInfo.charId = charId;
            characterExtraInfo.hp = 0;
            characterExtraInfo.state = CharacterExtraState.None;
            _selectCharacerExtraList.Add(characterExtraInfo);
        }      
    }

    private bool IsValidFightingCharacter(int charId)
    {
        return _validCharacterList.Contains(charId);
    }

    /// <summary>
    /// If the start request times out, the in-battle flag set by StartBattle is released so a new
    /// start is possible.
    /// </summary>
    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        if (lockMsgInfo.MsgType == typeof(ReqStartLimitArenaBattleMessage))
        {
            IsInBattle = false;
        }
    }

    /// <summary>
    /// Stores the opponent and rebuilds the enemy group before HasOpponent is raised, so listeners
    /// see the new fighters. If an opponent was already held, the group updates but no event fires.
    /// </summary>
    private void ResLimitArenaOpponent(Message msg)
    {
        ResLimitArenaOpponentMessage message = msg as ResLimitArenaOpponentMessage;
 
        _opponetInfo = message.OppoInfo;

        UpdateOpponentFighterGroup();

        HasOpponent = true;
    }

    /// <summary>
    /// Converts the server's remaining seconds into an absolute deadline and restarts the repeating
    /// timer, cancelling any previous one. Example: 30 seconds at SystemTime 1000 gives a deadline
    /// of 1030.
    /// </summary>
    private void ResLimitArenaWaitSeconds(Message msg)
    {
        ResLimitArenaWaitSecondsMessage message = msg as ResLimitArenaWaitSecondsMessage;

        OpenLeftTime = message.Seconds;

        _nextOpenTime = OpenLeftTime + Singleton<TimeManager>.Instance.SystemTime;

        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }

        //无论何时生效，抗锁屏
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1, TimeType.Unscaled);
    }

    /// <summary>
    /// Applies the daily stats, and the order matters: CurMaxWinTimes and GotWinTimesReward must be
    /// set before UpdateWinTimesRewards reads them, and CurWinTimes before UpdateBattleRewards.
    /// This message can only clear HasOpponent, never set it.
    /// </summary>
    private void ResPlayerLimitArenaInfo(Message msg)
    {
        ResPlayerLimitArenaInfoMessage message = msg as ResPlayerLimitArenaInfoMessage;

        LimitArenaInfo limitArenaInfo = message.LimitArenaInfo;

        CurMaxWinTimes = limitArenaInfo.MaxWinTimesToday;

        CurWinTimes = limitArenaInfo.WinTimes;

        CurLoseTimes = limitArenaInfo.LostTimes;

        UsedResetTimes = limitArenaInfo.RefreshTimes;

        GotWinTimesReward = limitArenaInfo.WinRewardedPos;

        if (limitArenaInfo.ClearOpponent == 1)
        {
            HasOpponent = false;
        }

        UpdateBattleRewards();
        UpdateWinTimesRewards();

        // Binds _limitArenaCacheInfo for this player; the team setter and
        // InitFightingCharacterList rely on it being assigned.
        InitLimitArenaCacheByPlayerId();
    }

    /// <summary>
    /// Ignored unless a battle is in progress, so a server result arriving after OnBattleEnd has
    /// cleared IsInBattle does not fire the finished event.
    /// </summary>
    private void ResEndLimitArenaBattle(Message msg)
    {
        if (!IsInBattle)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LimitArena not in Battle!");
            }
            return;
        }

        ResEndLimitArenaBattleMessage message = msg as ResEndLimitArenaBattleMessage;
        _isBattleSuccess = message.Result == 0;

        _isResultConfirmed = true;

        OnFinishedAndConfirmed();
    }

    /// <summary>
    /// A Result of 0 starts the local battle with the rule's scene and time limit and the current
    /// team, and IsInBattle takes the start call's return value. Any other Result clears
    /// IsInBattle.
    /// </summary>
    private void ResStartLimitArenaBattle(Message msg)
    {
        ResStartLimitArenaBattleMessage message = msg as ResStartLimitArenaBattleMessage;
        int resultCode = message.Result;
        if (resultCode == 0)
        {
            LimitArenaConfig limitArenaConfig = GetLimitArenaConfig(LimitArenaRuleId);          
            IsInBattle = Singleton<GameManager>.Instance.Battle.StartBattle
                (BattleSystemType.LimitArena, 
                 limitArenaConfig.Scene, 
                 FightingCharacterList, 
                 limitArenaConfig.TimeLimit,
                 null, 
                 int.MaxValue);
        }
        else
        {
            IsInBattle = false;          
        }
    }

    //竞技场阶段发生改变
    private void ResLimitArenaRule(Message msg)
    {
        ResLimitArenaRuleMessage message = msg as ResLimitArenaRuleMessage;
        LimitArenaRuleId = message.Type;
    }

    /// <summary>
    /// Sends the current team's ids; ResStartLimitArenaBattle handles the reply.
    /// </summary>
    private void ReqStartLimitArena()
    {
        ReqStartLimitArenaBattleMessage msg = new ReqStartLimitArenaBattleMessage();
        msg.SetCharacterIds(SelfCharacterList);
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// A non-zero Result only logs in debug builds and leaves the previous reward list in place. On
    /// success the list is replaced with the message's rewards before MopFinishedEvent is raised.
    /// </summary>
    private void ResMopLimitArena(Message msg)
    {
        ResMopLimitArenaMessage message = msg as ResMopLimitArenaMessage;
        if (message.Result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("mopLimitArena failed:{0}", message.Result));
            }
            return;
        }

        _mopRewardList = message.GetLimitArenaMopReward();

        if (MopFinishedEvent != null)
        {
            MopFinishedEvent();
        }
    }

    private void ReqMopLimitArena()
    {
        ReqMopLimitArenaMessage msg = new ReqMopLimitArenaMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqResetLimitArena()
    {
        ReqRefreshLimitArenaMessage msg = new ReqRefreshLimitArenaMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Requests rewards up to CurMaxWinTimes, the top of the claimable range that
    /// UpdateWinTimesRewards summed.
    /// </summary>
    private void ReqGetWinTimesReward()
    {
        ReqLimitArenaRewardMessage msg = new ReqLimitArenaRewardMessage();
        msg.RewardId = CurMaxWinTimes;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqGetLimitArenaOpponent()
    {
        ReqLimitArenaOpponentMessage msg = new ReqLimitArenaOpponentMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Closes the battle state; from then on ResEndLimitArenaBattle is ignored.
    /// </summary>
    private void OnBattleEnd()
    {
        if (!IsInBattle)
        {
            return;
        }

        IsInBattle = false;
    }

    /// <summary>
    /// The isSuccess argument is not used; the reported result comes from the server message.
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
    /// Called from both the local finish and the server end handler. It returns early until both
    /// flags are set, so whichever arrives second raises the event.
    /// </summary>
    private void OnFinishedAndConfirmed()
    {
        if (!_isResultConfirmed || !_isBattleFinish)
        {
            return;
        }
      
        if (OnLimitArenaFinishedEvent != null)
        {
            OnLimitArenaFinishedEvent(_isBattleSuccess);
        }
    }
    
    /// <summary>
    /// Only a battle this manager started is affected; a failed start clears IsInBattle.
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
    /// Once the mode is opened, later attribute changes are ignored. Reaching ActiveLevel sets the
    /// opened state, tells the unlock manager and builds the team lists.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        if (_isOpened)
        {
            return;
        }

        if (attType == PlayerAttributeType.Level)
        {
            GameManager gameManager = Singleton<GameManager>.Instance;
            int level = gameManager.MainPlayer.PlayerInfo.PlayerLevel;
            int limitArenaActiveLevel = GetLimitArenaSetting().ActiveLevel;
            if (level >= limitArenaActiveLevel)
            {
                _isOpened = true;

                gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.LimitArena, true);

                InitFightingCharacterList();
            }
        }
    }

    /// <summary>
    /// A round is complete when the current win count equals the setting's MaxWin.
    /// </summary>
    private bool IsCompleteThisRound()
    {
        int maxWin = GetLimitArenaSetting().MaxWin;
        return CurWinTimes == maxWin;
    }

    //每回合一旦改变，将覆盖这一回合（左侧信息、挑战按钮、扫荡按钮）
   
    private void UpdateBattleRewards()
    {
        // With no wins, the previous list is left unchanged. Otherwise the reward tier for the
        // current win count is read: existing ItemInfo objects are overwritten in place, missing
        // ones are appended, and a longer list is cleared first, so the list ends with one entry
        // per configured reward.
        if (CurWinTimes == 0)
        {
            return;
        }

        LimitArenaReward[] battleRewardArray = GetLimitArenaRewardSetting(CurWinTimes).BattleReward;
        if (battleRewardArray.Length < _battleRewards.Count)
        {
            _battleRewards.Clear();
        }

        ItemInfo tempItemInfo = null;
        for (int i = 0; i < battleRewardArray.Length; ++i )
        {
            if (i < _battleRewards.Count)
            {
                tempItemInfo = _battleRewards[i];
            }
            else
            {
                tempItemInfo = new ItemInfo();
                _battleRewards.Add(tempItemInfo);
            }

            LimitArenaReward reward = battleRewardArray[i];
            tempItemInfo.ItemId = reward.id;
            tempItemInfo.ItemCount = reward.num;
        }
    }

    /// <summary>
    /// Orders items by ItemId, ascending.
    /// </summary>
    private static int SortReward(ItemInfo a, ItemInfo b)
    {
       return a.ItemId < b.ItemId ? -1 : 1; 
    }

    //胜场奖励
    //可领取的胜场奖励：[当前领取的胜场奖励回合数 + 1, 当前最高胜场数]
    //是否可领取胜场奖励
    private void UpdateWinTimesRewards()
    {
        // Rewards are claimable when fewer tiers are claimed than the best win count. Example:
        // GotWinTimesReward 1 and CurMaxWinTimes 3 make tiers 2 and 3 claimable; equal values
        // clear the list.
        HasWinTimesReward = GotWinTimesReward < CurMaxWinTimes;
        if (!HasWinTimesReward)
        {
            _winTimesRewards.Clear();
            return;
        }

        MergeReward();

        // Uses the same reuse scheme as the battle rewards, giving one ItemInfo per distinct item
        // id. The list is then sorted by id, because dictionary enumeration order is not defined.
        if (_winRewardsDic.Count < _winTimesRewards.Count)
        {
            _winTimesRewards.Clear();
        }

        int index = 0;
        ItemInfo tempItemInfo = null;
        foreach(var pair in _winRewardsDic)
        {
            if (index < _winTimesRewards.Count)
            {
                tempItemInfo = _winTimesRewards[index];
            }
            else
            {
                tempItemInfo = new ItemInfo();
                _winTimesRewards.Add(tempItemInfo);
            }

            var reward = pair.Value;
            tempItemInfo.ItemId = pair.Key;
            tempItemInfo.ItemCount = reward.num;
            ++index;
        }

        _winTimesRewards.Sort(SortReward);
    }

    /// <summary>
    /// Sums the WinsReward of each unclaimed tier by item id. Example: if tiers 2 and 3 each give
    /// 10 of item 5, the result is one entry of 20 for item 5.
    /// </summary>
    private void MergeReward()
    {
        _winRewardsDic.Clear();
        for (int i = GotWinTimesReward; i < CurMaxWinTimes; ++i)
        {
            int rewardId = i + 1;
            foreach (var reward in GetLimitArenaRewardSetting(rewardId).WinsReward)
            {
                LimitArenaReward tempReward;
                if (_winRewardsDic.TryGetValue(reward.id, out tempReward))
                {
                    tempReward.num += reward.num;
                    _winRewardsDic[reward.id] = tempReward;
                }
                else
                {
                    _winRewardsDic.Add(reward.id, reward);
                }
            }
        }
    }

    /// <summary>
    /// Walks the player's characters in list order and takes the first unlocked ones the rule
    /// allows, stopping at MAX_CHARACTER_COUNT; it can return fewer.
    /// </summary>
    private List<int> InitDefaultFightingCharacterList()
    {
        List<int> characterIdList = new List<int>();

        List<Character> characterList = Singleton<GameManager>.Instance.MainPlayer.CharacterList;
        for (int i = 0; i < characterList.Count; ++i)
        {
            Character character = characterList[i];
            int charId = character.Info.CharId;
            if (character.IsUnlocked && IsValidFightingCharacter(charId))
            {
                characterIdList.Add(charId);
            }

            if (characterIdList.Count >= MAX_CHARACTER_COUNT)
            {
                break;
            }
        }

        return characterIdList;
    }

    /// <summary>
    /// Rebuilds the enemy group from the opponent's fighters with the same reuse scheme as the
    /// reward lists. A fighter's assist skill is taken only when exactly one is present; otherwise
    /// its id and level stay 0.
    /// </summary>
    private void UpdateOpponentFighterGroup()
    {
        List<ArenaFightCharacterInfo> fighterList = _opponetInfo.GetFightCharacters();
        List<FighterMin> castFighterList = _opponetFightGroup.FighterList;
        if (castFighterList.Count > fighterList.Count)
        {
            castFighterList.Clear();
        }

        for (int i = 0; i < fighterList.Count; ++i)
        {
            FighterMin fighter;
            if (i < castFighterList.Count)
            {
                fighter = castFighterList[i];
            }
            else
            {
                fighter = new FighterMin();
                castFighterList.Add(fighter);
            }

            ArenaFightCharacterInfo addFighter = fighterList[i];

            List<FightSkillInfo> assistSkillList = addFighter.GetAssistSkills();
            int assistSkillId = 0;
            int assistSkillLevel = 0;
            if (assistSkillList.Count != 1)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("SoulSkillList is empty.");
                }
            }
            else
            {
                assistSkillId = assistSkillList[0].SkillId;
                assistSkillLevel = assistSkillList[0].SkillLevel;
            }

            fighter.Set(addFighter.CharacterId,
                addFighter.CharacterStageLevel,
                addFighter.GrowthLevel,
                addFighter.Fighting,
                assistSkillId,
                assistSkillLevel);

            castFighterList[i] = fighter;
        }

        // Applies the opponent's level, name and SkeletonStage to the group, then empties the
        // group's soul resonance list.
        _opponetFightGroup.SetFigherInfo(_opponetInfo.PlayerLevel, _opponetInfo.PlayerName, _opponetInfo.SkeletonStage);
        _opponetFightGroup.ClearSoulResonanceList();
    }
    
    /// <summary>
    /// Recomputes the remaining time from the deadline; the clamp in OpenLeftTime makes it reach 0,
    /// and the timer is then cancelled. Example: a deadline of 1030 at SystemTime 1035 gives -5,
    /// which is stored as 0.
    /// </summary>
    private void Tick()
    {
        OpenLeftTime = _nextOpenTime - Singleton<TimeManager>.Instance.SystemTime;

        if (OpenLeftTime == 0)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    /// <summary>
    /// Sweeping is possible when no wait is running, a best win count exists, the round isn't
    /// already at that count, and losses are below MaxLose.
    /// </summary>
    private void UpdateCanMopState()
    {
        IsCanMop = !IsInCd && CurMaxWinTimes != 0 &&
                   CurWinTimes != CurMaxWinTimes &&
                   CurLoseTimes < GetLimitArenaSetting().MaxLose;
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure is returned, so a player without VIP
    /// access who is also waiting gets VipNotEnough, not InvalidOpenTime.
    /// </summary>
    public MopFightResult CanMopLimitArena()
    {
        if (!IsMopEnabled)
        {
            return MopFightResult.VipNotEnough;
        }

        if (HasOpponent)
        {
            return MopFightResult.InReady;
        }

        if (CurMaxWinTimes == 0)
        {
            return MopFightResult.MaxWinTimesNotEnough;
        }

        if (CurLoseTimes >= GetLimitArenaSetting().MaxLose)
        {
            return MopFightResult.ExceedMaxLostTime;
        }

        if (CurMaxWinTimes == CurWinTimes)
        {
            return MopFightResult.CurWinTimesEqualMaxWinTimes;
        }

        if (IsInCd)
        {
            return MopFightResult.InvalidOpenTime;
        }

        return MopFightResult.Success;
    }

    /// <summary>
    /// Sends the sweep request only when every check passes; the rewards come back in
    /// ResMopLimitArena.
    /// </summary>
    public MopFightResult MopLimitArena()
    {
        MopFightResult result = CanMopLimitArena();

        if (result == MopFightResult.Success)
        {
            ReqMopLimitArena();
        }

        return result;
    }

    /// <summary>
    /// The battle manager's lock is checked before the local flag, and both report InBattle.
    /// </summary>
    public StartLimitArenaResult IsCanStartBattle()
    {
        if (!_isOpened)
        {
            return StartLimitArenaResult.SystemLocked;
        }

        if (Singleton<GameManager>.Instance.Battle.IsBattleLocked)
        {
            return StartLimitArenaResult.InBattle;
        }

        if (IsInBattle)
        {
            return StartLimitArenaResult.InBattle;
        }

        if (!HasEnoughFightingCharacter)
        {
            return StartLimitArenaResult.InvalidFightList;
        }

        if (!HasOpponent)
        {
            return StartLimitArenaResult.InvalidOpponent;
        }

        return StartLimitArenaResult.Success;
    }

    /// <summary>
    /// On success, the battle flags are reset and IsInBattle is set before the request goes out, so
    /// a second call is rejected until the reply, a timeout or the battle end clears it. An
    /// InvalidOpponent result also raises OnInvalidOpponentEvent.
    /// </summary>
    public StartLimitArenaResult StartBattle()
    {
        StartLimitArenaResult result = IsCanStartBattle();
        if (result == StartLimitArenaResult.Success)
        {
            IsInBattle = true;
            _isResultConfirmed = false;
            _isBattleFinish = false;
            _preMaxWinTimes = CurMaxWinTimes;
            ReqStartLimitArena();
        }
        if (result == StartLimitArenaResult.InvalidOpponent && OnInvalidOpponentEvent != null)
        {
            OnInvalidOpponentEvent();
        }
        return result;
    }

    /// <summary>
    /// Checks the remaining resets first, then compares the player's Soul against ResetCost.
    /// </summary>
    public ResetResult IsCanResetLimitArena()
    {
        if (LeftResetTimes == 0)
        {
            return ResetResult.NotEnoughTimesReset;
        }

        var mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        int soulWealth = mainPlayer.PlayerInfo.Soul;
        if (soulWealth < ResetCost)
        {
            return ResetResult.NotEnoughSoulReset;
        }

        return ResetResult.Success;
    }

    /// <summary>
    /// Changes no local state; it only sends the request.
    /// </summary>
    public ResetResult ResetLimitArena()
    {
        ResetResult result = IsCanResetLimitArena();
        if (result == ResetResult.Success)
        {
            ReqResetLimitArena();
        }

        return result;
    }

    /// <summary>
    /// Does nothing when no reward is claimable.
    /// </summary>
    public void GetWinTimesReward()
    {
        if (HasWinTimesReward)
        {
            ReqGetWinTimesReward();
        }
    }

    /// <summary>
    /// Rejects the request during the wait, while an opponent is held, once the round's MaxWin is
    /// reached, or at MaxLose losses. Otherwise it sends the request and reports Success before any
    /// reply arrives.
    /// </summary>
    public RequestOpponentResult GetLimitArenaOpponent()
    {
        if (IsInCd)
        {
            return RequestOpponentResult.InvalidOpenTime;
        }

        if (HasOpponent)
        {
            return RequestOpponentResult.AlreadyHasValidOpponent;
        }

        if (IsCompleteThisRound())
        {
            return RequestOpponentResult.AlreadyCompleteThisRound;
        }

        int maxLoseTime = GetLimitArenaSetting().MaxLose;

        if (CurLoseTimes >= maxLoseTime)
        {
            return RequestOpponentResult.ExceedMaxLostTime;
        }       

        ReqGetLimitArenaOpponent();
        return RequestOpponentResult.Success;
    }

    /******************************************
     * 属性的初始化遵从以下步骤：
     * 1，若隐藏，直接取默认值
     * 2，若显示，先取缓存，缓存中没有则取默认值
     ******************************************/

    //初始化队伍时：取缓存的角色列表 -> 过滤无效的角色 -> 如果角色数量不够，取默认队伍
    private void InitFightingCharacterList()
    {
        // Nothing is built before the mode opens; after that, it also needs _limitArenaCacheInfo
        // to have been bound by ResPlayerLimitArenaInfo.
        if (!_isOpened)
        {
            return;
        }

        // The valid list must be built first, because the extra list and the team validation both
        // read it.
        InitValidCharacterList();

        InitSelectCharacterExtraList();

        // A cached team from another rule is replaced by the default team. Otherwise the cached
        // ids are reapplied, and if any of them is no longer valid, the setter keeps the current
        // team.
        if (_limitArenaCacheInfo.limitArenaRuleId != _limitArenaRuleId)
        {
            FightingCharacterList = InitDefaultFightingCharacterList();
        }
        else
        {
            FightingCharacterList = _limitArenaCacheInfo.fightCharacter;
        }
    }

    /// <summary>
    /// Looks up the character's config type and tests it against the rule's allowed types.
    /// </summary>
    private bool IsMeetFightingRule(int charId)
    {
        return IsValidCharacterType((CharacterType)Singleton<ConfigManager>.Instance.Character.GetConfigById(charId).CharacterType);
    }

    //取得有效的英雄列表
    private void InitValidCharacterList()
    {
        // Configs flagged IsHide1 are skipped; the rest are kept when the current rule allows
        // their type.
        _validCharacterList.Clear();
        List<CharacterConfig> characterConfigList = Singleton<ConfigManager>.Instance.Character.CharacterList;
        for (int i = 0; i < characterConfigList.Count; ++i)
        {
            CharacterConfig characterConfig = characterConfigList[i];
            if (characterConfig.IsHide1)
            {
                continue;
            }
            int charId = characterConfig.Id;        
            if (IsMeetFightingRule(charId))
            {
                _validCharacterList.Add(charId);
            }
        }
    }

    /// <summary>
    /// A null deserialization result falls back to an empty dictionary.
    /// </summary>
    private void LoadLocalCache()
    {
        string textJson = ResourceManager.LoadTextFile("Cache/LimitArenaCache");
        _limitArenaInfoDict = JsonConvert.DeserializeObject<Dictionary<long, LimitArenaCacheInfo>>(textJson);
        if (_limitArenaInfoDict == null)
        {
            _limitArenaInfoDict = new Dictionary<long, LimitArenaCacheInfo>();
        }
    }

    //取玩家缓存的阵容
    private void InitLimitArenaCacheByPlayerId()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;

        // A player without a cached entry gets a new one, which is added to the dictionary so Save
        // writes it.
        if (!_limitArenaInfoDict.TryGetValue(playerId, out _limitArenaCacheInfo))
        {
            _limitArenaCacheInfo = new LimitArenaCacheInfo();
            _limitArenaInfoDict.Add(playerId, _limitArenaCacheInfo);
        }
    }

    /// <summary>
    /// Writes nothing before the mode opens; otherwise it writes the whole dictionary, with every
    /// player's entry, as compact JSON.
    /// </summary>
    public override void Save()
    {
        if (!_isOpened || _limitArenaInfoDict == null)
        {
            return;
        }

        string textJson = JsonConvert.SerializeObject(_limitArenaInfoDict, Formatting.None);
        ResourceManager.SaveTextFile("Cache/LimitArenaCache", textJson);
    }

    public static LimitArenaSetting GetLimitArenaSetting()
    {
        return Singleton<ConfigManager>.Instance.LimitArenaSetting.GetConfigById(1);        //唯一
    }

    public static LimitArenaConfig GetLimitArenaConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.LimitArenaConfig.GetConfigById(id);
    }

    public static LimitArenaRewardSetting GetLimitArenaRewardSetting(int id)
    {
        return Singleton<ConfigManager>.Instance.LimitArenaRewardSetting.GetConfigById(id);
    }

    /// <summary>
    /// Searches the rule's CharacterType array linearly for the given type.
    /// </summary>
    public bool IsValidCharacterType(CharacterType type)
    {
        int[] characterTypes = GetLimitArenaConfig(LimitArenaRuleId).CharacterType;
        for (int i = 0; i < characterTypes.Length; ++i)
        {
            if (characterTypes[i] == (int)type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sums the Fighting values of the opponent's fighters; an empty list gives 0.
    /// </summary>
    public static int GetFightAbility(LimitArenaOpponentInfo info)
    {
        int fightingAbility = 0;
        List<ArenaFightCharacterInfo> fightingInfo = info.GetFightCharacters();
        for (int index = 0; index < fightingInfo.Count; ++index)
        {
            fightingAbility += fightingInfo[index].Fighting;
        }
        return fightingAbility;
    }

    /// <summary>
    /// The reset limit comes from the reset privilege's function value, and sweeping depends on
    /// whether the sweep privilege is open. Each setter raises its event only on a change.
    /// </summary>
    private void OnVipPrivilegeChange()
    {
        VipMgr vipMgr = Singleton<GameManager>.Instance.VipMgr;

        PrivilegeInfo privilegeInfo = vipMgr.GetVipInfo(PrivilegeID.LimitArenaResetTimes);
        MaxResetTimes = privilegeInfo.GetFunctionValue();

        privilegeInfo = vipMgr.GetVipInfo(PrivilegeID.MopLimitArena);
        IsMopEnabled = privilegeInfo.IsFunctionOpen();
    }
}
