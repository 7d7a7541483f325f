/*
 * Runs the client side of an escort-and-rob mode. It keeps a list of moving cargo carts, the
 * player's own escort team and rob team, countdowns for vitality recovery, automatic cart-list
 * refresh and the manual refresh cooldown, and the state of a rob battle. Public Req methods check
 * local rules, return a result code and send a request. Server replies arrive through the protocol
 * handlers subscribed in Init; these update the state and raise the C# events the UI listens to. A
 * repeating timer, created when the first detail reply arrives, drives Tick. Tick turns absolute
 * deadlines into remaining seconds, sends follow-up requests when a countdown reaches zero and
 * drops carts whose time has run out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

#region 护送
/// <summary>
/// 护送，打劫玩法管理
/// </summary>
public class EscortMgr : GameSystem
{
    #region New Event
    /// <summary>
    /// UI hooks. Each is raised only from this class and only after a null check, so listeners are
    /// optional. RefeshPlayerEvent carries the cart owner id, whether that cart was refreshed,
    /// added or removed, and whether the call came from the nearby check in ReqCragoDetail.
    /// </summary>
    public event Callback TickEvent;
    public event Callback InitEvent;
    public event Callback HealthChangedEvent;
    public event Callback EscortRecordEvent;
    public event Callback RefeshStartNumEvent;
    public event Callback EscortTimesChangedEvent;
    public event Callback CurOpponentChangedEvent;
    public event Callback RefeshPlayersEvent;
    public event Callback<long, CargoUpdateMode, bool> RefeshPlayerEvent;
    public event Callback EscortFightCharChangedEvent;
    public event Callback<bool> EscortBattleFinishedEvent;
    public event Callback<RobCargo, RobCargoType> EscortRobCargodEvent;
    public event Callback CanEscortStateChangedEvent;
    public event Callback<ClearTimeResult> FastSpeedEvent;
    #endregion

    #region 护送打劫结果
    public enum EscortResult
    {
        Success,
        SystemLocked,
        EscoerNotEnough,
        NotCount,
        NotChgageCount,
    }

    /// <summary>
    /// 开始打劫结果码
    /// </summary>
    public enum RobCargo
    {
        /// <summary>
        /// ResPlayerCargoInfo and ResStartEscort cast server integers straight into this enum. Each
        /// member's position is therefore its wire code, and reordering the members changes the
        /// mapping.
        /// </summary>
        Success,
        VitNotEnough,
        EscortOver,
        SafeTime,
        FightIng,                           //对方在战斗中
        RobOver,                            //对方被打劫次数过多
        Robed,
        NoTeam,
        levelNotEnough,
        /// <summary>
        /// Also set locally on the player's own cart in ResStartTransport and ResPlayerCargoInfo,
        /// whatever the server sent for it.
        /// </summary>
        CannotRobSelf,
    };

    public enum RobCargoType
    {
        /// <summary>
        /// Tells listeners of EscortRobCargodEvent where the code came from: a cart-detail check in
        /// ResPlayerCargoInfo (Check) or a failed fight start in ResStartEscort (Fight).
        /// </summary>
        Check,
        Fight,
    };

    /// <summary>
    /// 加速结果
    /// </summary>
    public enum ClearTimeResult
    {
        /// <summary>
        /// ResClearChageTime casts the server result integer into this enum for FastSpeedEvent, so
        /// 0 means Success and member order is the wire mapping. The other codes are also produced
        /// locally by ReqClearChageTime before any request is sent.
        /// </summary>
        Success,
        InvalidTime,
        InRobed,		            //被打劫中不能清除时间
        SoulNotEnough,
        NotStartEscort,             //没有开始护送
    }

    /// <summary>
    /// 开始护送结果
    /// </summary>
    public enum EscortGo
    {
        /// <summary>
        /// ReqStartTransport returns Success as soon as the request is sent; the escort only counts
        /// as started once ResStartTransport sees result 0.
        /// </summary>
        Success,
        NotEnoughChar,				//没有足够的角色
        EscoerNotEnough,			//护送次数不够
        InvalidEscort,				//无效操作
    }

    /// <summary>
    /// 开始战斗结果码
    /// </summary>
    public enum EscortBattleResult
    {
        /// <summary>
        /// StartBattle takes the code from CheckCanStartBattle first and only then tests for
        /// InvalidFightList or InvalidOpponent, so the earlier checks win when several fail.
        /// </summary>
        Success,
        SystemLocked,
        VitNotEnough,               //体力不够
        InvalidFightList,
        InBattle,
        InvalidOpponent,
        CannotRobSelf,
    };

    /// <summary>
    /// 镖车列表更新方式
    /// </summary>
    public enum CargoUpdateMode
    {
        /// <summary>
        /// Refresh means the cart stayed in the list with new data. Add means it was appended (the
        /// own cart after starting). Remove means it left the list because it finished, was robbed
        /// out or was sped up.
        /// </summary>
        Refresh,
        Add,
        Remove,
    }
    #endregion

    #region 护送刷星星
    public enum LevelUpStarResult {
        /// <summary>
        /// Returned by ReqRefreshStar, whose checks run in the order SystemLocked, SoulNotEnough,
        /// MaxStar.
        /// </summary>
        Success,
        SystemLocked,
        SoulNotEnough,
        MaxStar,
    }
    #endregion

    #region 护送换镖
    //换货模式
    public enum ChageCargoMode
    {
	    /// <summary>
	    /// Sent to the server as its integer, so Auto is 0 and Hand is 1. Tick issues Auto when the
	    /// list refresh countdown runs out; the public ReqChageCargo issues Hand.
	    /// </summary>
	    Auto,		/// 自动
	    Hand,		///  手动
    };

    /// <summary>
    /// 换一批结果码
    /// </summary>
    public enum ChageCargoResult
    {
        /// <summary>
        /// Produced locally by the public ReqChageCargo before anything is sent.
        /// </summary>
        Success,		        ///换镖成功
        NotEnoughTimes,		    ///没有换镖次数
        InCD,					/// 冷却事件中
    };

    public enum ClearTimeType
    {
        /// <summary>
        /// Sent as the integer Type of the clear request and read back from the reply. Change (0)
        /// clears the manual refresh cooldown; Speed (1) ends the player's own escort early in
        /// exchange for soul.
        /// </summary>
        Change,
        Speed
    }
    #endregion

    /// <summary>
    /// Wraps one cart's server info with a client-side countdown. When Info is assigned, the
    /// relative OverTime from the server becomes an absolute deadline on SystemTime, and
    /// UpdateLeftTime recomputes the remaining seconds from that deadline.
    /// </summary>
    public class EscortPlayer
    {
        private EscortPlayerDetailInfo _info;
        /// <summary>
        /// Absolute deadline in SystemTime seconds; _overTimeLeft is derived from it.
        /// </summary>
        private float _overTime;
        private float _overTimeLeft;
        /// <summary>
        /// Result of the last rob check on this cart; reset to Success whenever Info is replaced.
        /// </summary>
        private EscortMgr.RobCargo _robCargo;

        public EscortPlayer(EscortPlayerDetailInfo info)
        {
            Info = info;
        }

        public EscortMgr.RobCargo RobCargoState
        {
            get { return _robCargo; }
            set { _robCargo = value; }
        }

        public void UpdateLeftTime()
        {
            // Clamped at 0 so an expired cart reads exactly 0; UpdateCargoTime removes it at that
            // point. Example: deadline 1300 and SystemTime 1250 give 50.
            _overTimeLeft = Mathf.Max(0, _overTime - TimeManager.Instance.SystemTime);
        }

        public EscortPlayerDetailInfo Info
        {
            set
            {
                _info = value;
                // Example: OverTime 600 received at SystemTime 1000 gives deadline 1600.
                // Reassigning Info, as ResChargeCargo does when it reuses objects by index,
                // restarts the countdown and clears the rob state, so callers that need
                // CannotRobSelf set it after assigning.
                _overTime = _info.OverTime + TimeManager.Instance.SystemTime;
                _overTimeLeft = _info.OverTime;
                _robCargo = RobCargo.Success;
            }
            get { return _info; }
        }

        public float OverTimeLeft
        {
            // The next UpdateLeftTime call overwrites any value set here with one derived from the
            // deadline.
            set { _overTimeLeft = value; }
            get { return _overTimeLeft; }
        }
    }

    /// <summary>
    /// Exact size of an escort team and of a rob team. ReqStartTransport and IsValidCharacterList
    /// require exactly this count, not just up to it.
    /// </summary>
    public const int MAX_CHARACTER_COUNT = 3;

    /// <summary>
    /// Characters sent into a rob battle. ResStartTransport strips escort characters out of it, and
    /// ResEndEscort appends it to the fought list and empties it.
    /// </summary>
    private List<int> _fightCharList = new List<int>();
    /// <summary>
    /// Characters chosen for the player's own escort; cleared when the own cart finishes, is sped
    /// up or is removed.
    /// </summary>
    private List<int> _escortCharList = new List<int>();
    /// <summary>
    /// Scratch pool refilled on each RandomSelectCharacters call; it holds nothing between calls.
    /// </summary>
    private List<int> _unusedCharacters = new List<int>();
    /// <summary>
    /// 共鸣技能
    /// </summary>
    private List<int> _soulResonanceIds = new List<int>();
    /// <summary>
    /// 货物详细的列表信息
    /// key     playerid
    /// vale 护送详细信息
    /// </summary>
    private List<EscortPlayer> _cargoDetailInfo = new List<EscortPlayer>();
    /// <summary>
    /// 护送主信息
    /// </summary>
    private EscortMainDetailInfo _escortMainDetailInfo = new EscortMainDetailInfo();
    /// <summary>
    /// Replaced wholesale by each record reply rather than appended to.
    /// </summary>
    private List<string> _escortRecord = new List<string>();

    /// <summary>
    /// _isInBattle guards all the battle handlers. _isBattleFinish and _isResultConfirmed each
    /// record one half of the end of a rob battle, and both are cleared in OnBattleEnd.
    /// </summary>
    private bool _isInBattle = false;
    private bool _isResultConfirmed = false;
    private bool _isBattleSuccess = false;
    private bool _isBattleFinish = false;
    /// <summary>
    /// Enemy group rebuilt from the selected opponent by UpdateFighterGroup; the object itself is
    /// kept and its fighter list reused.
    /// </summary>
    private FighterGroup _opponetFightGroup = new FighterGroup(FighterGroupType.Enemy);
    /// <summary>
    /// 护送剩余时间 = 目前服务器时间 + cd剩余时间
    /// </summary>
    private float _revertTime;
    /// <summary>
    /// While above 0 the vitality recovery countdown is running. Tick recomputes it from
    /// _revertTime and requests recovery once, when it reaches 0.
    /// </summary>
    private float _revertLeftTime;
    /// <summary>
    /// Vitality available for robbing; written only by the recovery reply and cleared on login.
    /// </summary>
    private int _escortVitRestNum;
    /// <summary>
    /// 换镖剩余时间 = 目前服务器时间 + cd剩余时间
    /// </summary>
    private float _lastTime;
    /// <summary>
    /// Countdown until the cart list refreshes by itself; when it reaches 0, Tick sends an Auto
    /// refresh request.
    /// </summary>
    private float _lastLeftTime;

    /// <summary>
    /// Cooldown before the player may refresh the list by hand. It uses the same absolute-deadline
    /// pattern as the other timers.
    /// </summary>
    private float _cdTime;
    private float _cdleftTime;
    /// <summary>
    /// Expected reward of the current rob, filled in StartBattle from the target cart's ItemId and
    /// ItemCount before the fight request is sent.
    /// </summary>
    private List<RewardItem> _robReward = new List<RewardItem>();

    /// <summary>
    /// Opponent chosen through SelectOpponent; ReqStartBattle and StartBattle read its PlayerID.
    /// </summary>
    private EscortPlayerDetailInfo _selectedOpponent;
    /// <summary>
    /// Repeating timer that calls Tick. It is replaced on every detail reply and cancelled in
    /// Destroy.
    /// </summary>
    private TimerEvent _timer;
    /// <summary>
    /// Set once the player reaches the open level. Until then Tick does nothing, and several public
    /// entry points return SystemLocked or false.
    /// </summary>
    private bool _isSystemOpen = false;
    private bool _canEscort = false;
    /// <summary>
    /// Id last sent by ReqCragoDetail; ResPlayerCargoInfo uses it when a reply carries player id 0.
    /// </summary>
    private long _checkPlayerId;
    /// <summary>
    /// True when the last star refresh reply reported a count of 0. It lets a single refresh go
    /// ahead without enough soul.
    /// </summary>
    private bool _canFreeRefreshStar = false;

    public bool CanFreeRefreshStar
    {
        get { return _canFreeRefreshStar; }
    }

    public List<RewardItem> RobReward
    {
        get { return _robReward; }
    }

    /// <summary>
    /// 货物列表
    /// </summary>
    public List<EscortMgr.EscortPlayer> CargoDetailInfoList
    {
        get { return _cargoDetailInfo; }
    }
    public bool CanEscort
    {
        get
        {
            return _canEscort;
        }
        private set
        {
            // CanEscortStateChangedEvent is raised only on an actual change, so repeated
            // UpdateCanEscortState calls don't spam listeners.
            if (_canEscort == value)
            {
                return;
            }
            _canEscort = value;
            if (CanEscortStateChangedEvent != null)
            {
                CanEscortStateChangedEvent();
            }
        }
    }

    public List<string> EscortRecord
    {
        get { return _escortRecord; }
    }

    public bool IsBattleSuccess
    {
        get { return _isBattleSuccess; }
    }

    public FighterGroup OpponetFightGroup
    {
        get { return _opponetFightGroup; }
    }

    public float EscortFightAbility
    {
        get
        {
            if (!_isSystemOpen)
            {
                return 0;
            }
            float ability = 0;
            MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
            // Sums the current FightAbility of each chosen escort character, looked up fresh on
            // every read; an empty team gives 0.
            for (int i = 0; i < _escortCharList.Count; ++i)
            {
                int characterId = _escortCharList[i];
                Character character = mainPlayer.GetCharacterById(characterId);
                ability += character.FightAbility;
            }
            return ability;
        }
    }

    public EscortMainDetailInfo EscortMainDetailInfo
    {
        get { return _escortMainDetailInfo; }
    }

    public List<int> EscortCharList
    {
        get { return _escortCharList; }
    }

    public List<int> FightingCharacterList
    {
        set
        {
            _fightCharList.Clear();
            // Copies the ids into the owned list, so later changes to the caller's list don't
            // reach the battle request.
            _fightCharList.AddRange(value);
        }

        get { return _fightCharList; }
    }

    public bool IsInBattle
    {
        private set
        {
            if (_isInBattle == value)
            {
                return;
            }
            _isInBattle = value;
            // Mirrors the flag into the battle manager's lock, so no other battle can start while
            // a rob battle is pending or running.
            GameManager.Instance.Battle.IsBattleLocked = _isInBattle;
        }

        get { return _isInBattle; }
    }

    public List<EscortMgr.EscortPlayer> CargoDetailInfo
    {
        // Returns the same list instance as CargoDetailInfoList.
        get { return _cargoDetailInfo; }
    }

    public float CdleftTime
    {
        get { return _cdleftTime; }
    }

    public float LastLeftTime
    {
        get { return _lastLeftTime; }
    }

    public float RevertLeftTime
    {
        get { return _revertLeftTime; }
    }

    public int EscortVitRestNum
    {
        get { return _escortVitRestNum; }
    }

    public override void Init()
    {
        // All network and game subscriptions are made here once; Destroy removes the same set.
        SubscribeEvent();
    }

    private void SubscribeEvent()
    {
        //MSG

        UnityNetWork unityNet = UnityNetWork.Instance;
        Protocol protocol = unityNet.Protocol;

        //护送详细信息
        protocol.OnResEscortDetailMessage += new MessageEvent.MessageDelegate(ResEscortDetail);
        //体力恢复
        protocol.OnResEscortHealthRecoverMessage += new MessageEvent.MessageDelegate(ResEscortHealthRecover);
        //换一批货物列表
        protocol.OnResChargeCargoMessage += new MessageEvent.MessageDelegate(ResChargeCargo);
        //uC刷新星星
        protocol.OnResRefreshStarMessage += new MessageEvent.MessageDelegate(ResRefreshStar);
        //护送记录
        protocol.OnResEscortRecordMessage += new MessageEvent.MessageDelegate(ResEscortRecord);
        //获取玩家打劫详细信息
        protocol.OnResPlayerCargoInfoMessage += new MessageEvent.MessageDelegate(ResPlayerCargoInfo);
        //冷却请求
        protocol.OnResClearChageTimeMessage += new MessageEvent.MessageDelegate(ResClearChageTime);
        //护送完成的返回
        protocol.OnResEndEscortMessage += new MessageEvent.MessageDelegate(ResEndEscort);
        //开始护送返回
        protocol.OnResStartEscortMessage += new MessageEvent.MessageDelegate(ResStartEscort);
        //开始运镖返回
        protocol.OnResStartTransportMessage += new MessageEvent.MessageDelegate(ResStartTransport);

        // If the fight request times out, IsInBattle must be cleared; otherwise the battle lock
        // raised in StartBattle would stay on.
        unityNet.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        //事件

        //角色属性变化事件
        GameManager gameManagerIns = GameManager.Instance;
        gameManagerIns.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameManagerIns.MainPlayer.OnCharacterAttributeChangedEvent += OnCharacterAttributeChanged;
        gameManagerIns.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;

        //战斗开始事件
        BattleMgr battleMgr = gameManagerIns.Battle;
        battleMgr.OnBattleStartEvent += OnBattleStart;
        battleMgr.OnBattleFinishedEvent += OnBattleFinished;
        battleMgr.OnBattleEndEvent += OnBattleEnd;
    }

    public override void Destroy()
    {
        //MSG
        UnityNetWork unityNet = UnityNetWork.Instance;
        if(unityNet != null)
        {
            Protocol protocol = unityNet.Protocol;
            // Removing a newly built delegate works because delegates over the same method and
            // target compare equal.
            protocol.OnResEscortDetailMessage -= new MessageEvent.MessageDelegate(ResEscortDetail);
            protocol.OnResEscortHealthRecoverMessage -= new MessageEvent.MessageDelegate(ResEscortHealthRecover);
            protocol.OnResRefreshStarMessage -= new MessageEvent.MessageDelegate(ResRefreshStar);
            protocol.OnResEscortRecordMessage -= new MessageEvent.MessageDelegate(ResEscortRecord);
            protocol.OnResChargeCargoMessage -= new MessageEvent.MessageDelegate(ResChargeCargo);
            protocol.OnResPlayerCargoInfoMessage -= new MessageEvent.MessageDelegate(ResPlayerCargoInfo);
            protocol.OnResClearChageTimeMessage -= new MessageEvent.MessageDelegate(ResClearChageTime);
            protocol.OnResEndEscortMessage -= new MessageEvent.MessageDelegate(ResEndEscort);
            protocol.OnResStartEscortMessage -= new MessageEvent.MessageDelegate(ResStartEscort);
            protocol.OnResStartTransportMessage -= new MessageEvent.MessageDelegate(ResStartTransport);
            unityNet.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }

        //事件
        GameManager gameManagerIns = GameManager.Instance;
        if (gameManagerIns != null)
        {
            gameManagerIns.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameManagerIns.MainPlayer.OnCharacterAttributeChangedEvent -= OnCharacterAttributeChanged;
            gameManagerIns.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            //战斗开始事件
            BattleMgr battleMgr = gameManagerIns.Battle;
            battleMgr.OnBattleStartEvent -= OnBattleStart;
            battleMgr.OnBattleFinishedEvent -= OnBattleFinished;
            battleMgr.OnBattleEndEvent -= OnBattleEnd;
        }

        // Stops Tick so no further requests are sent after teardown.
        if(_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // Clears any leftover battle flag and lock before the level check runs.
        IsInBattle = false;
        UpdateUnlockState();
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // Sets _canEscort directly, so this reset raises no CanEscortStateChangedEvent.
        _isSystemOpen = false;
        _canEscort = false;
        _cargoDetailInfo.Clear();
        _escortCharList.Clear();
        _fightCharList.Clear();
        _soulResonanceIds.Clear();
        _escortRecord.Clear();
        _revertLeftTime = 0;
        _lastLeftTime = 0;
        _escortVitRestNum = 0;
        _cdleftTime = 0;
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        // Only a level change can open the mode, so other attribute changes are ignored.
        if (attType != PlayerAttributeType.Level)
        {
            return;
        }
        UpdateUnlockState();
    }

    /// <summary>
    /// Opens the mode once the player reaches its level; this returns early when it is already open.
    /// </summary>
    private void UpdateUnlockState()
    {
        if (_isSystemOpen || !IsMeetOpenLevel())
        {
            return;
        }
        _isSystemOpen = true;
        // Opening is one-way within a login; only OnLogin sets _isSystemOpen back to false.
        GameManager.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Escort, true);
        UpdateCanEscortState();
    }

    /// <summary>
    /// 是否达到开放等级
    /// </summary>
    /// <returns></returns>
    private bool IsMeetOpenLevel()
    {
        return GameManager.Instance.MainPlayer.PlayerInfo.PlayerLevel >= GetThroughBoundedSetting().OpenLevel;
    }

    /// <summary>
    /// 护送详细信息
    /// </summary>
    /// <param name="msg"></param>
    private void ResEscortDetail(Message msg)
    {
        ResEscortDetailMessage resMessage = msg as ResEscortDetailMessage;
        // Replaces the whole main info object. Anything written into the previous object locally,
        // such as the escort count, star number or fought list, gives way to the server copy.
        _escortMainDetailInfo = resMessage.EscortInfo;
        if (Global.LOG) {
            StringBuilder builder = Global.defaultStringBuilder;
            builder.Clear();
            EscortMainDetailInfo main = _escortMainDetailInfo;
            builder.AppendFormat("ResEscortDetailMessage初始化信息:今日护送剩余次数:{0} ", _escortMainDetailInfo.EscortOverNum);
            builder.AppendFormat("今日换一批剩余次数:{0} ", _escortMainDetailInfo.ChargeOverNum);
            builder.AppendFormat("清除换一批倒计时需要的魂玉：{0} ", main.ClearChargeTimeCost);
            builder.AppendFormat("特殊护送时段和加成值:{0} ", main.EscortSpecial);
            builder.AppendFormat("星星的个数:{0} ", main.StarNum);
            builder.AppendFormat("满星魂玉消耗:{0} ", main.AllStartCost);
            builder.AppendFormat("单次魂玉消耗:{0} ", main.OnceCost);
            builder.AppendFormat("清除剩余护送时间，每分钟消耗魂玉:{0} ", main.ClearEscortTime);
            builder.AppendFormat("总共护送时间:{0} ", main.TotalTime);
            builder.AppendFormat("总共可以被抢次数:{0} ", main.RobAllNumber);
            List<int> character = main.GetUsedCharactes();
            string strTemp = string.Empty;
            for (int i = 0; i < character.Count; i++)
            {
                strTemp += character[i] + " ";

            }
            builder.AppendFormat("已经护送过的角色:{0} ", strTemp);
            builder.AppendFormat("已经护送过的角色:{0} ", strTemp);
            Debug.Log(builder);
        }
        UpdateCanEscortState();
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        // Recreated on every detail reply so only one timer drives Tick; Tick therefore starts
        // only after this first reply.
        _timer = TimerEventMgr.Instance.Add(0, new Callback(Tick), 0, 1, TimeType.Unscaled);
        if (InitEvent != null)
        {
            InitEvent.Invoke();
        }
    }

    /// <summary>
    /// 请求体力恢复
    /// </summary>
    private void ReqEscortHealthRecover()
    {
        //护送主信息中打劫次数尚未达到上限，且体力未满，剩余时间为0时，自动请求恢复接口
        if (_escortVitRestNum >= GetThroughBoundedSetting().UpperLimitVit)
        {
            return;
        }

        if (Global.LOG) {
            Debug.Log(string.Format("ReqEscortHealthRecoverMessage _escortVitRestNum:{0}", _escortVitRestNum));
        }
        // Sent without a payload; the reply sets the new vitality and the next countdown. Tick
        // calls this only once per countdown, because _revertLeftTime stays 0 until the reply
        // brings a new CdTime.
        ReqEscortHealthRecoverMessage reqMsg =new ReqEscortHealthRecoverMessage();
        UnityNetWork.Instance.SendMessage(reqMsg, false);
    }

    /// <summary>
    /// 体力恢复
    /// </summary>
    /// <param name="msg"></param>
    private void ResEscortHealthRecover(Message msg)
    {
        if (Global.LOG) {
            Debug.Log("ResEscortHealthRecoverMessage");
        }
        ResEscortHealthRecoverMessage message = msg as ResEscortHealthRecoverMessage;
        _escortVitRestNum = message.Health;
        
        float systemTime = TimeManager.Instance.SystemTime;
        // Example: CdTime 300 at SystemTime 2000 sets the deadline to 2300, and Tick then counts
        // _revertLeftTime down from 300.
        _revertTime = message.CdTime + systemTime;
        _revertLeftTime = message.CdTime;
        if (Global.LOG) {
            Debug.Log(string.Format("ResEscortHealthRecoverMessage当前打劫体力:{0}", _escortVitRestNum));
        }
        // Vitality is one input of IsCanEscort, so the escort availability is rechecked.
        UpdateCanEscortState();
        if (HealthChangedEvent != null)
        {
            HealthChangedEvent.Invoke();
        }
    }

    /// <summary>
    /// 请求开始运镖
    /// </summary>
    public EscortGo ReqStartTransport(SystemType systemType)
    {
        //角色数量检验
        if (_escortCharList.Count != MAX_CHARACTER_COUNT)
        {
            return EscortGo.NotEnoughChar;
        }
        //护送次数检验
        if (EscortMainDetailInfo.EscortOverNum < 1)
        {
            return EscortGo.EscoerNotEnough;
        }
        //获取systemType对应的奖励
        int itemId = GetItemIdBySystemType(systemType);
        // GetItemIdBySystemType returns 0 when no reward base matches, so an unknown system type
        // is rejected here.
        if (itemId == 0)
        {
            return EscortGo.InvalidEscort;
        }

        if (Global.LOG)
        {
            Debug.Log(string.Format("ReqStartTransportMessage ModelID:{0}",
                    itemId));
        }
        //协议
        ReqStartTransportMessage message = new ReqStartTransportMessage();
        message.ModelID = itemId;
        if (Global.DEBUG)
        {
            Debug.Log(string.Format("ReqStartTransportMessage  char:{0},{1},{2}",
                 _escortCharList[0], _escortCharList[1], _escortCharList[2]));
        }
        // Team and resonance ids are read from the lists at send time. Local state changes only
        // once ResStartTransport reports success.
        message.SetRoles(_escortCharList);
        message.SetSoulResonanceIds(_soulResonanceIds);
        UnityNetWork.Instance.SendMessage(message, false);
        return EscortGo.Success;
    }
    //魂灵共鸣
    public List<int> SoulResonanceIds
    {
        get { return _soulResonanceIds; }
        set
        {
            _soulResonanceIds.Clear();
            _soulResonanceIds.AddRange(value);
        }
    }

    private void ReqStartBattle()
    {
        ReqStartEscortFightMessage message = new ReqStartEscortFightMessage();
        // Uses the opponent stored by SelectOpponent and the current rob team. StartBattle calls
        // this only after its checks pass.
        message.EnemyPlayerId = _selectedOpponent.PlayerID;
        message.SetCharacterIds(_fightCharList);
        UnityNetWork.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// 开始运镖返回
    /// </summary>
    /// <param name="msg"></param>
    private void ResStartTransport(Message msg)
    {
        ResStartTransportMessage resMessage = msg as ResStartTransportMessage;
        //结果检测
        int result = resMessage.Result;
        // Any nonzero result leaves the escort team, the cart list and the remaining count
        // untouched.
        if (result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("ResStartTransportMessage StartTransport failed:{0} ", result));
            }
            return;
        }

        if (Global.LOG)
        {
            Debug.Log("ResStartTransportMessage 开始护送 ");
        }
        // Marks the escort team as used and removes those characters from the rob team before the
        // own cart is added.
        UpdateTransportCharList();

        CargoUpdateMode handleMode = CargoUpdateMode.Refresh;
        bool existSelf = false;
        EscortPlayerDetailInfo selfInfo = resMessage.MyselfShipInfo;
        // Looks for the player's own cart so that a second start reuses the entry instead of
        // duplicating it. The Info assignment restarts its countdown, which is why CannotRobSelf
        // is set after it: the setter resets the rob state.
        for (int i = 0; i < _cargoDetailInfo.Count; i++)
        {
            EscortPlayer player = _cargoDetailInfo[i];
            //如果本人已经在镖车列表里面了，更新镖车换个刷新事件，不计入活动刷新
            if (player.Info.PlayerID == selfInfo.PlayerID)
            {
                player.Info = selfInfo;
                player.RobCargoState = RobCargo.CannotRobSelf;
                existSelf = true;
                break;
            } 
        }

        if (existSelf == false)
        {
            EscortMgr.EscortPlayer player = new EscortMgr.EscortPlayer(selfInfo);
            player.RobCargoState = RobCargo.CannotRobSelf;
            _cargoDetailInfo.Add(player);
            handleMode = CargoUpdateMode.Add;
        }
        
        // Decremented locally and clamped at 0 by UpdateEscortOverNum; the next detail reply
        // replaces it with the server's value.
        UpdateEscortOverNum(_escortMainDetailInfo.EscortOverNum - 1);
        
        if (RefeshPlayerEvent != null)
        {
            // Add tells listeners to create the own cart; Refresh tells them to update an existing
            // one.
            RefeshPlayerEvent.Invoke(selfInfo.PlayerID, handleMode, false);
        }
    }

    //每帧更新
    private void Tick()
    {
        if (!_isSystemOpen) {
            return;
        }
        //体力恢复中
        float systemTime = TimeManager.Instance.SystemTime;
        if (_revertLeftTime > 0)
        {
            // Each countdown is recomputed from its absolute deadline rather than decremented, so
            // late or missed timer calls don't drift. The "> 0" guard makes the follow-up request
            // fire only on the tick where the value first reaches 0.
            _revertLeftTime = Mathf.Max(0, _revertTime - systemTime);
            if (_revertLeftTime <= 0)
            {
                ReqEscortHealthRecover();
            }
        }
        //换一批镖车
        if (_lastLeftTime > 0)
        {
            _lastLeftTime = Mathf.Max(0, _lastTime - systemTime);
            //服务器不关心乱七八糟的换镖模式
            if (_lastLeftTime <= 0)
            {
                // LastLeftTime is 0 here, so the private overload's Auto test passes and the
                // request is sent.
                ReqChageCargo(ChageCargoMode.Auto);
            } 
        }

        if (_cdleftTime > 0) {
            // The manual refresh cooldown only counts down; nothing is requested when it ends.
            _cdleftTime = Mathf.Max(0, _cdTime - systemTime);            
        }

        // Cart countdowns are updated after the mode timers, and TickEvent is raised last, so
        // listeners see this tick's values.
        UpdateCargoTime();
        if (TickEvent != null) {
            TickEvent.Invoke();
        }
    }
    private void UpdateTransportCharList()
    {
        //添加已经护送过的角色
        List<int> usedCharacter = _escortMainDetailInfo.GetUsedCharactes();
        // Each escort character is taken out of the rob team, so no character sits in both. It is
        // also appended to the list returned by GetUsedCharactes unless it is already there.
        for (int i = 0; i < _escortCharList.Count; i++)
        {
            int characterId = _escortCharList[i];
            //护送角色和打劫角色不能重叠
            if (_fightCharList.Contains(characterId))
            {
                _fightCharList.Remove(characterId);
            }
            if (!usedCharacter.Contains(characterId))
            {
                usedCharacter.Add(characterId);
            }
            else
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("already add char :{0}", characterId));
                }
            }
        }
        // Using up characters can change whether another escort is possible.
        UpdateCanEscortState();
    }
    /// <summary>
    ///  自己完成护送之后请求交镖
    /// </summary>
    private void ReqFinishTransport()
    {
        if (Global.LOG) {
            Debug.Log("自己护送完成请求后端");
        }
        // Sent from UpdateCargoTime when the own cart's countdown reaches 0; the cart is dropped
        // from the local list in the same pass.
        ReqFinishTransportMessage message =new ReqFinishTransportMessage();
        UnityNetWork.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// 请求打劫信息
    /// </summary>
    /// <param name="id">镖车所有者</param>
    ///  /// <param name="chechNear">查询附近?</param>
    public RobCargo ReqCragoDetail(long id, bool chechNear = false)
    {
        // When chechNear is set and another cart is close on the same road, no request is sent.
        // Listeners only get a Refresh with the flag set to true, and the call reports Success.
        if (chechNear && HasNearActor(id))
        {
            if (RefeshPlayerEvent != null)
            {
                RefeshPlayerEvent(id, CargoUpdateMode.Refresh, chechNear);
            }
            return RobCargo.Success;
        }

        EscortPlayer targetEscortPlayer = GetEscortPlayer(id);
        if (targetEscortPlayer == null)
        {
            return RobCargo.NoTeam;
        }
        // Checking one's own cart needs no vitality; any other cart needs at least 1.
        if (EscortVitRestNum < 1 && id != GameManager.Instance.MainPlayer.PlayerInfo.PlayerId ) {
            return RobCargo.VitNotEnough;
        }
        // Remembered for a reply that comes back with player id 0.
        _checkPlayerId = id;
        if (Global.LOG) {
            Debug.Log(string.Format("ReqCragoDetailMessage ,playerId:{0}", id));
        }
        ReqCragoDetailMessage message = new ReqCragoDetailMessage();
        message.PlayerID = id;
        UnityNetWork.Instance.SendMessage(message, false);
        return RobCargo.Success;
    }

    /// <summary>
    /// 请求换一批货车
    /// </summary>
    /// <param name="mode"></param>
    private void ReqChageCargo(ChageCargoMode mode)
    {
        // Hand is allowed once the manual cooldown is over, and Auto once the list refresh
        // countdown is over. Any other case is dropped without a result, because the callers have
        // already done their own checks.
        bool isCanChageCargo = (mode == ChageCargoMode.Hand && CdleftTime <= 0) || (mode == ChageCargoMode.Auto && LastLeftTime <= 0);

        if (!isCanChageCargo)
        {
            return;
        }
        ReqChageCargoMessage message = new ReqChageCargoMessage();
        message.Type = (int)mode;
        UnityNetWork.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// 玩家主动，换一批镖车
    /// </summary>
    public ChageCargoResult ReqChageCargo()
    {
        //检测
        if (_escortMainDetailInfo.ChargeOverNum < 1)
        {
            return ChageCargoResult.NotEnoughTimes;
        }
        //角色CD时间未到
        if (CdleftTime  > 0) {
            return ChageCargoResult.InCD;
        }
        // Both checks have passed, so the private overload's Hand test succeeds and the request is
        // sent; the new list arrives in ResChargeCargo.
        ReqChageCargo(ChageCargoMode.Hand);
        return ChageCargoResult.Success;
    }

    /// <summary>
    /// 请求护送记录
    /// </summary>
    public void ReqEscortRecord()
    {
        // Takes no arguments; the reply replaces the whole record list and raises
        // EscortRecordEvent.
        ReqEscortRecordMessage message = new ReqEscortRecordMessage();
        UnityNetWork.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// 刷星星
    /// </summary>
    /// <param name="msg"></param>
    private void ResRefreshStar(Message msg)
    {
        ResRefreshStarMessage resMessage = msg as ResRefreshStarMessage;

        // StartNum in the reply is the new star count. ReqRefreshStar stops at MaxStar based on
        // this value.
        _escortMainDetailInfo.StarNum = resMessage.StartNum;
        _escortMainDetailInfo.RewardRatio = resMessage.RewardRatio;
        // A count of 0 in the reply means the next single refresh needs no soul.
        _canFreeRefreshStar = resMessage.Count == 0;
        if (Global.LOG) {
            Debug.Log(string.Format("ResRefreshStarMessage当前星星:{0} 奖励比例:{1} 刷星星次数:{2}", resMessage.StartNum, resMessage.RewardRatio, resMessage.Count));
        }
        if (RefeshStartNumEvent != null)
        {
            RefeshStartNumEvent.Invoke();
        }
    }

    /// <summary>
    /// 根据SystemType获取奖励基数
    /// </summary>
    /// <param name="systemType"></param>
    /// <returns></returns>
    public EscortRewardBase GetBaseReward(int systemType)
    {
        // Returns the first entry with the given system type. It returns null when none matches,
        // so callers must check for null.
        List<EscortRewardBase> rewardBases = _escortMainDetailInfo.GetRewardBase();
        for (int i = 0; i < rewardBases.Count; i++)
        {
            EscortRewardBase reward = rewardBases[i];
            if (reward.System == systemType)
            {
                return reward;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("RewardNum is 0 systemType:{0}", systemType));
        }
        return null;
    }

    /// <summary>
    /// 护送记录
    /// </summary>
    /// <param name="msg"></param>
    private void ResEscortRecord(Message msg)
    {
        ResEscortRecordMessage message = msg as ResEscortRecordMessage;
        _escortRecord = message.GetRecord();
        if (EscortRecordEvent != null)
        {
            EscortRecordEvent.Invoke();
        }
        if (Global.LOG) {
            Debug.Log(string.Format("ResEscortRecordMessage护送记录:{0}", _escortRecord.Count));
        }
    }

    /// <summary>
    /// 最新的镖车列表
    /// </summary>
    /// <param name="msg"></param>
    private void ResChargeCargo(Message msg)
    {
        ResChargeCargoMessage resMessage = msg as ResChargeCargoMessage;
        float systemTime = TimeManager.Instance.SystemTime;
        // The list from the reply is filtered in place below.
        List<EscortPlayerDetailInfo> cargoList = resMessage.GetCargoList();

        //4、玩家扫荡护送时，FMS协议返回的货物列表中，如果超时时间为0（因协议加载时，开始扫荡并已经护送完成了），
        //则将该货物从前端列表中移除（原因：前端对该条，获取的协议为风险协议）。

        for (int i = 0; i < cargoList.Count; i++)
	    {
            // Entries already at 0 time are dropped. Stepping i back after RemoveAt keeps the
            // following entry from being skipped.
            if (cargoList[i].OverTime <= 0)
            {
                if (Global.LOG)
                {
                    Debug.Log(string.Format("ResChargeCargoMessage info playerName:{0} 已经护送结束 忽略", cargoList[i].PlayerName));
                }

                cargoList.RemoveAt(i);
                i--;
            }
	    }

        if (Global.LOG) {
            Debug.Log(string.Format("ResChargeCargoMessage当前货物数量:{0} 换一批剩余次数:{1}", cargoList.Count, resMessage.ChargeOverNum));
        }
        if (_cargoDetailInfo.Count > cargoList.Count)
        {
            // Trims the local list to the new length, then overwrites the remaining entries by
            // index, so EscortPlayer objects are reused rather than rebuilt. Every entry, the
            // player's own cart included, gets new info and a rob state of Success.
            _cargoDetailInfo.RemoveRange(cargoList.Count,_cargoDetailInfo.Count- cargoList.Count);
        }
        for (int i = 0; i < cargoList.Count; i++)
        {
            EscortPlayerDetailInfo info = cargoList[i];
            EscortPlayer player = null;
            if (i < _cargoDetailInfo.Count)
            {
                player = _cargoDetailInfo[i];
                player.Info = info;
            }
            else
            {
                player = new EscortPlayer(info);
                _cargoDetailInfo.Add(player);
            }
            if (Global.LOG) {
                Debug.Log(string.Format("当前货物PlayerId:{0} playerName:{1} 星数:{2}", info.PlayerID, info.PlayerName, info.Star));
            }
        }
        
        // Both countdowns use the reply's relative seconds. Example: LastTime 60 at SystemTime 500
        // gives a deadline of 560.
        _lastTime = resMessage.LastTime + systemTime;
        _lastLeftTime = resMessage.LastTime;

        _cdTime = resMessage.CdTime + systemTime;
        _cdleftTime = resMessage.CdTime;

        // Server's remaining count of manual refreshes, checked by the public ReqChageCargo.
        _escortMainDetailInfo.ChargeOverNum = resMessage.ChargeOverNum;

        if (RefeshPlayersEvent != null)
        {
            // Listeners get one event for the whole new list instead of per-cart events.
            RefeshPlayersEvent.Invoke();
        }
    }

    private void UpdateEscortOverNum(int times)
    {
        // Negative counts are clamped to 0 before listeners are told.
        _escortMainDetailInfo.EscortOverNum = Mathf.Max(times, 0);
        if (EscortTimesChangedEvent != null)
        {
            EscortTimesChangedEvent.Invoke();
        }
    }

    /// <summary>
    /// Same linear search as GetEscortPlayer, but without the warning. It is used where a missing
    /// cart is expected, such as when the own escort has not started.
    /// </summary>
    public EscortMgr.EscortPlayer FindEscortPlayer(long playerId)
    {
        for (int i = 0; i < _cargoDetailInfo.Count; i++)
        {
            EscortMgr.EscortPlayer player = _cargoDetailInfo[i];
            if (player.Info.PlayerID == playerId)
            {
                return player;
            }
        }
        return null;
    }

    private bool RemoveEscortPlayer(long playerId)
    {
        // Removing the player's own cart also empties the escort team, since that team is no
        // longer on the road.
        long selfId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
        bool isRemove = false;
        for (int i = 0; i < _cargoDetailInfo.Count; i++)
        {
            EscortMgr.EscortPlayer player = _cargoDetailInfo[i];
            if (player.Info.PlayerID == playerId)
            {
                if (selfId == playerId)
                {
                    if (Global.LOG)
                    {
                        Debug.Log("清空自己的护送角色列表");
                    }
                    _escortCharList.Clear();
                }
                _cargoDetailInfo.RemoveAt(i);
                isRemove = true;
                if (Global.LOG) {
                    Debug.Log(string.Format("玩家:{0}护送完，从列表中删除 playerId:{1}",player.Info.PlayerName, player.Info.PlayerID));
                }
                break;
            }
        }

        // Remove is announced only when an entry was actually removed. The return value lets
        // ResPlayerCargoInfo skip its Refresh event.
        if (!isRemove)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format(" _cargoDetailInfo not contain :{0} remove Failed", playerId));
            }
        }
        else
        {
            if (RefeshPlayerEvent != null)
            {
                RefeshPlayerEvent.Invoke(playerId, CargoUpdateMode.Remove, false);
            }
        }
       
        return isRemove;
    }
    public EscortPlayer GetEscortPlayer(long playerId)
    {
        for (int i = 0; i < _cargoDetailInfo.Count; i++)
        {
            EscortMgr.EscortPlayer player = _cargoDetailInfo[i];
            if (player.Info.PlayerID == playerId)
            {
                return player;
            }
        }

        if (Global.DEBUG) {
            Debug.LogWarning(string.Format("Can't find EscortPlayer:{0}", playerId));
        }
        return null;
    }

    private void HandCargoResult(RobCargo result,RobCargoType type)
    {
        if (EscortRobCargodEvent != null)
        {
            EscortRobCargodEvent.Invoke(result, type);
        }
    }

    /// <summary>
    /// 获取玩家打劫详细信息
    /// </summary>
    /// <param name="msg"></param>
    private void ResPlayerCargoInfo(Message msg)
    {
        ResPlayerCargoInfoMessage message = msg as ResPlayerCargoInfoMessage;
        long complexPlayerId = message.PlayerId;
        //更新镖车的详细信息例如：被抢次数 + 抢劫可获得的道具数量 等等
        bool findPlayer = false;
        // The integer result is read as a RobCargo code; its value depends on the enum's member
        // order.
        RobCargo result = (RobCargo)message.IsSuccess;
        long selfId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
        for (int i = 0; i < _cargoDetailInfo.Count; i++)
        {
            EscortPlayer player = _cargoDetailInfo[i];

            if (player.Info.PlayerID == complexPlayerId)
            {
                player.Info.RobNumber = message.RobNumber;
                player.Info.ItemCount = message.ItemCount;
                //自动寻路到达第一次请求镖车信息，服务端返回可打劫
                //但没有清空，第三方的打劫信息，这边模拟
                player.RobCargoState = (selfId == complexPlayerId) ? RobCargo.CannotRobSelf : result;

                if (Global.LOG) {
                    Debug.Log(string.Format("ResPlayerCargoInfoMessage玩家名字:{0}被抢次数:{1} 打劫可的道具数量:{2}", player.Info.PlayerName, message.RobNumber, message.ItemCount));
                }
                findPlayer = true;
                break;
            }
        }
        // The per-cart update loop above already ran with the id as received. Only the removal and
        // the log below use this fallback id.
        if (complexPlayerId == 0) {
            if (Global.LOG) {
                Debug.Log(string.Format("ResPlayerCargoInfoMessage playerId= 0 reset :{0}", _checkPlayerId));
            }
            complexPlayerId = _checkPlayerId;
        }
        //如果打劫的镖车已经抢光了，变成无效
        bool foundRemovePlayer = false;
        // EscortOver and NoTeam mean the cart is finished or gone, so it is removed locally, which
        // also raises a Remove event.
        if (result == RobCargo.EscortOver || result == RobCargo.NoTeam)
        {
            foundRemovePlayer = RemoveEscortPlayer(complexPlayerId);
        }

        // Raised for every reply, before the refresh event, whether or not the cart was found.
        HandCargoResult(result,RobCargoType.Check);
        
        if (Global.LOG) {
            Debug.Log(string.Format("ResPlayerCargoInfoMessage result：{0} playerId:{1}", message.IsSuccess, complexPlayerId));
        }
        // A Refresh is sent only for a cart that was found and is still in the list.
        if (findPlayer && !foundRemovePlayer && RefeshPlayerEvent != null)
        {
            RefeshPlayerEvent.Invoke(complexPlayerId, CargoUpdateMode.Refresh, false);
        }
    }

    /// <summary>
    /// 冷却换镖剩余时间
    /// </summary>
    private void UpdateCargoTime() {
        if (_cargoDetailInfo.Count == 0)
        {
            return;
        }
        long selfId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
        // The index advances only when nothing was removed, so a removal during the loop doesn't
        // skip the next cart.
        for (int i = 0; i < _cargoDetailInfo.Count; )
        {
            EscortPlayer player = _cargoDetailInfo[i];
            player.UpdateLeftTime();
            if (player.OverTimeLeft <= 0) {
                // When the expired cart is the player's own, the team is cleared and the finish
                // request is sent before the entry leaves the list.
                if (selfId == player.Info.PlayerID)
                {
                    _escortCharList.Clear();
                    ReqFinishTransport();
                }
                if (RefeshPlayerEvent != null)
                {
                    // Listeners are told before the entry leaves the list, so they can still look
                    // it up by id.
                    RefeshPlayerEvent.Invoke(player.Info.PlayerID, CargoUpdateMode.Remove, false);
                }
                _cargoDetailInfo.RemoveAt(i);
                if (Global.LOG) {
                    Debug.Log(string.Format("玩家:{0}护送完，从列表中删除", player.Info.PlayerName));
                }
            }
            else
            {
                ++i;
            }
        }
    }

    /// <summary>
    /// 冷却事件
    /// </summary>
    /// <param name="type">1 加速 0 冷却时间</param>
    public ClearTimeResult ReqClearChageTime(ClearTimeType type)
    {
        //基础检测
        PlayerBaseInfo playerBaseInfo = GameManager.Instance.MainPlayer.PlayerInfo;
        // Change needs a running cooldown and enough soul for ClearChargeTimeCost. Speed needs the
        // own cart with time left and enough soul for the time-based cost.
        if (type == ClearTimeType.Change)
        {
            //冷却剩余时间
            if (_cdleftTime <= 0)
            {
                return ClearTimeResult.InvalidTime;
            }
            // The cost only has to not exceed the player's soul; an equal amount is enough.
            if (EscortMainDetailInfo.ClearChargeTimeCost > playerBaseInfo.Soul)
            {
                return ClearTimeResult.SoulNotEnough;
            }
        }
        else
        {
            EscortPlayer player = FindEscortPlayer(playerBaseInfo.PlayerId);
            if (player == null)
            {
                return ClearTimeResult.NotStartEscort;
            }
            
            float overLeft = player.OverTimeLeft;
            if (overLeft <= 0)
            {
                return ClearTimeResult.InvalidTime;
            }

            //魂玉不够
            int clearCost = GetClearOverLeftTimeCost();
            if (clearCost > playerBaseInfo.Soul)
            {
                return ClearTimeResult.SoulNotEnough;
            }
        }
        
        ReqClearChageTimeMessage message = new ReqClearChageTimeMessage();
        // The enum's integer goes on the wire: Change 0, Speed 1.
        message.Type = (int)type;
        UnityNetWork.Instance.SendMessage(message, false);
        return ClearTimeResult.Success;
    }

    public int GetClearOverLeftTimeCost()
    {
        // Remaining seconds are rounded up to whole minutes and multiplied by the per-minute
        // price. Example: 125 s gives ceil(2.08) = 3 minutes, so with ClearEscortTime 5 the cost
        // is 15; 0 s or no own cart costs 0.
        return Mathf.CeilToInt(OverLeftTime / 60) * EscortMainDetailInfo.ClearEscortTime;
    }

    public float OverLeftTime
    {
        // Reports 0 when the player has no cart in the list.
        get
        {
            PlayerBaseInfo playerBaseInfo = GameManager.Instance.MainPlayer.PlayerInfo;
            EscortPlayer player = FindEscortPlayer(playerBaseInfo.PlayerId);
            if (player == null)
            {
                return 0;
            }
            return player.OverTimeLeft;
        }
    }

    private void ResClearChageTime(Message msg)
    {
        ResClearChageTimeMessage message = msg as ResClearChageTimeMessage;
        int result = message.Result;
        if (Global.LOG) {
            Debug.Log(string.Format("ResClearChageTimeMessage type:{0} result:{1}", (ClearTimeType)message.Type, result));
        }
        ClearTimeType type = (ClearTimeType)message.Type;
        if (type == ClearTimeType.Change)
        {
            //如果是清除了冷却时间
            if (result == 0)
            {
                // Only the remaining value is zeroed. Tick stops recomputing it because it only
                // updates the value while it is above 0.
                _cdleftTime = 0;
            } 
        }
        else if(type == ClearTimeType.Speed)
        {
            //"type":0, //清除倒计时成功类型：0加速成功
            if (result == 0)
            {
                long playerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
                // A successful speed-up ends the escort at once: RemoveEscortPlayer drops the own
                // cart and clears the escort team.
                RemoveEscortPlayer(playerId);
            }
        }
        if (FastSpeedEvent != null)
        {
            // Raised for both types and for failures, with the raw result cast to ClearTimeResult.
            FastSpeedEvent.Invoke((ClearTimeResult)result);
        }

    }

    /// <summary>
    /// 开始等级
    /// </summary>
    /// <param name="isAllHang"></param>
    public LevelUpStarResult ReqRefreshStar(bool isAllHang)
    {
        if (!_isSystemOpen)
        {
            return LevelUpStarResult.SystemLocked;
        }
        // Full-star refreshes use AllStartCost and single ones use OnceCost, both from the
        // server's main info.
        int costValue = isAllHang ? _escortMainDetailInfo.AllStartCost : _escortMainDetailInfo.OnceCost;
        if (costValue > GameManager.Instance.MainPlayer.PlayerInfo.Soul)
        {
            // Running short of soul blocks a full-star refresh, or a single refresh when no free
            // one is available. A single refresh with CanFreeRefreshStar set goes ahead.
            if (isAllHang || !CanFreeRefreshStar)
            {
                return LevelUpStarResult.SoulNotEnough;
            }
        }
        int maxStar = GetThroughBoundedSetting().MaxStar;
        if (_escortMainDetailInfo.StarNum >= maxStar)
        {
            return LevelUpStarResult.MaxStar;
        }
        ReqRefreshStarMessage message = new ReqRefreshStarMessage();
        // 1 asks for a full-star refresh, 0 for a single one.
        message.RefreshStar = isAllHang ? 1 : 0;
        UnityNetWork.Instance.SendMessage(message, false);
        return LevelUpStarResult.Success;
    }

    /// <summary>
    /// 护送完成
    /// </summary>
    /// <param name="msg"></param>
    private void ResEndEscort(Message msg)
    {
        // A reply outside a rob battle is ignored, so a late message cannot change the flags after
        // the battle has ended.
        if (!IsInBattle)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Escort not in Battle!");
            }
            return;
        }
        ResEndEscortMessage message = msg as ResEndEscortMessage;
        if (Global.LOG) {
            Debug.Log(string.Format("ResEndEscortMessage result:{0}", message.Result));
        }
        // 0 means the rob was won. OnBattleFinished also writes _isBattleSuccess, so whichever of
        // the two runs last decides the value passed to the event.
        _isBattleSuccess = (message.Result == 0);
        _isResultConfirmed = true;
        // The rob team is recorded as fought and then emptied, so the next rob needs a new team.
        _escortMainDetailInfo.GetFightedList().AddRange(_fightCharList);
        _fightCharList.Clear();
        // Fires the finish event only if OnBattleFinished has already run.
        OnFinishedAndConfirmed();
    }

    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        // Only a timed-out rob fight request affects this mode; other timeouts are ignored.
        if (lockMsgInfo.MsgType == typeof(ReqStartEscortFightMessage))
        {
            IsInBattle = false;
        }
    }

    private void OnBattleStart(bool isSuccess)
    {
        if (!IsInBattle)
        {
            return;
        }
        // A battle that fails to start clears the flag, which also releases the battle lock.
        IsInBattle = isSuccess;
    }

    private void OnBattleFinished(bool isSuccess)
    {
        if (!IsInBattle)
        {
            return;
        }
        // Records the local outcome and finish; the event waits for ResEndEscort if the server
        // result hasn't arrived yet.
        _isBattleSuccess = isSuccess;
        _isBattleFinish = true;
        OnFinishedAndConfirmed();
    }

    private void OnFinishedAndConfirmed()
    {
        // Both halves are required, so EscortBattleFinishedEvent fires once, from whichever of
        // OnBattleFinished and ResEndEscort arrives second.
        if (!_isBattleFinish || !_isResultConfirmed)
        {
            return;
        }
        if (EscortBattleFinishedEvent != null)
        {
            EscortBattleFinishedEvent.Invoke(_isBattleSuccess);
        }
    }

    private void OnBattleEnd()
    {
        if (!IsInBattle)
        {
            return;
        }
        // Releases the battle lock through the IsInBattle setter.
        IsInBattle = false;
        // Both flags are reset here, so the next battle waits for its own server result.
        _isBattleFinish = false;
        _isResultConfirmed = false;
    }

    /// <summary>
    /// 更新 opponentInfo 或 Character属性 之后更新对手的FighterGroup
    /// </summary>
    private void UpdateFighterGroup()
    {
        List<ArenaFightCharacterInfo> characterInfos = _selectedOpponent.GetCharacterInfos();
        List<FighterMin> fighterInfos = _opponetFightGroup.FighterList;

        // When the old group has more fighters than the new opponent has characters, the list is
        // cleared and refilled. Otherwise entries are reused by index and extra ones appended.
        // Example: 3 old fighters and 2 new characters give a cleared list with 2 new fighters.
        if (fighterInfos.Count > characterInfos.Count)
        {
            fighterInfos.Clear();
        }
        //填充角色信息
        FighterMin fighter;
        for (int i = 0; i < characterInfos.Count; i++)
        {
            if (i < fighterInfos.Count)
            {
                fighter = fighterInfos[i];
            }
            else
            {
                fighter = new FighterMin();
                fighterInfos.Add(fighter);
            }
            ArenaFightCharacterInfo characterInfo = characterInfos[i];
            List<FightSkillInfo> soulSkillList = characterInfo.GetAssistSkills();
            int skillId = 0;
            int skillLevel = 0;

            // The soul skill is copied only when exactly one assist skill exists; with none or
            // several, the id and level stay 0.
            if (soulSkillList.Count != 1)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("SoulSkillList is empty.");
                }
            }
            else
            {
                skillId = soulSkillList[0].SkillId;
                skillLevel = soulSkillList[0].SkillLevel;
            }
            fighter.Set(characterInfo.CharacterId, characterInfo.CharacterStageLevel, characterInfo.GrowthLevel, characterInfo.Fighting, skillId, skillLevel);
            fighterInfos[i] = fighter;
        }

        // Level, name and skeleton stage of the opponent and its resonance skills are set after
        // the fighters.
        _opponetFightGroup.SetFigherInfo(_selectedOpponent.Level, _selectedOpponent.PlayerName, _selectedOpponent.SkeletonStage);
        _opponetFightGroup.SetSoulResonanceList(_selectedOpponent.GetResonanceSkills());
    }

    /// <summary>
    /// 选择护送对手
    /// </summary>
    /// <param name="playerId"></param>
    public bool SelectOpponent(long playerId)
    {
        if (!_isSystemOpen)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Can't selectOpponent  is not Open ");
            }
            return false;
        }
        // Only a cart currently in the list can be chosen, so the opponent is taken from the
        // latest cart data.
        EscortPlayer player = GetEscortPlayer(playerId);
        if(player ==null){
            return false;
        }
        CurOpponentInfo = player.Info;
        return true;
    }

    public EscortPlayerDetailInfo CurOpponentInfo
    {
        private set
        {
            // Null is ignored, so the previous opponent and its fighter group stay in place.
            if (value == null)
            {
                return;
            }
            _selectedOpponent = value;
            // The fighter group is rebuilt before listeners hear of the change, so they can read
            // it right away.
            UpdateFighterGroup();

            if (CurOpponentChangedEvent != null)
            {
                CurOpponentChangedEvent();
            }
        }

        get { return _selectedOpponent; }
    }

    /// <summary>
    /// 战力更新
    /// </summary>
    private void UpdateEscortFightAbility()
    {

        // EscortFightAbility is computed on each read, so nothing needs updating before the event.
        if (EscortFightCharChangedEvent != null)
        {
            EscortFightCharChangedEvent.Invoke();
        }
    }

    /// <summary>
    /// 开始劫车
    /// </summary>
    /// <param name="msg"></param>
    private void ResStartEscort(Message msg)
    {
        ResStartEscortMessage message = msg as ResStartEscortMessage;
        int result = message.Result;
        GameManager gameManager = GameManager.Instance;
        if (Global.LOG) {
            Debug.Log(string.Format("ResStartEscortMessage result:{0}", result));
        }
        if (result == 0)
        {
            ThroughBoundedSetting boundedSetting = GetThroughBoundedSetting();
            // IsInBattle takes the battle manager's return value, so a battle that could not be
            // started clears the flag and the lock at once.
            IsInBattle = gameManager.Battle.StartBattle(BattleSystemType.Escort, boundedSetting.UseLevel, _fightCharList, boundedSetting.TimeLimit, null);
        }
        else
        {
            IsInBattle = false;
            // Any other code is cast to RobCargo and reported as a rob result of the Fight kind.
            HandCargoResult((RobCargo)result, RobCargoType.Fight);
        }
    }

    private void OnCharacterAttributeChanged(Character character, int changeType)
    {
        if (!_isSystemOpen)
        {
            return;
        }
        // Attribute changes matter only for characters in the escort team, because only they count
        // toward EscortFightAbility.
        if (!_escortCharList.Contains(character.Info.CharId))
        {
            return;
        }
        UpdateEscortFightAbility();
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        // Only newly unlocked characters can change how many characters are available for an
        // escort.
        if (!_isSystemOpen || changeType != CharacterChangedType.Unlock)
        {
            return;
        }
        UpdateCanEscortState();
    }

    /// <summary>
    /// 开始打劫
    /// </summary>
    /// <returns></returns>
    public EscortBattleResult StartBattle()
    {
        // Base checks run against the selected opponent's id. The team size and whether the cart
        // is still listed are tested only if those pass.
        EscortBattleResult battlecheck = CheckCanStartBattle( _selectedOpponent.PlayerID);
        if (battlecheck == EscortBattleResult.Success)
        {
            if (!IsValidCharacterList(_fightCharList))
            {
                battlecheck = EscortBattleResult.InvalidFightList;
            }
            else if (!IsValidOpponent(_selectedOpponent))
            {
                battlecheck = EscortBattleResult.InvalidOpponent;
            }
        }
        if (battlecheck == EscortBattleResult.Success)
        {
            // The flag is raised before the request is sent, so a second call sees InBattle.
            // ResStartEscort clears it on failure, and OnLockMsgTimeOut clears it if the request
            // times out.
            IsInBattle = true;
            _robReward.Clear();
            EscortPlayer player = GetEscortPlayer(_selectedOpponent.PlayerID);
            RewardItem reward = new RewardItem();
            // The expected reward is one entry holding the target cart's item and count.
            reward.itemId = player.Info.ItemId;
            reward.itemCount = player.Info.ItemCount;
            _robReward.Add(reward);
            ReqStartBattle();
        }
        return battlecheck;
    }

    /// <summary>
    ///  检查劫镖对象合法性
    /// </summary>
    /// <param name="opponent"></param>
    /// <returns></returns>
    private bool IsValidOpponent(EscortPlayerDetailInfo opponent)
    {
        if (opponent == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("opponent is null!");
            }
            return false;
        }
        // The opponent must still be in the cart list; a cart that finished or was removed since
        // selection is rejected.
        EscortPlayer player = FindEscortPlayer(opponent.PlayerID);
        if (player == null)
        {
            return false;
        }
        return true;
    }
    private bool IsValidCharacterList(List<int> list)
    {
        // A rob team must hold exactly MAX_CHARACTER_COUNT ids; a null list is rejected too.
        if (list == null || list.Count != MAX_CHARACTER_COUNT)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 战斗前判断
    /// </summary>
    /// <returns></returns>
    public EscortBattleResult CheckCanStartBattle(long playerId)
    {
        if (!_isSystemOpen)
        {
            return EscortBattleResult.SystemLocked;
        }
        
        GameManager gameManager = GameManager.Instance;
        // Either the global battle lock or this mode's own flag blocks a new fight.
        if (gameManager.Battle.IsBattleLocked || IsInBattle)
        {
            return EscortBattleResult.InBattle;
        }
        // A rob needs at least the configured Health amount of vitality.
        if (_escortVitRestNum < GetThroughBoundedSetting().Health)
        {
            return EscortBattleResult.VitNotEnough;
        } 

        // The player's own cart can never be robbed.
        if(playerId == gameManager.MainPlayer.PlayerInfo.PlayerId){
            return EscortBattleResult.CannotRobSelf;
        }

        return EscortBattleResult.Success;
    }

    /// <summary>
    /// 随机选择3个战士
    /// </summary>
    public bool RandomSelectCharacters()
    {
        bool result = true;
        //最后从自己可用的角色列表中随机选取
        List<int> usedCharacter = _escortMainDetailInfo.GetUsedCharactes();
        _unusedCharacters.Clear();
        List<Character> characters = GameManager.Instance.MainPlayer.CharacterList;
        for (int i = 0; i < characters.Count; i++)
        {
            Character character = characters[i];
            if (character.IsUnlocked && !usedCharacter.Contains(character.Info.CharId))
            {
                _unusedCharacters.Add(character.Info.CharId);
            }
        }
        // With at least three free characters, the team is replaced by three distinct random
        // picks; each chosen id leaves the pool so it can't be drawn twice. Example: a pool of 5
        // draws from 5, then 4, then 3 ids. With fewer than three, the existing team is kept and
        // false is returned.
        if (_unusedCharacters.Count >= MAX_CHARACTER_COUNT)
        {
            _escortCharList.Clear();
            for (int i = 0; i < MAX_CHARACTER_COUNT; i++)
            {
                int index = Random.Range(0, _unusedCharacters.Count);
                int characterId = _unusedCharacters[index];
                _escortCharList.Add(characterId);
                _unusedCharacters.Remove(characterId);
            }
        }
        else
        {
            result = false;
        }
        // Ensures a true result always means a full team.
        if (_escortCharList.Count != MAX_CHARACTER_COUNT)
        {
            result = false;
        }
        if (result)
        {
            // The team-changed event is raised only when a new team was actually chosen.
            UpdateEscortFightAbility();
        }
        return result;
    }

    public void AddCharacter(int characterId)
    {
        // A full team silently ignores further additions.
        if (_escortCharList.Count >= MAX_CHARACTER_COUNT)
        {
            return;
        }
        // Duplicates are ignored, so the team never holds the same character twice.
        if (!_escortCharList.Contains(characterId))
        {
            _escortCharList.Add(characterId);
            UpdateEscortFightAbility();
        }
    }

    public void RemoveCharacter(int characterId)
    {
        if (_escortCharList.Contains(characterId))
        {
            _escortCharList.Remove(characterId);
            UpdateEscortFightAbility();
        }
    }

    private void UpdateCanEscortState()
    {
        CanEscort = IsCanEscort();
    }

    private bool IsCanEscort()
    {
        int unlockCharacterCount = GameManager.Instance.MainPlayer.GetUnlockCharacterCount();
        // Escorting counts as possible in either of two cases. One is enough vitality to rob plus
        // at least three unlocked characters. The other is at least three unlocked characters not
        // yet used plus an escort run left. Example: 7 unlocked and 3 used leave 4, so with one
        // run remaining escorting is possible even at 0 vitality.
        if (_escortVitRestNum >= GetThroughBoundedSetting().Health && unlockCharacterCount >= MAX_CHARACTER_COUNT)
        {
            return true;
        }
        //  总次数，减 < 在护送的 + 已经护送的 > 剩下的数量
        List<int> usedCharacter = _escortMainDetailInfo.GetUsedCharactes();
        if (unlockCharacterCount - usedCharacter.Count >= MAX_CHARACTER_COUNT && _escortMainDetailInfo.EscortOverNum > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Sums Fighting over the list; null or empty gives 0.
    /// </summary>
    public static int GetFightAbility(List<ArenaFightCharacterInfo> characterInfos)
    {
        if (characterInfos == null)
        {
            return 0;
        }
        int fightAbility = 0;
        for (int i = 0; i < characterInfos.Count; i++)
        {
            fightAbility += characterInfos[i].Fighting;
        }
        return fightAbility;
    }

    /// <summary>
    /// 根据itemId获取given的SystemType
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public int GetSystemType(int itemId)
    {
        // Returns the System of the first reward base whose RewardId matches, or 0 when none does.
        List<EscortRewardBase> rewardTypes = EscortMainDetailInfo.GetRewardBase();
        for (int i = 0; i < rewardTypes.Count; i++)
        {
            EscortRewardBase type = rewardTypes[i];
            if (type.RewardId == itemId)
            {
                return type.System;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find SystemType for itemId:{0}", itemId));
        }
        return 0;
    }

    public int GetItemIdBySystemType(SystemType systemType)
    {
        // Inverse lookup of GetSystemType; returns 0 when no reward base has this system type.
        List<EscortRewardBase> rewardTypes = EscortMainDetailInfo.GetRewardBase();
        for (int i = 0; i < rewardTypes.Count; i++)
        {
            EscortRewardBase type = rewardTypes[i];
            if (type.System == (int)systemType)
            {
                return type.RewardId;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find itemId for systemType:{0}", systemType));
        }
        return 0;
    }

    /// <summary>
    /// 计算actorResourceId
    /// 护送表资源映射：SystemType+星星数
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public int GetActorResourceId(EscortPlayerDetailInfo info)
    {
        int systemType = GetSystemType(info.ItemId);
        // Example: system type 3 and 2 stars give 302. An item without a reward base gives system
        // type 0, so the id is just the star count.
        return systemType * 100 + info.Star;
    }

    /// <summary>
    /// 获取护送进度
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public float GetEscortPercent(long playerId)
    {
        int total = EscortMainDetailInfo.TotalTime;
        for (int i = 0; i < _cargoDetailInfo.Count; i++)
        {
            EscortPlayer item = _cargoDetailInfo[i];
            if (item.Info.PlayerID == playerId)
            {
                float escortPercent = 0;
                // Progress is the elapsed share of the total. Example: TotalTime 600 with 150 s
                // left gives 0.75. A left time above the total yields 0.
                if (total >= item.OverTimeLeft)
                {
                    escortPercent = (total - item.OverTimeLeft) / total;
                }
                else if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("护送剩余时间{0}大于护送总时间:{1}", item.OverTimeLeft, total));
                }
                return escortPercent;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find EscortPercent :{0}", playerId));
        }
        return 0;
    }

    public int GetPlayerIndex(long playerId)
    {
        for (int i = 0; i < _cargoDetailInfo.Count; i++)
        {
            EscortPlayer item = _cargoDetailInfo[i];
            if (item.Info.PlayerID == playerId)
            {
                return i;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find player :{0}", playerId));
        }
        return -1;
    }

    /// <summary>
    /// 计算玩家的行车路线
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static int GetRoadLine(int index)
    {
        // Carts alternate between two roads by list position: even indexes give 0, odd give 1.
        // Because positions shift when carts are removed, a cart's road can change.
        return index % 2;
    }

    public bool HasNearActor(long playerId)
    {
        int index = GetPlayerIndex(playerId);
        if (index == -1)
        {
            return false;
        }
        // Another cart counts as near when it is on the same road and its remaining time differs
        // by at most NearCheckTime seconds. Example: with NearCheckTime 10, a target at index 2
        // with 100 s left and a cart at index 4 with 95 s left differ by 5 and share road 0, so
        // the result is true; the same cart at index 3 would not count.
        EscortPlayer player = _cargoDetailInfo[index];
        float overTime = player.OverTimeLeft;
        int nearCheckTime = GetThroughBoundedSetting().NearCheckTime;
        for (int i = 0; i < _cargoDetailInfo.Count; i++)
        {
            EscortPlayer item = _cargoDetailInfo[i];
            if (item.Info.PlayerID == playerId)
            {
                continue;
            }
            float deltaOverTime = Mathf.Abs(overTime - item.OverTimeLeft);
            bool sameRoad = GetRoadLine(index) == GetRoadLine(i);
            if (deltaOverTime <= nearCheckTime && sameRoad)
            {
                return true;
            }
        }
        return false;
    }

    public static ThroughBoundedSetting GetThroughBoundedSetting()
    {
        // Every setting of the mode read here comes from the config entry with id 1: open level,
        // vitality limits, star cap, battle level and time limit, and near check time.
        return ConfigManager.Instance.ThroughBoundedSetting.GetConfigById(1);
    }

}
#endregion
