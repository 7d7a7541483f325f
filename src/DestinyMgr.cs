/*
 * Runs a per-character challenge mode: it unlocks once the player reaches a configured level,
 * holds the server's per-character progress records, the selected character and difficulty,
 * refresh counts and cost, mop rewards and the battle state. The constructor subscribes to network
 * responses and game events, and Destroy removes the same handlers and cancels the refresh timer.
 * Once the mode opens, ReqDestinyInfo asks for the records; ResDestinyInfo stores and sorts them,
 * selects a character and difficulty, and starts a timer that counts down to the next refresh.
 * StartDestiny checks the rules, sends a fight request and marks the player as in battle;
 * ResStartDestiny then launches the battle. DestinyFinishedEvent fires only after both the battle
 * result and, on a win, the reward result have arrived, in either order.
 */
using System;
using System.Collections.Generic;

public class DestinyMgr : GameSystem
{
    private bool _isOpened = false;

    private int _characterId = 0;
    private int _fightDifficult = 1;
    private int _maxRefreshTimes = 0;

    /// <summary>
    /// Starts at -1 so the first count from the server, including 0, differs and runs the setter
    /// that looks up the cost; until then RefreshTimesLeft reads MaxRefreshTimes + 1.
    /// </summary>
    private int _usedRefreshTimes = -1;
    private int _curRefreshCost = 0;
    private List<DestinyInfo> _destinyInfos = new List<DestinyInfo>();
    private List<ItemInfo> _rewardItems = new List<ItemInfo>();

    private int _rewardMulitply = 1;

    private bool _isInBattle = false;
    /// <summary>
    /// Set together with _isDestinyRewardConfirmed; DestinyFinished raises its event only when both
    /// are true, and StartDestiny resets both.
    /// </summary>
    private bool _isDestinyFinished;
    private bool _isDestinyRewardConfirmed;
    private bool _isBattleSuccess;

    private TimerEvent _timerEvent;
    /// <summary>
    /// Absolute target time on the TimeManager clock, while _refreshLeftTime holds the seconds left
    /// until it.
    /// </summary>
    private float _nextRefreshTime;
    private float _refreshLeftTime;
    private bool _isMopEnabled;

    private List<MopReward> _mopRewardList = new List<MopReward>();

