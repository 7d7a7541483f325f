/*
 * Keeps the client-side state of the player's gang: the member list, the player's own member and
 * activity records, the support timer and income, worship bookkeeping, gang level caps and the
 * notice read-marker. Public methods check what they can locally and then send request messages
 * through the network singleton. Results come back as protocol messages that SubscribeEvent wires
 * to the Res* handlers, which update the cached data and raise the C# events listeners subscribe
 * to. ResGangDetail fills the shared state that most other handlers read, and the player's own
 * exit clears it again. A timer advances the support time, and the notice text is kept between
 * sessions through Init and Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Text.RegularExpressions;


/// <summary>
/// 公会管理
/// </summary>
public class GangManager : GameSystem
{
    /// <summary>
    /// Worship reward factor used whenever the build privilege lookup does not return the worship
    /// reward privilege; it is also restored on login reset and when the player leaves the gang.
    /// </summary>
    public const int BASE_WORSHIP_REWARD_FACTOR = 10000;

    /// <summary>
    /// Job value that marks the captain. SortAndRefreshGangMemberJob keeps index 0's job and
    /// renumbers every later member to its index plus one, so after a sort the jobs run 1, 2, 3 and
    /// so on.
    /// </summary>
    public const int CAPTAION_JOB = 1;


    /// <summary>
    /// Raised for AgreeApply and RefuseApply replies; the long is 0 for AgreeApply and the gangId
    /// parsed from the reply body for RefuseApply.
    /// </summary>
    public event Callback<GangOperationResult, long> OnDealApplyResultEvent;

    /// <summary>
    /// Shared by the ApplyJoin, CreateGang and VerifyGangName replies, so listeners tell them apart
    /// by the GangOperation argument.
    /// </summary>
    public event Callback<GangOperation, GangOperationResult> OnJoinGangResultEvent;

    /// <summary>
    /// The long is the gangId parsed from the ExistGang reply body.
    /// </summary>
    public event Callback<GangOperationResult, long> OnQuitGangResultEvent;

    public event Callback<GangOperationResult> OnKickPlayerResultEvent;

    public event Callback<GangOperationResult> OnStartSupportResultEvent;

    public event Callback<GangOperationResult> OnStopSupportResultEvent;

    public event Callback<GangOperationResult> OnWorshipResultEvent;

    public event Callback<GangOperationResult> OnChangeGangSettingResultEvent;

    public event Callback<GangOperationResult> OnOpenActivityResultEvent;

    public event Callback<GangOperationResult> OnStartActivityResultEvent;
    // 所有公会信息更新 通知一次
    public event Callback OnGangDetailChangeEvent;
    // 自己的信息更新
    public event Callback OnSelfInfoChangedEvent;
    // 公会活跃点数更新
    public event Callback OnGangActivePointsChangeEvent;
    // 获得公会神殿激励 通知一次 弹幕
    public event Callback OnGetGangWorshipRewardEvent;
    // 是否有神殿激励领取
    public event Callback OnHasBeWorshipRewardEvent;
    // 获得神殿激励状态 通知一次
    public event Callback<WorshipReward> OnGetBeWorshipRewardEvent;
    // 公会成员信息更新 增加/删除
    public event Callback<long, GangMenberChangeType> OnGangMemberInfoChangeEvent;
    // 指定成员信息更新
    public event Callback<GangMemberInfo> OnSingleGangMemberInfoChangeEvent;
    // 成员的阵容信息更新
    public event Callback<long> OnGangMemberCharactersInfoChangedEvent;
    // 职位更新
    public event Callback OnSelfJobChangedEvent;
    // 公会设置更新
    public event Callback OnGangSettingChangeEvent;
    // 退出公会 通知一次
    public event Callback<long> OnQuitGangEvent;
    // 加入状态更新
    public event Callback OnHasGangStateChangedEvent;
    // 可支援状态更新
    public event Callback<bool> OnCanSupportStateChangedEvent;
    // 支援时间更新
    public event Callback OnSelfSupportTimeTickEvent;
    // 指定支援阵容信息更新
    public event Callback<SupportCharacterChangeType, long> OnSingleSupportCharacterChangedEvent;
    // 支援阵容信息列表更新
    public event Callback OnSupportCharacterInfoChangedEvent;
    // 支援收益更新
    public event Callback OnSupportIncomeMaxEvent;
    // 获得支援收益 通知一次 漂浮字
    public event Callback<int, int> OnGetSupportRewardEvent;
    // 改名结果
    public event Callback<ChangeGangNameResult> OnGangNameChangeEvent;

    // 公会等级的活跃度上限更新
    public event Callback OnMaxGangActiveChangeEvent;

    // 公会等级的玩家活跃度上限更新
    public event Callback OnMaxGangMemberActiveChangeEvent;

    // 公会等级的人数上限更新
    public event Callback OnMaxGangMemberNumChangeEvent;

    // 公会属性更新
    public event Callback<GangAttribute> OnGangAttributeChangeEvent;

    // 公告提示变化（小红点提示）
    public event Callback OnGangNoticeChangeEvent;

    /// <summary>
    /// Raised when CheckSystemOpen first finds the player level at or above the configured
    /// requirement; the latch keeps it to once per OnStart cycle.
    /// </summary>
    public event Callback OnSystemOpenEvent;

    public event Callback<List<PlayerSyncInfo>> OnResSyncGangPlayerEvent;

    /// <summary>
    /// Sub-managers created in the constructor and driven through Init, OnLogin and Destroy in the
    /// same order.
    /// </summary>
    private GangJoinMgr _gangJoinMgr;
    private GangApplyerMgr _gangApplyerMgr;
    private GangLogMgr _gangLogMgr;
    private GangBagMgr _gangBagMgr;

    /// <summary>
    /// Null until ResGangDetail arrives and again after the player leaves. Lookup methods return
    /// null or false in that case, but SortAndRefreshGangMemberJob, SetGangAttribute and
    /// ResGangSetting require it to be set.
    /// </summary>
    private GangDetailInfo _gangDetail;
    /// <summary>
    /// The player's own entry, taken from _gangDetail's member list by the main player's id, so job
    /// renumbering done by sorting is seen here as well.
    /// </summary>
    private GangMemberInfo _selfMemberInfo;
    private GangMemberSelfInfo _selfAcitivityInfo;

    private bool _hasGang;

    /// <summary>
    /// Offset chosen so that _startSupportTime plus TimeManager.SystemTime gives the elapsed
    /// support time; see InitSupportState.
    /// </summary>
    private float _startSupportTime;
    /// <summary>
    /// Elapsed support time; a negative value means no support is running, which is all
    /// IsSupporting tests.
    /// </summary>
    private float _supportTime = -1f;
    /// <summary>
    /// True while the elapsed support time is below GangSetting.SupportCd; StopSupport refuses
    /// during that window and the setter skips the income refresh.
    /// </summary>
    private bool _isSupportInCD;
    private bool _canSupport;

    /// <summary>
    /// Income rate derived from the self support character's fighting value by
    /// InitSupportIncomePerSecond.
    /// </summary>
    private float _incomePerSecond;
    private float _totalSupportIncome;
    private bool _isMaxSupportIncome;

    /// <summary>
    /// Both collections hold the same GangSupportCharacterInfo entries, one per player whose
    /// support CharacterId is above 0; the private update methods change the dictionary and the
    /// list together.
    /// </summary>
    private Dictionary<long, GangSupportCharacterInfo> _supportCharacterDic = new Dictionary<long, GangSupportCharacterInfo>();
    private List<GangSupportCharacterInfo> _supportCharaterList = new List<GangSupportCharacterInfo>();

    private TimerEvent _tickEvent;

    private bool _hasBeWorshipReward;
    private WorshipReward _curWorshipReward;
    /// <summary>
    /// Ids from the self worship list that are also current gang members; rebuilt from
    /// _selfAcitivityInfo and kept in step with joins, exits and worship replies.
    /// </summary>
    private List<long> _curWorshipedList = new List<long>();

    private int _maxGangActive;
    private int _maxGangMemberActive;
    private int _maxGangMemberNum;
    private int _worshipRewardFactor = BASE_WORSHIP_REWARD_FACTOR;

    private bool _hasNewNotice;
    /// <summary>
    /// Last notice text seen; Save persists it and Init reloads it, so a notice is flagged new only
    /// when its text differs from the stored one.
    /// </summary>
    private string _localNoticeCache = string.Empty;

    /// <summary>
    /// Latch so that CheckSystemOpen unlocks the gang system and raises OnSystemOpenEvent only once
    /// until OnStart clears it.
    /// </summary>
    private bool _isSystemOpen;

    public GangManager()
    {
        // The timer drives Tick on unscaled time, so the support timer does not follow the game's
        // time scale; Destroy cancels it.
        _tickEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 1f, TimeType.Unscaled);
        _gangJoinMgr = new GangJoinMgr();
        _gangApplyerMgr = new GangApplyerMgr();
        _gangLogMgr = new GangLogMgr();
        _gangBagMgr = new GangBagMgr();
    }

    public GangJoinMgr GangJoinMgr
    {
        get { return _gangJoinMgr; }
    }

    public GangApplyerMgr GangApplyerMgr
    {
        get { return _gangApplyerMgr; }
    }

    public GangLogMgr GangLogMgr
    {
        get { return _gangLogMgr; }
    }

    public GangBagMgr GangBagMgr
    {
        get { return _gangBagMgr; }
    }

    public int WorshipRewardFactor
    {
        get { return _worshipRewardFactor; }
        // Changed only by OnBuildPrivilegeChange; unlike the cap setters below it raises no event.
        private set
        {
            if (_worshipRewardFactor == value)
            {
                return;
            }

            _worshipRewardFactor = value;
        }
    }

    public int MaxGangActive
    {
        get { return _maxGangActive; }
        // Each cap setter raises its event only when the value actually changes, so
        // OnGangLevelChange can assign all three and listeners hear only about the caps that
        // moved.
        private set
        {
            if (_maxGangActive == value)
            {
                return;
            }

            _maxGangActive = value;
            if (OnMaxGangActiveChangeEvent != null)
            {
                OnMaxGangActiveChangeEvent();
            }
        }
    }

    public int MaxGangMemberActive
    {
        get { return _maxGangMemberActive; }
        private set
        {
            if (_maxGangMemberActive == value)
            {
                return;
            }

            _maxGangMemberActive = value;
            if (OnMaxGangMemberActiveChangeEvent != null)
            {
                OnMaxGangMemberActiveChangeEvent();
            }
        }
    }

    public int MaxGangMemberNum
    {
        get { return _maxGangMemberNum; }
        private set
        {
            if (_maxGangMemberNum == value)
            {
                return;
            }

            _maxGangMemberNum = value;
            if (OnMaxGangMemberNumChangeEvent != null)
            {
                OnMaxGangMemberNumChangeEvent();
            }
        }
    }

    public bool HasGang
    {
        get { return _hasGang; }
        // Entering or leaving a gang recomputes CanSupport: support can be started only while in a
        // gang with no support running.
        set
        {
            if (_hasGang == value)
            {
                return;
            }

            _hasGang = value;
            GangShopUnlockState();

            CanSupport = _hasGang && !IsSupporting;

            if (OnHasGangStateChangedEvent != null)
            {
                OnHasGangStateChangedEvent();
            }
        }
    }

    public bool HasNewNotice
    {
        get { return _hasNewNotice; }
        // Writable from outside; any change raises OnGangNoticeChangeEvent.
        set
        {
            if (_hasNewNotice == value)
            {
                return;
            }

            _hasNewNotice = value;
            if (OnGangNoticeChangeEvent != null)
            {
                OnGangNoticeChangeEvent();
            }
        }
    }

    /// <summary>
    /// 玩家的公会信息
    /// </summary>
    public GangMemberInfo SelfMemberInfo
    {
        get { return _selfMemberInfo; }
    }

    public GangDetailInfo GangDetail
    {
        get { return _gangDetail; }
    }

    public bool HasBeWorshipedReward
    {
        get { return _hasBeWorshipReward; }
        // Raises OnHasBeWorshipRewardEvent only when the waiting-reward flag flips.
        private set
        {
            if (_hasBeWorshipReward == value)
            {
                return;
            }

            _hasBeWorshipReward = value;
            if (OnHasBeWorshipRewardEvent != null)
            {
                OnHasBeWorshipRewardEvent();
            }
        }
    }

    public GangMemberSelfInfo SelfActivityInfo
    {
        get { return _selfAcitivityInfo; }
    }

    public float SupportTime
    {
        get { return _supportTime; }
        // Setting the elapsed time recomputes the cooldown flag, and income is refreshed only once
        // the cooldown has passed. Example: SupportCd 60 and time 59 give in-CD with no refresh;
        // time 61 clears the flag and UpdateCurrentSupportIncome runs.
        private set
        {
            if (_supportTime == value)
            {
                return;
            }

            _supportTime = value;
            _isSupportInCD = _supportTime < Singleton<ConfigManager>.Instance.GangSetting.SupportCd;

            if (!_isSupportInCD)
            {
                UpdateCurrentSupportIncome();
            }
        }
    }

    public bool IsSupporting
    {
        // Derived from _supportTime alone, so every path that ends support sets SupportTime back
        // to a negative value.
        get { return _supportTime >= 0f; }
    }

    public Dictionary<long, GangSupportCharacterInfo> SupportCharacterDic
    {
        get { return _supportCharacterDic; }
        set { _supportCharacterDic = value; }
    }

    public List<GangSupportCharacterInfo> SupportCharacterList
    {
        get { return _supportCharaterList; }
    }

    public float TotalSupportIncome
    {
        get { return _totalSupportIncome; }
        // Values are clamped to GangSetting.MaxSupportMoney before comparison, and hitting the cap
        // exactly turns IsMaxSupportIncome on, which makes SupportTimeTick stop advancing.
        // Example: max 5000 and a computed 5200 store 5000 with the max flag set.
        private set
        {
            GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
            value = Mathf.Min(value, setting.MaxSupportMoney);
            if (_totalSupportIncome == value)
            {
                return;
            }

            _totalSupportIncome = value;
            IsMaxSupportIncome = (_totalSupportIncome == setting.MaxSupportMoney);
        }
    }

    public bool IsMaxSupportIncome
    {
        get { return _isMaxSupportIncome; }
        private set
        {
            if (_isMaxSupportIncome == value)
            {
                return;
            }

            _isMaxSupportIncome = value;
            if (OnSupportIncomeMaxEvent != null)
            {
                OnSupportIncomeMaxEvent();
            }
        }
    }

    public bool IsSupportInCD
    {
        get { return _isSupportInCD; }
    }

    public bool CanSupport
    {
        get { return _canSupport; }
        // Set false when support starts and true when the player's own support entry is removed; a
        // change raises OnCanSupportStateChangedEvent with the new value.
        set
        {
            if (_canSupport == value)
            {
                return;
            }

            _canSupport = value;
            if (OnCanSupportStateChangedEvent != null)
            {
                OnCanSupportStateChangedEvent(_canSupport);
            }
        }
    }

    public WorshipReward CurWorshipReward
    {
        get { return _curWorshipReward; }
    }

    public List<long> CurWorshipedList
    {
        get { return _curWorshipedList; }
    }

    /// <summary>
    /// Protocol handlers are attached here, so replies arriving before Init are not seen; the
    /// notice cache is loaded before the first ResGangDetail can compare against it.
    /// </summary>
    public override void Init()
    {
        //加入服务器package 协议响应
        SubscribeEvent();

        LoadLocalNoticeCache();

        _gangJoinMgr.Init();
        _gangApplyerMgr.Init();
        _gangLogMgr.Init();
        _gangBagMgr.Init();

    }

    public override void Save()
    {
        // The notice is stored as a JSON string literal, which is what LoadLocalNoticeCache
        // deserializes back.
        string jsonStr = JsonConvert.SerializeObject(_localNoticeCache);
        ResourceManager.SaveTextFile("Cache/GangNoticeCache", jsonStr, ".txt");
    }

    /// <summary>
    /// Only a full login (isInit true) clears state. Fields are written directly instead of through
    /// the properties, so none of the change events fire during this reset.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _gangJoinMgr.OnLogin(isInit);
        _gangApplyerMgr.OnLogin(isInit);
        _gangLogMgr.OnLogin(isInit);
        _gangBagMgr.OnLogin(isInit);

        _gangDetail = null;
        _selfMemberInfo = null;
        _selfAcitivityInfo = null;
        _supportTime = -1f;
        _startSupportTime = 0f;
        _isSupportInCD = false;
        _canSupport = false;
        _incomePerSecond = 0f;
        _totalSupportIncome = 0f;
        _isMaxSupportIncome = false;
        _supportCharacterDic.Clear();
        _supportCharaterList.Clear();
        _hasBeWorshipReward = false;
        _curWorshipedList.Clear();

        _maxGangActive = 0;
        _maxGangMemberActive = 0;
        _maxGangMemberNum = 0;

        _worshipRewardFactor = BASE_WORSHIP_REWARD_FACTOR;

        _hasGang = false;
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Clearing the latch lets CheckSystemOpen run its unlock logic again for this session.
        _isSystemOpen = false;
        CheckSystemOpen();
    }

    public override void Destroy()
    {
        // Reverse of Init: detaches handlers, cancels the tick timer and destroys the
        // sub-managers.
        UnSubscribeEvent();

        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
            _tickEvent = null;
        }

        _gangJoinMgr.Destroy();
        _gangApplyerMgr.Destroy();
        _gangLogMgr.Destroy();
        _gangBagMgr.Destroy();
    }

    private void LoadLocalNoticeCache()
    {
        // A missing or empty file gives an empty cache, so the first non-empty gang notice seen
        // counts as new.
        string jsonStr = ResourceManager.LoadTextFile("Cache/GangNoticeCache", ".txt");
        if (string.IsNullOrEmpty(jsonStr))
        {
            _localNoticeCache = string.Empty;
        }
        else
        {
            _localNoticeCache = JsonConvert.DeserializeObject<string>(jsonStr);
        }
    }


    /// <summary>
    /// Registers one handler per gang protocol message plus three game events: player level changes
    /// rerun the system check, gang level changes refresh the caps, and build privilege changes
    /// refresh the worship factor.
    /// </summary>
    private void SubscribeEvent()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResGangDetailMessage += ResGangDetail;
        protocol.OnResGangOptMessage += ResGangOperationResult;
        protocol.OnResGangActivityMessage += ResGangActivity;
        protocol.OnResGangWorshipMessage += ResWorshipResult;
        protocol.OnResGangMemberExitMessage += ResGangMemberExit;
        protocol.OnResGangMemberMessage += ResGangMemberJoin;
        protocol.OnResGangSetMessage += ResGangSetting;
        protocol.OnResGangSelfUpdateMessage += ResGangSelfInfoUpdate;
        protocol.OnResGangWorshipPrizeMessage += ResBeWorshipedReward;
        protocol.OnResWorshipedMessage += ResBeWorshiped;
        protocol.OnResGangMemberBaseInfoUpdateMessage += ResGangMemberBaseInfoUpdate;
        protocol.OnResGangMemberDetailInfoUpdateMessage += ResGangMemberDetailInfoUpdate;
        protocol.OnResGangMemberChangeNameMessage += ResGangMemberChangeName;
        protocol.OnResGangSupportCharacterInfoUpdateMessage += ResGangSupportCharacterInfoUpdate;
        protocol.OnResGangMemberCharactersInfoMessage += ResGangMemberCharactersInfoUpdate;
        protocol.OnResEndGangSupportRewardMessage += ResStopGangSupportReward;
        protocol.OnResChangeGangNameMessage += ResChangeGangName;
        protocol.OnResGangAttributeMessage += ResGangAttributeUpdate;
        protocol.OnResSyncGangPlayerMessage += OnResSyncGangPlayerMessage;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.GangLevelMgr.OnGangLevelChangeEvent += OnGangLevelChange;
        gameMgr.GangBuildMgr.OnBuildPrivilegeChangeEvent += OnBuildPrivilegeChange;
    }

    private void UnSubscribeEvent()
    {
        // Each singleton is checked for null before its handlers are detached.
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResGangDetailMessage -= ResGangDetail;
            protocol.OnResGangOptMessage -= ResGangOperationResult;
            protocol.OnResGangActivityMessage -= ResGangActivity;
            protocol.OnResGangWorshipMessage -= ResWorshipResult;
            protocol.OnResGangMemberExitMessage -= ResGangMemberExit;
            protocol.OnResGangMemberMessage -= ResGangMemberJoin;
            protocol.OnResGangSetMessage -= ResGangSetting;
            protocol.OnResGangSelfUpdateMessage -= ResGangSelfInfoUpdate;
            protocol.OnResGangWorshipPrizeMessage -= ResBeWorshipedReward;
            protocol.OnResWorshipedMessage -= ResBeWorshiped;
            protocol.OnResGangMemberBaseInfoUpdateMessage -= ResGangMemberBaseInfoUpdate;
            protocol.OnResGangMemberDetailInfoUpdateMessage -= ResGangMemberDetailInfoUpdate;
            protocol.OnResGangMemberChangeNameMessage -= ResGangMemberChangeName;
            protocol.OnResGangSupportCharacterInfoUpdateMessage -= ResGangSupportCharacterInfoUpdate;
            protocol.OnResGangMemberCharactersInfoMessage -= ResGangMemberCharactersInfoUpdate;
            protocol.OnResEndGangSupportRewardMessage -= ResStopGangSupportReward;
            protocol.OnResChangeGangNameMessage -= ResChangeGangName;
            protocol.OnResGangAttributeMessage -= ResGangAttributeUpdate;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.GangLevelMgr.OnGangLevelChangeEvent -= OnGangLevelChange;
            gameMgr.GangBuildMgr.OnBuildPrivilegeChangeEvent -= OnBuildPrivilegeChange;
        }
    }

    private static long GetGangOperationGangId(string jsonStr)
    {
        // The reply body is JSON whose values parse as long; a body without a gangId key throws
        // KeyNotFoundException from the dictionary indexer.
        Dictionary<string, long> gangOptResDic = JsonConvert.DeserializeObject<Dictionary<string, long>>(jsonStr);
        return gangOptResDic["gangId"];
    }

    // ~~~~~~~~~~~~~~~ 成员操作 ~~~~~~~~~~~~~
    /// <summary>
    /// 队长踢人
    /// </summary>
    public void KickOutMember(long playerID)
    {
        //自己不是队长
        if (!SelfIsCaptain())
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Only captain has permission to kick out!");
            }
            return;
        }
        // The captain check is local only; the server's answer arrives later through
        // OnKickPlayerResultEvent.
        ReqGangRemoveMember(playerID);
    }

    /// <summary>
    /// 退帮
    /// </summary>
    public void ExitGang()
    {
        // Sends the exit request without local checks; local cleanup happens when
        // ResGangMemberExit reports the player's own id.
        ReqGangExit();
    }

    /// <summary>
    /// Drops a departed member from every place the client tracks it: the support collections when
    /// their support CharacterId is above 0, the member list and the worshiped list, then resorts
    /// so the remaining jobs close the gap.
    /// </summary>
    private void RemoveGangMember(long playerID)
    {
        GangMemberInfo member = GetGangMemberInfoByPlayerID(playerID);
        if (member == null)
        {
            return;
        }

        if (member.SupportCharacter.BaseInfo.CharacterId > 0)
        {
            RemoveSupportCharacter(playerID);
        }

        _gangDetail.GetMembers().Remove(member);
        if (_curWorshipedList.Contains(playerID))
        {
            _curWorshipedList.Remove(playerID);
        }

        // Resorting renumbers jobs by position. Example: five members with jobs 1 to 5; removing
        // the one with job 3 leaves four members with jobs 1, 2, 3 and 4.
        SortAndRefreshGangMemberJob();

        if (OnGangMemberInfoChangeEvent != null)
        {
            OnGangMemberInfoChangeEvent(playerID, GangMenberChangeType.Remove);
        }


    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int level)
    {
        // Only level changes matter here, since the gang system unlocks by player level.
        if (type == PlayerAttributeType.Level)
        {
            CheckSystemOpen();
        }
    }

    private void OnGangLevelChange()
    {
        // Reads the three level privileges and pushes each through its cap setter, which raises an
        // event only for caps that changed.
        GangLevelMgr gangLevelManager = Singleton<GameManager>.Instance.GangLevelMgr;

        PrivilegeInfo gangActiveInfo = gangLevelManager.GetGangLevelPrivilegeInfo(PrivilegeID.MaxGangActive);
        MaxGangActive = gangActiveInfo.GetFunctionValue();

        PrivilegeInfo gangMemberActiveInfo = gangLevelManager.GetGangLevelPrivilegeInfo(PrivilegeID.MaxGangMemberActive);
        MaxGangMemberActive = gangMemberActiveInfo.GetFunctionValue();

        PrivilegeInfo gangMemberNumInfo = gangLevelManager.GetGangLevelPrivilegeInfo(PrivilegeID.MaxGangMemberNum);
        MaxGangMemberNum = gangMemberNumInfo.GetFunctionValue();
    }

    private void OnBuildPrivilegeChange()
    {
        // If the returned privilege's Id is not GangWorshipReward, the base factor is used instead
        // of its function value.
        PrivilegeInfo workshipInfo = Singleton<GameManager>.Instance.GangBuildMgr.GetBuildPrivilegeInfo(PrivilegeID.GangWorshipReward);
        WorshipRewardFactor = workshipInfo.Id == PrivilegeID.GangWorshipReward
            ? workshipInfo.GetFunctionValue() : BASE_WORSHIP_REWARD_FACTOR;
    }

    private void CheckSystemOpen()
    {
        // Example: NeedPlayerLevel 20 with player level 19 does nothing; at level 20 the gang
        // system is marked unlocked, OnSystemOpenEvent fires and later calls stop at this latch.
        if (_isSystemOpen)
        {
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        int curLvl = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;
        int systemOpenLvl = Singleton<ConfigManager>.Instance.GangSetting.NeedPlayerLevel;
        if (curLvl >= systemOpenLvl)
        {
            _isSystemOpen = true;
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Gang, true);
            GangShopUnlockState();
            if (OnSystemOpenEvent != null)
            {
                OnSystemOpenEvent();
            }
        }
    }

    private void GangShopUnlockState()
    {
    }

    public bool IsGangMemberExist(long playerID)
    {
        // Linear scan by player id; returns false both when the id is absent and when no gang
        // detail is loaded.
        if (_gangDetail == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GangDetail is invalid.");
            }
            return false;
        }

        List<GangMemberInfo> memberList = _gangDetail.GetMembers();
        for (int i = 0; i < memberList.Count; i++)
        {
            GangMemberInfo member = memberList[i];
            if (member.PlayerId == playerID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获取指定成员的信息
    /// </summary>
    /// <param name="playerID">指定成员</param>
    public GangMemberInfo GetGangMemberInfoByPlayerID(long playerID)
    {
        // Returns the entry held in the member list, which callers such as
        // ResGangMemberBaseInfoUpdate edit in place; null when no detail is loaded or the id is
        // not a member.
        if (_gangDetail == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GangDetail is invalid.");
            }
            return null;
        }

        List<GangMemberInfo> memberList = _gangDetail.GetMembers();

        for (int i = 0; i < memberList.Count; i++)
        {
            GangMemberInfo member = memberList[i];
            if (member.PlayerId == playerID)
            {
                return member;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Cant find GangMember for player: {0}!", playerID));
        }
        return null;

    }

    public CharacterSyncInfo GetMemeberCharacterInfo(long playerId, int characterID)
    {
        // Searches the member's cached character list by CharacterId; null when either the member
        // or the character is absent.
        GangMemberInfo memberInfo = GetGangMemberInfoByPlayerID(playerId);
        if (memberInfo == null)
        {
            return null;
        }

        List<CharacterSyncInfo> characters = memberInfo.GetCharacters();
        for (int i = 0; i < characters.Count; i++)
        {
            if (characterID == characters[i].CharacterId)
            {
                return characters[i];
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Cant find GangMember {0} character {1}!", playerId, characterID));
        }

        return null;
    }

    /// <summary>
    /// 检查2个战力是否一致,或者达到阈值
    /// </summary>
    public bool IsNewestGangMemberCharacterInfos(long playerId)
    {
        // An unknown member returns false without sending a request. The tolerance equals the
        // number of characters, one point per character. Example: FightPower 1000 and five
        // characters summing to 997 give a difference of 3, within 5, so true; a sum of 990 gives
        // 10, so a fresh character list is requested and false is returned.
        GangMemberInfo memberInfo = GetGangMemberInfoByPlayerID(playerId);
        if (memberInfo == null)
        {
            return false;
        }

        //朋会成员的战力
        int charactersFightPower = GetTotalCharacterFightPower(memberInfo.GetCharacters());
        int charactersCount = memberInfo.GetCharacters().Count;
        if (Mathf.Abs(memberInfo.FightPower - charactersFightPower) > charactersCount)
        {
            ReqGangMemberCharactersInfo(playerId);
            return false;
        }
        return true;
    }

    public void GetGangMemberDetailInfo(long playerId)
    {
        // The detail request is sent only for ids that are current members; the answer is applied
        // in ResGangMemberDetailInfoUpdate.
        GangMemberInfo memberInfo = GetGangMemberInfoByPlayerID(playerId);
        if (memberInfo == null)
        {
            return;
        }

        ReqGangMemberDetailInfo(playerId);
    }

    /// <summary>
    /// 排序并按着排序刷新成员的mt_Job，以便上层显示逻辑能比较好写：不排序的刷新不符合需求（队长下来后有空缺）
    /// </summary>
    private void SortAndRefreshGangMemberJob()
    {
        // Needs _gangDetail and _selfMemberInfo set. Sorting puts the captain, if any, at index 0,
        // whose job is left as is.
        List<GangMemberInfo> gangMemberInfos = _gangDetail.GetMembers();
        gangMemberInfos.Sort(SortGangMembers);

        //刷新职位
        byte selfPrevJob = _selfMemberInfo.Job;

        // Starting at 1 leaves index 0 untouched. Example: a captain and three members end with
        // jobs 1, 2, 3 and 4 in sort order.
        for (int i = 1; i < gangMemberInfos.Count; ++i)
        {
            gangMemberInfos[i].Job = (byte)(i + 1);
        }

        // Only the player's own job change is announced here; callers raise the member change
        // events that cover everyone else.
        if (selfPrevJob != _selfMemberInfo.Job && OnSelfJobChangedEvent != null)
        {
            OnSelfJobChangedEvent();
        }
    }

    /// <summary>
    /// 排序
    /// 队长恒在第一个位置
    /// 其余的按战力排，战力相同按加入时间（越早越靠前），加入时间相同按玩家ID（如果是正常的数据的话，不会出现玩家ID相同的GangMember）
    /// </summary>
    private static int SortGangMembers(GangMemberInfo a, GangMemberInfo b)
    {
        // The captain always sorts first, whichever side of the comparison it is on. Two members
        // with job 1 (or a captain compared with itself) are ordered like ordinary members.
        if (a.Job == CAPTAION_JOB && b.Job != CAPTAION_JOB)
        {
            return -1;
        }
        else if (b.Job == CAPTAION_JOB && a.Job != CAPTAION_JOB)
        {
            return 1;
        }
        else
        {
            // Example: members with power 500 and 800 sort 800 first; two at 800 who joined at
            // times 10 and 20 sort the one at 10 first.
            if (a.FightPower > b.FightPower)
            {
                return -1;
            }
            else if (a.FightPower < b.FightPower)
            {
                return 1;
            }
            else
            {
                if (a.JoinTime < b.JoinTime)
                {
                    return -1;
                }
                else if (a.JoinTime > b.JoinTime)
                {
                    return 1;
                }
                else
                {
                    return a.PlayerId.CompareTo(b.PlayerId);
                }
            }
        }
    }


    private int GetTotalCharacterFightPower(List<CharacterSyncInfo> list)
    {
        // Sums Fighting over the list; an empty list gives 0.
        int totalFightPower = 0;
        for (int i = 0; i < list.Count; i++)
        {
            totalFightPower += list[i].Fighting;
        }
        return totalFightPower;
    }

    private int GetGangMemberInfoIndexByPlayerID(long playerID)
    {
        // Same scan as GetGangMemberInfoByPlayerID but returns the index, or -1 when the id is
        // absent or no detail is loaded; AddGangMember uses it to reject duplicates.
        if (_gangDetail == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Cannot find gangDetail");
            }
            return -1;
        }

        List<GangMemberInfo> members = _gangDetail.GetMembers();
        for (int i = 0; i < members.Count; ++i)
        {
            GangMemberInfo member = members[i];
            if (member.PlayerId == playerID)
            {
                return i;
            }
        }
        return -1;
    }

    // ~~~~~~~~~~~~~~~~ 公会神殿 ~~~~~~~~~~~~~~~~~
    /// <summary>
    /// 膜拜公会成员
    /// </summary>
    public WorshipOpertaionResult WorshipGangMember(long playerID)
    {
        // Checks run in order: already worshiped, worship count at the Worshiptime limit, target
        // not a member, then job. Success only means the request was sent; the reward arrives in
        // ResWorshipResult.
        List<long> worshipPlayers = _selfAcitivityInfo.GetWorshipPlayers();
        if (worshipPlayers.Contains(playerID))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Player {0} has already been worshiped!", playerID));
            }
            return WorshipOpertaionResult.AlreadyWorshiped;
        }

        int worshipLimit = Singleton<ConfigManager>.Instance.GangSetting.Worshiptime;
        // Example: Worshiptime 3 with three ids already listed gives NoWorshipTime.
        if (worshipPlayers.Count >= worshipLimit)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("No worshipTimes");
            }
            return WorshipOpertaionResult.NoWorshipTime;
        }

        GangMemberInfo member = GetGangMemberInfoByPlayerID(playerID);
        if (member == null)
        {
            return WorshipOpertaionResult.InvalidMember;
        }

        //只能膜拜位阶比自己低的玩家
        byte selfJob = _selfMemberInfo.Job;
        byte targetJob = member.Job;
        // Blocks targets whose job number is equal to or larger than the player's own, unless
        // either side holds job 1. Example: self job 4 and target job 2 pass; target job 6 gives
        // JobHigherThanPlayer.
        if (targetJob >= selfJob
            && targetJob != CAPTAION_JOB && selfJob != CAPTAION_JOB)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Cannnot worship lower rank player, rank {0}", targetJob));
            }
            return WorshipOpertaionResult.JobHigherThanPlayer;
        }

        ReqWorship(playerID);
        return WorshipOpertaionResult.Success;
    }

    /// <summary>
    /// 领取被膜拜的奖励
    /// </summary>
    public void GetBeWorshipedReward()
    {
        // Local gate on the flag set by ResGangDetail, ResGangSelfInfoUpdate and ResBeWorshiped;
        // the reward details come back in ResBeWorshipedReward.
        if (!HasBeWorshipedReward)
        {
            return;
        }
        ReqBeWorshipedReward();
    }

    private void InitCurWorshipedList()
    {
        // Rebuilds the worshiped list from the self activity info, keeping only ids that are still
        // gang members.
        List<long> worshipPlayers = _selfAcitivityInfo.GetWorshipPlayers();
        _curWorshipedList.Clear();
        for (int i = 0; i < worshipPlayers.Count; ++i)
        {
            UpdateCurWorshipedList(worshipPlayers[i]);
        }
    }

    private void UpdateCurWorshipedList(long playerId)
    {
        // Adds the id only if it belongs to a current member and does not check for duplicates, so
        // callers either clear the list first or test the worship list before calling.
        GangMemberInfo worshipInfo = GetGangMemberInfoByPlayerID(playerId);
        if (worshipInfo == null)
        {
            return;
        }
        _curWorshipedList.Add(playerId);
    }

    // ~~~~~~~~~~~~~~~~ 守护 ~~~~~~~~~~~~~~~~~
    public SupportOperationResult StartSupport(int characterID)
    {
        // Only the running-support state is checked locally; the server answer arrives through
        // OnStartSupportResultEvent and the player's own support entry through
        // ResGangSupportCharacterInfoUpdate.
        if (IsSupporting)
        {
            return SupportOperationResult.Supporting;
        }

        ReqStartGangSupport(characterID);
        return SupportOperationResult.Success;
    }

    public SupportOperationResult StopSupport()
    {
        if (!IsSupporting)
        {
            return SupportOperationResult.NotSupporting;
        }

        // Stopping is refused until the cooldown has elapsed; see the SupportTime setter.
        if (_isSupportInCD)
        {
            return SupportOperationResult.InSupportCD;
        }

        ReqStopGangSupport();
        return SupportOperationResult.Success;
    }

    public GangSupportCharacterInfo GetGangSupportCharacterInfo(long playerId)
    {
        // Null when the player has no support character recorded in the collections.
        GangSupportCharacterInfo supportData = null;
        if (_supportCharacterDic.TryGetValue(playerId, out supportData))
        {
            return supportData;
        }
        return null;
    }

    public bool IsUsedSupportPlayer(long playerId)
    {
        // True when the id is in the self activity support player list; false also when no self
        // activity info is loaded.
        if (_selfAcitivityInfo == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Self activity info is null!");
            }
            return false;
        }


        return _selfAcitivityInfo.GetSupportPlayers().IndexOf(playerId) != -1;
    }

    private void Tick()
    {
        // Called by the timer registered in the constructor; only the support timer is advanced
        // here.
        SupportTimeTick();
    }

    private void SupportTimeTick()
    {
        // Skips the tick when no support is running or once income has reached the cap, which
        // freezes SupportTime at that value.
        if (SupportTime < 0)
        {
            return;
        }

        if (TotalSupportIncome == Singleton<ConfigManager>.Instance.GangSetting.MaxSupportMoney)
        {
            return;
        }

        // The elapsed value is rebuilt from the stored offset and the current system time instead
        // of counting ticks, so missed ticks do not lose time.
        SupportTime = _startSupportTime + Singleton<TimeManager>.Instance.SystemTime;

        if (OnSelfSupportTimeTickEvent != null)
        {
            OnSelfSupportTimeTickEvent();
        }
    }

    private void UpdateCurrentSupportIncome()
    {
        // Total income is the already-rewarded part plus the time part. The time part uses the
        // larger of SupportTime and SupportCd, so during the cooldown income is shown as if the
        // full cooldown had passed. Example: Fighting 1000, SupportTimes 2 and ratio times reward
        // 0.01 give 20; rate 0.5 at 30 seconds with SupportCd 60 gives 30; the total 50 then goes
        // through the clamping setter.
        GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;

        GangSupportCharacterInfo selfSupportInfo = _selfMemberInfo.SupportCharacter;

        // 已奖励: 支援角色*支援次数*支援奖励系数  单位：档
        float rewardedMoney = selfSupportInfo.BaseInfo.Fighting * _selfAcitivityInfo.SupportTimes
            * gangSetting.SupportRatioT * gangSetting.SupportRewardT;

        float supportTimeForReward = Mathf.Max(SupportTime, gangSetting.SupportCd);
        float supportMoney = _incomePerSecond * supportTimeForReward;//支援金额

        // 可奖励：求系统时间 - 协议收到时间
        TotalSupportIncome = rewardedMoney + supportMoney;
    }

    private void InitSupportIncomePerSecond()
    {
        // Rate is the support character's Fighting times SupportRewardS times SupportRatioS.
        // Example: 1000 × 0.002 × 1 gives 2 per second. UpdateCurrentSupportIncome multiplies by
        // it, so it has to be set first.
        GangSupportCharacterInfo selfSupportInfo = _selfMemberInfo.SupportCharacter;
        int supportTotalFighting = selfSupportInfo.BaseInfo.Fighting;

        GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
        _incomePerSecond = supportTotalFighting * gangSetting.SupportRewardS * gangSetting.SupportRatioS;
    }

    /// <summary>
    /// passedTime is the support time already elapsed on the server. The stored offset lets later
    /// ticks compute passedTime plus the system time elapsed since this call. Example: passedTime
    /// 30 at SystemTime 1000 stores -970; at SystemTime 1005 the tick sets SupportTime to 35.
    /// </summary>
    private void InitSupportState(float passedTime)
    {
        // The rate is set first because the SupportTime setter may already recompute income.
        InitSupportIncomePerSecond();
        SupportTime = passedTime;
        _startSupportTime = passedTime - Singleton<TimeManager>.Instance.SystemTime;
        CanSupport = false;
        // Called explicitly because the setter skips the refresh when the value is unchanged or
        // still within the cooldown.
        UpdateCurrentSupportIncome();
    }

    private void ClearSupportState()
    {
        // Resets the cached activity counters and the local timer, then reopens support;
        // TotalSupportIncome goes through its setter so the max flag is recomputed. Requires
        // _selfAcitivityInfo to be set.
        _selfAcitivityInfo.SupportTime = 0;
        _selfAcitivityInfo.SupportTimes = 0;
        SupportTime = -1f;
        _startSupportTime = 0f;
        CanSupport = true;
        TotalSupportIncome = 0f;
    }

    private void UpdateSupportCharacterList()
    {
        // Rebuilds both collections from the member list, keeping members whose support
        // CharacterId is above 0; Dictionary.Add throws ArgumentException if two members share a
        // PlayerId.
        _supportCharacterDic.Clear();
        _supportCharaterList.Clear();
        List<GangMemberInfo> memberList = _gangDetail.GetMembers();
        for (int i = 0; i < memberList.Count; ++i)
        {
            GangSupportCharacterInfo supportData = memberList[i].SupportCharacter;
            if (supportData.BaseInfo.CharacterId > 0)
            {
                _supportCharacterDic.Add(supportData.PlayerId, supportData);
                _supportCharaterList.Add(supportData);
            }
        }

        if (OnSupportCharacterInfoChangedEvent != null)
        {
            OnSupportCharacterInfoChangedEvent();
        }
    }
    private void UpdateSupportCharacter(GangSupportCharacterInfo character)
    {
        // An existing entry is replaced in the dictionary and moved to the end of the list; a new
        // entry is appended, and if it is the player's own, support state starts with zero elapsed
        // time.
        SupportCharacterChangeType editType = SupportCharacterChangeType.None;
        GangSupportCharacterInfo prevCharacter = null;
        if (_supportCharacterDic.TryGetValue(character.PlayerId, out prevCharacter))
        {
            _supportCharacterDic[character.PlayerId] = character;
            // List.Remove matches the old instance, which is why the previous entry is fetched
            // from the dictionary before it is overwritten.
            _supportCharaterList.Remove(prevCharacter);
            _supportCharaterList.Add(character);
            editType = SupportCharacterChangeType.Update;
        }
        else
        {
            _supportCharacterDic.Add(character.PlayerId, character);
            _supportCharaterList.Add(character);
            editType = SupportCharacterChangeType.Add;
            if (_selfMemberInfo.PlayerId == character.PlayerId)
            {
                InitSupportState(0);
            }
        }

        if (OnSingleSupportCharacterChangedEvent != null)
        {
            OnSingleSupportCharacterChangedEvent(editType, character.PlayerId);
        }
    }

    private void RemoveSupportCharacter(long playerId)
    {
        // Missing entries are only logged. Removing the player's own entry ends local support
        // through ClearSupportState before listeners are told.
        GangSupportCharacterInfo character;
        if (!_supportCharacterDic.TryGetValue(playerId, out character))
        {
            if (Global.LOG)
            {
                Debug.Log(string.Format("Player {0} no support character!", playerId));
            }
            return;
        }

        _supportCharacterDic.Remove(character.PlayerId);
        _supportCharaterList.Remove(character);
        if (_selfMemberInfo.PlayerId == playerId)
        {
            ClearSupportState();
        }

        if (OnSingleSupportCharacterChangedEvent != null)
        {
            OnSingleSupportCharacterChangedEvent(SupportCharacterChangeType.Remove, playerId);
        }
    }

    public bool SetGangSetting(byte type, int level, int flag, string notice)
    {
        // Line breaks are stripped from the notice before sending, and true is returned whatever
        // the server later answers.
        notice = Regex.Replace(notice, @"[\n\r]", string.Empty);
        ReqGangSetting(type, level, flag, notice);
        return true;
    }

    public ChangeGangNameResult ChangeGangName(string gangName)
    {
        // Checks run in order: captain, name differs from the current one,
        // GangJoinMgr.CheckGangName rules, then at least one rename item held. Success only means
        // the request was sent; ResChangeGangName applies the new name.
        if (!SelfIsCaptain())
        {
            return ChangeGangNameResult.NoPrivillege;
        }

        if (gangName == _gangDetail.Info.Name)
        {
            return ChangeGangNameResult.EqualCurGangName;
        }

        GangJoinMgr.CheckGangNameResult checkResult = _gangJoinMgr.CheckGangName(gangName);
        // Results of CheckGangName other than these three fall through to the item check.
        if (checkResult == GangJoinMgr.CheckGangNameResult.HasTabooWords)
        {
            return ChangeGangNameResult.IllegalCharacter;
        }
        else if (checkResult == GangJoinMgr.CheckGangNameResult.GangNameTooLong)
        {
            return ChangeGangNameResult.NameTooLong;
        }
        else if (checkResult == GangJoinMgr.CheckGangNameResult.GangNameTooShort)
        {
            return ChangeGangNameResult.NameTooShort;
        }

        // Only a count of exactly 0 is rejected; any positive count passes.
        if (Singleton<GameManager>.Instance.ItemMgr.GetItemCount(Singleton<ConfigManager>.Instance.GangSetting.GangNameChangeItemID) == 0)
        {
            return ChangeGangNameResult.NoChangeItem;
        }

        ReqChangeGangName(gangName);
        return ChangeGangNameResult.Success;
    }

    private void UpdateGangNoticeCache()
    {
        // With no detail loaded the cache is emptied and the flag cleared. Otherwise a changed
        // notice is stored at once and flagged new, and the next call with the same text clears
        // the flag. Example: cache A and server B store B with HasNewNotice true; a later settings
        // reply still carrying B sets it false.
        if (_gangDetail == null)
        {
            _localNoticeCache = string.Empty;
            HasNewNotice = false;
            return;
        }
        if (_gangDetail.Info.Notice != _localNoticeCache)
        {
            _localNoticeCache = _gangDetail.Info.Notice;
            HasNewNotice = true;
        }
        else
        {
            HasNewNotice = false;
        }
    }

    private void SetGangAttribute(GangAttribute type, int value)
    {
        // The value is written for either attribute even when unchanged; the event fires only on
        // an actual change, and other attribute types are ignored.
        bool isChanged = false;
        switch (type)
        {
            case GangAttribute.GangExp:
                isChanged = (_gangDetail.GangExp != value);
                _gangDetail.GangExp = value;
                break;
            case GangAttribute.GangBuildPoint:
                isChanged = (_gangDetail.GangBuildPoint != value);
                _gangDetail.GangBuildPoint = value;
                break;
        }

        if (isChanged && OnGangAttributeChangeEvent != null)
        {
            OnGangAttributeChangeEvent(type);
        }
    }

    //退出帮派request
    private void ReqGangExit()
    {
        ReqGangExitMessage quitMsg = new ReqGangExitMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(quitMsg);
    }

    private void ReqGangRemoveMember(long playerID)
    {
        ReqGangRemoveMemberMessage msg = new ReqGangRemoveMemberMessage();
        msg.PlayerId = playerID;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqStopGangSupport()
    {
        ReqGangSupportEndMessage msg = new ReqGangSupportEndMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqStartGangSupport(int characterID)
    {
        ReqGangSupportStartMessage msg = new ReqGangSupportStartMessage();
        msg.CharacterId = characterID;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqWorship(long playerID)
    {
        ReqGangWorshipMessage msg = new ReqGangWorshipMessage();
        msg.PlayerId = playerID;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqGangSetting(byte _type, int _level, int _flag, string _notice)
    {
        ReqGangSetMessage msg = new ReqGangSetMessage();
        msg.Type = _type;
        msg.Level = _level;
        msg.Flag = _flag;
        msg.Notice = _notice;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqBeWorshipedReward()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqGangWorshipPrizeMessage());
    }

    private void ReqGangMemberCharactersInfo(long playerId)
    {
        ReqGangMemberCharactersInfoMessage msg = new ReqGangMemberCharactersInfoMessage();
        msg.MemberId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqGangMemberDetailInfo(long playerId)
    {
        ReqGangMemberDetailInfoUpdateMessage msg = new ReqGangMemberDetailInfoUpdateMessage();
        msg.MemberId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqChangeGangName(string gangName)
    {
        ReqChangeGangNameMessage msg = new ReqChangeGangNameMessage();
        msg.GangName = gangName;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    public void ReqSyncGangPlayerMessage()
    {
        // The sync request goes out only while the current level is the gang home level; otherwise
        // the call does nothing.
        if (Singleton<LevelManager>.Instance.IsGangHomeLevel)
        {
            ReqSyncGangPlayerMessage msg = new ReqSyncGangPlayerMessage();
            Singleton<UnityNetWork>.Instance.SendMessage(msg);
        }
    }

    public void ReqQuitGangMapMessage()
    {
        ReqQuitGangMapMessage msg = new ReqQuitGangMapMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ResGangDetail(Message msg)
    {
        // Full gang snapshot, applied in dependency order: _gangDetail before the self lookup that
        // searches it, _selfAcitivityInfo before InitSupportState whose income calculation reads
        // SupportTimes, then sorting (needs _selfMemberInfo) and the worshiped list (filters
        // against the members).
        ResGangDetailMessage resGangDetail = msg as ResGangDetailMessage;

        _gangDetail = resGangDetail.Detail;
        _selfMemberInfo = GetGangMemberInfoByPlayerID(Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId);
        _selfAcitivityInfo = resGangDetail.SelfInfo;
        // A support CharacterId above 0 means the player is already supporting, and the server's
        // elapsed time seeds the local timer.
        if (_selfMemberInfo.SupportCharacter.BaseInfo.CharacterId > 0)
        {
            InitSupportState(_selfAcitivityInfo.SupportTime);
        }

        SortAndRefreshGangMemberJob();
        UpdateSupportCharacterList();

        InitCurWorshipedList();
        HasBeWorshipedReward = (_selfAcitivityInfo.HasWorshipedReward == 1);
        // HasGang turns true only after support state is in place, because its setter recomputes
        // CanSupport from IsSupporting.
        HasGang = true;

        UpdateGangNoticeCache();
        if (OnGangDetailChangeEvent != null)
        {
            OnGangDetailChangeEvent();
        }
    }

    /// <summary>
    /// 有人退帮
    /// </summary>
    private void ResGangMemberExit(Message msg)
    {
        // The player's own id means this client is out of the gang: all gang state is cleared and
        // the joinable gang list is requested. Any other id is a member leaving, handled by
        // RemoveGangMember.
        ResGangMemberExitMessage msgObj = msg as ResGangMemberExitMessage;
        long playerID = msgObj.PlayerId;
        if (playerID == _selfMemberInfo.PlayerId)
        {
            // The gang id is read before _gangDetail is cleared so OnQuitGangEvent can report it.
            long gangId = _gangDetail.Info.GangId;
            _gangDetail = null;
            _selfMemberInfo = null;
            _selfAcitivityInfo = null;
            // CanSupport, TotalSupportIncome and HasBeWorshipedReward go through their setters so
            // their change events can fire, while the cap fields below are written directly and
            // raise no events.
            SupportTime = -1f;
            _startSupportTime = 0f;
            CanSupport = false;
            TotalSupportIncome = 0f;
            _supportCharacterDic.Clear();
            _supportCharaterList.Clear();
            _curWorshipedList.Clear();
            HasBeWorshipedReward = false;

            _maxGangActive = 0;
            _maxGangMemberActive = 0;
            _maxGangMemberNum = 0;

            _worshipRewardFactor = BASE_WORSHIP_REWARD_FACTOR;

            // CanSupport is already false here, and the HasGang setter recomputes it as false as
            // well.
            HasGang = false;

            // With no detail loaded this empties the notice cache and clears the new-notice flag,
            // so a later gang's non-empty notice counts as new.
            UpdateGangNoticeCache();
            _gangJoinMgr.RequestJoinableGangList(false);
            if (OnQuitGangEvent != null)
            {
                OnQuitGangEvent(gangId);
            }
        }
        else
        {
            RemoveGangMember(playerID);
        }
    }

    /// <summary>
    /// 申请加入公会的处理结果
    /// </summary>
    private void ResGangOperationResult(Message msg)
    {
        // Opt and Ret are cast straight to the enums. DealApplyList, ChangeNotice, ChangeFlag,
        // JoinSetting and unknown codes raise nothing; the gang id is parsed from the JSON body
        // only for RefuseApply and ExistGang, and only when a listener is attached.
        ResGangOptMessage resMsg = msg as ResGangOptMessage;
        GangOperation operation = (GangOperation)resMsg.Opt;
        GangOperationResult result = (GangOperationResult)resMsg.Ret;

        switch (operation)
        {
            case GangOperation.DealApplyList:
                break;
            case GangOperation.AgreeApply:
                if (OnDealApplyResultEvent != null)
                {
                    OnDealApplyResultEvent(result, 0);
                }
                break;
            case GangOperation.RefuseApply:
                if (OnDealApplyResultEvent != null)
                {
                    long refuseGangId = GetGangOperationGangId(resMsg.Res);
                    OnDealApplyResultEvent(result, refuseGangId);
                }
                break;
            case GangOperation.ApplyJoin:
                if (OnJoinGangResultEvent != null)
                {
                    OnJoinGangResultEvent(operation, result);
                }
                break;
            case GangOperation.ChangeNotice:
                break;
            case GangOperation.CreateGang:
                if (OnJoinGangResultEvent != null)
                {
                    OnJoinGangResultEvent(operation, result);
                }
                break;
            case GangOperation.ExistGang:
                if (OnQuitGangResultEvent != null)
                {
                    long exitGangId = GetGangOperationGangId(resMsg.Res);
                    OnQuitGangResultEvent(result, exitGangId);
                }
                break;
            case GangOperation.RemoveMember:
                if (OnKickPlayerResultEvent != null)
                {
                    OnKickPlayerResultEvent(result);
                }
                break;
            case GangOperation.Worship:
                if (OnWorshipResultEvent != null)
                {
                    OnWorshipResultEvent(result);
                }
                break;
            case GangOperation.ChangeFlag:
                break;
            case GangOperation.JoinSetting:
                break;
            case GangOperation.StartSupport:
                if (OnStartSupportResultEvent != null)
                {
                    OnStartSupportResultEvent(result);
                }
                break;
            case GangOperation.FinishSupport:
                if (OnStopSupportResultEvent != null)
                {
                    OnStopSupportResultEvent(result);
                }
                break;
            case GangOperation.CaptainSetting:
                if (OnChangeGangSettingResultEvent != null)
                {
                    OnChangeGangSettingResultEvent(result);
                }
                break;
            case GangOperation.OpenActivity:
                if (OnOpenActivityResultEvent != null)
                {
                    OnOpenActivityResultEvent(result);
                }
                break;
            case GangOperation.EnterActivity:
                if (OnStartActivityResultEvent != null)
                {
                    OnStartActivityResultEvent(result);
                }
                break;
            case GangOperation.VerifyGangName:
                if (OnJoinGangResultEvent != null)
                {
                    OnJoinGangResultEvent(operation, result);
                }
                break;
            default:
                break;
        }
    }

    private void ResChangeGangName(Message message)
    {
        ResChangeGangNameMessage msg = message as ResChangeGangNameMessage;
        ChangeGangNameResult nameChangeResult = (ChangeGangNameResult)msg.Result;
        // The local name changes only on Success, while the event fires for every result.
        if (nameChangeResult == ChangeGangNameResult.Success)
        {
            _gangDetail.Info.Name = msg.GangName;
        }

        if (OnGangNameChangeEvent != null)
        {
            OnGangNameChangeEvent(nameChangeResult);
        }
    }

    private void ResGangAttributeUpdate(Message message)
    {
        ResGangAttributeMessage msg = message as ResGangAttributeMessage;

        SetGangAttribute((GangAttribute)msg.AttributeType, msg.Value);
    }

    private void ResGangSelfInfoUpdate(Message msg)
    {
        // Replaces the self activity info, then rebuilds what is derived from it; support state is
        // reinitialised from the server time only when the player already has an entry in the
        // support collections.
        ResGangSelfUpdateMessage innerMsg = msg as ResGangSelfUpdateMessage;
        _selfAcitivityInfo = innerMsg.Info;
        InitCurWorshipedList();

        HasBeWorshipedReward = (_selfAcitivityInfo.HasWorshipedReward == 1);

        GangSupportCharacterInfo prevSupportInfo = GetGangSupportCharacterInfo(_selfMemberInfo.PlayerId);
        if (prevSupportInfo != null)
        {
            InitSupportState(_selfAcitivityInfo.SupportTime);
        }

        if (OnSelfInfoChangedEvent != null)
        {
            OnSelfInfoChangedEvent();
        }
    }

    private void ResGangActivity(Message msg)
    {
        ResGangActivityMessage innerMsg = msg as ResGangActivityMessage;
        // The gang total and the player's total active value arrive together in one message.
        if (_gangDetail == null || _selfMemberInfo == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Gang detail info is invalid!");
            }
            return;
        }

        _gangDetail.Info.Active = innerMsg.GangValue;
        _selfMemberInfo.TotalActive = innerMsg.Value;

        if (OnGangActivePointsChangeEvent != null)
        {
            OnGangActivePointsChangeEvent();
        }
    }

    private void ResGangSetting(Message msg)
    {
        ResGangSetMessage innerMsg = msg as ResGangSetMessage;
        // Level, apply flag, flag and notice are overwritten together, and the notice cache check
        // then decides whether the notice counts as new.
        _gangDetail.Level = innerMsg.Level;
        _gangDetail.Info.ApplyFlag = innerMsg.Type;
        _gangDetail.Info.Flag = innerMsg.Flag;
        _gangDetail.Info.Notice = innerMsg.Notice;

        UpdateGangNoticeCache();

        if (OnGangSettingChangeEvent != null)
        {
            OnGangSettingChangeEvent();
        }
    }

    private void ResBeWorshipedReward(Message msg)
    {
        ResGangWorshipPrizeMessage resMsg = msg as ResGangWorshipPrizeMessage;

        // Built from the prize reply with money left at 0; the struct goes to listeners and is not
        // stored.
        WorshipReward rewardData = new WorshipReward
        {
            worshipedNum = resMsg.WorshipedNum,
            health = resMsg.Health,
            contribute = resMsg.Contribution,
            healthCanGet = resMsg.WorshipSysCanAddMaxHealth,
        };

        if (OnGetBeWorshipRewardEvent != null)
        {
            OnGetBeWorshipRewardEvent(rewardData);
        }
    }

    private void ResBeWorshiped(Message msg)
    {
        ResWorshipedMessage resMsg = msg as ResWorshipedMessage;
        byte curState = resMsg.Worshiped;
        // A Worshiped value of 1 means a reward is waiting; any other value clears the flag.
        HasBeWorshipedReward = (curState == 1);
    }

    private void ResWorshipResult(Message msg)
    {
        // Replies for an id already in the worship list are ignored with no event. Otherwise the
        // id is recorded, the reward is kept for later reads through CurWorshipReward, and the
        // event itself carries no data.
        ResGangWorshipMessage resMsg = msg as ResGangWorshipMessage;
        long worshipId = resMsg.WorshipPlayerId;
        List<long> worshipPlayers = _selfAcitivityInfo.GetWorshipPlayers();
        if (worshipPlayers.Contains(worshipId))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Player {0} has already been worshiped!", worshipId));
            }
            return;
        }

        worshipPlayers.Add(worshipId);
        UpdateCurWorshipedList(worshipId);

        // 保存好数据 弹幕！！！
        _curWorshipReward = new WorshipReward
        {
            health = resMsg.Health,
            money = resMsg.Money,
            healthCanGet = resMsg.WorshipSysCanAddMaxHealth,
        };
        if (OnGetGangWorshipRewardEvent != null)
        {
            OnGetGangWorshipRewardEvent();
        }
    }

    private void ResGangMemberJoin(Message msg)
    {
        ResGangMemberMessage resMsg = msg as ResGangMemberMessage;
        GangMemberInfo member = resMsg.Member;
        AddGangMember(member);
    }

    private void AddGangMember(GangMemberInfo memberInfo)
    {
        // A player id already in the list is logged and skipped. A new member is appended, put
        // back into the worshiped list if the player already worshiped them, and the list is
        // resorted before listeners hear of it.
        long playerID = memberInfo.PlayerId;
        int index = GetGangMemberInfoIndexByPlayerID(playerID);
        if (index >= 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Gang member info is already exist {0}!", playerID));
            }
            return;
        }

        List<GangMemberInfo> members = _gangDetail.GetMembers();
        members.Add(memberInfo);

        List<long> worshipPlayers = _selfAcitivityInfo.GetWorshipPlayers();
        if (worshipPlayers.Contains(playerID) && !_curWorshipedList.Contains(playerID))
        {
            _curWorshipedList.Add(playerID);
        }

        SortAndRefreshGangMemberJob();

        if (OnSingleGangMemberInfoChangeEvent != null)
        {
            OnSingleGangMemberInfoChangeEvent(memberInfo);
        }

        if (OnGangMemberInfoChangeEvent != null)
        {
            OnGangMemberInfoChangeEvent(playerID, GangMenberChangeType.Add);
        }
    }

    private void ResGangMemberBaseInfoUpdate(Message message)
    {
        ResGangMemberBaseInfoUpdateMessage msg = message as ResGangMemberBaseInfoUpdateMessage;

        long playerId = msg.PlayerId;
        GangMemberInfo memberInfo = GetGangMemberInfoByPlayerID(playerId);
        if (memberInfo == null)
        {
            return;
        }

        // Applies one field per message according to Type. Only fight power and captain changes
        // alter sort order, so only those resort and raise OnGangMemberInfoChangeEvent; every
        // type, known or not, still raises OnSingleGangMemberInfoChangeEvent.
        bool needSort = false;
        switch ((GangMemberBaseInfoChangeType)msg.Type)
        {
            case GangMemberBaseInfoChangeType.UseCharacterId:
                memberInfo.Character = msg.Value;
                break;
            case GangMemberBaseInfoChangeType.PlayerLevel:
                memberInfo.Level = msg.Value;
                break;
            case GangMemberBaseInfoChangeType.PlayerFightPower:
                memberInfo.FightPower = msg.Value;
                needSort = true;
                break;
            case GangMemberBaseInfoChangeType.CaptainJob:
                // The old captain is moved to job 255 first so only one member holds job 1 when
                // sorting; the resort then gives the old captain a job by position.
                DischargeCaptain();
                memberInfo.Job = CAPTAION_JOB;
                needSort = true;
                break;
            case GangMemberBaseInfoChangeType.UseCharacterStage:
                memberInfo.StageLevel = msg.Value;
                break;
            case GangMemberBaseInfoChangeType.UseCharacterGrowthLevel:
                memberInfo.GrowthLevel = msg.Value;
                break;
            case GangMemberBaseInfoChangeType.TodayActive:
                memberInfo.TodayActive = msg.Value;
                break;
            case GangMemberBaseInfoChangeType.OnlineState:
                memberInfo.OfflineTime = msg.Value;
                break;
            case GangMemberBaseInfoChangeType.AreanaRank:
                memberInfo.ArenaRank = msg.Value;
                break;
            default:
                break;
        }

        if (OnSingleGangMemberInfoChangeEvent != null)
        {
            OnSingleGangMemberInfoChangeEvent(memberInfo);
        }

        if (needSort)
        {
            SortAndRefreshGangMemberJob();
            if (OnGangMemberInfoChangeEvent != null)
            {
                OnGangMemberInfoChangeEvent(playerId, GangMenberChangeType.Update);
            }
        }
    }

    private void ResGangMemberDetailInfoUpdate(Message message)
    {
        ResGangMemberDetailInfoUpdateMessage msg = message as ResGangMemberDetailInfoUpdateMessage;

        // Fills the fields returned by the detail request; members not found are ignored.
        GangMemberInfo memberInfo = GetGangMemberInfoByPlayerID(msg.MemberId);
        if (memberInfo == null)
        {
            return;
        }

        memberInfo.Vip = msg.VipLevel;
        memberInfo.TotalActive = msg.TotalActive;
        memberInfo.ActiviyTimes = msg.ActivityTimes;
        memberInfo.GangExp = msg.GangExp;
        memberInfo.GangBuildPoint = msg.GangBuildPoint;

        if (OnSingleGangMemberInfoChangeEvent != null)
        {
            OnSingleGangMemberInfoChangeEvent(memberInfo);
        }
    }

    private void ResGangMemberChangeName(Message message)
    {
        ResGangMemberChangeNameMessage msg = message as ResGangMemberChangeNameMessage;
        GangMemberInfo memberInfo = GetGangMemberInfoByPlayerID(msg.MemberId);
        if (memberInfo == null)
        {
            return;
        }
        memberInfo.Name = msg.MemberName;
        if (OnSingleGangMemberInfoChangeEvent != null)
        {
            OnSingleGangMemberInfoChangeEvent(memberInfo);
        }
    }

    private void OnResSyncGangPlayerMessage(Message message)
    {
        ResSyncGangPlayerMessage msg = message as ResSyncGangPlayerMessage;
        if (OnResSyncGangPlayerEvent != null)
        {
            OnResSyncGangPlayerEvent(msg.GetPlayerSyncInfos());
        }
    }


    private void ResGangMemberCharactersInfoUpdate(Message msg)
    {
        ResGangMemberCharactersInfoMessage resMsg = msg as ResGangMemberCharactersInfoMessage;
        GangMemberInfo memberInfo = GetGangMemberInfoByPlayerID(resMsg.PlayerId);
        if (memberInfo == null)
        {
            return;
        }

        // Stores the fresh character list that IsNewestGangMemberCharacterInfos compares fight
        // power against.
        memberInfo.SetCharacters(resMsg.GetCharacterInfo());

        if (OnGangMemberCharactersInfoChangedEvent != null)
        {
            OnGangMemberCharactersInfoChangedEvent(resMsg.PlayerId);
        }
    }

    private void ResGangSupportCharacterInfoUpdate(Message msg)
    {
        ResGangSupportCharacterInfoUpdateMessage resMsg = msg as ResGangSupportCharacterInfoUpdateMessage;
        GangSupportCharacterInfo supportCharacter = resMsg.SupportCharacterInfo;
        long playerId = supportCharacter.PlayerId;
        GangMemberInfo memberInfo = GetGangMemberInfoByPlayerID(playerId);
        if (memberInfo == null)
        {
            return;
        }

        // The member's support field is replaced first; a CharacterId of 0 or less means the
        // support ended, anything above means a new or changed support character.
        memberInfo.SupportCharacter = supportCharacter;

        if (supportCharacter.BaseInfo.CharacterId <= 0)
        {
            RemoveSupportCharacter(playerId);
        }
        else
        {
            UpdateSupportCharacter(supportCharacter);
        }
    }

    private void ResStopGangSupportReward(Message msg)
    {
        ResEndGangSupportRewardMessage endMsg = msg as ResEndGangSupportRewardMessage;
        // Gold and support count are passed straight to listeners without changing local state.
        int gold = endMsg.Gold;
        int supportNum = endMsg.SupportNum;
        if (OnGetSupportRewardEvent != null)
        {
            OnGetSupportRewardEvent(gold, supportNum);
        }
    }

    private void DischargeCaptain()
    {
        // Moves the first member holding job 1 to job 255 and stops; logs when no captain is
        // found.
        List<GangMemberInfo> memberList = _gangDetail.GetMembers();
        for (int i = 0; i < memberList.Count; ++i)
        {
            GangMemberInfo member = memberList[i];
            if (member.Job == CAPTAION_JOB)
            {
                member.Job = 255;
                return;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning("Failed to find captain!");
        }
    }

    public bool SelfIsCaptain()
    {
        // Requires _selfMemberInfo, so it is meaningful only after ResGangDetail.
        return _selfMemberInfo.Job == CAPTAION_JOB;
    }

    public bool CanDealApplyer()
    {
        // Jobs at or below the configured DealApplyer value may handle applications. Example:
        // DealApplyer 3 lets jobs 1 to 3 through and refuses job 4.
        return _selfMemberInfo.Job <= Singleton<ConfigManager>.Instance.GangSetting.DealApplyer;
    }

    public static string GetTitleText(int job)
    {
        // Jobs 1 to 10 map to consecutive language string ids; any other job value uses the
        // default entry.
        switch (job)
        {
            case 1:
                return LanUtil.GetLanStr(4632);
            case 2:
                return LanUtil.GetLanStr(4633);
            case 3:
                return LanUtil.GetLanStr(4634);
            case 4:
                return LanUtil.GetLanStr(4635);
            case 5:
                return LanUtil.GetLanStr(4636);
            case 6:
                return LanUtil.GetLanStr(4637);
            case 7:
                return LanUtil.GetLanStr(4638);
            case 8:
                return LanUtil.GetLanStr(4639);
            case 9:
                return LanUtil.GetLanStr(4640);
            case 10:
                return LanUtil.GetLanStr(4641);
            default:
                return LanUtil.GetLanStr(4642);
        }
    }

    /// <summary>
    /// Filled by two replies: ResBeWorshipedReward sets worshipedNum, health, contribute and
    /// healthCanGet, while ResWorshipResult sets health, money and healthCanGet; fields not set
    /// stay 0.
    /// </summary>
    public struct WorshipReward
    {
        public int worshipedNum;
        public int money;
        public int contribute;
        public int health;
        public int healthCanGet;
    }
}
