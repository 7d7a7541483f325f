/*
 * Manages the client side of a timed trial mode: it decides whether a trial battle may start,
 * tracks challenge, purchase and exchange counts, and keeps the red-dot tip flags up to date. Init
 * subscribes to server response messages, player attribute changes, battle lifecycle events and
 * level scene events, and Destroy removes the same handlers. Requests go out through the private
 * Req* helpers, and each Res* handler copies the server reply into fields and then raises the
 * matching Callback event for the UI. The shop tip feeds the icon tip, and the in-battle flag is
 * mirrored into the battle system's lock. A one-second unscaled timer counts down the remaining
 * open time from an absolute end time that the enter-map and time-sync replies set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrialMgr : GameSystem
{
    /// <summary>
    /// Outcomes of the start checks. CheckCanStartBattle can return SystemLocked, InBattle,
    /// InvalidTime or Success, and CanEnterGame can return SystemLocked, InvalidTime,
    /// ExchangeTimeOut, NoTimes or Success.
    /// </summary>
    public enum TrialBattleResult
    {
        Success,
        SystemLocked,
        InvalidTime,
        InBattle,
        NoTimes,
        ExchangeTimeOut,
    }

    public enum TrialExchangeResult
    {
        Success,
        ExchangeTimeOut,
        MoneyNotEnough,
    }

    /// <summary>
    /// Built by casting the integer ScoreColor from the score/HP message, so the server values map
    /// by declaration order, from None = 0 to orange = 4.
    /// </summary>
    public enum TrialColor
    {
        None,
        Green,
        Blue,
        Purple,
        orange,
    }

    /// <summary>
    /// Holds the period data from the base-info reply. IsOpen gates battles and both tip flags, and
    /// the buy-time list gives one price per purchasable extra challenge, indexed by the number
    /// already bought.
    /// </summary>
    public class TrialBaseInfo
    {
        private bool _isOpen;
        private string _nextTime;
        private string _nowEndTime;
        private List<int> _buyTimeList = new List<int>();

        public bool IsOpen { get { return _isOpen; } set { _isOpen = value; } }
        public string NextTime { get { return _nextTime; } set { _nextTime = value; } }
        public string NowEndTime { get { return _nowEndTime; } set { _nowEndTime = value; } }
        public List<int> GetBuyTimeList() { return _buyTimeList; }
        public void SetBuyTimeList(List<int> buyTimeList) { _buyTimeList = buyTimeList; }

        /// <summary>
        /// Resets the open flag, the next time and the price list for a fresh login. The list is
        /// cleared in place, so any caller still holding the list from GetBuyTimeList sees it
        /// emptied.
        /// </summary>
        public void Clear()
        {
            _isOpen = false;
            _nextTime = null;
            _buyTimeList.Clear();
        }
    }

    public event Callback RankingChangedEvent;
    public event Callback InfoChangedEvent;
    public event Callback<bool> OnRecieveBuyResultEvent;
    public event Callback PlayerInfoChangedEvent;
    public List<TrialRankBean> RankingInfo { get { return _rankingInfo; } }
    public TrialBaseInfo TrialBase { get { return _trialBaseInfo; } }
    public List<IchigoTrialCommodity> ShopCommodityList { get {return _shopCommodityList;} }
    public event Callback BaseShopInfoChangedEvent;
    public int CurrencyLeftTime { get { return _currencyLeftTime; } }

    /// <summary>
    /// Setting this raises no event. Callers must recompute the shop tip themselves, as
    /// ResIchigoTrialPlayerInfo does.
    /// </summary>
    public int LeftExchangeTimes { get { return _leftExchangeTimes; } private set 
    {
            if (_leftExchangeTimes == value)
                return;
            _leftExchangeTimes = value;
    } 
    }

    /// <summary>
    /// A change here refreshes the icon tip, so the tip turns on as soon as at least one challenge
    /// is left.
    /// </summary>
    public int LeftChallengeTimes { get { return _leftChallengeTimes; } private set 
    {
        if (_leftChallengeTimes == value)
            return;
        _leftChallengeTimes = value;
        SetIconTip();
    } 
    }

    /// <summary>
    /// Index into the buy-time price list. When it equals the list length, no further purchases are
    /// possible.
    /// </summary>
    public int BoughtTimes { get { return _boughtTimes; } set 
    {
            if (value == _boughtTimes)
            {
                return;
            }
            _boughtTimes = value;
    }
    }
    public event Callback<int> OnRecieveExchangeResultEvent;

    /// <summary>
    /// Writing this also sets the battle system's IsBattleLocked. While the trial believes it is in
    /// battle, other battle entry points are blocked, and the lock is released when this drops back
    /// to false.
    /// </summary>
    public bool IsInBattle
    {
        get { return _isInBattle; }
        private set
        {
            if (_isInBattle == value)
                return;
            _isInBattle = value;
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    /// <summary>
    /// Only the BattleFinishedEvent path reads this: while it is true, a finished battle raises no
    /// event. ResEnterMap resets it to false on every successful entry.
    /// </summary>
    public bool IsBattleConfirmed
    {
        get { return _isBattleConfirmed; }
        private set
        {
            _isBattleConfirmed = value;
        }
    }
    /// <summary>
    /// Raises the HP event only on an actual change, so repeated server updates with the same value
    /// stay silent.
    /// </summary>
    public int PlayerHp 
    {
        get { return _playerHp; } 
        private set 
        { 
            if (_playerHp == value) 
                return;
            _playerHp = value;
            if (OnRecieveHpChangedEvent != null)
            {
                OnRecieveHpChangedEvent();
            }
        } 
    }

    public int Score 
    {
        get { return _score; } 
        private set 
        { 
            if (_score == value) 
                return;
            _score = value;
            if (OnRecieveScoreChangedEvent != null)
            {
                OnRecieveScoreChangedEvent();
            }
        } 
    }

    public int WarningTime
    {
        get { return _warningTime; }
        set { _warningTime = value; }
    }
    public event Callback<bool> BattleFinishedEvent;
    public event Callback EnterMapFaildEvent;
    public event Callback<List<RoadBall>, bool, bool, string> RefreshNormalBallEvent;
    public event Callback OnRecieveScoreChangedEvent;
    public event Callback OnRecieveHpChangedEvent;
    public event Callback OnRecieveGameOverEvnet;
    public event Callback TicketEvent;
    public event Callback OnChaAndBuyTimesChangedEvnet;
    public event Callback OnCanBuyChangedEvent;
    public List<ItemInfo> RewardList { get { return _rewardList; } }
    public TrialColor ScoreColor { get { return _scoreColor; } }

    /// <summary>
    /// Seconds of open time left. Tick recomputes it every second, and each change raises
    /// TicketEvent.
    /// </summary>
    public float OpenLeftTime
    {
        get { return _openLeftTime; }
        private set
        {
            if (_openLeftTime == value)
                return;
            _openLeftTime = value;
            if (TicketEvent != null)
            {
                TicketEvent();
            }
        }
    }

    public bool IsShowIconTip
    {
        get { return _isShowIconTip; }
        private set
        {
            if (_isShowIconTip == value)
                return;
            _isShowIconTip = value;
            if (OnChaAndBuyTimesChangedEvnet != null)
            {
                OnChaAndBuyTimesChangedEvnet();
            }
        }
    }
    /// <summary>
    /// A change re-evaluates the icon tip before the shop event fires. Icon tip handlers therefore
    /// run before OnCanBuyChangedEvent handlers.
    /// </summary>
    public bool IsShowShopTip
    {
        get { return _isShowShopTip; }
        private set
        {
            if (_isShowShopTip == value)
                return;
            _isShowShopTip = value;
            SetIconTip();
            if (OnCanBuyChangedEvent != null)
            {
                OnCanBuyChangedEvent();
            }
        }
    }

    /// <summary>
    /// Turns true once the player reaches the configured level, and OnPlayerLevelChanged never
    /// turns it back. OnLogin is the only place that resets it.
    /// </summary>
    private bool _isSystemUnlock = false;

    private int _currencyLeftTime;
    private int _leftExchangeTimes;
    private int _boughtTimes;
    private int _playerHp;
    private int _score;
    private int _leftChallengeTimes;
    private int _warningTime;
    private bool _isInBattle;
    private bool _isBattleSuccess;
    private bool _isBattleConfirmed;
    private bool _isBattleFinish;
    private bool _isShowShopTip;
    private bool _isShowIconTip;
    private TrialColor _scoreColor;

    private TimerEvent _tickEvent;
    /// <summary>
    /// Absolute system time at which the open period ends. It is set as the remaining time plus the
    /// current system time.
    /// </summary>
    private float _openTime;
    private float _openLeftTime;

    private const int ICHIGO_CHAR_ID = 1;
    private const float TIME_BALL_TIME = 5f;

    private List<TrialRankBean> _rankingInfo = new List<TrialRankBean>();

    private TrialBaseInfo _trialBaseInfo = new TrialBaseInfo();
    private List<IchigoTrialCommodity> _shopCommodityList = new List<IchigoTrialCommodity>();
    private List<ItemInfo> _rewardList = new List<ItemInfo>();
    private List<BallInfo> _ballInfoList = new List<BallInfo>();
    enum PauseState
    {
        Pause = 0,
        NotPause = 1,
    }
    /// <summary>
    /// Drop-time range for one ball type, copied from the sphere config keyed by ball id.
    /// </summary>
    private struct BallInfo
    {
        public int ballId;
        public int minTime;
        public int maxTime;
        public BallInfo(int id, int minTime, int maxTime)
        {
            this.ballId = id;
            this.minTime = minTime;
            this.maxTime = maxTime;
        }
    }

    /// <summary>
    /// Delegates created with new here and in Destroy compare equal by target and method, so the
    /// later -= calls remove these same subscriptions.
    /// </summary>
    public override void Init()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        Protocol protocol = net.Protocol;
        protocol.OnResBuyTimesResultMessage += new MessageEvent.MessageDelegate(ResBuyTimesResult);
        protocol.OnResIchigoTrialBaseInfoMessage += new MessageEvent.MessageDelegate(ResIchigoTrialBaseInfo);
        protocol.OnResIchigoTrialRankListMessage += new MessageEvent.MessageDelegate(ResIchigoTrialRankInfo);
        protocol.OnResIchigoTrialCommodityMessage += new MessageEvent.MessageDelegate(ResIchigoTrialCommodity);
        protocol.OnResIchigoTrialPlayerInfoMessage += new MessageEvent.MessageDelegate(ResIchigoTrialPlayerInfo);
        protocol.OnResExchangeResultMessage += new MessageEvent.MessageDelegate(ResExchangeResult);
        protocol.OnResEnterIchigoTrialMapMessage += new MessageEvent.MessageDelegate(ResEnterMap);
        protocol.OnResRefreshNormalBallMessage += new MessageEvent.MessageDelegate(ResRefreshNormalBall);
        protocol.OnResScoreHpChangedMessage += new MessageEvent.MessageDelegate(ResPlayerGameInfoChanged);
        protocol.OnResIchigoTrialGameOverMessage += new MessageEvent.MessageDelegate(ResIchigoTrialGameOver);
        protocol.OnResSynIchigoTimeMessage += new MessageEvent.MessageDelegate(ResSynIchigoTime);

        GameManager gm = Singleton<GameManager>.Instance;
        // Both handlers share one attribute event, and each one filters on the attribute type
        // itself.
        gm.MainPlayer.OnPlayerAttributeChangedEvent += new Callback<PlayerAttributeType, int>(OnPlayerLevelChanged);
        gm.MainPlayer.OnPlayerAttributeChangedEvent += new Callback<PlayerAttributeType, int>(OnPlayerCurrencyChanged);
        gm.Battle.OnBattleFinishedEvent += new Callback<bool>(OnBattleFinished);
        gm.Battle.OnBattleEndEvent += new Callback(OnBattleEnd);
        gm.Battle.OnBattleStartEvent += new Callback<bool>(OnBattleStart);
        Singleton<LevelManager>.Instance.LevelSceneEvent += OnLevelStart;


        InitBallInfo();
    }

    /// <summary>
    /// Each singleton is null-checked here, presumably because it may already be gone at teardown,
    /// so unsubscription is skipped for any that are missing.
    /// </summary>
    public override void Destroy()
    {
        if (_ballInfoList.Count != 0)
        {
            _ballInfoList.Clear();
        }

        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= new Callback<PlayerAttributeType, int>(OnPlayerLevelChanged);
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= new Callback<PlayerAttributeType, int>(OnPlayerCurrencyChanged);
            gm.Battle.OnBattleFinishedEvent -= new Callback<bool>(OnBattleFinished);
            gm.Battle.OnBattleEndEvent -= new Callback(OnBattleEnd);
            gm.Battle.OnBattleStartEvent -= new Callback<bool>(OnBattleStart);
        }
        LevelManager levelLevel = Singleton<LevelManager>.Instance;
        if(levelLevel != null)
        {
            levelLevel.LevelSceneEvent -= OnLevelStart;
        }

        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            Protocol protocol = net.Protocol;
            protocol.OnResBuyTimesResultMessage -= new MessageEvent.MessageDelegate(ResBuyTimesResult);
            protocol.OnResIchigoTrialBaseInfoMessage -= new MessageEvent.MessageDelegate(ResIchigoTrialBaseInfo);
            protocol.OnResIchigoTrialRankListMessage -= new MessageEvent.MessageDelegate(ResIchigoTrialRankInfo);
            protocol.OnResIchigoTrialCommodityMessage -= new MessageEvent.MessageDelegate(ResIchigoTrialCommodity);
            protocol.OnResIchigoTrialPlayerInfoMessage -= new MessageEvent.MessageDelegate(ResIchigoTrialPlayerInfo);
            protocol.OnResExchangeResultMessage -= new MessageEvent.MessageDelegate(ResExchangeResult);
            protocol.OnResEnterIchigoTrialMapMessage -= new MessageEvent.MessageDelegate(ResEnterMap);
            protocol.OnResRefreshNormalBallMessage -= new MessageEvent.MessageDelegate(ResRefreshNormalBall);
            protocol.OnResScoreHpChangedMessage -= new MessageEvent.MessageDelegate(ResPlayerGameInfoChanged);
            protocol.OnResIchigoTrialGameOverMessage -= new MessageEvent.MessageDelegate(ResIchigoTrialGameOver);
            protocol.OnResSynIchigoTimeMessage -= new MessageEvent.MessageDelegate(ResSynIchigoTime);
        }
    }

    private void ClearTimer()
    {
        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
            _tickEvent = null;
        }
    }

    /// <summary>
    /// Builds one BallInfo per sphere config entry. GetBallDropTime searches this list, and Destroy
    /// clears it.
    /// </summary>
    private void InitBallInfo()
    {
        Dictionary<int, IchigoTrialSphereConfig> dic = GetTrialSphereConfig();
        foreach(int id in dic.Keys)
        {
            BallInfo info = new BallInfo(id, dic[id].DropMinTime, dic[id].DropMaxTime);
            _ballInfoList.Add(info);
        }
    }

    /// <summary>
    /// Assigns the backing fields directly, so none of the change events fire during the reset.
    /// Battle state and the HP and score values are not touched here.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
            return;
        _isSystemUnlock = false;
        _trialBaseInfo.Clear();
        _shopCommodityList.Clear();
        _currencyLeftTime = 0;
        _leftExchangeTimes = 0;
        _leftChallengeTimes = 0;
        _warningTime = 0;
        _boughtTimes = 0;
        _rewardList.Clear();


        _isShowShopTip = false;
        _isShowIconTip = false;
        _openLeftTime = 0;
        _openTime = 0;
        ClearTimer();
    }

    /// <summary>
    /// Passing Level through the level handler runs the unlock check once at start, even if the
    /// level never changes afterwards.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
            return;

        IsInBattle = false;

        OnPlayerLevelChanged(PlayerAttributeType.Level, 0);
    }

    /// <summary>
    /// IsInBattle is set before the enter request is sent. A second call made while the reply is
    /// pending therefore returns InBattle, and ResEnterMap later sets the final value.
    /// </summary>
    public TrialBattleResult StartBattle()
    {
        TrialBattleResult result = CheckCanStartBattle();
        if (result == TrialBattleResult.Success)
        {
            IsInBattle = true;
            ReqEnterIchigoTrial();
        }
        return result;
    }

    /// <summary>
    /// This check does not look at the remaining challenge count. CanEnterGame is the check that
    /// includes it.
    /// </summary>
    TrialBattleResult CheckCanStartBattle()
    {
        if (!_isSystemUnlock)
        {
            return TrialBattleResult.SystemLocked;
        }
        if (IsInBattleEx)
        {
            return TrialBattleResult.InBattle;
        }
        if (!_trialBaseInfo.IsOpen)
        {
            return TrialBattleResult.InvalidTime;
        }

        return TrialBattleResult.Success;
    }

    /// <summary>
    /// Also true while some other battle holds the shared lock, not only while the trial itself is
    /// in battle.
    /// </summary>
    private bool IsInBattleEx { get { return Singleton<GameManager>.Instance.Battle.IsBattleLocked || IsInBattle; } }

    /// <summary>
    /// With no challenges left, it returns ExchangeTimeOut when every purchase in the price list is
    /// used up, and NoTimes when more can still be bought. For example, with 0 left, 3 prices and 3
    /// bought, the result is ExchangeTimeOut.
    /// </summary>
    public TrialBattleResult CanEnterGame()
    {
        if (!_isSystemUnlock)
        {
            return TrialBattleResult.SystemLocked;
        }
        if (!_trialBaseInfo.IsOpen)
        {
            return TrialBattleResult.InvalidTime;
        }
        if (LeftChallengeTimes < 1)
        {
           
            if(BoughtTimes == _trialBaseInfo.GetBuyTimeList().Count)
            {
                return TrialBattleResult.ExchangeTimeOut;
            }
            return TrialBattleResult.NoTimes;
        }
        return TrialBattleResult.Success;

    }

    /// <summary>
    /// The loop keeps the last commodity whose id matches. If nothing matches, it compares against
    /// the Price of a newly constructed commodity.
    /// </summary>
    public TrialExchangeResult CanExchange(int commodityId)
    {
        if (_leftExchangeTimes < 1)
        {
            return TrialExchangeResult.ExchangeTimeOut;
        }
        IchigoTrialCommodity commodity = new IchigoTrialCommodity();
        for(int i = 0 ; i < _shopCommodityList.Count; i++)
        {
            if(_shopCommodityList[i].CommodityId == commodityId)
            {
                commodity = _shopCommodityList[i];
            }
        }
        int money = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.IchigoCurrency;
        if(money < commodity.Price)
        {
            return TrialExchangeResult.MoneyNotEnough ;
        }

        return TrialExchangeResult.Success;
    }

    /// <summary>
    /// Logs a warning and returns 0 for an unknown ball id.
    /// </summary>
    public int GetBallDropTime(int ballId)
    {
        for(int i = 0; i < _ballInfoList.Count; i++)
        {
            BallInfo info = _ballInfoList[i];
            if (ballId == info.ballId)
            {
                return GetBallTime(info);
            }
        }
        Debug.LogWarning( string.Format( "can't get dropTime, ballId {0}",ballId));
        return 0;
    }
    /// <summary>
    /// When min equals max, that value is returned directly. Otherwise, the int overload of
    /// Random.Range excludes the maximum, so a range of 3 to 6 yields 3, 4 or 5.
    /// </summary>
    private int GetBallTime(BallInfo ballInfo)
    {
        if(ballInfo.minTime == ballInfo.maxTime)
        {
            return ballInfo.maxTime;
        }
        return UnityEngine.Random.Range(ballInfo.minTime, ballInfo.maxTime);
    }

    /// <summary>
    /// An empty commodity list leaves the flag unchanged. For example, with prices 50, 30 and 80,
    /// the minimum is 30, so 40 currency with 2 exchanges left while open turns the tip on.
    /// </summary>
    private void SetShopTip()
    {
        if(_shopCommodityList.Count <= 0)
        {
            return;
        }
        int minMoney = _shopCommodityList[0].Price;
        for(int i = 0; i < _shopCommodityList.Count ; i++)
        {
            IchigoTrialCommodity item = _shopCommodityList[i];
            if(item.Price < minMoney)
            {
                minMoney = item.Price;
            }
        }
        int haveMoney = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.IchigoCurrency;
        IsShowShopTip = haveMoney >= minMoney && _leftExchangeTimes > 0 && _trialBaseInfo.IsOpen;
    }

    /// <summary>
    /// Reads the backing field of the shop tip, so that tip must already be up to date. The
    /// IsShowShopTip setter calls this method after updating it.
    /// </summary>
    void SetIconTip()
    {
        IsShowIconTip = (_isShowShopTip || LeftChallengeTimes > 0) && _trialBaseInfo.IsOpen;   
    }

    /// <summary>
    /// The next purchase price is buyList[_boughtTimes], paid in Soul. For example, with prices 10,
    /// 20 and 40 and one already bought, 20 is checked and sent. The count is only updated when the
    /// player-info reply arrives.
    /// </summary>
    public TrialExchangeResult ReqBuyTrialTimes()
    {
        List<int>  buyList = _trialBaseInfo.GetBuyTimeList();
        if (BoughtTimes == buyList.Count)
        {
            return TrialExchangeResult.ExchangeTimeOut;
        }
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < buyList[_boughtTimes])
        {
            return TrialExchangeResult.MoneyNotEnough;
        }
        ReqBuyTrial(buyList[_boughtTimes]);
        return TrialExchangeResult.Success;
    }

    public void ReqBuyTrialShop(int commodityId)
    {
        ReqExchangeItem(commodityId);
    }

    public void ReqRankInfoList()
    {
        ReqRankInfo();
    }

    public void ReqNormalBall(List<int> reqRoadList)
    {
        ReqRefreshNomalBall(reqRoadList);
    }

    /// <summary>
    /// An empty or null uid sends nothing.
    /// </summary>
    public void ReqNormalBallClick(string ballUid, bool isDefence)
    {
        if( !string.IsNullOrEmpty(ballUid))
            ReqScoreChanged(ballUid, isDefence);
    }

    public void ReqPauseGameOver()
    {
        ReqGameOver();
    }

    /// <summary>
    /// Runs only for battles this manager started, and keeps the in-battle flag only if the battle
    /// actually began.
    /// </summary>
    private void OnBattleStart(bool isSuccess)
    {
        if (!IsInBattle)
            return;
        IsInBattle = isSuccess;
    }

    private void OnBattleEnd()
    {
        if (!IsInBattle)
            return;
        IsInBattle = false;
    }

    /// <summary>
    /// Records the outcome so that BattleFinished can report it. Battles not started by the trial
    /// are ignored.
    /// </summary>
    private void OnBattleFinished(bool isSuccess)
    {
        if (!_isSystemUnlock || !IsInBattle)
            return;

        _isBattleSuccess = isSuccess;
        _isBattleFinish = true;
        BattleFinished();
    }

    /// <summary>
    /// Raises the result only after a finish has been recorded, and only while the battle is not
    /// yet confirmed.
    /// </summary>
    private void BattleFinished()
    {
        if (!_isBattleFinish)
            return;
        if(IsBattleConfirmed)
        {
            return;
        }
        if (BattleFinishedEvent != null)
            BattleFinishedEvent(_isBattleSuccess);
    }

    /// <summary>
    /// Anchors the countdown to the current system time. For example, 300 seconds left at system
    /// time 1000 gives an end of 1300. Every level scene event adds a new repeating one-second
    /// unscaled timer.
    /// </summary>
    void OnLevelStart(LevelSceneEventType type)
    {
        float time = Singleton<TimeManager>.Instance.SystemTime;
        _openTime = _openLeftTime + time;
        _tickEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
    }

    /// <summary>
    /// The countdown is skipped while time is paused, but the absolute end time keeps its value.
    /// Max keeps the result from going below zero once the end time has passed.
    /// </summary>
    void Tick()
    {
        if (!_isSystemUnlock)
            return;
        TimeManager tm = Singleton<TimeManager>.Instance;
        if (tm.IsPaused)
            return;
        float time = Singleton<TimeManager>.Instance.SystemTime;
        OpenLeftTime = Mathf.Max(0,_openTime - time);
    }

    /// <summary>
    /// Sends the price, which is taken from the buy-time list, along with the request.
    /// </summary>
    private void ReqBuyTrial(int price)
    {
        ReqBuyTrialTimesMessage msg = new ReqBuyTrialTimesMessage();
        msg.Price = price;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }
    private void ReqExchangeItem(int id)
    {
        ReqIchigoTrialExchangeMessage msg = new ReqIchigoTrialExchangeMessage();
        msg.CommodityId = id;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }
    private void ReqRankInfo()
    {
        ReqIchigoTrialRankListMessage msg = new ReqIchigoTrialRankListMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqEnterIchigoTrial()
    {
        ReqEnterIchigoTrialMapMessage msg = new ReqEnterIchigoTrialMapMessage();
        msg.CharId = ICHIGO_CHAR_ID;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }
    private void ReqRefreshNomalBall(List<int> ballList)
    {
        ReqRefreshNormalBallMessage msg = new ReqRefreshNormalBallMessage();
        msg.SetRoadList(ballList);
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// The server expects 0 when defending and 1 otherwise.
    /// </summary>
    private void ReqScoreChanged(string ballUid, bool isDefence)
    {
        ReqScoreHpChangedMessage msg = new ReqScoreHpChangedMessage();
        msg.BallUId = ballUid;
        msg.DefenseState = isDefence ? 0 : 1;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqGameOver()
    {
        ReqIchigoTrialGameOverMessage msg = new ReqIchigoTrialGameOverMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// The event fires only on result 0, so handlers always receive true. A failed purchase raises
    /// nothing.
    /// </summary>
    private void ResBuyTimesResult(Message msg)
    {
        ResBuyTimesResultMessage message = msg as ResBuyTimesResultMessage;
        bool buyResult = message.Result == 0;
        if (buyResult && OnRecieveBuyResultEvent != null)
        {
            OnRecieveBuyResultEvent(buyResult);
        }
    }

    /// <summary>
    /// SetShopTip runs before SetIconTip because the icon tip reads the shop flag. SetIconTip is
    /// still called on its own, since IsOpen can change while the shop flag stays the same.
    /// </summary>
    private void ResIchigoTrialBaseInfo(Message msg)
    {
        ResIchigoTrialBaseInfoMessage message = msg as ResIchigoTrialBaseInfoMessage;

        _trialBaseInfo.IsOpen = message.IsOpen == 1;
        _trialBaseInfo.NextTime = message.NextTime;
        _trialBaseInfo.NowEndTime = message.ThisPeriodEndTime;
        _trialBaseInfo.SetBuyTimeList(message.GetBuyTimeList());
        _warningTime = message.TimeAlert;
        SetShopTip();
        SetIconTip();
        if (InfoChangedEvent != null)
            InfoChangedEvent();
    }

    /// <summary>
    /// Clearing empties the old list object before the reference is swapped, so callers still
    /// holding the earlier RankingInfo see it emptied.
    /// </summary>
    private void ResIchigoTrialRankInfo(Message msg)
    {
        ResIchigoTrialRankListMessage message = msg as ResIchigoTrialRankListMessage;
        _rankingInfo.Clear();
        _rankingInfo = message.GetIchigoTrialRankList();
        
        if (RankingChangedEvent != null)
            RankingChangedEvent();
    }

    /// <summary>
    /// The commodity list is replaced, so the minimum price used by the shop tip is recomputed.
    /// </summary>
    private void ResIchigoTrialCommodity(Message msg)
    {
        ResIchigoTrialCommodityMessage message = msg as ResIchigoTrialCommodityMessage;
        _shopCommodityList = message.GetIchigoCommodity();
        _currencyLeftTime = message.CurrencyLeftTime;
        SetShopTip();
        if (BaseShopInfoChangedEvent != null)
            BaseShopInfoChangedEvent();
    }


    /// <summary>
    /// Setting LeftChallengeTimes already refreshes the icon tip. SetShopTip follows because the
    /// exchange count feeds the shop tip.
    /// </summary>
    private void ResIchigoTrialPlayerInfo(Message msg)
    {
        ResIchigoTrialPlayerInfoMessage message = msg as ResIchigoTrialPlayerInfoMessage;

        BoughtTimes = message.BuyTimes;
        LeftExchangeTimes = message.LeftExchangeTimes;
        LeftChallengeTimes = message.LeftTimes;
        SetShopTip();
        if (PlayerInfoChangedEvent != null)
            PlayerInfoChangedEvent();
    }

    private void ResExchangeResult(Message msg)
    {
        ResExchangeResultMessage message = msg as ResExchangeResultMessage;
        if(message.Result == 0 && OnRecieveExchangeResultEvent != null)
        {
            OnRecieveExchangeResultEvent(message.CommodityId);
        }
    }
    /// <summary>
    /// Result 0 means success. In that case the remaining time is written to the backing field
    /// without raising TicketEvent, and the in-battle flag becomes whatever the battle system's
    /// StartBattle returns. Any other result clears the flag and raises the failure event.
    /// </summary>
    private void ResEnterMap(Message msg)
    {
        ResEnterIchigoTrialMapMessage message = msg as ResEnterIchigoTrialMapMessage;
        int result = message.Result;
        GameManager gm = Singleton<GameManager>.Instance;
        if (result == 0)
        {
            int time = message.Time;
            _openLeftTime = time;
            IsBattleConfirmed = false;

            int levelId = message.LevelId;
            IsInBattle = gm.Battle.StartBattle(BattleSystemType.IchigoTrial, levelId, ICHIGO_CHAR_ID, time, null);
        }
        else
        {
            IsInBattle = false;
            if (EnterMapFaildEvent != null)
                EnterMapFaildEvent();
        }
        if (Global.LOG)
        {
            Debug.Log(string.Format("ResEnterIchigoTrialMapMessage result:{0} time:{1}", result, Singleton<TimeManager>.Instance.SystemTimeInt));
        }
    }

    /// <summary>
    /// The server sends these flags as integers, and 1 maps to true.
    /// </summary>
    private void ResRefreshNormalBall(Message msg)
    {
        ResRefreshNormalBallMessage message = msg as ResRefreshNormalBallMessage;
        bool isTimerBall = message.IsRefreshTimeBall == 1 ? true : false;
        bool isLeftOrRight = message.LeftOrRight == 1 ? true : false;

        if (RefreshNormalBallEvent != null)
            RefreshNormalBallEvent(message.GetRoadBallList(), isTimerBall, isLeftOrRight,message.TimeBallUid);
    }

    /// <summary>
    /// The colour is stored before HP and score change, so handlers of those two events already
    /// read the new colour.
    /// </summary>
    private void ResPlayerGameInfoChanged(Message msg)
    {
        ResScoreHpChangedMessage message = msg as ResScoreHpChangedMessage;
        _scoreColor = (TrialColor)message.ScoreColor;
        PlayerHp = message.IchigoTrialHp;
        Score = message.Score;
    }

    /// <summary>
    /// Re-anchors the countdown to the server's value, using the same end-time formula as
    /// OnLevelStart, so that local drift is corrected.
    /// </summary>
    private void ResSynIchigoTime(Message msg)
    {
        ResSynIchigoTimeMessage message = msg as ResSynIchigoTimeMessage;
        float time = Singleton<TimeManager>.Instance.SystemTime;
        OpenLeftTime = message.LeftTime;
        _openTime = OpenLeftTime + time;
    }

    /// <summary>
    /// The tick timer is cancelled after the game-over handlers run, which stops further countdown
    /// updates.
    /// </summary>
    private void ResIchigoTrialGameOver(Message msg)
    {
        ResIchigoTrialGameOverMessage message = msg as ResIchigoTrialGameOverMessage;

        _rewardList = message.GetRewardList();

        if(OnRecieveGameOverEvnet != null)
        {
            OnRecieveGameOverEvnet();
        }
        ClearTimer();
    }
    /// <summary>
    /// Once the system is unlocked, this returns immediately, so the unlock is reported to
    /// SystemUnLockMgr at most once per login.
    /// </summary>
    private void OnPlayerLevelChanged(PlayerAttributeType attType, int changeValue)
    {
        if (_isSystemUnlock || attType != PlayerAttributeType.Level)
            return;

        GameManager gm = Singleton<GameManager>.Instance;
        _isSystemUnlock = gm.MainPlayer.PlayerInfo.PlayerLevel >= GetTrialSetting().NeedPlayerLevel;

        if (_isSystemUnlock)
        {
            gm.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Trial, true);
        }
    }

    /// <summary>
    /// Currency changes only matter after unlock, because they can switch the shop tip on or off.
    /// </summary>
    void OnPlayerCurrencyChanged(PlayerAttributeType attType, int changeValue)
    {
        if (!_isSystemUnlock)
            return;
        if (attType != PlayerAttributeType.IchigoCurrency)
            return;
        SetShopTip();
    }

    /// <summary>
    /// The setting is looked up with ICHIGO_CHAR_ID as the config id, and the result supplies the
    /// required player level.
    /// </summary>
    private static IchigoTrialSetting GetTrialSetting()
    {
        return Singleton<ConfigManager>.Instance.IchigoTrialSetting.GetConfigById(ICHIGO_CHAR_ID);
    }

    private static Dictionary<int, IchigoTrialSphereConfig> GetTrialSphereConfig()
    {
        return Singleton<ConfigManager>.Instance.IchigoTrialSphereConfig.Configs;
    }
}