    /// <summary>
    /// Every handler added here has a matching removal in Destroy, so the two lists must be changed
    /// together.
    /// </summary>
    public DestinyMgr()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        Protocol protocol = net.Protocol;
        protocol.OnResDestinyFightMessage += ResStartDestiny;
        protocol.OnResDestinyInfoMessage += ResDestinyInfo;
        protocol.OnResRewardResultMessage += ResRewardResult;
        protocol.OnResSingleDestinyInfoMessage += ResSingleDestinyInfo;
        protocol.OnResDestinyUsedCountMessage += ResDestinyUsedCount;
        protocol.OnResMopDestinyMessage += ResMopDestiny;
        net.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        GameManager mgr = Singleton<GameManager>.Instance;
        mgr.Battle.OnBattleFinishedEvent += OnBattleFinishedEvent;
        mgr.Battle.OnBattleEndEvent += OnBattleEnd;
        mgr.Battle.OnBattleStartEvent += OnBattleStart;
        mgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        mgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        mgr.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
        mgr.CampMgr.OnActivitiesChangeEvent += OnActivitiesChange;
        mgr.CampMgr.OnActivityChangeEvent += OnActivityChange;
    }

    #region Events

    public event Callback DestinyInfoChangedEvent;
    public event Callback<bool> DestinyFinishedEvent;
    public event Callback<int> OnFightCharacterChangeEvent;
    public event Callback OnRefreshTimesChangedEvent;
    public event Callback OnDestinyTickEvent;
    public event Callback OnRewardMultiplyChangeEvent;
    public event Callback MopFinishedEvent;
    public event Callback MopEnabledChangedEvent;

    #endregion

    public bool IsMopEnabled
    {
        get { return _isMopEnabled; }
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

    public List<MopReward> MopRewardList
    {
        get { return _mopRewardList; }
    }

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

            // Mirrors the flag into the shared battle lock, so while it is true CanStartDestiny
            // reports InFighting through the lock check as well.
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    public bool IsBattleSuccess
    {
        get { return _isBattleSuccess; }
    }
    
    public bool IsDestinyOpen
    {
        get { return _isOpened; }
    }

    public int FightDifficult
    {
        get
        {
            return _fightDifficult;
        }
        // An invalid value is dropped and the old one kept; validity depends on CharacterId, so
        // the character must be chosen before the difficulty.
        set
        {
            if (!IsValidDifficult(CharacterId, value))
            {
                if (Global.DEBUG)
                {
                    UnityEngine.Debug.LogWarning(string.Format("invalid difficulty:{0} characterId:{1}", value, CharacterId));
                }
                return;
            }
            _fightDifficult = value;
        }
    }

    public int CharacterId
    {
        get
        {
            return _characterId;
        }
        // A character with no progress record in the list is ignored, so before the records arrive
        // every assignment is dropped.
        set
        {
            if (_characterId == value)
            {
                return;
            }
            if (IsValidCharacter(value))
            {
                _characterId = value;
                if (OnFightCharacterChangeEvent != null)
                {
                    OnFightCharacterChangeEvent(_characterId);
                }
            }
        }
    }

    public List<ItemInfo> RewardItems
    {
        get { return _rewardItems; }
    }

    public List<DestinyInfo> DestinyInfos
    {
        get
        {
            return _destinyInfos;
        }
        // Expects a non-empty list, because element 0 is read directly after sorting.
        private set
        {
            _destinyInfos = value;
            _destinyInfos.Sort(SortList);
            // After SortList this is the lowest-numbered unlocked character, or the
            // lowest-numbered locked one if none is unlocked.
            DestinyInfo firstInfo = _destinyInfos[0];
            // CharacterId is assigned first because the FightDifficult setter validates against
            // the current character.
            CharacterId = firstInfo.Character;
            FightDifficult = GetMaxValidDifficulty(firstInfo);

            if (DestinyInfoChangedEvent != null)
            {
                DestinyInfoChangedEvent();
            }
        }
    }

    /// <summary>
    /// Counts down from the next difficulty to 1 and returns the first one that passes
    /// IsValidDifficult, falling back to 1. For example, with 3 cleared and a maximum of 5 it tries
    /// 4, then 3, and if the player level only meets the requirement for 2, it returns 2.
    /// </summary>
    public int GetMaxValidDifficulty(DestinyInfo destinyInfo)
    {
        int firstDifficulty = 1;
        var newDifficulty = GetNewDifficulty(destinyInfo);

        for (int i = newDifficulty; i > 0; i--)
        {
            var difficulty = i;
            if (IsValidDifficult(destinyInfo.Character, difficulty))
            {
                firstDifficulty = difficulty;
                break;
            }
        }
        return firstDifficulty;
    }

    /// <summary>
    /// Puts unlocked characters before locked ones and orders each group by ascending character id.
    /// The comparison never returns 0, so equal ids compare as 1.
    /// </summary>
    private static int SortList(DestinyInfo a, DestinyInfo b)
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        bool a_is_unlock = mainPlayer.IsCharacterUnlocked(a.Character);
        bool b_is_unlock = mainPlayer.IsCharacterUnlocked(b.Character);
        if (a_is_unlock && b_is_unlock)
        {
            return (a.Character < b.Character) ? -1 : 1;
        }
        if (!a_is_unlock && !b_is_unlock)
        {
            return (a.Character < b.Character) ? -1 : 1;
        }
        return a_is_unlock ? -1 : 1;
    }

    /// <summary>
    /// Same lookup as FindDestinyInfo, but it also logs in debug builds when no record exists.
    /// </summary>
    public DestinyInfo GetDestinyInfo(int charId)
    {
        DestinyInfo info = FindDestinyInfo(charId);
        if (info == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("can't find destinyCharacter:{0}", charId));
            }
        }

        return info;
    }

    /// <summary>
    /// Linear search that returns the first record with this character id, or null.
    /// </summary>
    public DestinyInfo FindDestinyInfo(int charId)
    {
        for (int i = 0; i < _destinyInfos.Count; ++i)
        {
            DestinyInfo info = _destinyInfos[i];
            if (info.Character == charId)
            {
                return info;
            }
        }
        return null;
    }

    private bool IsValidCharacter(int charId)
    {
        DestinyInfo info = FindDestinyInfo(charId);
        if (info != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A difficulty is valid only if the character has a record, a fight config exists for the
    /// combined id, the player level meets the config's LevelNeed, and the difficulty is at most
    /// one above the cleared one. For example, with 2 cleared, 3 passes and 4 fails.
    /// </summary>
    public bool IsValidDifficult(int characterId, int difficult)
    {
        DestinyInfo characterInfo = GetDestinyInfo(characterId);
        if (characterInfo == null)
        {
            return false;
        }
        DestinyFightConfig destinyFightConfig = GetDestinyFightConfig(characterId, difficult);
        if (destinyFightConfig == null)
        {
            return false;
        }
        int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        var newDifficulty = GetNewDifficulty(characterInfo);
        if (playerLevel >= destinyFightConfig.LevelNeed && difficult <= newDifficulty)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The difficulty after the cleared one, capped at the setting's maximum. For example, 0
    /// cleared gives 1, and a fully cleared character stays at MaxDifficulty.
    /// </summary>
    public static int GetNewDifficulty(DestinyInfo info)
    {
        int newDifficulty = UnityEngine.Mathf.Min(info.Difficult + 1, GetDestinyFightSetting().MaxDifficulty);
        return newDifficulty;
    }

    /// <summary>
    /// Each singleton is null-checked because it may already be torn down when this runs.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            Protocol protocol = net.Protocol;
            protocol.OnResDestinyFightMessage -= ResStartDestiny; 
            protocol.OnResDestinyInfoMessage -= ResDestinyInfo; 
            protocol.OnResRewardResultMessage -= ResRewardResult; 
            protocol.OnResSingleDestinyInfoMessage -= ResSingleDestinyInfo;
            protocol.OnResDestinyUsedCountMessage -= ResDestinyUsedCount;
            protocol.OnResMopDestinyMessage -= ResMopDestiny;
            net.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }

        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr != null)
        {
            mgr.Battle.OnBattleFinishedEvent -= OnBattleFinishedEvent;
            mgr.Battle.OnBattleEndEvent -= OnBattleEnd;
            mgr.Battle.OnBattleStartEvent -= OnBattleStart;
            mgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            mgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            mgr.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
            mgr.CampMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
            mgr.CampMgr.OnActivityChangeEvent -= OnActivityChange;
        }

        TimerEventMgr eventTimer = Singleton<TimerEventMgr>.Instance;
        if (eventTimer != null && _timerEvent != null)
        {
            eventTimer.Cancel(_timerEvent);
            _timerEvent = null;
        }
    }

    public override void Init()
    {
        
    }

    /// <summary>
    /// Clearing the records and the open flag lets the next level check reopen the mode, and lets
    /// ReqDestinyInfo pass its empty-list guard and request fresh data.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        _destinyInfos.Clear();
        _rewardItems.Clear();
        _isOpened = false;
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        IsInBattle = false;
        // Fakes a level change with value 0 so the open check runs at start, without waiting for
        // an actual level-up.
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        // Once the mode is open, later level changes are ignored, so opening and the info request
        // happen at most once until OnLogin resets the flag.
        if (_isOpened || (attType != PlayerAttributeType.Level))
        {
            return;
        }

        DestinyFightSetting setting = GetDestinyFightSetting();
        GameManager mgr = Singleton<GameManager>.Instance;
        int playerLevel = mgr.MainPlayer.PlayerInfo.PlayerLevel;
        _isOpened = (playerLevel >= setting.NeedPlayerLevel);
        if (_isOpened)
        {
            mgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Destiny, true, 0);
            ReqDestinyInfo();
        }
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType changedType)
    {
        // Only an unlock matters, because unlocking changes where the character falls in
        // SortList's order.
        if (changedType != CharacterChangedType.Unlock)
        {
            return;
        }
        if (FindDestinyInfo(character.Info.CharId) != null)
        {
            _destinyInfos.Sort(SortList);
            if (DestinyInfoChangedEvent != null)
            {
                DestinyInfoChangedEvent();
            }
        }
    }

    /// <summary>
    /// Reads both privileges again on any VIP change; the setters raise their events only when a
    /// value actually changes.
    /// </summary>
    private void OnVipPrivilegeChange()
    {
        VipMgr mgr = Singleton<GameManager>.Instance.VipMgr;
        PrivilegeInfo pinfo = mgr.GetVipInfo(PrivilegeID.DetinyRefreshTimes);
        MaxRefreshTimes = pinfo.GetFunctionValue();

        pinfo = mgr.GetVipInfo(PrivilegeID.MopDestiny);
        IsMopEnabled = pinfo.IsFunctionOpen();
    }

    public int CurRefreshCost
    {
        get
        {
            return _curRefreshCost;
        }
    }

    public int MaxRefreshTimes
    {
        get
        {
            return _maxRefreshTimes;
        }
        private set
        {
            if (_maxRefreshTimes == value)
            {
                return;
            }
            _maxRefreshTimes = value;
            if (OnRefreshTimesChangedEvent != null)
            {
                OnRefreshTimesChangedEvent();
            }
        }
    }

    public int UsedRefreshTimes
    {
        get
        {
            return _usedRefreshTimes;
        }
        // The cost of the next refresh is RefreshCost indexed by the used count. For example, with
        // costs {10, 20, 50}, a used count of 1 gives 20, while 3 only logs and keeps the previous
        // cost.
        private set
        {
            if (_usedRefreshTimes == value)
            {
                return;
            }
            _usedRefreshTimes = value;

            int[] refreshCostList = GetDestinyFightSetting().RefreshCost;
            if (_usedRefreshTimes >= refreshCostList.Length || _usedRefreshTimes < 0)
            {
                if (Global.DEBUG)
                {
                    UnityEngine.Debug.LogWarning(string.Format("Invalid refreshTime:{0} cross the refreshCostList border, refreshCostList length:{1}", _usedRefreshTimes, refreshCostList.Length));
                }
            }
            else
            {
                _curRefreshCost = refreshCostList[_usedRefreshTimes];
            }
            
            if (OnRefreshTimesChangedEvent != null)
            {
                OnRefreshTimesChangedEvent();
            }
        }
    }

    /// <summary>
    /// ReqDestinyRefresh compares this to 0 exactly, so any non-zero value, including the
    /// MaxRefreshTimes + 1 seen before the first count, lets a request through.
    /// </summary>
    public int RefreshTimesLeft
    {
        get
        {
            return MaxRefreshTimes - UsedRefreshTimes;
        }
    }

    /// <summary>
    /// Recomputes the remaining time from the absolute target rather than subtracting per tick, so
    /// timer delays do not add up. Once the value reaches 0 or below, the updates and tick events
    /// stop, but the timer stays registered.
    /// </summary>
    private void Tick()
    {
        if (_refreshLeftTime <= 0)
        {
            return;
        }

        _refreshLeftTime = _nextRefreshTime - Singleton<TimeManager>.Instance.SystemTime;
        if (OnDestinyTickEvent != null)
        {
            OnDestinyTickEvent();
        }
    }

    /// <summary>
    /// Packs both values into one config id, for example character 12 at difficulty 3 gives 1203;
    /// ids stay distinct only while the difficulty is below 100.
    /// </summary>
    public static int GetDestinyId(int characterId, int difficult)
    {
        return characterId * 100 + difficult;
    }

    /// <summary>
    /// Acts only for battles this manager started; a failed start clears the flag and releases the
    /// battle lock.
    /// </summary>
    private void OnBattleStart(bool bSuccess)
    {
        if (!IsInBattle)
        {
            return;
        }
        IsInBattle = bSuccess;
    }

    private void OnBattleEnd()
    {
        if (!IsInBattle)
        {
            return;
        }
        IsInBattle = false;
    }

    /// <summary>
    /// A loss sets the reward flag here so the finish event fires immediately. A win waits for
    /// ResRewardResult, which may arrive before or after this call.
    /// </summary>
    private void OnBattleFinishedEvent(bool isSuccess)
    {
        if (!IsInBattle)
        {
            return;
        }
        _isDestinyFinished = true;
        _isBattleSuccess = isSuccess;
        if (!_isBattleSuccess)
        {
            _isDestinyRewardConfirmed = true;
        }
        DestinyFinished();
    }

    private void DestinyFinished()
    {
        if (!_isDestinyFinished || !_isDestinyRewardConfirmed)
        {
            return;
        }
        if (DestinyFinishedEvent != null)
        {
            DestinyFinishedEvent(_isBattleSuccess);
        }
    }

    public float RefreshLeftTime
    {
        get
        {
            return _refreshLeftTime;
        }
    }

    #region Get Config
    /// <summary>
    /// Builds the combined id from the character and difficulty, then looks the config up by that
    /// id.
    /// </summary>
    public static DestinyFightConfig GetDestinyFightConfig(int characterId, int difficult)
    {
        int id = GetDestinyId(characterId, difficult);
        return Singleton<ConfigManager>.Instance.DestinyFightConfigs.GetConfigById(id);
    }

    public static DestinyFightConfig GetDestinyFightConfig(int id)
    {
        ConfigManager mgr = Singleton<ConfigManager>.Instance;
        return mgr.DestinyFightConfigs.GetConfigById(id);
    }

    /// <summary>
    /// All mode-wide settings live in a single config row with id 1.
    /// </summary>
    public static DestinyFightSetting GetDestinyFightSetting()
    {
        ConfigManager mgr = Singleton<ConfigManager>.Instance;
        return mgr.DestinyFightSettings.GetConfigById(1);
    }
    #endregion

    #region Request

    /// <summary>
    /// Checks run in a fixed order and the first failure is returned. A record whose LastDifficulty
    /// is above 0 counts as finished and blocks a new start.
    /// </summary>
    public StartDestinyResult CanStartDestiny()
    {
        if (!IsDestinyOpen)
        {
            return StartDestinyResult.NotOpen;
        }

        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr.Battle.IsBattleLocked)
        {
            return StartDestinyResult.InFighting;
        }

        if (IsInBattle)
        {
            return StartDestinyResult.InFighting;
        }

        DestinyFightConfig cfg = GetDestinyFightConfig(CharacterId, FightDifficult);
        MainPlayer player = mgr.MainPlayer;
        if (player.PlayerInfo.Health < cfg.Cost)
        {
            return StartDestinyResult.HealthNotEnough;
        }

        if (player.PlayerInfo.PlayerLevel < cfg.LevelNeed)
        {
            return StartDestinyResult.LevelNotEnough;
        }

        if (!player.IsCharacterUnlocked(CharacterId))
        {
            return StartDestinyResult.CharacterLock;
        }

        DestinyInfo info = GetDestinyInfo(CharacterId);
        if (info == null)
        {
            return StartDestinyResult.DifficultyIsLocked;
        }
        if (info.LastDifficulty > 0)
        {
            return StartDestinyResult.IsFinished;
        }

        if (!IsValidDifficult(CharacterId, FightDifficult))
        {
            return StartDestinyResult.DifficultyIsLocked;
        }

        return StartDestinyResult.Success;
    }

    /// <summary>
    /// The battle flag is set as soon as the request is sent, so a second start is refused until
    /// ResStartDestiny, a battle end or a lock timeout clears it.
    /// </summary>
    public StartDestinyResult StartDestiny()
    {
        StartDestinyResult result = CanStartDestiny();
        if (result == StartDestinyResult.Success)
        {
            ReqStartDestiny();
            IsInBattle = true;

            _isDestinyFinished = false;
            _isDestinyRewardConfirmed = false;
        }

        return result;
    }

    /// <summary>
    /// Mop needs the VIP privilege, every normal start check, and a selected difficulty that is
    /// already cleared. For example, with 3 cleared, choosing 4 gives DifficultyNotPassed.
    /// </summary>
    public StartDestinyResult CanMopDestiny()
    {
        if (!IsMopEnabled)
        {
            return StartDestinyResult.VipNotEnough;
        }

        StartDestinyResult result = CanStartDestiny();
        if (result != StartDestinyResult.Success)
        {
            return result;
        }

        DestinyInfo info = GetDestinyInfo(CharacterId);
        if (FightDifficult > info.Difficult)
        {
            result = StartDestinyResult.DifficultyNotPassed;
        }

        return result;
    }

    /// <summary>
    /// Unlike StartDestiny, this sends only the request and leaves the battle flag unchanged.
    /// </summary>
    public StartDestinyResult MopDestiny()
    {
        StartDestinyResult result = CanMopDestiny();
        if (result == StartDestinyResult.Success)
        {
            ReqMopDestiny();
        }

        return result;
    }

    /// <summary>
    /// Adds the power of the assist character for this mode to the chosen character's own fight
    /// ability.
    /// </summary>
    public static float GetCharacterFightAbility(int charId)
    {
        GameManager mgr = Singleton<GameManager>.Instance;
        Character character = mgr.MainPlayer.GetCharacterById(charId);
        float power = character.FightAbility;
        float assistPower = mgr.AssistCharacterMgr.GetAssistFightCharacterPower(BattleSystemType.Destiny);
        power += assistPower;

        return power;
    }

    /// <summary>
    /// Sends the combined id along with the self and gang assist choices taken from the assist
    /// manager.
    /// </summary>
    private void ReqStartDestiny()
    {
        int destinyId = GetDestinyId(_characterId, _fightDifficult);
        ReqDestinyFightMessage msg = new ReqDestinyFightMessage();
        msg.Index = destinyId;
        msg.Character = CharacterId;

        AssistCharacterMgr assistMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
        msg.SetSupportCharacterId(assistMgr.GetSelfAssistFightCharacter(BattleSystemType.Destiny));
        msg.SetSupportPlayerId(assistMgr.GetGangAssistFightCharacter(BattleSystemType.Destiny));

        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    private void ReqMopDestiny()
    {
        int destinyId = GetDestinyId(_characterId, _fightDifficult);
        ReqMopDestinyMessage msg = new ReqMopDestinyMessage();
        msg.Index = destinyId;
        msg.Character = CharacterId;

        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// Sends nothing while closed or once records are held, so repeat calls after the data has
    /// arrived are harmless.
    /// </summary>
    public void ReqDestinyInfo()
    {
        if (!IsDestinyOpen)
        {
            return;
        }
        if (_destinyInfos.Count != 0)
        {
            return;
        }

        ReqDestinyInfoMessage msg = new ReqDestinyInfoMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// Checks soul against the current cost before the remaining count. Success only means the
    /// request was sent; the new count comes back through ResDestinyUsedCount.
    /// </summary>
    public RefreshDestinyResult ReqDestinyRefresh()
    {
        if (!IsDestinyOpen)
        {
            return RefreshDestinyResult.NotOpen;
        }
        int soul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        if (soul < CurRefreshCost)
        {
            return RefreshDestinyResult.NotEnoughSoulRefresh;
        }

        if (RefreshTimesLeft == 0)
        {
            return RefreshDestinyResult.NotEnoughTimesRefresh;
        }

        ReqDestinyRefreshMessage msg = new ReqDestinyRefreshMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);

        return RefreshDestinyResult.Success;
    }
    #endregion

    #region Response
    private void ResRewardResult(Message msg)
    {
        ResRewardResultMessage resMsg = msg as ResRewardResultMessage;
		// The reward message is shared across systems, so results for other systems are ignored.
		if (resMsg.SystemType != ((int)SystemType.Destiny))
        {
            return;
        }
        _rewardItems.Clear();
        List<ItemInfo> items = resMsg.GetRewardInfo();
        for (int i = 0; i < items.Count; ++i)
        {
            ItemInfo item = items[i];
            _rewardItems.Add(item);
        }

        // Marks the reward side as done; DestinyFinished fires only if the battle has also already
        // finished.
        _isDestinyRewardConfirmed = true;
        DestinyFinished();
    }

    private void ResDestinyInfo(Message msg)
    {
        ResDestinyInfoMessage resMsg = msg as ResDestinyInfoMessage;
        // The server value is read as seconds remaining, then turned into an absolute time on the
        // TimeManager clock for Tick.
        _refreshLeftTime = (float)resMsg.NextRefreshTime;
        _nextRefreshTime = _refreshLeftTime + Singleton<TimeManager>.Instance.SystemTime;

        TimerEventMgr mgr = Singleton<TimerEventMgr>.Instance;
        // Cancelling any earlier timer first keeps only one Tick running when the info is received
        // again.
        if (_timerEvent != null)
        {
            mgr.Cancel(_timerEvent);
            _timerEvent = null;
        }
        _timerEvent = mgr.Add(0.0f, Tick, 0, 1.0f, TimeType.Unscaled);

        // Assigned last so listeners of DestinyInfoChangedEvent already see the updated refresh
        // time.
        DestinyInfos = resMsg.GetInfos();
    }

    private void ResDestinyUsedCount(Message msg)
    {
        ResDestinyUsedCountMessage resMsg = msg as ResDestinyUsedCountMessage;
        UsedRefreshTimes = resMsg.UsedCount;
    }

    private void ResStartDestiny(Message msg)
    {
        ResDestinyFightMessage resMsg = msg as ResDestinyFightMessage;
        if (resMsg.Result != 0)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("Start destiny failed, error: " + resMsg.Result);
            }
            IsInBattle = false;
            return;
        }

        DestinyFightConfig config = GetDestinyFightConfig(resMsg.Index);
        if (config == null)
        {
            IsInBattle = false;
            return;
        }
        // The battle flag follows the return value of StartBattle, so a local failure to launch
        // also releases the lock.
        IsInBattle = Singleton<GameManager>.Instance.Battle.StartBattle(BattleSystemType.Destiny, config.SceneID, _characterId, 0f, null, int.MaxValue);
    }

    /// <summary>
    /// Replaces the matching record in place without resorting; a character not already in the list
    /// is not added, but the change event still fires.
    /// </summary>
    private void ResSingleDestinyInfo(Message msg)
    {
        ResSingleDestinyInfoMessage resMsg = msg as ResSingleDestinyInfoMessage;
        DestinyInfo destinyInfo = resMsg.DestinyInfo;
        for (int i = 0; i < _destinyInfos.Count; ++i)
        {
            if (_destinyInfos[i].Character == destinyInfo.Character)
            {
                _destinyInfos[i] = destinyInfo;
                break;
            }
        }
        if (DestinyInfoChangedEvent != null)
        {
            DestinyInfoChangedEvent();
        }
    }

    private void ResMopDestiny(Message msg)
    {
        var resMsg = msg as ResMopDestinyMessage;
        if (resMsg.Result != 0)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("mop destiny failed result:{0}", resMsg.Result));
            }
            return;
        }

        // Replaces the list reference, so callers holding the old MopRewardList keep the previous
        // rewards.
        _mopRewardList = resMsg.GetDestinyMopReward();
        if (MopFinishedEvent != null)
        {
            MopFinishedEvent();
        }
    }
    #endregion

    /// <summary>
    /// Only a timeout of the fight request clears the battle flag; without this the lock set by
    /// StartDestiny would stay on with no response.
    /// </summary>
    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        if (lockMsgInfo.MsgType == typeof(ReqDestinyFightMessage))
        {
            IsInBattle = false;
        }
    }

    private void OnActivitiesChange()
    {
        UpdateRewardMultiply();
    }

    private void OnActivityChange(CampType type)
    {
        if (type == CampType.FightReward)
        {
            UpdateRewardMultiply();
        }
    }

    /// <summary>
    /// A parameter of -1 means the FightReward activity is not open, so the multiplier falls back
    /// to 1. For example, an open activity with parameter 2 sets it to 2, and the event fires only
    /// when the value changes.
    /// </summary>
    private void UpdateRewardMultiply()
    {
        int multiply = 1;
        int mulVal = Singleton<GameManager>.Instance.CampMgr.GetOpenedSystemParam(CampType.FightReward, 1);
        if (mulVal != -1)
        {
            multiply = mulVal;
        }
        if (multiply != _rewardMulitply)
        {
            _rewardMulitply = multiply;
            if (OnRewardMultiplyChangeEvent != null)
            {
                OnRewardMultiplyChangeEvent();
            }
        }
    }

    public int RewardMulitply
    {
        get { return _rewardMulitply; }
    }
}
