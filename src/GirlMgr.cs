/*
 * Tracks the player's girls: which ones are met, which can be met or dated right now, and which
 * have a fashion ready to activate. It also sends the meet, date, fast-date, fashion and dress
 * requests. Progress counters from other managers go through UpdataMeetStatus into
 * GirlMeetStatusList, whose slots are indexed by GirlMeetType. CheckMeetStatus compares those
 * counters with each girl config's condition. Server replies fill _metGirlList and _metGirlIdList,
 * which are always appended together. CheckDatingStatus and CheckFashionStatus then add or remove
 * ids in _canInteractGirlsList and _canActivateFashionGirlList and raise change events. Meet and
 * dating checks do nothing until OnUpdateLevelRecord sets _isSystemUnlock, and a timer counts
 * dating cooldowns down.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GirlMgr : GameSystem
{
    /// <summary>
    /// Each value is used both as a condition type cast from config and as an index into
    /// GirlMeetStatusList, so the order must match the nine entries the getter adds. All (0) also
    /// serves as the "check every type" filter in CheckMeetStatus.
    /// </summary>
    public enum GirlMeetType
    {
        All, // 邂逅所有的女孩
        HotSpring, // 浴场
        Shop, // 商店
        CharacterStage, // 武侍进阶
        Cook, // 食堂
        ContinuousLogin, // 连续登陆
        ArenaRank, // 武道会排名
        Character, // 武侍
        Level, // 关卡名将

        MaxCount,
        MAX = MaxCount,
    }

    /// <summary>
    /// The aliases share underlying values: Accept and Meeting equal Meet, and LoveUp and
    /// Randezvous equal Dating. Handlers therefore cannot tell them apart.
    /// </summary>
    public enum InteractType
    {
        Meet, // 遇见
        Dating, // 约会
        Accept = Meet,
        LoveUp = Dating,
        Meeting = Meet,
        Randezvous = Dating,
    }

    /// <summary>
    /// IsMeetDatingCost returns these values. It checks items before gold, so NoGold wins when both
    /// are short.
    /// </summary>
    public enum DatingCostState
    {
        Success,
        NoItem,
        NoGold,
        Invalid
    }

    public event Callback OnInitGirlInfoEvent;               // 初始化数据
    /// <summary>
    /// Carries the interaction type and girl id. It is raised with Meet when ResGirlSingleInfo adds
    /// a new girl, and with Dating from UpdateGirlDatingInfo after each date reply.
    /// </summary>
    public event Callback<InteractType, int> OnInteractEvent;
    public event Callback OnMeetConditionChangeEvent;       // 准备可遇见的条件容器内的数据发生变化时
    public event Callback OnDatingConditonChangeEvent;       // 可约女孩cd刷新时或约会条件发生变化时
    /// <summary>
    /// Arguments are girl id and the id of the newly owned fashion, as found by comparing dress
    /// lists in ResGirlSingleInfo.
    /// </summary>
    public event Callback<int, int> OnActivateNewFashionEvent;
    /// <summary>
    /// Arguments are girl id and fashion id. It is raised locally by SelectFashion and again when
    /// the server sends a girl update with no new fashion.
    /// </summary>
    public event Callback<int, int> OnFashionChangeEvent;
    public event Callback<InteractType> OnCanInteractListChangedEvent;
    public event Callback OnNewFashionListChangedEvent;       // 可激活新外观数据发生变化时
    public event Callback OnGirlSelectChangeEvent;
    public event Callback OnDatingCDChangeEvent;
    public event Callback<List<ItemInfo>> OnDatingRewardEvent;
    public event Callback FastDatingEvent;

    /// <summary>
    /// Filled lazily by GirlMeetStatusList, so always read and write it through that property.
    /// </summary>
    private List<GirlMeetStatus> _girlMeetStatus = new List<GirlMeetStatus>();

    private int _curSelectGirlId;            // 当前选择的女孩id
    private int _continuousLoginCount;
    private List<GirlEntity> _metGirlList = new List<GirlEntity>();        // 已解锁的女孩列表
    private List<int> _metGirlIdList = new List<int>();                    // 已解锁的女孩id列表

    /// <summary>
    /// Holds two kinds of ids: unmet girls whose meet condition holds, and met girls who can be
    /// dated now. CanDatingGirlCount separates them by checking _metGirlIdList.
    /// </summary>
    private List<int> _canInteractGirlsList = new List<int>();         // 可交互的女孩列表（可遇见 or 可约会）
    private List<int> _canActivateFashionGirlList = new List<int>();   // 可激活新外观的女孩列表
    private List<MopReward> _fastDatingRewardList = new List<MopReward>(); //一键约会奖励
    private bool _isSystemUnlock;
    private TimerEvent _timerEvent;

    /// <summary>
    /// Replaced wholesale by each fast-dating reply rather than cleared and refilled.
    /// </summary>
    private List<int> _fastHasDatingRewardGirlIdList = new List<int>();

    /// <summary>
    /// Subscribes to network and manager events and registers UpdateGirlDatingCD with TimerEventMgr
    /// in unscaled time. The handle is kept so Destroy can cancel it.
    /// </summary>
    public GirlMgr()
    { 
        SubscribeEvent();

        _timerEvent = TimerEventMgr.Instance.Add(1f, UpdateGirlDatingCD, 0, 1f, TimeType.Unscaled);
    }

    /// <summary>
    /// On first access this fills nine entries with value 0, one per GirlMeetType before MaxCount,
    /// in enum order. Entry i therefore belongs to meet type i, and the All slot has an empty
    /// description.
    /// </summary>
    public List<GirlMeetStatus> GirlMeetStatusList
    {
        get
        {
            if (_girlMeetStatus.Count == 0)
            {
                _girlMeetStatus.Add(new GirlMeetStatus(string.Empty, 0));
                _girlMeetStatus.Add(new GirlMeetStatus(LanUtil.GetLanStr(2615), 0));
                _girlMeetStatus.Add(new GirlMeetStatus(LanUtil.GetLanStr(2616), 0));
                _girlMeetStatus.Add(new GirlMeetStatus(LanUtil.GetLanStr(2617), 0));
                _girlMeetStatus.Add(new GirlMeetStatus(LanUtil.GetLanStr(2618), 0));
                _girlMeetStatus.Add(new GirlMeetStatus(LanUtil.GetLanStr(2619), 0));
                _girlMeetStatus.Add(new GirlMeetStatus(LanUtil.GetLanStr(2620), 0));
                _girlMeetStatus.Add(new GirlMeetStatus(LanUtil.GetLanStr(2621), 0));
                _girlMeetStatus.Add(new GirlMeetStatus(LanUtil.GetLanStr(2627), 0));
            }
            return _girlMeetStatus;
        }
    }

    public int ContinuousLoginCount
    {
        get { return _continuousLoginCount; }
    }

    public List<MopReward> FastDatingRewardList
    {
        get { return _fastDatingRewardList; }
    }

    public List<int> FastHasDatingRewardGirlIdList
    {
        get { return _fastHasDatingRewardGirlIdList; }
    }

    /// <summary>
    /// True after a fast-dating reply that carried rewards, until the next reply replaces the list
    /// or an initial login clears it.
    /// </summary>
    public bool HasFastDatingReward
    {
        get { return _fastDatingRewardList.Count > 0; }
    }

    public int SelectGirlId
    {
        get { return _curSelectGirlId; }
        // Setting the current id again does nothing. Setting 0 stores it without raising
        // OnGirlSelectChangeEvent, so clearing the selection is silent.
        set
        {
            if (_curSelectGirlId == value)
            {
                return;
            }

            _curSelectGirlId = value;
            if (_curSelectGirlId != 0 && OnGirlSelectChangeEvent != null)
            {
                OnGirlSelectChangeEvent();
            }
        }
    }

    public List<GirlEntity> MetGirlList { get { return _metGirlList; } }
    public List<int> MetGirlIdList
    {
        get { return _metGirlIdList; }
    }

    /// <summary>
    /// Returns true when no met girl has dating times left, including when no girl has been met
    /// yet.
    /// </summary>
    public bool IsDatingAllToday()
    {
        for (var i = 0; i < _metGirlList.Count; i++)
        {
            if (_metGirlList[i].HasDatingTimes)
            {
                return false;
            }
        }

        return true;
    }

    public List<int> CanInteractGirlsList { get { return _canInteractGirlsList; } }
    public bool HasCanInteractGirl { get { return _canInteractGirlsList.Count > 0; } }
    public bool HasNewFashion { get { return _canActivateFashionGirlList.Count > 0; } }
    public bool IsSystemUnlock { get { return _isSystemUnlock; } }
    /// <summary>
    /// Fast dating is allowed only while MonthCardMgr reports a privilege card.
    /// </summary>
    public bool CanFastDatingGirl { get { return GameManager.Instance.MonthCardMgr.HasPrivilegeCard; } }
    /// <summary>
    /// Counts only interactable ids that are also met, which leaves out unmet girls waiting to be
    /// met. Example: interactable {3, 7, 9} with met {3, 9} gives 2.
    /// </summary>
    public int CanDatingGirlCount
    {
        get
        {
            if (_canInteractGirlsList.Count == 0)
            {
                return 0;
            }
            var count = 0;
            for (var i = 0; i < _canInteractGirlsList.Count; i++)
            {
                var id = _canInteractGirlsList[i];
                if (_metGirlIdList.Contains(id))
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Undoes the constructor: removes every handler and cancels the cooldown timer, nulling the
    /// handle so a second call does nothing.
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

    private void SubscribeEvent()
    {
        var protocol = UnityNetWork.Instance.Protocol;
        protocol.OnResGirlInfoMessage += ResGirlInfo;
        protocol.OnResGirlDayRefreshMessage += ResGirlDayRefresh;
        protocol.OnResGirlDateMessage += ResGirlDate;
        protocol.OnResGirlSingleInfoMessage += ResGirlSingleInfo;
        protocol.OnResContinuousLoginMessage += ResContinuousLogin;
        protocol.OnResRewardResultMessage += ResRewardResult;
        protocol.OnResFastDateGirlMessage += ResFastDateGirl;

        var gameMgr = GameManager.Instance;
        gameMgr.ArenaMgr.OnArenaInfoChangedEvent += OnArenaRankChanged;
        gameMgr.MainPlayer.OnCharacterListReceivedEvent += OnCharacterListReceived;
        gameMgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnMainPlayerPropertyChange;
        gameMgr.HotSpringMgr.OnTotalTakeBathTimesChangedEvent += OnTotalTakeBathTimesChanged;
        gameMgr.Shop.OnPuyuanShoppingTimesChangeEvent += OnPuyuanShoppingTimesChange;
        gameMgr.CookMgr.OnEatFoodTotalTimesChangeEvent += OnEatFoodTotalTimesChange;
        gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemChanged;
        gameMgr.Mission.OnLevelRecordChangedEvent += OnUpdateLevelRecord;
    }

    /// <summary>
    /// Each group of unsubscriptions is skipped when its singleton instance is null.
    /// </summary>
    private void UnsubscribeEvent()
    {
        var unt = UnityNetWork.Instance;
        if (unt != null)
        {
            var protocol = unt.Protocol;
            protocol.OnResGirlInfoMessage -= ResGirlInfo;
            protocol.OnResGirlDayRefreshMessage -= ResGirlDayRefresh;
            protocol.OnResGirlDateMessage -= ResGirlDate;
            protocol.OnResGirlSingleInfoMessage -= ResGirlSingleInfo;
            protocol.OnResContinuousLoginMessage -= ResContinuousLogin;
            protocol.OnResRewardResultMessage -= ResRewardResult;
            protocol.OnResFastDateGirlMessage -= ResFastDateGirl;
        }

        var gm = GameManager.Instance;
        if (gm != null)
        {
            gm.ArenaMgr.OnArenaInfoChangedEvent -= OnArenaRankChanged;
            gm.MainPlayer.OnCharacterListReceivedEvent -= OnCharacterListReceived;
            gm.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= OnMainPlayerPropertyChange;
            gm.HotSpringMgr.OnTotalTakeBathTimesChangedEvent -= OnTotalTakeBathTimesChanged;
            gm.Shop.OnPuyuanShoppingTimesChangeEvent -= OnPuyuanShoppingTimesChange;
            gm.CookMgr.OnEatFoodTotalTimesChangeEvent -= OnEatFoodTotalTimesChange;
            gm.ItemMgr.OnItemInfoChangedEvent -= OnItemChanged;
            gm.Mission.OnLevelRecordChangedEvent -= OnUpdateLevelRecord;
        }
    }

    /// <summary>
    /// Only an initial login resets state. Meet counters are zeroed but their descriptions are
    /// kept, and the unlock flag is reset separately in OnStart.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        ClearMetGirlList();
        ClearCanInteractGirlsList();
        ClearMeetConditionStatus();
        _continuousLoginCount = 0;

        _fastDatingRewardList.Clear();
    }

    private void ClearMetGirlList()
    {
        _metGirlList.Clear();
        _metGirlIdList.Clear();
    }

    private void ClearCanInteractGirlsList()
    {
        _canInteractGirlsList.Clear();
        _canActivateFashionGirlList.Clear();
    }

    private void ClearMeetConditionStatus()
    {
        // GirlMeetStatus is a struct, so each element is copied, changed and written back;
        // changing tmpMeet alone would leave the list unchanged.
        var meetStatusList = GirlMeetStatusList;
        for (var i = 0; i < meetStatusList.Count; i++)
        {
            var tmpMeet = meetStatusList[i];
            tmpMeet.value = 0;
            meetStatusList[i] = tmpMeet;
        }
    }

    /// <summary>
    /// Clears the unlock flag and re-derives it from the current level record. OnUpdateLevelRecord
    /// only acts once the game state is Start.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _isSystemUnlock = false;
        OnUpdateLevelRecord();
    }

    /// <summary>
    /// Rebuilds the CharacterStage counter from scratch: for each unlocked character it adds stage
    /// levels gained above the config start rank. Example: stage 5 with start 3, plus stage 4 with
    /// start 4, gives 2.
    /// </summary>
    private void OnCharacterListReceived()
    {
        var unlockRank = 0;
        var characterList = GameManager.Instance.MainPlayer.CharacterList;
        var mgr = Singleton<ConfigManager>.Instance;
        for (var i = 0; i < characterList.Count; i++)
        {
            var character = characterList[i];
            if (character.IsUnlocked)
            {
                var cfg = mgr.Character.GetConfigById(character.Info.CharId);
                unlockRank += character.Info.StageLevel - cfg.StartRank;
            }
        }
        UpdataMeetStatus(GirlMeetType.CharacterStage, unlockRank);
    }

    private void OnEatFoodTotalTimesChange()
    {
        UpdataMeetStatus(GirlMeetType.Cook, GameManager.Instance.CookMgr.EatFoodTotalTimes);
    }

    private void OnPuyuanShoppingTimesChange(int count)
    {
        UpdataMeetStatus(GirlMeetType.Shop, count);
    }

    private void OnTotalTakeBathTimesChanged()
    {
        var hs = GameManager.Instance.HotSpringMgr;
        UpdataMeetStatus(GirlMeetType.HotSpring, hs.TotalTakeBathTimes);
    }

    /// <summary>
    /// A stage-up adds one to the stored counter instead of recomputing it. An unlock passes 0
    /// because ValidataMeetGirl checks Character conditions through IsCharacterUnlocked, so the
    /// call only triggers a recheck.
    /// </summary>
    private void OnCharacterInfoChanged(Character chartracter, CharacterChangedType type)
    {
        if (type == CharacterChangedType.StageUp)
        {
            var meetType = GirlMeetType.CharacterStage;
            var meetList = GirlMeetStatusList;
            var status = meetList[(Int32) meetType];
            UpdataMeetStatus(meetType, status.value + 1);
        }
        else if (type == CharacterChangedType.Unlock)
        {
            UpdataMeetStatus(GirlMeetType.Character, 0);
        }
    }

    /// <summary>
    /// Unlocks at most once: when the last cleared normal-difficulty level id reaches NeedLevel of
    /// GirlSetting 1, it sets the flag and tells SystemUnLockMgr. Nothing here ever locks the
    /// system again.
    /// </summary>
    private void OnUpdateLevelRecord()
    {
        var gm = GameManager.Instance;
        if (gm.CurGameState != GameState.Start)
        {
            return;
        }
        GirlSetting girlSetting = Singleton<ConfigManager>.Instance.GirlSetting.GetConfigById(1);
        if (!_isSystemUnlock && gm.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal) >= girlSetting.NeedLevel)
        {
            _isSystemUnlock = true;
            gm.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Girls, true, 0);
        }
    }

    /// <summary>
    /// Only changes to the player's own arena info matter, and the best rank is what gets stored.
    /// </summary>
    private void OnArenaRankChanged(ArenaMgr.ArenaInfoType infoType)
    {
        if (infoType != ArenaMgr.ArenaInfoType.SelfInfo)
        {
            return;
        }

        var mgr = GameManager.Instance.ArenaMgr;
        UpdataMeetStatus(GirlMeetType.ArenaRank, mgr.SelfArenaInfo.BestRank);
    }

    /// <summary>
    /// A gold change can make any met girl datable or not, so every met girl is rechecked and
    /// listeners are told the dating conditions changed.
    /// </summary>
    private void OnMainPlayerPropertyChange(PlayerAttributeType attributeType, int changeValue)
    {
        // update gold, 银钱
        if (attributeType == PlayerAttributeType.Gold)
        {
            CheckDatingStatus();

            if (OnDatingConditonChangeEvent != null)
            {
                OnDatingConditonChangeEvent();
            }
        }
    }

    /// <summary>
    /// Items with no config, or of a type other than Materials or Fashion, are ignored. For either
    /// of those two types the dating-condition event fires after the recheck.
    /// </summary>
    private void OnItemChanged(ItemInfo info, int oldCount)
    {
        var cfgMgr = Singleton<ConfigManager>.Instance;
        var itemCfg = cfgMgr.Item.GetConfigById(info.ItemId);
        if (itemCfg == null)
        {
            return;
        }
        var isDating = itemCfg.ItemType == (int)ItemType.Materials;
        var isFashion = itemCfg.ItemType == (int)ItemType.Fashion;
        if (!isDating && !isFashion)
        {
            return;
        }

        // Fashion items trigger the fashion recheck and material items the dating recheck.
        if (isFashion)
        {
            CheckFashionStatus();
        }
        else if (isDating)
        {
            CheckDatingStatus();
        }

        if (OnDatingConditonChangeEvent != null)
        {
            OnDatingConditonChangeEvent();
        }
    }

    public bool IsCanInteract(int girlId)
    {
        return _canInteractGirlsList.Contains(girlId);
    }

    /// <summary>
    /// Same lookup as FindGirlInfoById, but logs a warning in debug builds when the girl is not
    /// met.
    /// </summary>
    public GirlEntity GetGirlInfoById(int girlId)
    {
        var result = FindGirlInfoById(girlId);
        if (result == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to get girl info: " + girlId);
        }
        return result;
    }

    /// <summary>
    /// Linear search over met girls; returns null for any girl not met yet.
    /// </summary>
    public GirlEntity FindGirlInfoById(int girlId)
    {
        GirlEntity result = null;
        for (var i = 0; i < _metGirlList.Count; i++)
        {
            var girl = _metGirlList[i];
            if (girl.Info.GirlId == girlId)
            {
                result = girl;
                break;
            }
        }

        return result;
    }

    public bool IsMetGirl(int girlId)
    {
        return _metGirlIdList.Contains(girlId);
    }

    #region 一般方法

    /// <summary>
    /// The counter is stored even while the system is locked, so values gathered before unlocking
    /// are ready. Only girls whose condition uses this type are then rechecked. Example: (Shop, 5)
    /// sets slot 2 to 5.
    /// </summary>
    private void UpdataMeetStatus(GirlMeetType meetType, int value)
    {
        var status = GirlMeetStatusList[(int) meetType];
        status.value = value;
        // Write back the modified struct copy; changing status alone would leave the list untouched.
        GirlMeetStatusList[(int) meetType] = status;

        if (!_isSystemUnlock)
        {
            return;
        }
        CheckMeetStatus(meetType);

        if (OnMeetConditionChangeEvent != null)
        {
            OnMeetConditionChangeEvent();
        }
    }

    /// <summary>
    /// 检测可遇见女孩条件
    /// </summary>
    /// <param name="meetType">只检测指定类型</param>
    private bool CheckMeetStatus(GirlMeetType meetType)
    {
        if (!_isSystemUnlock)
        {
            return false;
        }

        var result = false;
        var cfgs = Singleton<ConfigManager>.Instance.GirlConfig.ConfigList;
        for (var i = 0; i < cfgs.Count; i++)
        {
            var cfg = cfgs[i];
            var condition = cfg.Condition;
            var condType = (GirlMeetType) condition.type;
            if (meetType != GirlMeetType.All && meetType != condType)
            {
                continue;
            }

            var girlId = cfg.Id;
            if (IsMetGirl(girlId))
            {
                continue;
            }

            var isInList = _canInteractGirlsList.Contains(girlId);
            var canAdd = ValidataMeetGirl(girlId);
            if (canAdd && !isInList)
            {
                result = true;
                _canInteractGirlsList.Add(girlId);
            }
            else if (!canAdd && isInList)
            {
                result = true;
                _canInteractGirlsList.Remove(girlId);
            }
        }

        if (result && OnCanInteractListChangedEvent != null)
        {
            OnCanInteractListChangedEvent(InteractType.Meet);
        }

        return result;
    }

    /// <summary>
    /// Character conditions treat count as a character id that must be unlocked. Level conditions
    /// treat count as a level id: its difficulty is looked up and the last cleared id of that
    /// difficulty must reach it. Every other type compares the stored counter, e.g. Cook with count
    /// 10 is met at 12.
    /// </summary>
    public bool ValidataMeetGirl(int girlId)
    {
        var cfg = GetGirlConfig(girlId);
        if (cfg == null)
        {
            return false;
        }

        if (IsMetGirl(girlId))
        {
            return false;
        }

        var condition = cfg.Condition;
        var condType = (GirlMeetType) condition.type;
        var condCount = condition.count;
        var gameMgr = GameManager.Instance;

        var result = false;
        if (condType == GirlMeetType.Character)
        {
            result = gameMgr.MainPlayer.IsCharacterUnlocked(condCount);
        }
        else if (condType == GirlMeetType.Level)
        {
            var levelDiff = LevelDifficultyConfigs.GetLevelDifficulty(condCount);
            var lastLevelId = gameMgr.Mission.GetLastLevelDifficultId(levelDiff);
            result = lastLevelId >= condCount;
        }
        else
        {
            var meetList = GirlMeetStatusList;
            var meet = meetList[(int) condType];
            if (condType == GirlMeetType.ArenaRank)
            {
                // Arena rank counts downward (1 is best), so the condition is met when the best
                // rank is at or below the configured number. Example: count 100 is met by rank 57
                // and not by rank 120. A best rank of 0 is no rank yet and meets nothing.
                result = meet.value > 0 && meet.value <= condCount;
            }
            else
            {
                // Plain threshold: a counter of 10 meets a count of 10.
                result = meet.value >= condCount;
            }
        }

        return result;
    }

    /// <summary>
    /// Checks the meet condition locally first and sends the request only when it holds. Lists
    /// change later, when ResGirlSingleInfo arrives.
    /// </summary>
    public void MeetGirl(int girlId)
    {
        if (!ValidataMeetGirl(girlId))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Girl {0} is not meet meet condition!", girlId));
            }
            return;
        }

        var msg = new ReqGirlGetGirlMessage();
        msg.GirlId = girlId;
        UnityNetWork.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Single-girl form of the dating check, used after one girl changes. It toggles just her id
    /// and raises the Dating list event only on a change.
    /// </summary>
    private void CheckDatingStatus(GirlEntity girlEntity)
    {
        if (!_isSystemUnlock)
        {
            return;
        }

        bool result = false;
        var isCanDating = IsCanDatingGirl(girlEntity);
        var girlId = girlEntity.Info.GirlId;
        var hasInList = _canInteractGirlsList.Contains(girlId);
        if (isCanDating && !hasInList)
        {
            result = true;
            _canInteractGirlsList.Add(girlId);
        }
        else if (!isCanDating && hasInList)
        {
            result = true;
            _canInteractGirlsList.Remove(girlId);
        }

        if (result && OnCanInteractListChangedEvent != null)
        {
            OnCanInteractListChangedEvent(InteractType.Dating);
        }
    }

    /// <summary>
    /// 检测可约会女孩列表
    /// </summary>
    private bool CheckDatingStatus()
    {
        if (!_isSystemUnlock)
        {
            return false;
        }

        var result = false;
        for (var i = 0; i < _metGirlList.Count; i++)
        {
            var girlEntity = _metGirlList[i];
            var isCanDating = IsCanDatingGirl(girlEntity);
            var girlId = girlEntity.Info.GirlId;
            var curHasInList = _canInteractGirlsList.Contains(girlId);
            if (isCanDating && !curHasInList)
            {
                result = true;
                _canInteractGirlsList.Add(girlId);
            }
            else if (!isCanDating && curHasInList)
            {
                result = true;
                _canInteractGirlsList.Remove(girlId);
            }
        }
        if (result && OnCanInteractListChangedEvent != null)
        {
            OnCanInteractListChangedEvent(InteractType.Dating);
        }

        return result;
    }

    /// <summary>
    /// 判断可否约会的女孩
    /// </summary>
    public bool IsCanDatingGirl(GirlEntity entity, bool forceCommonDating = false)
    {
        if (entity == null)
        {
            return false;
        }

        if (forceCommonDating && entity.IsExceedMaxDatingLevel)
        {
            return false;
        }

        if (!entity.HasDatingTimes)
        {
            return false;
        }

        if (entity.CDTime > 0)
        {
            return false;
        }

        var datingConfig = Singleton<ConfigManager>.Instance.GirlConfig;
        var girlCfg = datingConfig.GetConfigById(entity.Info.GirlId);
        if (girlCfg == null)
        {
            return false;
        }

        var gameMgr = GameManager.Instance;

        // needItem & needMoney
        var needItemId = girlCfg.NeedItem.itemId;
        var hasItemCount = gameMgr.ItemMgr.GetItemCount(needItemId);
        if (hasItemCount < girlCfg.NeedItem.itemCount)
        {
            return false;
        }

        var hasMoney = gameMgr.MainPlayer.PlayerInfo.Gold;
        if (hasMoney < girlCfg.NeedMoney)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unlike IsCanDatingGirl, this ignores dating times and cooldown and reports which cost is
    /// short instead of stopping at the first one.
    /// </summary>
    public DatingCostState IsMeetDatingCost(int girlId)
    {
        var state = DatingCostState.Success;
        var datingConfig = Singleton<ConfigManager>.Instance.GirlConfig;
        var girlCfg = datingConfig.GetConfigById(girlId);
        if (girlCfg == null)
        {
            return DatingCostState.Invalid;
        }

        var gameMgr = GameManager.Instance;

        // needItem & needMoney
        var needItemId = girlCfg.NeedItem.itemId;
        var hasItemCount = gameMgr.ItemMgr.GetItemCount(needItemId);
        if (hasItemCount < girlCfg.NeedItem.itemCount)
        {
            state = DatingCostState.NoItem;
        }

        var hasMoney = gameMgr.MainPlayer.PlayerInfo.Gold;
        if (hasMoney < girlCfg.NeedMoney)
        {
            state = DatingCostState.NoGold;
        }

        return state;
    }

    /// <summary>
    /// Requests a date only if the girl is met and passes IsCanDatingGirl. The result comes back
    /// through ResGirlDate.
    /// </summary>
    public void DatingGirl(int girlId)
    {
        var girlEntity = GetGirlInfoById(girlId);
        if (!IsCanDatingGirl(girlEntity))
        {
            return;
        }

        var msg = new ReqGirlDateMessage();
        msg.GirlId = girlId;
        UnityNetWork.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Runs on each timer tick. It advances every positive cooldown and reruns the full dating
    /// check only when some cooldown reaches exactly 0. The CD event fires on every tick so
    /// displays can refresh.
    /// </summary>
    private void UpdateGirlDatingCD()
    {
        var cdDone = false;
        for (var i = 0; i < _metGirlList.Count; i++)
        {
            var girl = _metGirlList[i];
            if (girl.CDTime > 0)
            {
                girl.UpdateCDTime();
                if (girl.CDTime == 0)
                {
                    cdDone = true;
                }
            }
        }

        if (cdDone)
        {
            CheckDatingStatus();
        }

        if (OnDatingCDChangeEvent != null)
        {
            OnDatingCDChangeEvent();
        }
    }

    /// <summary>
    /// 检测可激活女孩列表
    /// </summary>
    private void CheckFashionStatus(GirlEntity girlEntity)
    {
        bool result = false;
        var girlId = girlEntity.Info.GirlId;
        var hasInList = _canActivateFashionGirlList.Contains(girlId);
        var groupInfo = HasCanActivateFashion(girlEntity.Info);
        if (!hasInList && groupInfo)
        {
            result = true;
            _canActivateFashionGirlList.Add(girlId);
        }
        else if (hasInList && !groupInfo)
        {
            result = true;
            _canActivateFashionGirlList.Remove(girlId);
        }

        if (result && OnNewFashionListChangedEvent != null)
        {
            OnNewFashionListChangedEvent();
        }
    }

    /// <summary>
    /// Rechecks every met girl and raises the fashion list event once if any id was added or
    /// removed.
    /// </summary>
    private void CheckFashionStatus()
    {
        var result = false;
        for (var i = 0; i < _metGirlList.Count; i++)
        {
            var girlEntity = _metGirlList[i];
            var girlId = girlEntity.Info.GirlId;
            var hasInList = _canActivateFashionGirlList.Contains(girlId);
            var groupInfo = HasCanActivateFashion(girlEntity.Info);
            if (!hasInList && groupInfo)
            {
                result = true;
                _canActivateFashionGirlList.Add(girlId);
            }
            else if (hasInList && !groupInfo)
            {
                result = true;
                _canActivateFashionGirlList.Remove(girlId);
            }
        }
        if (result && OnNewFashionListChangedEvent != null)
        {
            OnNewFashionListChangedEvent();
        }
    }

    /// <summary>
    /// 获取女孩的服装信息
    /// </summary>
    private bool HasCanActivateFashion(GirlInfo girlInfo)
    {
        var cfg = GetGirlConfig(girlInfo.GirlId);
        if (cfg == null)
        {
            return false;
        }

        bool hasNew = false;
        var allFashion = cfg.Fashion;
        var cfgMgr = Singleton<ConfigManager>.Instance.GirlFashionConfig;
        var itemMgr = GameManager.Instance.ItemMgr;

        var hasFashionIds = girlInfo.GetDressIds();
        for (var i = 0; i < allFashion.Length; i++)
        {
            // 此衣服是否可激活
            var fashionId = allFashion[i];
            var fashionCfg = cfgMgr.GetConfigById(fashionId);
            var hasItemCount = itemMgr.GetItemCount(fashionId);
            var needItemCount = fashionCfg.NeedNumber;

            var hadFashion = hasFashionIds.Contains(fashionId);
            if (hadFashion)
            {
                continue;
            }

            var usable = hasItemCount >= needItemCount;
            if (usable)
            {
                hasNew = true;
            }
        }

        return hasNew;
    }

    /// <summary>
    /// Only met girls can report an activatable fashion; otherwise this reads the cached list.
    /// </summary>
    public bool IsGirlCanActivateFashion(int girlId)
    {
        var isMeet = IsMetGirl(girlId);
        if (!isMeet)
        {
            return false;
        }
        return _canActivateFashionGirlList.Contains(girlId);
    }

    /// <summary>
    /// For the selected girl, an owned fashion changes CurFashion locally and raises the change
    /// event; ReqGirlUseFashion later sends it to the server. An unowned fashion is passed to
    /// ReqActiveFashion instead. Returns false when no girl is selected or items are short.
    /// </summary>
    public bool SelectFashion(int fashionId)
    {
        var girlEntity = GetGirlInfoById(SelectGirlId);
        if (girlEntity == null)
        {
            return false;
        }
        var hasFashion = girlEntity.Info.GetDressIds().Contains(fashionId);
        if (hasFashion)
        {
            girlEntity.CurFashion = fashionId;
            if (OnFashionChangeEvent != null)
            {
                OnFashionChangeEvent(SelectGirlId, fashionId);
            }

            return true;
        }
        else
        {
            return ReqActiveFashion(SelectGirlId, fashionId);
        }
    }

    /// <summary>
    /// Sends the dress request only when the local CurFashion differs from the server's NowDress,
    /// so repeated calls without a change send nothing.
    /// </summary>
    public void ReqGirlUseFashion(int girlId)
    {
        var isMeet = IsMetGirl(girlId);
        if (!isMeet)
        {
            return;
        }

        var girlEntity = GetGirlInfoById(girlId);
        if (girlEntity == null)
        {
            return;
        }

        if (girlEntity.CurFashion == girlEntity.Info.NowDress)
        {
            return;
        }

        var msg = new ReqGirlDressMessage();
        msg.GirlId = girlId;
        msg.NowDress = girlEntity.CurFashion;
        UnityNetWork.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Returns 0 when the fashion has no config.
    /// </summary>
    public int FindFashionEffect(int fashionId)
    {
        var effect = 0;
        var cfg = Singleton<ConfigManager>.Instance.GirlFashionConfig.GetConfigById(fashionId);
        if (cfg != null)
        {
            effect = cfg.Effect;
        }
        return effect;
    }

    public static GirlConfig GetGirlConfig(int girlId)
    {
        return Singleton<ConfigManager>.Instance.GirlConfig.GetConfigById(girlId);
    }

    #endregion

    #region 网络消息

    /// <summary>
    /// Day is kept for ContinuousLoginCount, while MaxDay is what feeds the ContinuousLogin meet
    /// condition.
    /// </summary>
    private void ResContinuousLogin(Message msg)
    {
        var loginMsg = msg as ResContinuousLoginMessage;
        _continuousLoginCount = loginMsg.Day;
        UpdataMeetStatus(GirlMeetType.ContinuousLogin, loginMsg.MaxDay);
    }

    /// <summary>
    /// Appends without clearing, so it relies on OnLogin having emptied the lists first. Meet is
    /// rechecked before dating and fashion, and only then is OnInitGirlInfoEvent raised.
    /// </summary>
    private void ResGirlInfo(Message msg)
    {
        var girlInfoMsg = (ResGirlInfoMessage) msg;
        var girlInfos = girlInfoMsg.GetInfos();
        for (var i = 0; i < girlInfos.Count; i++)
        {
            var info = girlInfos[i];
            _metGirlList.Add(new GirlEntity(info));
            _metGirlIdList.Add(info.GirlId);
        }

        CheckMeetStatus(GirlMeetType.All);
        CheckDatingStatus();
        CheckFashionStatus();

        if (OnInitGirlInfoEvent != null)
        {
            OnInitGirlInfoEvent();
        }
    }

    /// <summary>
    /// Finds each entity by the id's position in _metGirlIdList, which works because both lists are
    /// always appended together in the same order. Unknown girls are skipped, then all dating
    /// states are rechecked.
    /// </summary>
    private void ResGirlDayRefresh(Message msg)
    {
        var refresh = (ResGirlDayRefreshMessage) msg;
        var infos = refresh.GetInfos();
        for (var i = 0; i < infos.Count; i++)
        {
            var info = infos[i];
            var index = _metGirlIdList.IndexOf(info.GirlId);
            if (index == -1)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Girl {0} not met yet!", info.GirlId));
                }
                continue;
            }

            var entity = _metGirlList[index];
            entity.UpdateDatingState(info);
        }

        CheckDatingStatus();

        if (OnDatingConditonChangeEvent != null)
        {
            OnDatingConditonChangeEvent();
        }
    }

    /// <summary>
    /// Handles a single girl update from the server. A known girl gets new info and either a
    /// new-fashion or a fashion-change notice; an unknown girl becomes met. Replies for ids with no
    /// config are dropped.
    /// </summary>
    private void ResGirlSingleInfo(Message msg)
    {
        var girlRes = msg as ResGirlSingleInfoMessage;
        var girl = girlRes.Girl;
        var girlId = girl.GirlId;
        var baseInfo = GetGirlConfig(girlId);
        if (baseInfo == null)
        {
            return;
        }

        var entity = FindGirlInfoById(girlId);
        var isExist = entity != null;
        if (isExist)
        {
            var oldList = entity.Info.GetDressIds();
            var newList = girl.GetDressIds();


            var newlyFashionId = 0;
            // A new fashion is looked for only when the dress count changed, and only the first id
            // missing from the old list is taken. Example: old [101, 102] and new [101, 102, 105]
            // give 105.
            var changed = oldList.Count != newList.Count;
            if (changed)
            {
                for (var i = 0; i < newList.Count; i++)
                {
                    var fashion = newList[i];
                    if (!oldList.Contains(fashion))
                    {
                        newlyFashionId = fashion;
                        break;
                    }
                }
            }

            // update girl info
            entity.Info = girl;

            if (newlyFashionId != 0)
            {
                if (OnActivateNewFashionEvent != null)
                {
                    OnActivateNewFashionEvent(girlId, newlyFashionId);
                }

                CheckFashionStatus(entity);
            }
            else if (OnFashionChangeEvent != null)
            {
                OnFashionChangeEvent(girlId, entity.CurFashion);
            }
        }
        else
        {
            // A newly met girl is added to both lists. She is removed from the interactable list,
            // where she sat as meetable, before her dating and fashion state is checked.
            entity = new GirlEntity(girl);
            _metGirlList.Add(entity);
            _metGirlIdList.Add(girlId);

            if (OnInteractEvent != null)
            {
                OnInteractEvent(InteractType.Meet, girlId);
            }

            _canInteractGirlsList.Remove(girlId);
            if (OnCanInteractListChangedEvent != null)
            {
                OnCanInteractListChangedEvent(InteractType.Meet);
            }

            CheckDatingStatus(entity);
            CheckFashionStatus(entity);
        }
    }

    private void ResGirlDate(Message msg)
    {
        var dateRes = msg as ResGirlDateMessage;
        UpdateGirlDatingInfo(dateRes.Girl);
    }

    /// <summary>
    /// The fashion id is also the needed item id. The enable request is sent only when at least
    /// NeedNumber are held, and the return value tells whether it was sent.
    /// </summary>
    public bool ReqActiveFashion(int girlId, int fashionId)
    {
        var allNeedItemCfg = Singleton<ConfigManager>.Instance.GirlFashionConfig;
        var fashionCfg = allNeedItemCfg.GetConfigById(fashionId);
        var needItemId = fashionId;
        var itemMgr = GameManager.Instance.ItemMgr;
        var hasCount = itemMgr.GetItemCount(needItemId);
        var hasItem = hasCount >= fashionCfg.NeedNumber;

        if (hasItem)
        {
            var msg = new ReqGirlEnableSuitMessage();
            msg.GirlId = girlId;
            msg.DressId = fashionId;
            UnityNetWork.Instance.SendMessage(msg);
        }
        return hasItem;
    }

    /// <summary>
    /// Orders rewards by ascending ItemId. It never returns 0, so equal ids compare as greater.
    /// </summary>
    private static int SortReward(ItemInfo a, ItemInfo b)
    {
        return a.ItemId < b.ItemId ? -1 : 1;
    }

    /// <summary>
    /// Only rewards tagged for the girl system are handled. They are sorted in place before being
    /// passed to listeners.
    /// </summary>
    private void ResRewardResult(Message msg)
    {
        var rewardMsg = msg as ResRewardResultMessage;
        if (rewardMsg.SystemType != (int)ARTEMIS_SYSTEM.GIRL)
        {
            return;
        }

        var rewards = rewardMsg.GetRewardInfo();
        rewards.Sort(SortReward);

        if (OnDatingRewardEvent != null)
        {
            OnDatingRewardEvent(rewards);
        }
    }


    /// <summary>
    /// 发送一键约会女孩协议
    /// </summary>
    public void ReqFastDate()
    {
        if (!_isSystemUnlock)
        {
            return;
        }

        if (!CanFastDatingGirl)
        {
            return;
        }

        if (CanDatingGirlCount == 0)
        {
            return;
        }

        var msg = new ReqFastDateGirlMessage();
        UnityNetWork.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Applies each returned girl's dating info, then replaces both reward lists and sorts every
    /// reward's items before notifying listeners.
    /// </summary>
    private void ResFastDateGirl(Message msg)
    {
        var resMsg = msg as ResFastDateGirlMessage;
        var girlInfo = resMsg.GetGirlInfo();
        for (var i = 0; i < girlInfo.Count; ++i)
        {
            UpdateGirlDatingInfo(girlInfo[i]);
        }

        //奖励数据
        _fastHasDatingRewardGirlIdList = resMsg.GetGirlIdList();
        _fastDatingRewardList = resMsg.GetReward();
        for (var i = 0; i < _fastDatingRewardList.Count; ++i)
        {
            _fastDatingRewardList[i].GetRewardInfo().Sort(SortReward);
        }

        if (FastDatingEvent != null)
        {
            FastDatingEvent();
        }
    }

    /// <summary>
    /// Ignores girls not met yet. Otherwise it swaps in the server info, raises OnInteractEvent
    /// with Dating and rechecks that girl's dating state.
    /// </summary>
    private void UpdateGirlDatingInfo(GirlInfo info)
    {
        var girlId = info.GirlId;
        var isMeet = IsMetGirl(girlId);
        if (!isMeet)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("girl:{0} is locked!", girlId));
            }
            return;
        }

        GirlEntity entity = null;
        for (var i = 0; i < _metGirlList.Count; i++)
        {
            var girl = _metGirlList[i];
            if (girl.Info.GirlId == girlId)
            {
                entity = _metGirlList[i];
                break;
            }
        }
        entity.Info = info;

        if (OnInteractEvent != null)
        {
            OnInteractEvent(InteractType.Dating, girlId);
        }

        CheckDatingStatus(entity);
    }

    /// <summary>
    /// A value type, so code that edits an entry taken from GirlMeetStatusList must store the copy
    /// back into the list.
    /// </summary>
    public struct GirlMeetStatus
    {
        public string desc;
        public int value;

        public GirlMeetStatus(string desc, int value)
        {
            this.desc = desc;
            this.value = value;
        }
    }

    #endregion
}
