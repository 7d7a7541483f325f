/*
 * Keeps the client's view of gang activities and drives opening them and challenging them. Each
 * activity is an ActivityInfo built from server instance data. Server messages and gang-manager
 * events rebuild or patch _activityInfoList. After each change the open and start eligibility
 * lists are recomputed, so CanOpenActivity and CanStartActivity can raise their change events. A
 * timer registered in the constructor calls Tick, which counts down close times and cooldowns.
 * Starting a challenge sets IsInBattle, which also locks BattleMgr, and sends the enter request;
 * the battle begins on a successful reply, and the combined finished event waits for both the
 * battle's finish and the reward message.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class GangActivityMgr : GameSystem {

    #region Fields
    /// <summary>
    /// Activities known from the server, searched linearly by Id. The list is cleared on quitting
    /// the gang or on a gang detail change, and is rebuilt from the gang detail.
    /// </summary>
    private List<ActivityInfo> _activityInfoList = new List<ActivityInfo>();

    /// <summary>
    /// Highest activity id as reported by the server. IsActivityUnlocked treats every id up to it
    /// as unlocked and the next id conditionally. ClearActivityInfo resets it to 1.
    /// </summary>
    private int _lastGangActivityID = 1;

    /// <summary>
    /// Starts at -1 and changes only through the FightingCharacter setter, which also writes the
    /// per-player cache.
    /// </summary>
    private int _fightingCharacter = -1;
    private int _curActivityId;
    /// <summary>
    /// Change this only through IsInBattle, so that BattleMgr.IsBattleLocked stays in step with it.
    /// </summary>
    private bool _isInBattle = false;

    /// <summary>
    /// Each fight-reward message replaces all three reward lists wholesale rather than adding to
    /// them.
    /// </summary>
    private List<ItemInfo> _rewardItems = new List<ItemInfo>();
    private List<ItemInfo> _resourceReward = new List<ItemInfo>();
    private List<ItemInfo> _killReward = new List<ItemInfo>();

    /// <summary>
    /// Boss hp copied from the current activity's info when a battle this manager started begins.
    /// </summary>
    private int _bossInitHp;

    private string _curActivityPlayerName;

    /// <summary>
    /// Both this flag and _hasReceivedReward must be true before OnGangActivityBattleFinishedEvent
    /// fires. StartGangActivity clears both.
    /// </summary>
    private bool _isBattleFinished = false;
    private bool _hasReceivedReward = false;
    #endregion

    /// <summary>
    /// Maps player id to that player's last fighting character id. It is null until LoadLocalCache
    /// runs in Init, and CacheFightingCharacter and InitFightCharacter read it directly, so Init
    /// must come before either.
    /// </summary>
    private Dictionary<long, int> _cachedFightingCharacterDict;

    private bool _canStartActivity = false;
    /// <summary>
    /// Ids that currently pass the start checks, with the battle lock ignored.
    /// UpdateCanStartActivityList adds and removes one id at a time and keeps the list free of
    /// duplicates.
    /// </summary>
    private List<int> _canStartActivityIdList = new List<int>();
    private bool _canOpenActivity = false;
    /// <summary>
    /// Ids that pass the open checks. UpdateCanOpenActivityList rebuilds this list from scratch
    /// each time.
    /// </summary>
    private List<int> _canOpenActivityIdList = new List<int>();

    private TimerEvent _timerEvent;
    /// <summary>
    /// Subscribes to network, battle and gang events at construction, so those singletons must
    /// already exist. It also registers Tick with the timer manager on unscaled time. Destroy
    /// undoes both.
    /// </summary>
    public GangActivityMgr() {
        SubscribeEvent();

        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1, TimeType.Unscaled);
    }

    #region Events
    public event Callback<int> OnSingleGangActivityUpdateEvent;
    public event Callback OnAllGangActivitiesUpdateEvent;
    public event Callback<int> OnGangActivityCloseTimeTickEvent;
    public event Callback<int> OnGangActivityFinishedEvent;
    public event Callback<GangInstanceSelfInfo> OnGangActivitySelfInfoChangeEvent;
    public event Callback<int> OnGangActivityCDTickEvent;
    public event Callback OnCanOpenActivityChangeEvent;
    public event Callback OnCanStartActiviyChangedEvent;
    public event Callback<int> OnFightCharacterChangeEvent;
    public event Callback<StartGangActivityResult> OnStartActivityResultEvent;
    public event Callback OnGangActivityBattleFinishedEvent;

    #endregion

    #region Properties
    /// <summary>
    /// Returns the live list rather than a copy, so callers see later server updates in place.
    /// </summary>
    public List<ActivityInfo> GangActivityInfoList { get { return _activityInfoList; } }

    /// <summary>
    /// 最大打开过的passID
    /// </summary>
    public int LastGangActivityID { get { return _lastGangActivityID; } }

    /// <summary>
    /// 是否正在进行战斗
    /// </summary>
    public bool IsInBattle {
        get { return _isInBattle; }
        // Copies every real change into BattleMgr.IsBattleLocked. The equality check means the
        // lock is written only when the value actually changes.
        private set {
            if (_isInBattle == value)
                return;

            _isInBattle = value;
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    public int FightingCharacter {
        get { return _fightingCharacter; }
        // Ignores an unchanged value and any character the main player cannot fight with. An
        // accepted value is stored in the per-player cache and announced through
        // OnFightCharacterChangeEvent.
        set {
            if (_fightingCharacter == value)
                return;

            MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
            if (!mainPlayer.IsCharacterCanFighting(value))
                return;

            _fightingCharacter = value;
            CacheFightingCharacter();
            if (OnFightCharacterChangeEvent != null)
                OnFightCharacterChangeEvent(_fightingCharacter);
        }
    }

    /// <summary>
    /// 本次挑战的百分比奖励
    /// </summary>
    public List<ItemInfo> RewardItems { get { return _rewardItems; } }

    /// <summary>
    /// 本次挑战的资源奖励
    /// </summary>
    public List<ItemInfo> ResourceReward { get { return _resourceReward; } }

    /// <summary>
    /// 本次挑战的击杀奖励
    /// </summary>
    public List<ItemInfo> KillReward { get { return _killReward; } }

    /// <summary>
    /// 当前挑战活动的ID
    /// </summary>
    /// <value>The activity identifier.</value>
    public int CurActivityId {
        get { return _curActivityId; }
        set {
            if (_curActivityId == value)
                return;

            _curActivityId = value;
        }
    }

    /// <summary>
    /// Goes through GetActivityInfoById, so a missing current activity yields null and logs a debug
    /// warning.
    /// </summary>
    public ActivityInfo CurActivityInfo { get { return GetActivityInfoById(_curActivityId); } }

    /// <summary>
    /// 当前挑战活动的boss最大hp
    /// </summary>
    public int BossInitHp { get { return _bossInitHp; } }

    public bool CanStartActivity {
        get { return _canStartActivity; }
        // Raises its event only on a real change, so repeated recalculation with the same outcome
        // stays silent.
        private set {
            if (value == _canStartActivity)
                return;

            _canStartActivity = value;
            if (OnCanStartActiviyChangedEvent != null)
                OnCanStartActiviyChangedEvent();
        }
    }

    public bool CanOpenActivity {
        get { return _canOpenActivity; }
        // Uses the same change-only notification as CanStartActivity.
        private set {
            if (value == _canOpenActivity)
                return;

            _canOpenActivity = value;
            if (OnCanOpenActivityChangeEvent != null)
                OnCanOpenActivityChangeEvent();
        }
    }

    /// <summary>
    /// 正在挑战本次活动的玩家名字
    /// </summary>
    public string CurActivityPlayerName { get { return _curActivityPlayerName; } }
    #endregion

    #region SystemMethod
    /// <summary>
    /// Null-checks each singleton before unsubscribing from it, then cancels the timer once and
    /// clears the reference.
    /// </summary>
    public override void Destroy() {
        UnsubscribeEvent();

        var tem = Singleton<TimerEventMgr>.Instance;
        if (tem != null && _timerEvent != null) {
            tem.Cancel(_timerEvent);
            _timerEvent = null;
        }
    }

    private void SubscribeEvent() {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        Protocol protocol = network.Protocol;
        protocol.OnResGangSingleInstanceMessage += ResGangActivitySingle;
        protocol.OnResGangInstanceSelfUpdateMessage += ResGangActivitySelfInfoUpdate;
        protocol.OnResGangInstanceFinishMessage += ResGangActivityFinish;
        protocol.OnResGangInstanceFightRewardMessage += ResGangActivityFightReward;
        protocol.OnResEnterGangInstanceMessage += ResStartGangActivity;
        network.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        BattleMgr battle = Singleton<GameManager>.Instance.Battle;
        battle.OnBattleStartEvent += OnBattleStart;
        battle.OnBattleFinishedEvent += OnBattleFinished;
        battle.OnBattleEndEvent += OnBattleEnd;

        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        gangMgr.OnSystemOpenEvent += OnGangSystemOpen;
        gangMgr.OnGangDetailChangeEvent += OnGangDetailChanged;
        gangMgr.OnSelfInfoChangedEvent += OnGangSelfInfoChanged;
        gangMgr.OnGangActivePointsChangeEvent += UpdateCanOpenActivityList;
        gangMgr.OnSelfJobChangedEvent += UpdateCanOpenActivityList;
        gangMgr.OnQuitGangEvent += OnQuitGang;
    }

    private void UnsubscribeEvent() {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null) {
            network.Protocol.OnResGangSingleInstanceMessage -= ResGangActivitySingle;
            network.Protocol.OnResGangInstanceSelfUpdateMessage -= ResGangActivitySelfInfoUpdate;
            network.Protocol.OnResGangInstanceFinishMessage -= ResGangActivityFinish;
            network.Protocol.OnResGangInstanceFightRewardMessage -= ResGangActivityFightReward;
            network.Protocol.OnResEnterGangInstanceMessage -= ResStartGangActivity;
            network.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null) {
            gameManager.Battle.OnBattleStartEvent -= OnBattleStart;
            gameManager.Battle.OnBattleFinishedEvent -= OnBattleFinished;
            gameManager.Battle.OnBattleEndEvent -= OnBattleEnd;

            gameManager.GangMgr.OnSystemOpenEvent -= OnGangSystemOpen;
            gameManager.GangMgr.OnGangDetailChangeEvent -= OnGangDetailChanged;
            gameManager.GangMgr.OnSelfInfoChangedEvent -= OnGangSelfInfoChanged;
            gameManager.GangMgr.OnGangActivePointsChangeEvent -= UpdateCanOpenActivityList;
            gameManager.GangMgr.OnSelfJobChangedEvent -= UpdateCanOpenActivityList;
            gameManager.GangMgr.OnQuitGangEvent -= OnQuitGang;
        }
    }

    public override void Init() {
        LoadLocalCache();
    }

    /// <summary>
    /// Only the initial start resets the battle flag. Because the setter returns on an unchanged
    /// value, BattleMgr's lock is written only if IsInBattle was true.
    /// </summary>
    public override void OnStart(bool isInit) {
        if (isInit == false)
            return;

        IsInBattle = false;
    }

    /// <summary>
    /// Writes the character cache as compact JSON. Nothing is written while the dictionary is still
    /// null.
    /// </summary>
    public override void Save() {
        if (_cachedFightingCharacterDict == null)
            return;

        string json = JsonConvert.SerializeObject(_cachedFightingCharacterDict, Formatting.None);
        ResourceManager.SaveTextFile("Cache/GangActivityCache", json, ".txt");
    }

    /// <summary>
    /// On each timer call the close-time countdown runs before the cooldown countdown.
    /// </summary>
    private void Tick() {
        GangActivityCloseTimeTick();
        GangActivityCDTick();
    }

    private void GangActivityCloseTimeTick() {
        for (int i = 0; i < _activityInfoList.Count; i++) {
            ActivityInfo activityInfo = _activityInfoList[i];
            // Only activities with close time left are advanced and announced; those at zero are
            // skipped.
            if (activityInfo.ActivityCloseLeftTime > 0) {
                activityInfo.UpdateActivityCloseTime();
                if (OnGangActivityCloseTimeTickEvent != null)
                    OnGangActivityCloseTimeTickEvent(activityInfo.Id);
            }
        }
    }

    private void GangActivityCDTick() {
        for (int i = 0; i < _activityInfoList.Count; i++) {
            ActivityInfo activityInfo = _activityInfoList[i];
            if (activityInfo.ActivityCD > 0) {
                activityInfo.UpdateActivityCD();
                // When a cooldown reaches exactly zero, the start list is rechecked for that id.
                // This lets CanStartActivity turn on without waiting for a server message.
                if (activityInfo.ActivityCD == 0)
                    UpdateCanStartActivityList(activityInfo.Id);
                if (OnGangActivityCDTickEvent != null)
                    OnGangActivityCDTickEvent(activityInfo.Id);
            }
        }
    }
    #endregion

    #region Network
    /// <summary>
    /// Handles a push for a single activity. The damage entries are sorted in place by hp, then the
    /// activity is added if unknown or updated if already present.
    /// </summary>
    private void ResGangActivitySingle(Message msg) {
        ResGangSingleInstanceMessage message = msg as ResGangSingleInstanceMessage;
        GangInstanceInfo instanceInfo = message.Info;
        instanceInfo.GetDamageInfos().Sort(SortDamageList);
        int instanceId = instanceInfo.InstanceId;

        ActivityInfo activityInfo = FindActivityInfoById(instanceId);
        if (activityInfo == null) {
            activityInfo = new ActivityInfo(instanceInfo);
            _activityInfoList.Add(activityInfo);
        } else {
            activityInfo.UpdateActivity(instanceInfo);
        }

        // A new or changed activity can change both which ids may be opened and whether this one
        // may be started.
        UpdateCanOpenActivityList();
        UpdateCanStartActivityList(instanceId);
        if (OnSingleGangActivityUpdateEvent != null)
            OnSingleGangActivityUpdateEvent(instanceId);
    }

    /// <summary>
    /// Orders damage entries by Hp, highest first: for hp 500 and 300 it returns -1, so 500 comes
    /// first. Equal hp gives 0, and List.Sort is not stable, so tied entries have no fixed order.
    /// </summary>
    static int SortDamageList(GangInstanceDamageInfo a, GangInstanceDamageInfo b) {
        if (a.Hp > b.Hp)
            return -1;
        else if (a.Hp == b.Hp)
            return 0;
        else
            return 1;
    }

    /// <summary>
    /// Stores the three reward lists and marks the reward as received. GangActivityFinished raises
    /// the combined event only if the battle has also finished, so the reward and the battle finish
    /// can arrive in either order.
    /// </summary>
    private void ResGangActivityFightReward(Message msg) {
        ResGangInstanceFightRewardMessage message = msg as ResGangInstanceFightRewardMessage;
        _rewardItems = message.GetPercentPrize();
        _resourceReward = message.GetRewardPrize();
        _killReward = message.GetLastKillBossPrize();
        _hasReceivedReward = true;
        GangActivityFinished();
    }

    /// <summary>
    /// An unknown instance id is dropped after GetActivityInfoById logs its debug warning.
    /// </summary>
    private void ResGangActivitySelfInfoUpdate(Message msg) {
        ResGangInstanceSelfUpdateMessage message = msg as ResGangInstanceSelfUpdateMessage;
        GangInstanceSelfInfo selfInfo = message.Info;
        ActivityInfo curActivityInfo = GetActivityInfoById(selfInfo.InstanceId);
        if (curActivityInfo == null)
            return;
        curActivityInfo.UpdateActivitySelfInfo(selfInfo);

        UpdateCanStartActivityList(selfInfo.InstanceId);

        if (OnGangActivitySelfInfoChangeEvent != null)
            OnGangActivitySelfInfoChangeEvent(selfInfo);
    }

    private void ResGangActivityFinish(Message msg) {
        ResGangInstanceFinishMessage message = msg as ResGangInstanceFinishMessage;
        int instanceId = message.InstanceId;
        // The max id is stored before the lookup, so it updates even when the instance is not
        // known locally.
        _lastGangActivityID = message.MaxInstanceId;
        ActivityInfo info = GetActivityInfoById(instanceId);
        if (info == null)
            return;

        //该活动没有结束
        if (info.IsOpened) {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning(string.Format(
                    "Activity not finished: close cd {0}, boss hp {1}!", 
                    info.Info.ResetSec,
                    info.Info.Hp));
            // An activity that is still open gets no finished event; apart from the debug log, the
            // message is ignored.
            return;
        }

        if (OnGangActivityFinishedEvent != null)
            OnGangActivityFinishedEvent(instanceId);
    }

    private void ResStartGangActivity(Message msg) {
        ResEnterGangInstanceMessage message = msg as ResEnterGangInstanceMessage;
        StartGangActivityResult result = (StartGangActivityResult)message.Res;

        // Dropping the flag first releases the battle lock for every non-success result. On
        // success the flag is set again to whatever StartBattle returns.
        IsInBattle = false;
        switch (result) {
            case StartGangActivityResult.Success: {
                    BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
                    // The battle uses the config for CurActivityId, which must still be the
                    // activity the enter request was sent for.
                    GangInstanceConfig instanceCfg = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(CurActivityId);
                    IsInBattle = battleMgr.StartBattle(BattleSystemType.GangActivity, instanceCfg.LevelId, FightingCharacter, instanceCfg.BattleTime);
                    break; 
            }
            case StartGangActivityResult.OtherInBattle:
                // Stores the name of the player already fighting, which CurActivityPlayerName
                // exposes.
                _curActivityPlayerName = message.FightingPlayerName;
                break;
            default:
                if (Global.DEBUG)
                    UnityEngine.Debug.LogWarning("Unknow ActionState!");
                break;
        }

        if (OnStartActivityResultEvent != null)
            OnStartActivityResultEvent(result);
    }

    /// <summary>
    /// Sends the activate request; nothing here waits for a reply.
    /// </summary>
    private void ReqOpenGangActivity(int instanceID) {
        ReqGangInstanceActiveMessage message = new ReqGangInstanceActiveMessage();
        message.InstanceId = instanceID;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// The enter request carries the current activity, the fighting character, and the assist ids
    /// from AssistCharacterMgr for the gang activity battle type.
    /// </summary>
    private void ReqStartGangActivity() {
        ReqGangInstanceEnterMessage message = new ReqGangInstanceEnterMessage();
        message.InstanceId = CurActivityId;
        message.CharacterId = FightingCharacter;
        AssistCharacterMgr assistCharacterMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
        message.SetSupportCharacterId(assistCharacterMgr.GetSelfAssistFightCharacter(BattleSystemType.GangActivity));
        message.SetSupportPlayerId(assistCharacterMgr.GetGangAssistFightCharacter(BattleSystemType.GangActivity));
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo) {
        // If the enter request times out, the battle flag and the BattleMgr lock are released, so
        // CanStartGangActivity no longer returns AlreadyInBattle for this request.
        if (lockMsgInfo.MsgType == typeof(ReqGangInstanceEnterMessage))
            IsInBattle = false;
    }
    #endregion

    #region Battle
    /// <summary>
    /// Handles only battles this manager started, that is, while IsInBattle is true. A failed start
    /// clears the flag. The boss hp is copied from CurActivityInfo whether the start succeeded or
    /// failed.
    /// </summary>
    private void OnBattleStart(bool isSuccess) {
        if (IsInBattle == false)
            return;

        IsInBattle = isSuccess;
        _bossInitHp = CurActivityInfo.Info.Hp;
    }

    /// <summary>
    /// Marks the battle as finished and tries to raise the combined event, which also needs the
    /// reward message.
    /// </summary>
    private void OnBattleFinished(bool isSuccess) {
        if (IsInBattle == false)
            return;
        _isBattleFinished = true;
        GangActivityFinished();
    }

    /// <summary>
    /// Clears the battle flag and the finished mark. _hasReceivedReward stays set until the next
    /// StartGangActivity clears it.
    /// </summary>
    private void OnBattleEnd() {
        if (IsInBattle == false)
            return;

        IsInBattle = false;
        _isBattleFinished = false;
    }

    /// <summary>
    /// Gate for the combined finished event. Both the reward handler and the battle-finished
    /// handler call it, and only the second of the two to run gets past the check.
    /// </summary>
    private void GangActivityFinished() {
        if (_hasReceivedReward == false || _isBattleFinished == false)
            return;

        if (OnGangActivityBattleFinishedEvent != null)
            OnGangActivityBattleFinishedEvent();
    }
    #endregion

    #region Function
    /// <summary>
    /// Returns the check result at once and sends the request only on Success.
    /// </summary>
    public OpenGangActivityResult OpenGangActivity(int activityID) {
        OpenGangActivityResult result = CanOpenGangActivity(activityID);
        if (result == OpenGangActivityResult.Success)
            ReqOpenGangActivity(activityID);

        return result;
    }

    /// <summary>
    /// Runs the checks in order and returns the first failure: gang membership, unlocked, not
    /// already open, then enough active points. Debug builds log the first three failures.
    /// </summary>
    private OpenGangActivityResult CanOpenGangActivity(int activityID) {
        if (Singleton<GameManager>.Instance.GangMgr.HasGang == false) {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("OpenGangActivity Not GangMember");
            return OpenGangActivityResult.NotGangMember;
        }
        if (IsActivityUnlocked(activityID) == false) {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning(string.Format("OpenGangActivity ActivityID {0} is not unlocked", activityID));
            return OpenGangActivityResult.ActivityNotUnlock;
        }
        if (IsActivityOpened(activityID) == true) {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning(string.Format("OpenGangActivity ActivityID {0} is alreadly opened", activityID));
            return OpenGangActivityResult.ActivityAlreadyOpen;
        }
        if (HasEnoughActiveToOpen(activityID) == false)
            return OpenGangActivityResult.NotEnoughActive;

        return OpenGangActivityResult.Success;
    }

    /// <summary>
    /// Runs the same checks in the same order as CanOpenGangActivity, but with no log output.
    /// UpdateCanOpenActivityList calls it for every configured id.
    /// </summary>
    private OpenGangActivityResult CheckCanOpenGangActivity(int activityId) {
        if (Singleton<GameManager>.Instance.GangMgr.HasGang == false)
            return OpenGangActivityResult.NotGangMember;

        if (IsActivityUnlocked(activityId) == false)
            return OpenGangActivityResult.ActivityNotUnlock;

        if (IsActivityOpened(activityId) == true)
            return OpenGangActivityResult.ActivityAlreadyOpen;

        if (HasEnoughActiveToOpen(activityId) == false)
            return OpenGangActivityResult.NotEnoughActive;

        return OpenGangActivityResult.Success;
    }

    /// <summary>
    /// On success, sets IsInBattle before sending, which locks BattleMgr. A second call then
    /// returns AlreadyInBattle until the reply, a timeout or the battle end clears the lock. Both
    /// finish flags are reset for this run.
    /// </summary>
    public StartGangActivityResult StartGangActivity() {
        StartGangActivityResult result = CanStartGangActivity(CurActivityId);
        if (result == StartGangActivityResult.Success) {
            IsInBattle = true;
            _isBattleFinished = false;
            _hasReceivedReward = false;
            ReqStartGangActivity();
        }

        return result;
    }

    /// <summary>
    /// The first failing check wins, in this order: opened, battle lock, remaining daily
    /// challenges, cooldown.
    /// </summary>
    private StartGangActivityResult CanStartGangActivity(int instanceId) {
        if (IsActivityOpened(instanceId) == false) {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning(string.Format("StartGangActivity ActivityID {0} is not open", instanceId));
            return StartGangActivityResult.ActivityNotOpen;
        }
        if (Singleton<GameManager>.Instance.Battle.IsBattleLocked == true) {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning(string.Format("StartGangActivity already in battle"));
            return StartGangActivityResult.AlreadyInBattle;
        }
        if (HasChanllengeTimes(instanceId) == false)
            return StartGangActivityResult.NotEnoughChanllengeChance;

        if (IsActivityInCD(instanceId) == true)
            return StartGangActivityResult.ActivityInCD;

        return StartGangActivityResult.Success;
    }

    /// <summary>
    /// Runs the same checks with the battle-lock check optional. UpdateCanStartActivityList passes
    /// false, so a running battle does not remove ids from the eligibility list.
    /// </summary>
    private StartGangActivityResult CanStartGangActivity(int instanceId, bool checkInBattle) {
        if (IsActivityOpened(instanceId) == false)
            return StartGangActivityResult.ActivityNotOpen;
        if (checkInBattle && Singleton<GameManager>.Instance.Battle.IsBattleLocked == true)
            return StartGangActivityResult.AlreadyInBattle;
        if (HasChanllengeTimes(instanceId) == false)
            return StartGangActivityResult.NotEnoughChanllengeChance;
        if (IsActivityInCD(instanceId) == true)
            return StartGangActivityResult.ActivityInCD;

        return StartGangActivityResult.Success;
    }

    /// <summary>
    /// Compares the count of challenges already made with the config's daily limit: with DayTimes
    /// 3, Times 2 gives true and Times 3 gives false. An activity not known locally gives false.
    /// </summary>
    public bool HasChanllengeTimes(int instanceId) {
        ActivityInfo activityInfo = FindActivityInfoById(instanceId);
        if (activityInfo == null)
            return false;

        int alreadyChallengedTimes = activityInfo.SelfInfo.Times;
        GangInstanceConfig cfg = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(instanceId);
        return alreadyChallengedTimes < cfg.DayTimes;
    }

    /// <summary>
    /// True while the activity's cooldown counter is above zero.
    /// </summary>
    public bool IsActivityInCD(int instanceId) {
        bool inCD = false;
        ActivityInfo activityInfo = FindActivityInfoById(instanceId);
        inCD = activityInfo.ActivityCD > 0;

        return inCD;
    }

    private void UpdateCanStartActivityList(int instanceId) {
        // Adds or removes only this id, so other ids keep their status until their own recheck.
        // CanStartActivity is true while any id remains; for example, with {2} in the list and id
        // 5 now passing, the list becomes {2,5}.
        StartGangActivityResult result = CanStartGangActivity(instanceId, false);
        if (_canStartActivityIdList.Contains(instanceId)) {
            if (result != StartGangActivityResult.Success)
                _canStartActivityIdList.Remove(instanceId);
        } else {
            if (result == StartGangActivityResult.Success)
                _canStartActivityIdList.Add(instanceId);
        }

        CanStartActivity = _canStartActivityIdList.Count > 0;
    }

    private void OnQuitGang(long gangId) {
        ClearActivityInfo();
    }

    /// <summary>
    /// Resets the activity state to its no-gang values and fires the two change events if they were
    /// true. The character cache and the battle state are left as they are.
    /// </summary>
    private void ClearActivityInfo() {
        _activityInfoList.Clear();
        _canOpenActivityIdList.Clear();
        CanOpenActivity = false;
        _canStartActivityIdList.Clear();
        CanStartActivity = false;
        _lastGangActivityID = 1;
    }

    private void OnGangSystemOpen() {
        InitFightCharacter();
    }

    /// <summary>
    /// Prefers this player's cached character if it is unlocked; otherwise takes the first unlocked
    /// character in CharacterList order. Both paths go through the FightingCharacter setter, which
    /// can still reject the value.
    /// </summary>
    private void InitFightCharacter() {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        int lastFightingCharacter = -1;
        _cachedFightingCharacterDict.TryGetValue(mainPlayer.PlayerInfo.PlayerId, out lastFightingCharacter);
        if (lastFightingCharacter != -1 && mainPlayer.IsCharacterUnlocked(lastFightingCharacter)) {
            FightingCharacter = lastFightingCharacter;
            return;
        }

        List<Character> unlockedCharacterList = mainPlayer.CharacterList;
        for (int i = 0; i < unlockedCharacterList.Count; i++) {
            if (unlockedCharacterList[i].IsUnlocked) {
                FightingCharacter = unlockedCharacterList[i].Info.CharId;
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the list from the gang detail. The max id comes from the detail, and each damage
    /// list is sorted in place. Each instance is passed to the constructor and applied again
    /// through UpdateActivity before its start check.
    /// </summary>
    private void OnGangDetailChanged() {
        ClearActivityInfo();
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        GangInstanceDetail instanceDetail = gangMgr.GangDetail.Instance;
        _lastGangActivityID = instanceDetail.InstanceId;
        List<GangInstanceInfo> instanceInfoList = instanceDetail.GetInstanceInfos();
        for (int i = 0; i < instanceInfoList.Count; i++) {
            GangInstanceInfo instanceInfo = instanceInfoList[i];
            List<GangInstanceDamageInfo> damageInfos = instanceInfo.GetDamageInfos();
            damageInfos.Sort(SortDamageList);

            ActivityInfo activityInfo = new ActivityInfo(instanceInfo);
            activityInfo.UpdateActivity(instanceInfo);
            _activityInfoList.Add(activityInfo);
            UpdateCanStartActivityList(instanceInfo.InstanceId);
        }

        // The open list is computed once, after all activities are added, and then a single
        // all-updated event fires.
        UpdateCanOpenActivityList();

        if (OnAllGangActivitiesUpdateEvent != null)
            OnAllGangActivitiesUpdateEvent();
    }

    /// <summary>
    /// Re-reads each known activity's self info from the gang manager and raises the self-info
    /// event for each one. Ids the gang manager lacks get a default entry, so the null branch is
    /// reached only when the gang manager has no self info at all.
    /// </summary>
    private void OnGangSelfInfoChanged() {
        for (int i = 0; i < _activityInfoList.Count; i++) {
            ActivityInfo activityInfo = _activityInfoList[i];
            GangInstanceSelfInfo selfInfo = GetGangActivitySelfInfoByInstanceID(activityInfo.Id);
            if (selfInfo == null)
                continue;
            activityInfo.UpdateActivitySelfInfo(selfInfo);
            UpdateCanStartActivityList(selfInfo.InstanceId);
            if (OnGangActivitySelfInfoChangeEvent != null)
                OnGangActivitySelfInfoChangeEvent(selfInfo);
        }
    }

    /// <summary>
    /// The list is cleared first. Without member info the method returns and leaves CanOpenActivity
    /// unchanged, while a job that may not open activities sets it to false.
    /// </summary>
    private void UpdateCanOpenActivityList() {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;

        _canOpenActivityIdList.Clear();

        if (gangMgr.SelfMemberInfo == null)
            return;

        bool canOpen = CheckCanOpenActivityByJob(gangMgr.SelfMemberInfo.Job);

        if (canOpen == false) {
            CanOpenActivity = false;
            return;
        }

        List<GangInstanceConfig> instaceConfigList = Singleton<ConfigManager>.Instance.GangInstancesConfig.ConfigList;
        for (int i = 0; i < instaceConfigList.Count; i++) {
            GangInstanceConfig config = instaceConfigList[i];
            int id = config.Id;
            var result = CheckCanOpenGangActivity(id);
            if (result == OpenGangActivityResult.Success) 
                _canOpenActivityIdList.Add(id);
        }

        CanOpenActivity = _canOpenActivityIdList.Count > 0;
    }

    /// <summary>
    /// Inserts or updates this player's fighting character in the cache. The file itself is written
    /// only by Save.
    /// </summary>
    private void CacheFightingCharacter() {
        PlayerBaseInfo playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        if (playerInfo == null)
            return;

        long playerId = playerInfo.PlayerId;
        if (_cachedFightingCharacterDict.ContainsKey(playerId))
            _cachedFightingCharacterDict[playerId] = FightingCharacter;
        else
            _cachedFightingCharacterDict.Add(playerId, FightingCharacter);
    }

    /// <summary>
    /// A null or empty result gives an empty dictionary. Otherwise the JSON is deserialized as
    /// player id to character id.
    /// </summary>
    private void LoadLocalCache() {
        string json = ResourceManager.LoadTextFile("Cache/GangActivityCache", ".txt");
        if (string.IsNullOrEmpty(json)) {
            _cachedFightingCharacterDict = new Dictionary<long, int>();
            return;
        }

        _cachedFightingCharacterDict = JsonConvert.DeserializeObject<Dictionary<long, int>>(json);
    }

    /// <summary>
    /// For example, with LastGangActivityID 3, ids 1 to 3 are unlocked. Id 4 is unlocked if it is
    /// known locally and opened, or, if not known, once gang active points reach its config's
    /// Active value. Id 5 and above are locked.
    /// </summary>
    public bool IsActivityUnlocked(int activityId) {
        if (LastGangActivityID >= activityId)
            return true;

        if (LastGangActivityID + 1 == activityId) {
            ActivityInfo activityInfo = FindActivityInfoById(activityId);

            if (activityInfo == null) {
                GangInstanceConfig instanceCfg = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(activityId);
                GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
                return gangMgr.GangDetail.Info.Active >= instanceCfg.Active;
            } else {
                return activityInfo.IsOpened;
            }
        }

        return false;
    }

    public bool IsActivityOpened(int activityId) {
        ActivityInfo activityInfo = FindActivityInfoById(activityId);
        return activityInfo != null && activityInfo.IsOpened;
    }

    /// <summary>
    /// Compares gang active points with the config's Open threshold, whereas IsActivityUnlocked
    /// uses Active. An unknown config or having no gang gives false.
    /// </summary>
    public bool HasEnoughActiveToOpen(int activityId) {
        GangInstanceConfig instanceCfg = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(activityId);
        if (instanceCfg == null)
            return false;
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        if (gangMgr.HasGang == false)
            return false;
        int gangActive = gangMgr.GangDetail.Info.Active;
        if (gangActive >= instanceCfg.Open)
            return true;

        return false;
    }
    #endregion

    #region API
    /// <summary>
    /// 根据玩家Id获取挑战ID的伤害排名
    /// </summary>
    public int GetDamageListIndexByPlayerId(long playerId) {
        // Searches the current activity's damage list, which the handlers keep sorted by hp,
        // highest first, so the index is the player's position from 0.
        ActivityInfo activityInfo = CurActivityInfo;
        if (activityInfo == null) {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("GetDamageRank, CurrentInstanceInfo is null");
            return 0;
        }
        int damageIndex = 0;
        List<GangInstanceDamageInfo> infoList = activityInfo.Info.GetDamageInfos();
        for (int i = 0; i < infoList.Count; i++) {
            if (infoList[i].PlayerId == playerId) {
                damageIndex = i;
                break;
            }
        }
        return damageIndex;
    }

    /// <summary>
    /// 根据玩家Id获取挑战ID的伤害信息
    /// </summary>
    public GangInstanceDamageInfo GetDamageInfoByPlayerId(long playerId) {
        // Linear search of the current activity's damage list. Returns null if there is no current
        // activity or the player has no entry.
        ActivityInfo activityInfo = CurActivityInfo;
        if (activityInfo == null) {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("GetDamageInfoByPlayerId, CurrentInstanceInfo is null");
            return null;
        }

        List<GangInstanceDamageInfo> infoList = activityInfo.Info.GetDamageInfos();
        for (int i = 0; i < infoList.Count; i++) {
            if (infoList[i].PlayerId == playerId)
                return infoList[i];
        }
        return null;
    }

    /// <summary>
    /// Same search as FindActivityInfoById, but logs a debug warning when nothing matches. Use Find
    /// where a miss is expected.
    /// </summary>
    public ActivityInfo GetActivityInfoById(int id) {
        for (int i = 0; i < _activityInfoList.Count; i++) {
            if (_activityInfoList[i].Id == id)
                return _activityInfoList[i];
        }
        if (Global.DEBUG)
            UnityEngine.Debug.LogWarning(string.Format("Cannot find activityInfo, id: {0}", id));
        return null;
    }

    public ActivityInfo FindActivityInfoById(int id) {
        for (int i = 0; i < _activityInfoList.Count; i++) {
            if (_activityInfoList[i].Id == id)
                return _activityInfoList[i];
        }
        return null;
    }

    /// <summary>
    /// The given id is matched against InstanceId. When no entry matches, a default with zero
    /// cooldown and zero times is appended to the list GetInstanceInfo returned, and that default
    /// is returned.
    /// </summary>
    public GangInstanceSelfInfo GetGangActivitySelfInfoByInstanceID(int gangId) {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;

        if (gangMgr.SelfActivityInfo == null)
            return null;

        List<GangInstanceSelfInfo> infoList = gangMgr.SelfActivityInfo.GetInstanceInfo();
        for (int i = 0; i < infoList.Count; i++) {
            if (gangId == infoList[i].InstanceId)
                return infoList[i];
        }

        //默认值  
        GangInstanceSelfInfo selfInfo = new GangInstanceSelfInfo();
        selfInfo.InstanceId = gangId;
        selfInfo.ChallengeCD = 0;
        selfInfo.Times = 0;
        infoList.Add(selfInfo);

        if (Global.DEBUG)
            UnityEngine.Debug.LogWarning("Failed to find gang instance self info: " + gangId);

        return selfInfo;
    }

    /// <summary>
    /// Reads ActivityOpenPower from the main gang setting. Job ids at or below it may open
    /// activities, so with a limit of 2, job 2 passes and job 3 does not.
    /// </summary>
    public static bool CheckCanOpenActivityByJob(int jobId) {
        GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSettings.GetConfigById((int)GangSettingTypes.Main);
        int limitJod = gangSetting.ActivityOpenPower;
        return (jobId <= limitJod);
    }

    /// <summary>
    /// Returns the MonsterID from the activity config for this id.
    /// </summary>
    public static int GetActivityBoss(int id) {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        GangInstanceConfig instanceConfig = configMgr.GangInstancesConfig.GetConfigById(id);
        return instanceConfig.MonsterID;
    }

    #endregion
}

/// <summary>
/// Holds a GangApplyerDetailInfo together with a float recording when it was last refreshed.
/// </summary>
public class ApplyerDetail
{
    public GangApplyerDetailInfo detailInfo;

    public float lastRefreshTime;

}
