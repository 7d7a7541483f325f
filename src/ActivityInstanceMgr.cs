/*
 * Tracks the player's activity instances: the server's instance list with daily fight counts and
 * cooldowns, fight and quick-finish requests, and the battle that follows a successful challenge.
 * Each ActivityInstanceData pairs a server info object with its config and turns the relative
 * cooldown into an absolute deadline, which a timer re-reads on every tick. A battle counts as
 * finished only after both the local battle-finished event and the server's challenge-end message
 * have arrived, in either order. The chosen fighting character is remembered per player id in a
 * JSON text cache, loaded in Init and written in Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class ActivityInstanceMgr : GameSystem {
    /// <summary>
    /// Passed through OnDailyFightCountEvent in place of an actId when every instance's count was
    /// reset.
    /// </summary>
    public const int ALL_DAILYFIHT_COUNT_CHANGE_ID = 0;// 一键重置所有次数用0

    /// <summary>
    /// Character id sent with challenge requests; assign it through FightingCharacter so it is
    /// cached and announced.
    /// </summary>
    private int _fightingCharacter;
    /// <summary>
    /// Maps player id to character id, loaded from the text cache. It must exist before
    /// FightingCharacter is assigned, because the setter writes into it.
    /// </summary>
    private Dictionary<long, int> _cachedCharacterDict;

    private bool _isInBattle;
    /// <summary>
    /// _isInstanceFinished and _isResultConfirmed are set by the battle event and the server end
    /// message; InstanceFinished needs both, and OnBattleEnd clears them.
    /// </summary>
    private bool _isInstanceSuccess;
    private bool _isResultConfirmed;
    private bool _isInstanceFinished;

    private bool _isSystemOpen;
    private TimerEvent _timerEvent;

    /// <summary>
    /// Instance chosen by PrepareActivityInstance; 0 means none, as GetCurData shows.
    /// </summary>
    private int _curSelectId;

    public event Callback OnResActivityInstanceListEvent;
    public event Callback<int> OnErrorEvent;
    public event Callback<int> OnDailyFightCountEvent;
    public event Callback<int> FightCharacterChangedEvent;
    public event Callback<bool> ActivityInstanceFinishedEvent;
    public event Callback OnRefreshTimeUpdateEvent;
    public event Callback<List<ItemInfo>> OnGetRewardEvent;
    public event Callback OnIsCanFightChangeEvent;

    private Dictionary<int, ActivityInstanceData> _dataDic = new Dictionary<int, ActivityInstanceData>();
    private List<ActivityInstanceData> _dataList = new List<ActivityInstanceData>();
    private List<ItemInfo> _rewardList = new List<ItemInfo>();

    public ActivityInstanceMgr() {

    }

    #region Execute Action
    /// <summary>
    /// Uses the instance picked in PrepareActivityInstance and the current fighting character;
    /// nothing is sent unless every CanStartInstance check passes.
    /// </summary>
    public void StartFight() {
        ReqFightReslut reslut = CanStartInstance();
        if (reslut == ReqFightReslut.Success) {
            ReqActivityInstanceChallengeMessage(_curSelectId, FightingCharacter);
        }
    }

    public void PrepareActivityInstance(int id) {
        // 记录当前选择的关卡
        _curSelectId = id;

        ActivityInstanceData data = GetInstanceDataById(id);
        int level = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        // level / 10 is integer division, so the level term steps every ten levels. Example: level
        // 25 gives ratio 1 + 25 * (BaseRatio * F + 2 * LevelRatio * F), where F is
        // Global.INT_TO_FLOAT_FACTOR applied to both config integers.
        float ratio = 1 + level * (data.ActivityInstanceConfig.BaseRatio * Global.INT_TO_FLOAT_FACTOR + level / 10 * data.ActivityInstanceConfig.LevelRatio * Global.INT_TO_FLOAT_FACTOR);
        float newRecommendFightAbility = data.ActivityInstanceConfig.RecommendFightAbility * ratio;

        // Only the first BossId entry is used, and the recommended power is rounded up.
        Singleton<GameManager>.Instance.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.ActivityInstance, _fightingCharacter, data.ActivityInstanceConfig.BossId[0], 0, 0, Mathf.CeilToInt(newRecommendFightAbility), 0);
    }

    /// <summary>
    /// Checks player level, then remaining daily fights, then cooldown, and reports the first that
    /// fails. Example: FreeTime 3 with dailyCount 3 leaves 0 fights and yields NotEnoughFightCount,
    /// even while a cooldown runs.
    /// </summary>
    public ReqFightReslut CanStartInstance(int id) {
        ActivityInstanceData data = GetInstanceDataById(id);


        int needLevel = data.ActivityInstanceConfig.NeedPlayerLevel;
        int curLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        if (needLevel > curLevel) {
            return ReqFightReslut.NotOpen;
        }

        if (data.RemainingFightCount <= 0) {
            return ReqFightReslut.NotEnoughFightCount;
        }
        if (data.Info.countDown > 0) {
            return ReqFightReslut.CountDown;
        }
        return ReqFightReslut.Success;
    }

    public ReqFightReslut CanStartInstance() {
        return CanStartInstance(_curSelectId);
    }
    #endregion


    #region GameSystem Initialization

    public override void Init() {
        // Drives RefreshCDTick from a timer on unscaled time.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(1f, RefreshCDTick, 0, 1f, TimeType.Unscaled);
        SubscribeEvent();
        // LoadLocalCache creates _cachedCharacterDict, which the FightingCharacter setter needs.
        LoadLocalCache();
    }

    // 每秒刷新倒计时
    void RefreshCDTick() {
        // Both events fire on every tick, so listeners re-read cooldowns and IsCanFight each time.
        if (_dataList != null) {
            for (int i = 0, max = _dataList.Count; i < max; i++) {
                _dataList[i].UpdateCountDown();
            }

            if (this.OnRefreshTimeUpdateEvent != null) {
                OnRefreshTimeUpdateEvent();
            }

            if (OnIsCanFightChangeEvent != null) {
                OnIsCanFightChangeEvent();
            }
        }
    }

    public override void OnStart(bool isInit) {
        if (!isInit) {
            return;
        }

        // Reset on a fresh start so the unlock check and the SystemUnLockMgr notification run
        // again for the current player.
        _isSystemOpen = false;
        CheckSystemOpen();
    }

    private void CheckSystemOpen() {
        // Once the system is open the check is skipped, so the unlock notification is sent at most
        // once per start.
        if (_isSystemOpen) {
            return;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        int level = gm.MainPlayer.PlayerInfo.PlayerLevel;
        // The unlock level comes from setting id 1, the same row that holds the cooldown and the
        // quick-finish cost.
        int needLevel = Singleton<ConfigManager>.Instance.ActivityInstanceSetting.FindConfigById(1).NeedPlayerLevel;
        if (level >= needLevel) {
            _isSystemOpen = true;
            gm.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.ActivityInstance, true,0);
        }
    }
    #endregion

    public override void Destroy() {
        UnsubscribeEvent();
    }

    /// <summary>
    /// Quick-finishes all remaining fights. Soul is checked first against cost = FastChallengeCost
    /// × RemainingFightCount, e.g. 10 × 2 = 20. The request is sent on Success or CountDown, so a
    /// running cooldown does not block it; NotOpen and NotEnoughFightCount return without sending.
    /// With no fights left the cost is 0, so NotEnoughFightCount is returned.
    /// </summary>
    public ReqFightReslut ReqActivityInstanceChallengeFinishMessage(int id) {
        ReqFightReslut reslut = CanStartInstance(id);

        ActivityInstanceSetting setting = Singleton<ConfigManager>.Instance.ActivityInstanceSetting.GetConfigById(1);
        ActivityInstanceData data = Singleton<GameManager>.Instance.ActivityInstanceMgr.GetInstanceDataById(id);
        int oneCost = setting.FastChallengeCost;
        int needCost = oneCost * data.RemainingFightCount;
        int curSoul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        if(curSoul < needCost) {
            return ReqFightReslut.NotEnoughSoul;
        }

        if (reslut == ReqFightReslut.Success || reslut == ReqFightReslut.CountDown) {
            ReqActivityInstanceChallengeFinishMessage message = new ReqActivityInstanceChallengeFinishMessage();
            message.actId = id;
            UnityNetWork network = Singleton<UnityNetWork>.Instance;
            network.SendMessage(message, false);
        }
        return reslut;
    }

    public void ReqActivityInstanceChallengeMessage(int id, int charId) {
        ReqActivityInstanceChallengeMessage message = new ReqActivityInstanceChallengeMessage();
        message.actId = id;
        message.charId = charId;
        AssistCharacterMgr assistMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
        message.SetSupIds(assistMgr.GetSelfAssistFightCharacter(BattleSystemType.ActivityInstance));
        message.SetOtherSupIds(assistMgr.GetGangAssistFightCharacter(BattleSystemType.ActivityInstance));
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        network.SendMessage(message, false);
    }

    /// <summary>
    /// Replaces all instance data with the server list; each entry links its config and sets its
    /// cooldown deadline in its constructor.
    /// </summary>
    private void ResActivityInstanceListMessage(Message message) {
        ResActivityInstanceListMessage response = message as ResActivityInstanceListMessage;

        _dataList.Clear();
        _dataDic.Clear();
        List<ActivityInstanceInfo> tmpList = response.GetActInfoList();
        for (int i = 0, max = tmpList.Count; i < max; i++) {
            ActivityInstanceData data = new ActivityInstanceData(tmpList[i]);
            _dataList.Add(data);
            _dataDic.Add(data.Info.actId, data);
        }
        if (this.OnResActivityInstanceListEvent != null) {
            OnResActivityInstanceListEvent.Invoke();
        }
    }

    private void ResActivityInstanceChallengeFinishMessage(Message message) {
        ResActivityInstanceChallengeFinishMessage response = message as ResActivityInstanceChallengeFinishMessage;
        // State 0 is success; any other value is passed to OnErrorEvent.
        if (response.state == 0) {
            ActivityInstanceData data = GetInstanceDataById(response.actId);
            data.Info.isFinish = 1;

            // Setting dailyCount to FreeTime leaves RemainingFightCount at 0.
            data.Info.dailyCount = data.ActivityInstanceConfig.FreeTime;
            ActivityInstanceSetting config = Singleton<ConfigManager>.Instance.ActivityInstanceSetting.GetConfigById(1);
            data.Info.countDown = config.ChallengeIntervalTime;
            // Must follow the countDown assignment, because the deadline is derived from it.
            data.InitMissionCountDown();
            if (this.OnDailyFightCountEvent != null) {
                OnDailyFightCountEvent.Invoke(response.actId);
            }
        } else {
            if (OnErrorEvent != null) {
                OnErrorEvent.Invoke(response.state);
            }
        }
    }

    private void ResActivityInstanceChallengeMessage(Message message) {
        ResActivityInstanceChallengeMessage response = message as ResActivityInstanceChallengeMessage;
        // Compares the server state with ReqFightReslut.Success, so the state codes share that
        // enum's values.
        if (response.state == (int)ReqFightReslut.Success) {
            ActivityInstanceData data = GetInstanceDataById(response.actId);
            data.Info.isFinish = 1;
            // Each successful challenge uses one daily fight and starts the cooldown from setting
            // id 1.
            data.Info.dailyCount++;
            data.Info.countDown = Singleton<ConfigManager>.Instance.ActivityInstanceSetting.GetConfigById(1).ChallengeIntervalTime;
            data.InitMissionCountDown();
            int battleTime = data.ActivityInstanceConfig.BattleTime;
            int sceneId = data.ActivityInstanceConfig.LevelID;
            // IsInBattle takes StartBattle's return value, and the setter mirrors it into
            // Battle.IsBattleLocked.
            IsInBattle = Singleton<GameManager>.Instance.Battle.StartBattle(BattleSystemType.ActivityInstance,
                sceneId, _fightingCharacter, battleTime);

            if (this.OnDailyFightCountEvent != null) {
                OnDailyFightCountEvent.Invoke(response.actId);
            }
        } else {
            if (OnErrorEvent != null) {
                OnErrorEvent.Invoke(response.state);
            }
        }
    }

    /// <summary>
    /// Resets only the counts, to 0 for every instance; cooldowns are left as they are.
    /// </summary>
    private void ResResetActivityInstanceDailyCountMessage(Message message) {
        ResResetActivityInstanceDailyCountMessage response = message as ResResetActivityInstanceDailyCountMessage;
        for(int i = 0, max = _dataList.Count;i < max; i++) {
            _dataList[i].Info.dailyCount = 0;
        }
        if (this.OnDailyFightCountEvent != null) {
            OnDailyFightCountEvent.Invoke(ALL_DAILYFIHT_COUNT_CHANGE_ID);
        }
    }

    private void ResActivityInstanceChallengeEndMessage(Message message) {
        // Messages that arrive while no battle started here is running are ignored.
        if (!IsInBattle) {
            if (Global.DEBUG) {
                Debug.LogWarning("UnlimitFight not in Battle!");
            }
            return;
        }

        ResActivityInstanceChallengeEndMessage response = message as ResActivityInstanceChallengeEndMessage;
        _rewardList.Clear();
        _rewardList.AddRange(response.GetRewards());
        // The server outcome overwrites any success value set by OnBattleFinished. Whichever of
        // the two arrives last decides the value passed to ActivityInstanceFinishedEvent.
        _isInstanceSuccess = (response.state == (int)ReportState.Success);
        _isResultConfirmed = true;
        InstanceFinished();
    }

    private void OnResRewardResultMessage(Message message) {
        ResRewardResultMessage res = (ResRewardResultMessage)message;
        // Only rewards tagged as activity-instance rewards are handled; they are sorted by
        // ascending ItemId before being passed on.
        if (res.SystemType != (int)SystemGetAwardType.GetAwardTypeActIst) {
            return;
        }
        List<ItemInfo> itemInfoList = res.GetRewardInfo();
        itemInfoList.Sort(SortReward);

        if (OnGetRewardEvent != null) {
            OnGetRewardEvent(itemInfoList);
        }
    }

    private static int SortReward(ItemInfo a, ItemInfo b) {
        return a.ItemId < b.ItemId ? -1 : 1;
    }

    /// <summary>
    /// Picks the fighting character in this order: the cached choice for this player if it is
    /// unlocked, then the config default if unlocked, then the first unlocked character in list
    /// order. If none qualifies, FightingCharacter keeps its value.
    /// </summary>
    void OnCharacterListReceived() {
        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
        int charId = GetCachedCharacter();
        if (charId != 0 && player.IsCharacterUnlocked(charId)) {
            FightingCharacter = charId;
            return;
        }

        CharacterSetting config = Singleton<ConfigManager>.Instance.CharacterSetting.GetConfigById(1);
        if (player.IsCharacterUnlocked(config.DefaultFightCharacter)) {
            FightingCharacter = config.DefaultFightCharacter;
        } else {
            if (Global.DEBUG) {
                Debug.LogWarning("CharacterSetting DefaultFightCharacter is unlocked.");
            }
            List<Character> list = player.CharacterList;
            for (int i = 0; i < list.Count; i++) {
                if (list[i].IsUnlocked) {
                    FightingCharacter = list[i].Info.CharId;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A level change may open the system. Once open, any attribute change fires
    /// OnIsCanFightChangeEvent; before that, none does.
    /// </summary>
    void OnPlayerAttributeChanged(PlayerAttributeType type, int level) {
        if (type == PlayerAttributeType.PlayerLevel) {
            CheckSystemOpen();
        }

        if(!_isSystemOpen) {
            return;
        }

        if (OnIsCanFightChangeEvent != null) {
            OnIsCanFightChangeEvent();
        }
    }

    /// <summary>
    /// A failed start clears IsInBattle, which also releases the battle lock; events for battles
    /// not started here are ignored.
    /// </summary>
    void OnBattleStart(bool isSuccess) {
        if (!IsInBattle) {
            return;
        }
        IsInBattle = isSuccess;
    }

    void OnBattleFinished(bool isSuccess) {
        if (!IsInBattle) {
            return;
        }
        _isInstanceSuccess = isSuccess;
        _isInstanceFinished = true;
        InstanceFinished();
    }

    /// <summary>
    /// Called from both the battle-finished and the server-end paths, so whichever arrives second
    /// triggers the event.
    /// </summary>
    void InstanceFinished() {
        if (!_isInstanceFinished || !_isResultConfirmed) {
            return;
        }

        if (ActivityInstanceFinishedEvent != null) {
            ActivityInstanceFinishedEvent(_isInstanceSuccess);
        }
    }

    /// <summary>
    /// Clears the battle state so the next challenge starts with both flags unset.
    /// </summary>
    void OnBattleEnd() {
        if (!IsInBattle) {
            return;
        }
        IsInBattle = false;
        _isInstanceFinished = false;
        _isResultConfirmed = false;
    }

    //===========get/set==============

    public bool IsCanFight {
        get {
            return CheckIsCanFight();
        }
    }

    /// <summary>
    /// True when at least one instance passes every CanStartInstance check; false for an empty
    /// list.
    /// </summary>
    private bool CheckIsCanFight() {
        for(int i = 0, max = _dataList.Count; i < max; i++) {
            ActivityInstanceData data = _dataList[i];
            ReqFightReslut reslut = CanStartInstance(data.Info.actId);
            if(reslut == ReqFightReslut.Success) {
                return true;
            }
        }
        return false;
    }

    private void SubscribeEvent() {
        Protocol ptl = Singleton<UnityNetWork>.Instance.Protocol;
        ptl.OnResActivityInstanceChallengeFinishMessage += ResActivityInstanceChallengeFinishMessage;
        ptl.OnResActivityInstanceChallengeMessage += ResActivityInstanceChallengeMessage;
        ptl.OnResActivityInstanceListMessage += ResActivityInstanceListMessage; ;
        ptl.OnResResetActivityInstanceDailyCountMessage += ResResetActivityInstanceDailyCountMessage;
        ptl.OnResActivityInstanceChallengeEndMessage += ResActivityInstanceChallengeEndMessage;
        ptl.OnResRewardResultMessage += OnResRewardResultMessage;

        Singleton<GameManager>.Instance.MainPlayer.OnCharacterListReceivedEvent += OnCharacterListReceived;

        Singleton<GameManager>.Instance.Battle.OnBattleStartEvent += OnBattleStart;
        Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;
        Singleton<GameManager>.Instance.Battle.OnBattleEndEvent += OnBattleEnd;
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    /// <summary>
    /// Each group is skipped when its singleton no longer exists.
    /// </summary>
    private void UnsubscribeEvent() {

        if (Singleton<UnityNetWork>.Instance) {
            Protocol ptl = Singleton<UnityNetWork>.Instance.Protocol;
            ptl.OnResActivityInstanceChallengeFinishMessage -= ResActivityInstanceChallengeFinishMessage;
            ptl.OnResActivityInstanceChallengeMessage -= ResActivityInstanceChallengeMessage;
            ptl.OnResActivityInstanceListMessage -= ResActivityInstanceListMessage; ;
            ptl.OnResResetActivityInstanceDailyCountMessage -= ResResetActivityInstanceDailyCountMessage;
            ptl.OnResActivityInstanceChallengeEndMessage -= ResActivityInstanceChallengeEndMessage;
            ptl.OnResRewardResultMessage -= OnResRewardResultMessage;
        }

        if (Singleton<GameManager>.Instance) {
            Singleton<GameManager>.Instance.MainPlayer.OnCharacterListReceivedEvent -= OnCharacterListReceived;
            Singleton<GameManager>.Instance.Battle.OnBattleStartEvent -= OnBattleStart;
            Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent -= OnBattleFinished;
            Singleton<GameManager>.Instance.Battle.OnBattleEndEvent -= OnBattleEnd;

            Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    public ActivityInstanceData GetInstanceDataById(int id) {
        ActivityInstanceData data = null;
        _dataDic.TryGetValue(id, out data);
        return data;
    }

    public ActivityInstanceData GetCurData() {
        if (_curSelectId == 0) {
            return null;
        }
        return GetInstanceDataById(_curSelectId);
    }

    public List<ActivityInstanceData> GetAllactivityInstanceDatas() {
        return _dataList;
    }

    /// <summary>
    /// The setter mirrors the value into Battle.IsBattleLocked, and only on an actual change.
    /// </summary>
    public bool IsInBattle {
        get {
            return _isInBattle;
        }
        private set {
            if (_isInBattle == value) {
                return;
            }
            _isInBattle = value;
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    public int FightingCharacter {
        get {
            return _fightingCharacter;
        }
        // Equal values are ignored; otherwise the choice is stored in the per-player cache and
        // FightCharacterChangedEvent fires.
        set {
            if (_fightingCharacter == value) {
                return;
            }
            _fightingCharacter = value;
            CacheCharacter();
            if (FightCharacterChangedEvent != null) {
                FightCharacterChangedEvent(_fightingCharacter);
            }
        }
    }



    void LoadLocalCache() {
        string json = ResourceManager.LoadTextFile("Cache/ActivityInstanceCache", ".txt");
        // A missing or empty cache file starts an empty map.
        if (string.IsNullOrEmpty(json)) {
            _cachedCharacterDict = new Dictionary<long, int>();
        } else {
            _cachedCharacterDict = JsonConvert.DeserializeObject<Dictionary<long, int>>(json);
        }
    }


    /// <summary>
    /// Updates only the in-memory map; Save writes it to disk.
    /// </summary>
    void CacheCharacter() {
        long id = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        if (_cachedCharacterDict.ContainsKey(id)) {
            _cachedCharacterDict[id] = FightingCharacter;
        } else {
            _cachedCharacterDict.Add(id, FightingCharacter);
        }
    }

    /// <summary>
    /// return 0 means null.
    /// </summary>
    int GetCachedCharacter() {
        // TryGetValue leaves 0 when this player has no entry.
        long id = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        int charId = 0;
        _cachedCharacterDict.TryGetValue(id, out charId);
        return charId;
    }

    public override void Save() {
        // There is nothing to write before Init has loaded the cache.
        if (_cachedCharacterDict == null) {
            return;
        }
        string json = JsonConvert.SerializeObject(_cachedCharacterDict, Formatting.None);
        ResourceManager.SaveTextFile("Cache/ActivityInstanceCache", json, ".txt");
    }

    public List<ItemInfo> RewardList {
        get {
            return _rewardList;
        }
    }
}

/// <summary>
/// Pairs a server ActivityInstanceInfo with its config and turns the relative countDown into an
/// absolute deadline (_countDown) in TimeManager.SystemTime units.
/// </summary>
public class ActivityInstanceData {
    private ActivityInstanceInfo _info;
    private ActivityInstanceConfig _activityInstanceConfig;
    private float _countDown;



    public ActivityInstanceData(ActivityInstanceInfo info) {
        _info = info;
        _activityInstanceConfig = Singleton<ConfigManager>.Instance.ActivityInstanceConfig.GetConfigById(_info.actId);
        InitMissionCountDown();
    }

    /// <summary>
    /// Negative server values are clamped to 0. Example: countDown 30 at SystemTime 1000 stores the
    /// deadline 1030.
    /// </summary>
    public void InitMissionCountDown() {
        if (_info.countDown < 0) {
            _info.countDown = 0;
        }
        _countDown = _info.countDown + Singleton<TimeManager>.Instance.SystemTime;
    }

    /// <summary>
    /// Recomputes the remaining time from the deadline, truncated to int and floored at 0; e.g. at
    /// 1012.6 the deadline 1030 gives 17. Once it reaches 0 it stays 0 until InitMissionCountDown
    /// runs with a new value.
    /// </summary>
    public void UpdateCountDown() {
        if (_info.countDown > 0) {
            _info.countDown = (int)Mathf.Max(0, _countDown - Singleton<TimeManager>.Instance.SystemTime);
        }
    }

    public ActivityInstanceInfo Info {
        get {
            return _info;
        }
    }

    public ActivityInstanceConfig ActivityInstanceConfig {
        get {
            return _activityInstanceConfig;
        }
    }

    /// <summary>
    /// Config FreeTime minus the fights already counted in dailyCount.
    /// </summary>
    public int RemainingFightCount {
        get {
            return _activityInstanceConfig.FreeTime - _info.dailyCount;
        }
    }
}
