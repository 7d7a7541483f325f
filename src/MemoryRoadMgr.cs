/*
 * Tracks the player's progress in the memory road battle mode and drives its battles and rewards.
 * Server info messages set the remaining attempts, the win counts and the reward cooldown. From
 * these the manager derives the current stage, the stage list of that stage's group, and the
 * summed cycle rewards. A run goes StartMemoryRoad, then a start request, then
 * ResStartMemoryRoadBattle, which opens the battle; MemoryRoadFinishedEvent fires only after both
 * the local battle-finished callback and the server end message have arrived. Most setters compare
 * the old and new values and act only on a change. The chosen fighting character is kept per
 * player id in a local JSON text file, loaded in Init and written in Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;

public class MemoryRoadMgr : GameSystem
{
    /// <summary>
    /// Becomes true once the player level reaches ActiveLevel; after that, level changes are
    /// ignored until OnLogin clears it.
    /// </summary>
    private bool _isOpened = false;

    private bool _isInBattle = false;
    /// <summary>
    /// Outcome of the current run, written by both the local battle result and the server end
    /// message, so the later of the two wins.
    /// </summary>
    private bool _isMemoryRoadSuccess = false;
    /// <summary>
    /// Set by the server end message and by the local battle finish; MemoryRoadFinished needs both
    /// flags, and StartMemoryRoad clears both.
    /// </summary>
    private bool _isResultConfirmed = false;
    private bool _isMemoryRoadFinished = false;

    /// <summary>
    /// Character id used for the next run; 0 means none chosen yet.
    /// </summary>
    private int _fightingCharacter = 0;

    /// <summary>
    /// Player id mapped to that player's last fighting character; persisted by Save.
    /// </summary>
    private Dictionary<long, int> _cachedCharacterDict;
    private MemoryRoadBaseInfo _memoryRoadBaseInfo;

    /// <summary>
    /// Win count up to which accumulated rewards were already received, taken from
    /// ReceivedWinTimes.
    /// </summary>
    private int _prePassTimes = 0;
    private int _passTimes = 0;
    /// <summary>
    /// True only when the win count moved from a nonzero value, so the first load from zero does
    /// not count as a change.
    /// </summary>
    private bool _isPassTimesChanged = false;
    private int _leftMemoryRoadTimes = 0;
    private int _curMemoryRoadId = 0;
    private List<ItemInfo> _rewardItems = new List<ItemInfo>();
    private List<ItemInfo> _extraRewardItems = new List<ItemInfo>();
    /// <summary>
    /// Item id mapped to the summed cycle reward count, grown step by step as the win count rises.
    /// </summary>
    private Dictionary<int, ItemInfo> _accumulatedRewardDic = new Dictionary<int, ItemInfo>();
    /// <summary>
    /// Rebuilt on each update from only the wins whose cycle rewards are not yet received.
    /// </summary>
    private Dictionary<int, ItemInfo> _newAccumulatedRewardDic = new Dictionary<int, ItemInfo>();
    private List<int> _curMemoryRoadList = new List<int>();

    private TimerEvent _accumulatedRewardTimer = null;
    private float _accumulatedRewardCoolingTime = 0.0f;
    /// <summary>
    /// Absolute TimeManager system time at which the cooldown ends; Tick measures the remaining
    /// time against it.
    /// </summary>
    private float _accumulatedGetRewardTime = 0.0f;

    private bool _canGetAccumulatedReward = false;

    /// <summary>
    /// Multiplier from the fight reward activity; 1 when no such activity gives a value.
    /// </summary>
    private int _rewardMulitply = 1;

    /// <summary>
    /// The setter raises LeftTimesChangedEvent only when the count actually changes.
    /// </summary>
    public int LeftMemoryRoadTimes
    {
        get { return _leftMemoryRoadTimes; }
        set
        {
            if (_leftMemoryRoadTimes == value)
            {
                return;
            }

            _leftMemoryRoadTimes = value;

            if (LeftTimesChangedEvent != null)
            {
                LeftTimesChangedEvent();
            }
        }
    }

    public event Callback<bool> MemoryRoadFinishedEvent;

    public event Callback<List<ItemInfo>> MemoryRoadExtraRewardEvent;

    public event Callback LeftTimesChangedEvent;

    public event Callback AccumulatedRewardCoolingTimeTickEvent;

    public event Callback PrepareMemoryRoadEvent;

    public event Callback<bool> CanGetAccumulatedRewardStateChangedEvent;

    public event Callback RewardMultiplyChangeEvent;

    public event Callback<int> FightCharacterChangedEvent;

    /// <summary>
    /// Mirrors the flag into BattleMgr.IsBattleLocked, so CanStartMemoryRoad and other battle users
    /// see the lock while a run is pending or running.
    /// </summary>
    public bool IsInBattle
    {
        get { return _isInBattle; }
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

    public MemoryRoadBaseInfo MemoryRoadBaseInfo { get { return _memoryRoadBaseInfo; } }

    /// <summary>
    /// On a change, the setter adds the cycle rewards for the new wins and rebuilds the unreceived
    /// set. Example: going from 3 to 5 adds the rewards of config entries 3 and 4.
    /// </summary>
    public int PassTimes
    {
        get
        {
            return _passTimes;
        }

        private set
        {
            if (_passTimes == value)
            {
                return;
            }

            int prevWinTimes = _passTimes;
            _passTimes = value;
            IsPassTimesChanged = prevWinTimes != 0;

            UpdateAccumulatedReward(prevWinTimes);
            UpdateNewAccumulatedReward();
        }
    }

    /// <summary>
    /// Changing this also rebuilds the unreceived reward set.
    /// </summary>
    public int PrePassTimes
    {
        get { return _prePassTimes; }
        private set
        {
            if (_prePassTimes == value)
            {
                return;
            }

            _prePassTimes = value;
            UpdateNewAccumulatedReward();
        }
    }
    
    public bool IsPassTimesChanged
    {
        get { return _isPassTimesChanged; }
        set { _isPassTimesChanged = value; }
    }

    /// <summary>
    /// Integer division groups wins by ten: 0 to 9 gives 1, 10 to 19 gives 2, and 23 gives 3.
    /// </summary>
    public int MemoryRoadGroup
    {
        get
        {
            return _passTimes / 10 + 1;
        }
    }

    public Dictionary<int, ItemInfo> AccumulatedRewardDic { get { return _accumulatedRewardDic; } }

    public Dictionary<int, ItemInfo> NewAccumulatedRewardDic { get { return _newAccumulatedRewardDic; } }

    /// <summary>
    /// Next reward id is one past the win count, capped at the last config's StageId. With a last
    /// StageId of 30, 12 wins give 13, and 30 or more wins give 30.
    /// </summary>
    public int CurRewardId
    {
        get
        {
            int lastRewardId = Singleton<ConfigManager>.Instance.MemoryRoadRewardConfig.GetLastRewardConfig().StageId;
            if (_passTimes >= lastRewardId)
            {
                return lastRewardId;
            }
            else
            {
                return _passTimes + 1;
            }
        }
    }

    public List<int> CurMemoryRoadList { get { return _curMemoryRoadList; } }

    /// <summary>
    /// The stage list is rebuilt only when the old and new ids fall in different groups, so moving
    /// within a group keeps the list.
    /// </summary>
    public int CurMemoryRoadId
    {
        get { return _curMemoryRoadId; }
        private set
        {
            if (_curMemoryRoadId == value)
            {
                return;
            }

            var preMemoryRoadGroup = MemoryRoadStageConfigs.GetMemoryRoadGroup(_curMemoryRoadId);
            _curMemoryRoadId = value;
            var postMemoryRoadGroup = MemoryRoadStageConfigs.GetMemoryRoadGroup(_curMemoryRoadId);
            if (preMemoryRoadGroup != postMemoryRoadGroup)
            {
                UpdateCurMemoryRoadList();
            }
        }
    }

    /// <summary>
    /// Each change recomputes whether the reward can be claimed, then raises the tick event for
    /// listeners.
    /// </summary>
    public float AccumulatedRewardCoolingTime
    {
        get { return _accumulatedRewardCoolingTime; }
        private set
        {
            if (_accumulatedRewardCoolingTime == value)
            {
                return;
            }

            _accumulatedRewardCoolingTime = value;
            UpdateCanGetAccumulatedRewardState();

            if (AccumulatedRewardCoolingTimeTickEvent != null)
            {
                AccumulatedRewardCoolingTimeTickEvent();
            }
        }
    }

    /// <summary>
    /// Claimable only when the cooldown is exactly zero and at least one unreceived item exists.
    /// </summary>
    private void UpdateCanGetAccumulatedRewardState()
    {
        CanGetAccumulatedReward = AccumulatedRewardCoolingTime == 0.0f && _newAccumulatedRewardDic.Count > 0;
    }

    /// <summary>
    /// The setter stores the new id in the in-memory cache (written to disk only by Save) before
    /// notifying listeners.
    /// </summary>
    public int FightingCharacter
    {
        get { return _fightingCharacter; }
        set
        {
            if (_fightingCharacter == value)
            {
                return;
            }

            _fightingCharacter = value;
            CacheCharacter();

            if (FightCharacterChangedEvent != null)
            {
                FightCharacterChangedEvent(_fightingCharacter);
            }
        }
    }

    public List<ItemInfo> RewardItems
    {
        get { return _rewardItems; }
    }

    public List<ItemInfo> ExtraRewardItems
    {
        get { return _extraRewardItems; }
    }

    /// <summary>
    /// Subscribes to network, battle, player and activity events; Destroy removes the same
    /// handlers.
    /// </summary>
    public MemoryRoadMgr()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        Protocol protocol = net.Protocol;
        protocol.OnResMemoryRoadInfosMessage += ResMemoryRoadInfos;
        protocol.OnResStartMemoryRoadBattleMessage += ResStartMemoryRoadBattle;
        protocol.OnResRewardResultMessage += ResRewardResult;
        protocol.OnResEndMemoryRoadBattleMessage += ResEndMemoryRoadBattle;
        net.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        GameManager manager = Singleton<GameManager>.Instance;
        BattleMgr battle = manager.Battle;
        battle.OnBattleStartEvent += OnBattleStart;
        battle.OnBattleFinishedEvent += OnBattleFinished;
        battle.OnBattleEndEvent += OnBattleEnd;

        manager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        manager.MainPlayer.OnCharacterListReceivedEvent += OnCharacterListReceived;

        manager.CampMgr.OnActivitiesChangeEvent += OnActivitiesChange;
        manager.CampMgr.OnActivityChangeEvent += OnActivityChange;
    }

    /// <summary>
    /// The singletons are null-checked because they may already be gone during shutdown.
    /// </summary>
    public override void Destroy()
    {
        GameManager manager = Singleton<GameManager>.Instance;
        if (manager != null)
        {
            BattleMgr battle = manager.Battle;
            battle.OnBattleStartEvent -= OnBattleStart;
            battle.OnBattleFinishedEvent -= OnBattleFinished;
            battle.OnBattleEndEvent -= OnBattleEnd;

            manager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            manager.MainPlayer.OnCharacterListReceivedEvent -= OnCharacterListReceived;
            manager.CampMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
            manager.CampMgr.OnActivityChangeEvent -= OnActivityChange;
        }

        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResMemoryRoadInfosMessage -= ResMemoryRoadInfos;
            net.Protocol.OnResStartMemoryRoadBattleMessage -= ResStartMemoryRoadBattle;
            net.Protocol.OnResRewardResultMessage -= ResRewardResult;
            net.Protocol.OnResEndMemoryRoadBattleMessage -= ResEndMemoryRoadBattle;
            net.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }
    }

    /// <summary>
    /// Loads the character cache; CacheCharacter and GetCachedCharacter assume the dictionary is
    /// non-null, so this must run first.
    /// </summary>
    public override void Init()
    {
        LoadLocalCache();
    }

    /// <summary>
    /// Writes the backing fields directly on the initial login, so no events fire and no rewards
    /// are recomputed during the reset.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (isInit == false)
        {
            return;
        }

        _isOpened = false;
        _passTimes = 0;
        _prePassTimes = 0;
        _isPassTimesChanged = false;
        _canGetAccumulatedReward = false;
        _curMemoryRoadId = 0;
        _fightingCharacter = 0;
        _rewardItems.Clear();
        _extraRewardItems.Clear();
        _accumulatedRewardDic.Clear();
        _newAccumulatedRewardDic.Clear();
        _curMemoryRoadList.Clear();
    }

    /// <summary>
    /// Runs the level check once with the current level, so a player already past ActiveLevel
    /// unlocks the system without a level change.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (isInit == false)
        {
            return;
        }

        IsInBattle = false;
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    /// <summary>
    /// Order matters: _memoryRoadBaseInfo is assigned first because both win-count setters read it
    /// while rebuilding rewards. The timer is set after PassTimes has filled the accumulated
    /// rewards, because SetExtraRewardTimer skips when they are empty.
    /// </summary>
    private void ResMemoryRoadInfos(Message msg)
    {
        ResMemoryRoadInfosMessage message = msg as ResMemoryRoadInfosMessage;

        _memoryRoadBaseInfo = message.MemoryRoadBaseInfo;
        LeftMemoryRoadTimes = _memoryRoadBaseInfo.ReduceTimes;
        PassTimes           = _memoryRoadBaseInfo.WinTimes;
        PrePassTimes        = _memoryRoadBaseInfo.ReceivedWinTimes;

        SetExtraRewardTimer();
        InitCurMemoryRoadId();
    }

    /// <summary>
    /// The current stage is the one for the next win, one past the stored win count.
    /// </summary>
    private void InitCurMemoryRoadId()
    {
        CurMemoryRoadId = MemoryRoadStageConfigs.GetMemoryRoadIdByPassTimes(PassTimes + 1);
    }

    /// <summary>
    /// On failure, this clears the in-battle flag that StartMemoryRoad set early. On success, the
    /// flag takes the result of BattleMgr.StartBattle.
    /// </summary>
    private void ResStartMemoryRoadBattle(Message msg)
    {
        ResStartMemoryRoadBattleMessage message = msg as ResStartMemoryRoadBattleMessage;
        if (message.Status != ErrorCode.Success)
        {
            IsInBattle = false;

            if (Global.DEBUG)
            {
                Debug.LogError("Start MemoryRoad failed");
            }
            return;
        }

        MemoryRoadStageConfig config = GetMemoryRoadStageConfig(CurMemoryRoadId);
        IsInBattle = Singleton<GameManager>.Instance.Battle
                     .StartBattle(BattleSystemType.MemoryRoad, config.Scene, _fightingCharacter,
                                  config.Time);
    }

    /// <summary>
    /// Releases the in-battle lock if the start request times out without a response.
    /// </summary>
    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        if (lockMsgInfo.MsgType == typeof(ReqStartMemoryRoadBattleMessage))
        {
            IsInBattle = false;
        }
    }

    /// <summary>
    /// Handles only rewards for this system and sorts them by ascending item id before raising the
    /// event.
    /// </summary>
    private void ResRewardResult(Message msg)
    {
        ResRewardResultMessage message = msg as ResRewardResultMessage;
        if (message.SystemType != (int)SystemType.MemoryRoad)
        {
            return;
        }

        List<ItemInfo> infoList = message.GetRewardInfo();
        infoList.Sort(SortReward);

        if (MemoryRoadExtraRewardEvent != null)
        {
            MemoryRoadExtraRewardEvent(infoList);
        }
    }

    /// <summary>
    /// Ignores end messages that arrive while no run is active.
    /// </summary>
    private void ResEndMemoryRoadBattle(Message msg)
    {
        if (IsInBattle == false)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("MemoryRoad not in Battle!");
            }
            return;
        }

        ResEndMemoryRoadBattleMessage message = msg as ResEndMemoryRoadBattleMessage;
        _isMemoryRoadSuccess = ErrorCode.Success == message.Result;
        _isResultConfirmed = true;
        MemoryRoadFinished();
    }

    /// <summary>
    /// The request carries the fighting character plus the own and gang assist characters for this
    /// battle type.
    /// </summary>
    private void ReqStartMemoryRoad()
    {
        ReqStartMemoryRoadBattleMessage message = new ReqStartMemoryRoadBattleMessage();
        message.CharacterId = _fightingCharacter;

        AssistCharacterMgr asistCharacterMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
        message.SetSupportCharacterId(asistCharacterMgr.GetSelfAssistFightCharacter(BattleSystemType.MemoryRoad));
        message.SetSupportOtherPlayerId(asistCharacterMgr.GetGangAssistFightCharacter(BattleSystemType.MemoryRoad));

        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    private void ReqBuyMemoryRoadTimes()
    {
        ReqBuyMemoryRoadTimesMessage message = new ReqBuyMemoryRoadTimesMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }
    
    private void ReqGetAccumulatedReward()
    {
        ReqReceivedCycleRewardMessage message = new ReqReceivedCycleRewardMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    public bool CanGetAccumulatedReward
    {
        get { return _canGetAccumulatedReward; }
        private set
        {
            if (_canGetAccumulatedReward == value)
            {
                return;
            }

            _canGetAccumulatedReward = value;
            if (CanGetAccumulatedRewardStateChangedEvent != null)
            {
                CanGetAccumulatedRewardStateChangedEvent(_canGetAccumulatedReward);
            }
        }
    }

    /// <summary>
    /// Cancels any previous timer first and takes the cooldown from the server. No timer starts
    /// when the cooldown is zero or nothing has accumulated. Otherwise the deadline is the current
    /// system time plus the cooldown seconds.
    /// </summary>
    private void SetExtraRewardTimer()
    {
        if (_accumulatedRewardTimer != null)
        {
            _accumulatedRewardTimer.Cancel();
            _accumulatedRewardTimer = null;
        }

        AccumulatedRewardCoolingTime = _memoryRoadBaseInfo.CycleRewardCdSeconds;
        if (AccumulatedRewardCoolingTime == 0.0f || _accumulatedRewardDic.Count == 0)
        {
            return;
        }

        _accumulatedGetRewardTime = _memoryRoadBaseInfo.CycleRewardCdSeconds + Singleton<TimeManager>.Instance.SystemTime;
        _accumulatedRewardTimer = Singleton<TimerEventMgr>.Instance
            .Add(
                 0, Tick
                 , 0, 1, TimeType.Unscaled);
    }
    
    /// <summary>
    /// Recomputes the remaining time from the deadline instead of subtracting a step, clamped at
    /// zero. Example: deadline 1000 and now 997.5 give 2.5. Once the value reaches zero, later
    /// ticks return early.
    /// </summary>
    private void Tick()
    {
        if (AccumulatedRewardCoolingTime <= 0)
        {
            return;
        }
        AccumulatedRewardCoolingTime = Mathf.Max(_accumulatedGetRewardTime - Singleton<TimeManager>.Instance.SystemTime, 0.0f);
    }

    /// <summary>
    /// Orders rewards by ascending item id.
    /// </summary>
    private static int SortReward(ItemInfo a, ItemInfo b)
    {
        return a.ItemId < b.ItemId ? -1 : 1;
    }

    /// <summary>
    /// Reacts only when this manager started the battle; a failed start clears the in-battle flag.
    /// </summary>
    private void OnBattleStart(bool isSuccess)
    {
        // 自己处理战斗
        if (IsInBattle == false)
        {
            return;
        }

        IsInBattle = isSuccess;
    }

    /// <summary>
    /// Records the local outcome and tries to finish; the event still waits for the server
    /// confirmation.
    /// </summary>
    private void OnBattleFinished(bool isSuccess)
    {
        // 自己处理战斗
        if (IsInBattle == false)
        {
            return;
        }

        _isMemoryRoadSuccess = isSuccess;
        _isMemoryRoadFinished = true;
        MemoryRoadFinished();
    }

    /// <summary>
    /// Whichever of the local finish and the server end message arrives second is the one that
    /// raises MemoryRoadFinishedEvent.
    /// </summary>
    private void MemoryRoadFinished()
    {
        if (_isMemoryRoadFinished == false)
        {
            return;
        }

        if (_isResultConfirmed == false)
        {
            return;
        }

        if (MemoryRoadFinishedEvent != null)
        {
            MemoryRoadFinishedEvent(_isMemoryRoadSuccess);
        }
    }

    /// <summary>
    /// Clears the in-battle and finished flags; _isResultConfirmed stays set until the next
    /// StartMemoryRoad.
    /// </summary>
    private void OnBattleEnd()
    {
        // 自己处理战斗
        if (IsInBattle == false)
        {
            return;
        }

        IsInBattle = false;
        _isMemoryRoadFinished = false;
    }

    /// <summary>
    /// Collects every configured stage id in the same group as the current stage, then sorts them
    /// highest first.
    /// </summary>
    private void UpdateCurMemoryRoadList()
    {
        _curMemoryRoadList.Clear();
        List<MemoryRoadStageConfig> list = Singleton<ConfigManager>.Instance.MemoryRoadStageConfig.GetMemoryRoadStageList();
        int preMemoryRoadGroup = MemoryRoadStageConfigs.GetMemoryRoadGroup(CurMemoryRoadId);

        for (int i = 0; i < list.Count; i++)
        {
            int stageId = list[i].Id;
            int memoryRoadGroup = MemoryRoadStageConfigs.GetMemoryRoadGroup(stageId);
            if (memoryRoadGroup == preMemoryRoadGroup)
            {
                _curMemoryRoadList.Add(stageId);
            }
        }
        _curMemoryRoadList.Sort(SortMemoryRoadId);
    }

    private int SortMemoryRoadId(int a, int b)
    {
        // 从高级到初级
        return a > b ? -1 : 1;
    }

    /// <summary>
    /// Fills the base and cycle reward lists from the config for CurRewardId; StartMemoryRoad calls
    /// this before sending the request, so the lists match the stage being fought.
    /// </summary>
    private void UpdateLevelReward()
    {
        MemoryRoadRewardConfig rewardConfig = GetMemoryRoadRewardConfig(CurRewardId);

        _rewardItems.Clear();
        RewardItem[] baseRewardItems = rewardConfig.BaseReward;
        for (int i = 0; i < baseRewardItems.Length; ++i)
        {
            AddRewardItem(_rewardItems, baseRewardItems[i]);
        }

        _extraRewardItems.Clear();
        RewardItem[] extraRewardItems = rewardConfig.CycleReward;
        for (int i = 0; i < extraRewardItems.Length; ++i)
        {
            AddRewardItem(_extraRewardItems, extraRewardItems[i]);
        }
    }

    /// <summary>
    /// Copies one configured reward into a new ItemInfo and appends it, so duplicate item ids stay
    /// as separate entries.
    /// </summary>
    private static void AddRewardItem(List<ItemInfo> itemList, RewardItem reward)
    {
        ItemInfo item = new ItemInfo();
        item.ItemId = reward.itemId;
        item.ItemCount = reward.itemCount;

        itemList.Add(item);
    }

    /// <summary>
    /// Indexes the config list by win number, clamped to the last entry. Example: with 5 configs,
    /// wins 3 through 7 use entries 3, 4, 4 and 4. Entries without cycle rewards add nothing.
    /// </summary>
    private void UpdateAccumulatedReward(int preWinTimes)
    {
        if(_passTimes == 0)
        {
            return;
        }

        List<MemoryRoadRewardConfig> configList = Singleton<ConfigManager>.Instance.MemoryRoadRewardConfig.GetConfigList();
        int configCount = configList.Count;
        for (int time = preWinTimes; time < _passTimes; time++)
        {
            int rewardId = Mathf.Min(time, configCount - 1);
            MemoryRoadRewardConfig config = configList[rewardId];
            RewardItem[] rewardItemArr = config.CycleReward;
            int rewardItemArrLength = rewardItemArr.Length;
            if(rewardItemArrLength == 0)
            {
                continue;
            }

            for (int rewardIndex = 0; rewardIndex < rewardItemArrLength; rewardIndex++)
            {
                RewardItem rewardItem = rewardItemArr[rewardIndex];
                AddRewardItem(rewardItem.itemId, rewardItem.itemCount, _accumulatedRewardDic);
            }
        }
    }
    
    /// <summary>
    /// Sums the cycle rewards from ReceivedWinTimes up to the current win count, with the same
    /// clamping as above, then refreshes the claimable state.
    /// </summary>
    private void UpdateNewAccumulatedReward()
    {
        if (_passTimes == 0)
        {
            return;
        }

        _newAccumulatedRewardDic.Clear();
        List<MemoryRoadRewardConfig> configList = Singleton<ConfigManager>.Instance.MemoryRoadRewardConfig.GetConfigList();
        int configCount = configList.Count;
        for (int time = _memoryRoadBaseInfo.ReceivedWinTimes; time < _passTimes; time++)
        {
            int rewardId = Mathf.Min(time, configCount - 1);
            MemoryRoadRewardConfig config = configList[rewardId];
            RewardItem[] rewardItemArr = config.CycleReward;
            int rewardItemArrLength = rewardItemArr.Length;
            if (rewardItemArrLength == 0)
            {
                continue;
            }

            for (int rewardIndex = 0; rewardIndex < rewardItemArrLength; rewardIndex++)
            {
                RewardItem rewardItem = rewardItemArr[rewardIndex];
                AddRewardItem(rewardItem.itemId, rewardItem.itemCount, _newAccumulatedRewardDic);
            }
        }

        UpdateCanGetAccumulatedRewardState();
    }

    /// <summary>
    /// Adds the count to an existing entry or inserts a new one. The entry is written back, so the
    /// sum is kept whether ItemInfo is a class or a struct.
    /// </summary>
    private static void AddRewardItem(int itemId, int itemCount, Dictionary<int, ItemInfo> rewardDic)
    {
        ItemInfo item;
        if (rewardDic.TryGetValue(itemId, out item))
        {
            item.ItemCount += itemCount;
            rewardDic[itemId] = item;
        }
        else
        {
            ItemInfo newItem = new ItemInfo();
            newItem.ItemId = itemId;
            newItem.ItemCount = itemCount;
            rewardDic.Add(itemId, newItem);
        }
    }

    /// <summary>
    /// Unlocks the system once, the first time the player level reaches ActiveLevel.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        if(_isOpened == true)
        {
            return;
        }

        if(attType != PlayerAttributeType.Level)
        {
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= GetMemoryRoadSetting().ActiveLevel)
        {
            _isOpened = true;
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.MemoryRoad, true);
        }
    }

    /// <summary>
    /// Picks the character in this order: the cached one if it is unlocked, then the configured
    /// default if it is unlocked, then the first unlocked character in the list. If none qualifies,
    /// the current choice is kept.
    /// </summary>
    private void OnCharacterListReceived()
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;

        int cachedChar = GetCachedCharacter();
        if (cachedChar != 0 && mainPlayer.IsCharacterUnlocked(cachedChar))
        {
            FightingCharacter = cachedChar;
            return;
        }

        CharacterSetting setting = Singleton<ConfigManager>.Instance.CharacterSetting.GetConfigById(1);
        if (mainPlayer.IsCharacterUnlocked(setting.DefaultFightCharacter))
        {
            FightingCharacter = setting.DefaultFightCharacter;
        }
        else
        {
            if (Global.DEBUG)
                Debug.LogWarning("CharacterSetting DefaultFightCharacter is unlocked.");

            List<Character> list = mainPlayer.CharacterList;
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].IsUnlocked)
                {
                    FightingCharacter = list[i].Info.CharId;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Fails when no attempts are left. The stage's recommended fight ability is scaled by
    /// GetStrengthenFactor and rounded up, for example 1000 times 1.25 gives 1250.
    /// </summary>
    public bool PrepareMemoryRoad()
    {
        if(LeftMemoryRoadTimes <= 0)
        {
            return false;
        }

        MemoryRoadStageConfig config = GetMemoryRoadStageConfig(CurMemoryRoadId);
        float recommendFightAbility = config.RecommendFightAbility * GetStrengthenFactor();

        Singleton<GameManager>.Instance.BattlePrepareMgr
                              .ResetPrepareBattle(BattleSystemType.MemoryRoad,
                                                  _fightingCharacter,
                                                  config.EnemyId, 0, 0,
                                                  Mathf.CeilToInt(recommendFightAbility),
                                                  0, null, false);

        if (PrepareMemoryRoadEvent != null)
        {
            PrepareMemoryRoadEvent();
        }

        return true;
    }
    
    /// <summary>
    /// Checks the remaining purchases and the soul balance before sending; Success only means the
    /// buy request was sent.
    /// </summary>
    public BuyMemoryRoadTimesResult AddMemoryRoadTimes()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;

        if (LeftBuyTimes <= 0)
        {
            return BuyMemoryRoadTimesResult.NotEnoughBuyTimes;
        }

        int soul = gameManager.MainPlayer.PlayerInfo.Soul;
        if (AddTimesCost > soul)
        {
            return BuyMemoryRoadTimesResult.NotEnoughSoul;
        }

        ReqBuyMemoryRoadTimes();
        return BuyMemoryRoadTimesResult.Success;
    }

    /// <summary>
    /// The VIP allowance minus purchases already made, for example 5 minus 2 gives 3; it needs
    /// server info to have arrived.
    /// </summary>
    public int LeftBuyTimes
    {
        get { return Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.BuyMemoryRoadTimes).GetFunctionValue() - _memoryRoadBaseInfo.BuyTimes; }
    }

    /// <summary>
    /// Sends the claim request only while the reward is claimable.
    /// </summary>
    public void GetAccumulatedReward()
    {
        if(CanGetAccumulatedReward == false)
        {
            return;
        }

        ReqGetAccumulatedReward();
    }

    /// <summary>
    /// Marks the battle as pending right after the request is sent, so a second call is rejected
    /// until the response, a timeout or the battle end clears the flag.
    /// </summary>
    public StartMemoryRoadResult StartMemoryRoad()
    {
        StartMemoryRoadResult result = CanStartMemoryRoad();
        if (result == StartMemoryRoadResult.Success)
        {
            UpdateLevelReward();
            ReqStartMemoryRoad();
            IsInBattle = true;
            _isMemoryRoadFinished = false;
            _isResultConfirmed = false;
            IsPassTimesChanged = false;
        }

        return result;
    }

    /// <summary>
    /// Checks, in order, the global battle lock, this manager's pending or running battle, the
    /// remaining attempts, and whether the stage's scene has a level resource.
    /// </summary>
    public StartMemoryRoadResult CanStartMemoryRoad()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager.Battle.IsBattleLocked)
        {
            return StartMemoryRoadResult.InMemoryRoadIgnored;
        }

        if (IsInBattle)
        {
            return StartMemoryRoadResult.InMemoryRoadIgnored;
        }

        if (LeftMemoryRoadTimes <= 0)
        {
            return StartMemoryRoadResult.NoTimes;
        }

        // 无效的场景ID
        LevelResourceConfig resources = SceneSingleton<LevelResourceConfig>.Instance;
        MemoryRoadStageConfig config = GetMemoryRoadStageConfig(CurMemoryRoadId);
        if (resources.GetLevelResource(config.Scene).levelName == string.Empty)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Level {0} is not found!", config.Scene));
            }
            return StartMemoryRoadResult.InvalidMemoryRoad;
        }

        return StartMemoryRoadResult.Success;
    }

    /// <summary>
    /// The price depends on how many purchases were made, and the last price repeats. With prices
    /// [10, 20, 50], one purchase gives 20 and five give 50.
    /// </summary>
    public int AddTimesCost
    {
        get
        {
            MemoryRoadSetting setting = GetMemoryRoadSetting();
            int[] costArr = setting.TicketPrice;
            int costCount = costArr.Length;
            int buyTimes = _memoryRoadBaseInfo.BuyTimes;
            if (buyTimes >= costCount)
            {
                return costArr[costCount - 1];
            }
            return costArr[buyTimes];
        }
    }

    public static MemoryRoadSetting GetMemoryRoadSetting()
    {
        return Singleton<ConfigManager>.Instance.MemoryRoadSetting.GetConfigById(1);
    }

    public static MemoryRoadRewardConfig GetMemoryRoadRewardConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.MemoryRoadRewardConfig.GetConfigById(id);
    }

    public static MemoryRoadStageConfig GetMemoryRoadStageConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.MemoryRoadStageConfig.GetConfigById(id);
    }

    /// <summary>
    /// A missing or empty cache file yields an empty dictionary.
    /// </summary>
    private void LoadLocalCache()
    {
        string json = ResourceManager.LoadTextFile("Cache/MemoryRoadCache", ".txt");
        if (!string.IsNullOrEmpty(json))
        {
            _cachedCharacterDict = JsonConvert.DeserializeObject<Dictionary<long, int>>(json);
        }
        else
        {
            _cachedCharacterDict = new Dictionary<long, int>();
        }
    }

    /// <summary>
    /// Updates the in-memory cache only; Save writes it to disk.
    /// </summary>
    private void CacheCharacter()
    {
        long playerID = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        if (_cachedCharacterDict.ContainsKey(playerID))
        {
            _cachedCharacterDict[playerID] = FightingCharacter;
        }
        else
        {
            _cachedCharacterDict.Add(playerID, FightingCharacter);
        }
    }

    public override void Save()
    {
        if (_cachedCharacterDict == null)
        {
            return;
        }

        string json = JsonConvert.SerializeObject(_cachedCharacterDict);
        ResourceManager.SaveTextFile("Cache/MemoryRoadCache", json, ".txt");
    }

    /// <summary>
    /// Returns 0 when the current player has no cached character.
    /// </summary>
    private int GetCachedCharacter()
    {
        long playerID = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;

        int characterID = 0;
        _cachedCharacterDict.TryGetValue(playerID, out characterID);

        return characterID;
    }

    /// <summary>
    /// Returns the stored entry, or the default ItemInfo when the id is absent.
    /// </summary>
    public ItemInfo GetAccumulatedRewardItem(int itemId)
    {
        ItemInfo item;
        if(_accumulatedRewardDic.TryGetValue(itemId, out item))
        {
            return item;
        }

        return item;
    }

    public ItemInfo GetNewAccumulatedRewardItem(int itemId)
    {
        ItemInfo item;
        if (_newAccumulatedRewardDic.TryGetValue(itemId, out item))
        {
            return item;
        }

        return item;
    }

    /// <summary>
    /// Returns the count of the first cycle reward matching the item id in the given config, or 0
    /// if none matches.
    /// </summary>
    public static int GetExtraRewardItemCount(int itemId, int rewardConfigId)
    {
        MemoryRoadRewardConfig rewardConfig = GetMemoryRoadRewardConfig(rewardConfigId);
        foreach (var rewardItem in rewardConfig.CycleReward)
        {
            if (rewardItem.itemId == itemId)
            {
                return rewardItem.itemCount;
            }
        }
        return 0;
    }

    private void OnActivitiesChange()
    {
        UpdateRewardMultiply();
    }

    private void OnActivityChange(CampType type)
    {
        if (type != CampType.FightReward)
        {
            return;
        }

        UpdateRewardMultiply();
    }

    /// <summary>
    /// A value of -1 from the activity lookup means no value is given, so the multiplier falls back
    /// to 1.
    /// </summary>
    private void UpdateRewardMultiply()
    {
        int rewardMultiply = 1;
        int paramValue = Singleton<GameManager>.Instance.CampMgr.GetOpenedSystemParam(CampType.FightReward, 8);
        if (paramValue != -1)
        {
            rewardMultiply = paramValue;
        }

        RewardMulitply = rewardMultiply;
    }

    private int RewardMulitply
    {
        get { return _rewardMulitply; }
        set
        {
            if (_rewardMulitply == value)
            {
                return;
            }

            _rewardMulitply = value;
            if (RewardMultiplyChangeEvent != null)
            {
                RewardMultiplyChangeEvent();
            }
        }
    }

    /// <summary>
    /// The factor is 1 + (wins + 1) × PowerUpRatio ÷ BasePowerRatio. Example: a ratio of 10, a
    /// power-up of 0.5 and 4 wins give 1 + 0.1 × 5 × 0.5 = 1.25.
    /// </summary>
    public static float GetStrengthenFactor()
    {
        MemoryRoadMgr memoryRoadManager    = Singleton<GameManager>.Instance.MemoryRoadMgr;
        MemoryRoadStageConfig stageConfig = GetMemoryRoadStageConfig(memoryRoadManager.CurMemoryRoadId);
        MemoryRoadSetting settingConfig   = GetMemoryRoadSetting();
        return 1.0f + (1.0f / stageConfig.BasePowerRatio)
             * (memoryRoadManager.PassTimes + 1)
             * settingConfig.PowerUpRatio;
    }
}
