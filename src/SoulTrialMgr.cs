/*
 * Runs the client side of a soul trial mode. It sends trial requests to the server, applies the
 * replies to local state, and raises change events that other code listens to. The constructor
 * subscribes to protocol replies and to battle, player, activity and VIP events, and Destroy
 * removes the same handlers. Server info sets the current trial id, the global state and mop
 * eligibility, in that order. HP replies rebuild a list of fighters sorted by fight ability and
 * pick the current fighter. Starting a trial marks the manager as in battle, which locks the
 * shared battle system until a reply, a battle end or a request timeout clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoulTrialMgr : GameSystem
{
    /// <summary>
    /// Last info from the server. It is null after login until the first info reply arrives, and
    /// the mop checks and the add-count request read it without a guard.
    /// </summary>
    private SoulTrialInfo _soulTrialInfo;
    private SoulTrialOppenentInfo _soulTrialOppenentInfo;
    private int _curTrialId;
    /// <summary>
    /// While this is true, the IsInBattle setter keeps the shared battle system locked, and battle
    /// callbacks are ignored while it is false.
    /// </summary>
    private bool _isInBattle;
    private SoulTrialGlobalState _soulTrialGlobalState;
    private int _curSoulTrialCharacterId;
    private bool _isOpened;
    /// <summary>
    /// Result of the last finished battle, kept so the finished event can be raised again with the
    /// same value when new info arrives.
    /// </summary>
    private bool _isSoulTrialSuccess;
    /// <summary>
    /// Cleared when a start request goes out and set when a battle finishes; SoulTrialFinished does
    /// nothing while it is false.
    /// </summary>
    private bool _isSoulTrialFinish;
    /// <summary>
    /// Maps a player id to that player's last chosen fighter, so several accounts on one device
    /// keep separate picks. LoadLocalCache fills it, and only Save writes it to disk.
    /// </summary>
    private Dictionary<long, int> _cachedSoulTrialCharacterDict;
    private int _maxResetTimes;
    private int _usedResetTimes;
    private int _maxMopLevel;
    /// <summary>
    /// Backing field for CanMop. Only UpdateCanMopState recomputes it, and OnLogin resets it
    /// directly without raising the event.
    /// </summary>
    private bool _canMop;

    public SoulTrialMgr()
    {
        // The handlers added here must match the ones removed in Destroy. The delegate instances
        // are different objects, but they compare equal because they wrap the same method and
        // target.
        UnityNetWork networkMgr = UnityNetWork.Instance;
        Protocol protocol = networkMgr.Protocol;
        protocol.OnResSoulTrialInfoMessage += new MessageEvent.MessageDelegate(this.ResSoulTrialInfo);
        protocol.OnResStartSoulTrialMessage += new MessageEvent.MessageDelegate(this.ResStartSoulTrial);
        protocol.OnResSoulTrialHpMessage += new MessageEvent.MessageDelegate(this.ResSoulTrialHp);
        protocol.OnResRewardResultMessage += new MessageEvent.MessageDelegate(this.ResRewardResult);
        protocol.OnResSoulTrialOppenentMessage += new MessageEvent.MessageDelegate(this.ResSoulTrialOppenent);
        protocol.OnResUpdateSoulTrialHpMessage += new MessageEvent.MessageDelegate(this.ResUpdateSoulTrialHp);
        protocol.OnResMopSoulTrialMessage += new MessageEvent.MessageDelegate(this.ResMopSoulTrialMessage);
        networkMgr.OnLockMsgTimeOutEvent += new Callback<LockMsgInfo>(this.OnLockMsgTimeOut);

        GameManager gameMgr = GameManager.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += new Callback<PlayerAttributeType, int>(this.OnPlayerAttributeChanged);
        gameMgr.MainPlayer.OnCharacterInfoChangedEvent += new Callback<Character, CharacterChangedType>(this.OnCharacterInfoChanged);

        gameMgr.Battle.OnBattleFinishedEvent += new Callback<bool>(this.OnBattleFinishedEvent);
        gameMgr.Battle.OnBattleEndEvent += new Callback(OnBattleEnd);
        gameMgr.Battle.OnBattleStartEvent += new Callback<bool>(OnBattleStart);
        gameMgr.Battle.OnPlayerSpawnEvent += new Callback(OnPlayerSpawn);

        gameMgr.CampMgr.OnActivitiesChangeEvent += OnActivitiesChange;
        gameMgr.CampMgr.OnActivityChangeEvent += OnActivityChange;
        gameMgr.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
    }

    public event Callback<bool> OnSoulTrialFinishedEvent;

    public event Callback<bool> OnSoulTrialRewardEvent;

    public event Callback OnUpdateSoulTrialCountEvent;

    public event Callback OnSoulTrialGlobalStateChangedEvent;

    public event Callback OnSoulTrialIdChangedEvent;

    public event Callback OnRewardMultiplyChangeEvent;

    public event Callback OnPrepareSoulTrialEvent;

    public event Callback MopFinishedEvent;

    public event Callback MaxMopLevelChangedEvent;

    public event Callback CanMopStateChangedEvent;

    /// <summary>
    /// HP entries as sent by the server; _soulTrialCharacters is rebuilt from this list.
    /// </summary>
    private List<SoulTrialHp> _soulTrialHpList = new List<SoulTrialHp>();
    /// <summary>
    /// Fighters derived from _soulTrialHpList, sorted strongest first, and passed to battle start
    /// and battle preparation.
    /// </summary>
    private List<CharacterExtra> _soulTrialCharacters = new List<CharacterExtra>();
    private List<ItemInfo> _rewardItems = new List<ItemInfo>();
    private List<MopReward> _mopRewardList = new List<MopReward>();
    /// <summary>
    /// Divisor used by GetSoulTrialRound.
    /// </summary>
    private const int SOUL_TRIAL_BASE_ID = 20000;

    /// <summary>
    /// ReqAddSoulTrialCount compares SoulTrialInfo.Count against this value; the code here never
    /// changes it from 1.
    /// </summary>
    private int _maxSoulTrialCount = 1;
    private int _rewardMulitply = 1;

    public bool CanMop
    {
        get { return _canMop; }
        private set
        {
            if (_canMop == value) return;
            _canMop = value;
            // The event is raised only when the value actually changes, so listeners are not woken
            // by the same state repeating.
            if (CanMopStateChangedEvent != null) CanMopStateChangedEvent();
        }
    }

    public int MaxMopLevel
    {
        get
        {
            return _maxMopLevel;
        }
        private set
        {
            if (_maxMopLevel == value) return;
            _maxMopLevel = value;
            // Mop eligibility depends on this level, so it is recomputed before listeners hear
            // about the new level.
            UpdateCanMopState();
            if (MaxMopLevelChangedEvent != null) MaxMopLevelChangedEvent();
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
            if (_maxResetTimes == value) return;
            _maxResetTimes = value;
            // Both reset-count setters raise this same event, so listeners should reread
            // LeftResetTimes after either one changes.
            if (OnUpdateSoulTrialCountEvent != null) OnUpdateSoulTrialCountEvent();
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
            if (_usedResetTimes == value) return;
            _usedResetTimes = value;
            if (OnUpdateSoulTrialCountEvent != null) OnUpdateSoulTrialCountEvent();
        }
    }

    public int LeftResetTimes
    {
        get
        {
            // Example: with MaxResetTimes 3 and UsedResetTimes 1, two resets are left.
            // ReqRestartSoulTrial refuses when this is 0.
            return this.MaxResetTimes - this.UsedResetTimes;
        }
    }

    public bool IsSoulTrialOpen
    {
        get
        {
            // Only the level check in OnPlayerAttributeChanged sets this to true, and OnLogin sets
            // it back to false.
            return _isOpened;
        }
    }

    public List<CharacterExtra> SoulTrialCharacters
    {
        get
        {
            return _soulTrialCharacters;
        }
    }

    /// <summary>
    /// Linear search. It returns null when the server sent no entry for that id, and callers treat
    /// that as not enough HP.
    /// </summary>
    private SoulTrialHp GetSoulTrialHpByCharacterId(int characterId)
    {
        for (int i = 0; i < _soulTrialHpList.Count; i++)
        {
            if (_soulTrialHpList[i].CharacterId == characterId)
            {
                return _soulTrialHpList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns false for an id that is not in the list, so 0 or an unknown id counts as not used.
    /// </summary>
    private bool IsCharacterUsed(int characterId)
    {
        for (int i = 0; i < _soulTrialCharacters.Count; i++)
        {
            CharacterExtra extra = _soulTrialCharacters[i];
            if (extra.charId == characterId)
            {
                return extra.isUsed;
            }
        }

        return false;
    }

    /// <summary>
    /// Gold is GoldBase + baseLevel × PlayerLevelRatio × (AddGoldRatio × INT_TO_FLOAT_FACTOR). The
    /// settings row with id 1 is read unguarded, while an unknown trial id gives 0.
    /// </summary>
    public float GetGoldReward(int soulTrialId)
    {
        float goldReward = 0;
        ConfigManager configMgr = ConfigManager.Instance;

        SoulTrialSetting soulTrialSetting = configMgr.SoulTrialSetting.GetConfigById(1);
        SoulTrialConfig config = configMgr.SoulTrial.GetConfigById(soulTrialId);
        if (config != null)
        {
            int playerLevel = GameManager.Instance.MainPlayer.PlayerInfo.PlayerLevel;
            // The player level is clamped up to GoldLevelBase. For example, with GoldLevelBase 20,
            // level 12 uses 20 and level 35 uses 35.
            int baseLevel = Mathf.Max(playerLevel, soulTrialSetting.GoldLevelBase);
            goldReward = soulTrialSetting.GoldBase + baseLevel * soulTrialSetting.PlayerLevelRatio * (config.AddGoldRatio * Global.INT_TO_FLOAT_FACTOR);
        }

        return goldReward;
    }

    public int CurSoulTrialId
    {
        get
        {
            return _curTrialId;
        }

        set
        {
            // Public setter that raises the id-changed event only when the value changes.
            if (_curTrialId == value)
            {
                return;
            }

            _curTrialId = value;
            if (OnSoulTrialIdChangedEvent != null)
            {
                OnSoulTrialIdChangedEvent();
            }
        }
    }

    public SoulTrialGlobalState SoulTrialGlobalState
    {
        get
        {
            return _soulTrialGlobalState;
        }

        private set
        {
            if (_soulTrialGlobalState == value)
            {
                return;
            }

            _soulTrialGlobalState = value;

            if (OnSoulTrialGlobalStateChangedEvent != null)
            {
                OnSoulTrialGlobalStateChangedEvent();
            }
        }
    }

    public SoulTrialOppenentInfo SoulTrialOppenentInfo
    {
        get
        {
            return _soulTrialOppenentInfo;
        }

        // The value is stored without a change check. Receiving the first opponent while the state
        // is Initial moves the state to InTrial, and other states are left as they are.
        private set
        {
            _soulTrialOppenentInfo = value;
            if (this.SoulTrialGlobalState == SoulTrialGlobalState.Initial)
            {
                this.SoulTrialGlobalState = SoulTrialGlobalState.InTrial;
            }
        }
    }

    public SoulTrialInfo SoulTrialInfo
    {
        get
        {
            return _soulTrialInfo;
        }

        private set
        {
            // The order matters: CurSoulTrialId and the global state must be current before
            // UpdateCanMopState, which reads both. Reading Count also means the info must not be
            // null.
            _soulTrialInfo = value;
            this.UsedResetTimes = _soulTrialInfo.Count;
            this.UpdateSoulTrialId();
            this.UpdateSoulTrialGlobalState();
            this.UpdateCanMopState();
        }
    }

    public int CurSoulTrialCharacterId
    {
        get
        {
            return _curSoulTrialCharacterId;
        }

        private set
        {
            if (_curSoulTrialCharacterId == value)
            {
                return;
            }

            _curSoulTrialCharacterId = value;
            // Each change writes the new fighter into the in-memory per-player cache. It reaches
            // disk only on the next Save.
            this.CacheSoulTrialCharacter();
        }
    }

    public List<ItemInfo> RewardItems
    {
        get
        {
            return _rewardItems;
        }
    }

    public List<MopReward> MopRewardList
    {
        get { return _mopRewardList; }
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
            // Mirrored into the battle system so other battle entry points see it as locked while
            // a trial runs.
            GameManager.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    public int MaxSoulTrialCount
    {
        get
        {
            return _maxSoulTrialCount;
        }
    }

    public override void Destroy()
    {
        UnityNetWork networkMgr = UnityNetWork.Instance;
        // Each group of handlers is skipped when its singleton is already null.
        if (networkMgr != null)
        {
            Protocol protocol = networkMgr.Protocol;
            protocol.OnResSoulTrialInfoMessage -= new MessageEvent.MessageDelegate(this.ResSoulTrialInfo);
            protocol.OnResStartSoulTrialMessage -= new MessageEvent.MessageDelegate(this.ResStartSoulTrial);
            protocol.OnResSoulTrialHpMessage -= new MessageEvent.MessageDelegate(this.ResSoulTrialHp);
            protocol.OnResRewardResultMessage -= new MessageEvent.MessageDelegate(this.ResRewardResult);
            protocol.OnResSoulTrialOppenentMessage -= new MessageEvent.MessageDelegate(this.ResSoulTrialOppenent);
            protocol.OnResUpdateSoulTrialHpMessage -= new MessageEvent.MessageDelegate(this.ResUpdateSoulTrialHp);
            protocol.OnResMopSoulTrialMessage -= new MessageEvent.MessageDelegate(this.ResMopSoulTrialMessage);
            networkMgr.OnLockMsgTimeOutEvent -= new Callback<LockMsgInfo>(this.OnLockMsgTimeOut);
        }

        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= new Callback<bool>(this.OnBattleFinishedEvent);
            gameMgr.Battle.OnBattleEndEvent -= new Callback(OnBattleEnd);
            gameMgr.Battle.OnBattleStartEvent -= new Callback<bool>(OnBattleStart);
            gameMgr.Battle.OnPlayerSpawnEvent -= new Callback(OnPlayerSpawn);

            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= new Callback<PlayerAttributeType, int>(this.OnPlayerAttributeChanged);
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= new Callback<Character, CharacterChangedType>(this.OnCharacterInfoChanged);

            gameMgr.CampMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
            gameMgr.CampMgr.OnActivityChangeEvent -= OnActivityChange;
            gameMgr.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
        }
    }

    public override void Init()
    {
        this.LoadLocalCache();
    }

    public override void OnLogin(bool isInit)
    {
        // Runs only on the initial login. It writes backing fields directly, so no change events
        // fire and CanMop is not recomputed. The reset limits, mop level, opponent and character
        // cache are kept.
        if (false == isInit) return;
        _soulTrialInfo = null;
        _soulTrialGlobalState = SoulTrialGlobalState.Invalid;
        _canMop = false;
        _curTrialId = 0;
        _usedResetTimes = 0;
        _soulTrialHpList.Clear();
        _rewardItems.Clear();
        _soulTrialCharacters.Clear();
        _mopRewardList.Clear();
        _isOpened = false;
    }

    public override void OnStart(bool isInit)
    {
        if (false == isInit) return;
        // Setting IsInBattle to false also unlocks the battle system. The fake Level event then
        // evaluates the open state for the current level right away, without waiting for a level
        // change.
        IsInBattle = false;
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
        if (this.IsSoulTrialOpen)
        {
            this.InitSoulTrialCharacterId();
        }
    }

    private void InitSoulTrialCharacterId()
    {
        // Three cases apply. If no cached id exists (0), or the cached fighter has 0 HP, the
        // strongest unused fighter is picked. Otherwise the cached id is kept, which includes an
        // id with no HP entry, because IsCharacterUsed returns false for it.
        int cachedSoulTrialCharacter = this.GetCachedSoulTrialCharacter();
        if (cachedSoulTrialCharacter == 0)
        {
            this.CurSoulTrialCharacterId = this.GetNewSoulTrialCharacter();
        }
        else if (this.IsCharacterUsed(cachedSoulTrialCharacter))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Cached character {0} is invalid!", cachedSoulTrialCharacter));
            }
            this.CurSoulTrialCharacterId = this.GetNewSoulTrialCharacter();
        }
        else
        {
            this.CurSoulTrialCharacterId = cachedSoulTrialCharacter;
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        if (type != PlayerAttributeType.Level)
        {
            return;
        }

        // The open flag only ever goes from false to true. Once the mode is open, later level
        // events skip the config lookup.
        if (false == _isOpened)
        {
            SoulTrialSetting soulTrialSetting = GetSoultrialSetting();
            GameManager gameMgr = GameManager.Instance;
            int playerLevel = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;
            this._isOpened = playerLevel >= soulTrialSetting.NeedPlayerLevel;
            if (_isOpened)
            {
                gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Soultrial, true, 0);
            }
        }
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        // A newly unlocked character gets an HP entry of 10000, so it is not marked as used. It
        // becomes the current fighter when there is none or when the current fighter is used up.
        if (changeType == CharacterChangedType.Unlock)
        {
            SoulTrialHp soualTrialHp = new SoulTrialHp();
            soualTrialHp.CharacterId = character.Info.CharId;
            soualTrialHp.CharacterHp = 10000;
            _soulTrialHpList.Add(soualTrialHp);
            this.UpdateSoulTrialCharacters();

            if (this.CurSoulTrialCharacterId == 0 || this.IsCharacterUsed(this.CurSoulTrialCharacterId))
            {
                this.CurSoulTrialCharacterId = soualTrialHp.CharacterId;
            }
        }
    }

    private void UpdateSoulTrialCharacters()
    {
        // The list is cleared and rebuilt each time, so entries always reflect the latest HP list.
        _soulTrialCharacters.Clear();

        // The fields of this local are assigned before its first use, so CharacterExtra must be a
        // value type. Each Add therefore stores a separate copy.
        CharacterExtra extra;

        MainPlayer mainPlayer = GameManager.Instance.MainPlayer;

        int hpCount = _soulTrialHpList.Count;
        for (int i = 0; i < hpCount; i++)
        {
            SoulTrialHp hp = _soulTrialHpList[i];
            Character character = mainPlayer.FindCharacterById(hp.CharacterId);
            // HP entries whose character the player does not have are left out of the fighter
            // list.
            if (character != null)
            {
                extra.charId = hp.CharacterId;
                // A fighter counts as used only when its HP is exactly 0. The stored integer HP is
                // scaled by INT_TO_FLOAT_FACTOR for display.
                extra.isUsed = hp.CharacterHp == 0;
                extra.hp = hp.CharacterHp * Global.INT_TO_FLOAT_FACTOR;
                extra.state = CharacterExtraState.None;

                _soulTrialCharacters.Add(extra);
            }
        }
        _soulTrialCharacters.Sort(SortCharacter);
    }

    private static int SortCharacter(CharacterExtra a, CharacterExtra b)
    {
        MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
        Character character1 = mainPlayer.GetCharacterById(a.charId);
        Character character2 = mainPlayer.GetCharacterById(b.charId);
        // Compares b to a, which sorts in descending order. For example, abilities 500 and 800
        // sort as 800 first.
        return character2.FightAbility.CompareTo(character1.FightAbility);
    }

    private void OnBattleStart(bool bSuccess)
    {
        // Acts only on battles this manager started. A failed start drops IsInBattle, which also
        // releases the battle lock.
        if (false == this.IsInBattle)
            return;
        this.IsInBattle = bSuccess;
    }

    private void OnBattleEnd()
    {
        if (false == this.IsInBattle)
            return;
        this.IsInBattle = false;
    }

    private void OnBattleFinishedEvent(bool isSuccess)
    {
        // Ignores battles that were not started by a soul trial, and any battle while the mode is
        // closed.
        if ((this.IsSoulTrialOpen == false) || (this.IsInBattle == false))
        {
            return;
        }

        _isSoulTrialSuccess = isSuccess;
        _isSoulTrialFinish = true;
        this.SoulTrialFinished();
    }

    private void SoulTrialFinished()
    {
        if (_isSoulTrialFinish == false)
        {
            return;
        }

        if (OnSoulTrialFinishedEvent != null)
        {
            OnSoulTrialFinishedEvent(_isSoulTrialSuccess);
        }
    }

    /// <summary>
    /// Handles a fighter switch during a battle. When the battle's current fighter differs, that
    /// fighter is recorded and the battle is prepared again. If it is the same fighter, nothing
    /// repeats.
    /// </summary>
    private void OnPlayerSpawn()
    {
        if (!this.IsInBattle)
        {
            return;
        }

        GameManager gameMgr = GameManager.Instance;

        int newCharacterId = gameMgr.Battle.CurFightCharacter;

        if (newCharacterId == this.CurSoulTrialCharacterId)
        {
            return;
        }

        this.CurSoulTrialCharacterId = newCharacterId;
        this.PrepareSoulTrial();
    }

    public void PrepareSoulTrial()
    {
       // Reads SoulTrialOppenentInfo without a guard, so an opponent reply must have arrived
       // first.
       GameManager.Instance.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.SoulTrial, this.CurSoulTrialCharacterId, this.SoulTrialOppenentInfo.CharacterId, 
            this.SoulTrialOppenentInfo.StageLevel, this.SoulTrialOppenentInfo.GrowthLevel,this.SoulTrialOppenentInfo.Fighting,this.SoulTrialOppenentInfo.PlayerLevel,
            this.SoulTrialCharacters,false);

        if (this.OnPrepareSoulTrialEvent != null)
        {
            OnPrepareSoulTrialEvent();
        }

    }

    private void UpdateSoulTrialId()
    {
        // While Reward is 0, the id stays on MaxId; otherwise GetSoulTrialId picks the next one.
        // Example: MaxId 20105 with Reward 0 gives 20105, and with Reward 1 gives 20106 unless
        // 20105 is the final id.
        if (_soulTrialInfo.MaxId > 0 && _soulTrialInfo.Reward == 0)
        {
            CurSoulTrialId = _soulTrialInfo.MaxId;
        }
        else
        {
            CurSoulTrialId = GetSoulTrialId(_soulTrialInfo);
        }
    }

    private void UpdateSoulTrialGlobalState()
    {
        // MaxId 0 means no trial has been recorded yet, so the state is Initial. An opponent reply
        // later moves it to InTrial.
        if (_soulTrialInfo.MaxId == 0)
        {
            this.SoulTrialGlobalState = SoulTrialGlobalState.Initial;
            return;
        }

        SoulTrialConfig finalConfig = ConfigManager.Instance.SoulTrial.GetFinalSoulTrialConfig();
        // PassAll requires both the final config id and Reward 1. The final id with Reward 0 stays
        // InTrial.
        bool isPassAll = _soulTrialInfo.MaxId == finalConfig.Id && _soulTrialInfo.Reward == 1;
        if (isPassAll)
        {
            this.SoulTrialGlobalState = SoulTrialGlobalState.PassAll;
        }
        else
        {
            this.SoulTrialGlobalState = SoulTrialGlobalState.InTrial;
        }
    }

    private void UpdateCanMopState()
    {
        // All four conditions must hold. Example: Moped 0, MaxMopLevel 10, CurSoulTrialId 20105
        // (level 5) and a state other than PassAll give true. A level of 11, or any earlier mop,
        // gives false.
        this.CanMop = _soulTrialInfo != null && _soulTrialInfo.Moped == 0 && this.MaxMopLevel >= GetSoulTrialLevelId(this.CurSoulTrialId) && this.SoulTrialGlobalState != SoulTrialGlobalState.PassAll;
    }

    public static SoulTrialConfig GetSoulTrialConfig(int id)
    {
        ConfigManager configMgr = ConfigManager.Instance;
        return configMgr.SoulTrial.GetConfigById(id);
    }

    public static SoulTrialSetting GetSoultrialSetting()
    {
        ConfigManager configMgr = ConfigManager.Instance;
        return configMgr.SoulTrialSetting.GetConfigById(1);
    }

    /// <summary>
    /// Example: MaxId 0 gives the setting's FirstLevel, the final id stays the same, and any other
    /// id gives MaxId + 1.
    /// </summary>
    public static int GetSoulTrialId(SoulTrialInfo info)
    {
        int lastId = ConfigManager.Instance.SoulTrial.GetFinalSoulTrialConfig().Id;
        int id = 0;
        int trialId = info.MaxId;
        if (trialId == 0)
        {
            id = GetSoultrialSetting().FirstLevel;
        }
        else if (trialId == lastId)
        {
            id = trialId;
        }
        else
        {
            id = trialId + 1;
        }
        return id;
    }

    public static int GetSoulTrialRound(int soulTrialId)
    {
        // Example: 20105 % 20000 = 105.
        return soulTrialId % SOUL_TRIAL_BASE_ID;
    }

    public static int GetSoulTrialLevelId(int soulTrialId)
    {
        // Uses the last two digits. For example, 20105 gives 5, which the mop checks compare with
        // MaxMopLevel.
        return soulTrialId % 100;
    }

    private static int SortReward(ItemInfo a, ItemInfo b)
    {
        // Sorts in ascending order of ItemId.
        return a.ItemId < b.ItemId ? -1 : 1;
    }

    private void ResRewardResult(Message msg)
    {
        ResRewardResultMessage message = msg as ResRewardResultMessage;
        // Reward replies for other systems use the same message, so they are filtered out by
        // SystemType.
        if (message.SystemType != (int)SystemType.Soultrial)
        {
            return;
        }

        // The field is replaced with a new list, so any caller still holding the old RewardItems
        // list keeps the old contents.
        _rewardItems = message.GetRewardInfo();
        _rewardItems.Sort(SortReward);

        if (OnSoulTrialRewardEvent != null)
        {
            OnSoulTrialRewardEvent(true);
        }
    }

    private void ResSoulTrialHp(Message msg)
    {
        ResSoulTrialHpMessage message = msg as ResSoulTrialHpMessage;
        // Replaces the whole HP list, then rebuilds the fighters. A fighter is chosen only once
        // the mode is open.
        _soulTrialHpList = message.GetSoulTrialHp();
        this.UpdateSoulTrialCharacters();
        if (this.IsSoulTrialOpen)
        {
            this.InitSoulTrialCharacterId();
        }
    }

    private void ResUpdateSoulTrialHp(Message msg)
    {
        ResUpdateSoulTrialHpMessage message = msg as ResUpdateSoulTrialHpMessage;
        // Partial update: each incoming entry replaces the entry with the same character id. Ids
        // that are not already in the list are not added.
        List<SoulTrialHp> hpList = message.GetSoulTrialHp();
        int hpCount = hpList.Count;
        for (int i = 0; i < hpCount; i++)
        {
            SoulTrialHp hp = hpList[i];

            int serverHpCount = _soulTrialHpList.Count;
            for (int j = 0; j < serverHpCount; j++)
            {
                SoulTrialHp serverHp = _soulTrialHpList[j];
                if (serverHp.CharacterId == hp.CharacterId)
                {
                    _soulTrialHpList[j] = hp;
                    break;
                }
            }
        }

        this.UpdateSoulTrialCharacters();

        // If the current fighter is now used up, the strongest unused fighter takes over, or 0 if
        // none is left.
        if (this.IsCharacterUsed(this.CurSoulTrialCharacterId))
        {
            this.CurSoulTrialCharacterId = this.GetNewSoulTrialCharacter();
        }
    }

    private int GetNewSoulTrialCharacter()
    {
        // Re-sorts so the first unused entry is the strongest one. It returns 0 when the list is
        // empty or every fighter has 0 HP.
        _soulTrialCharacters.Sort(SortCharacter);

        int count = _soulTrialCharacters.Count;
        for (int i = 0; i < count; i++)
        {
            CharacterExtra extra = _soulTrialCharacters[i];
            if (extra.isUsed == false)
            {
                return extra.charId;
            }
        }

        return 0;
    }

    private void ResSoulTrialInfo(Message msg)
    {
        ResSoulTrialInfoMessage message = msg as ResSoulTrialInfoMessage;
        // The setter first sets the id through UpdateSoulTrialId, and the next line then sets it
        // from GetSoulTrialId. Example: MaxId 20105 with Reward 0 first gives 20105, then ends at
        // 20106.
        this.SoulTrialInfo = message.SoulTrialInfo;
        this.CurSoulTrialId = SoulTrialMgr.GetSoulTrialId(this.SoulTrialInfo);
        if (this.IsInBattle)
        {
            // Raises the finished event again only if a battle has finished since the last start
            // request.
            this.SoulTrialFinished();
        }
    }

    private void ResSoulTrialOppenent(Message msg)
    {
        ResSoulTrialOppenentMessage message = msg as ResSoulTrialOppenentMessage;
        this.SoulTrialOppenentInfo = message.SoulTrialOppenent;
    }

    private void ResStartSoulTrial(Message msg)
    {
        ResStartSoulTrialMessage message = msg as ResStartSoulTrialMessage;

        // A Success of 0 means the start was accepted. IsInBattle then takes StartBattle's return
        // value, so a battle that fails to start releases the lock.
        if (message.Success == 0)
        {
            GameManager gameMgr = GameManager.Instance;
            this.IsInBattle = gameMgr.Battle.StartBattle(BattleSystemType.SoulTrial, message.TrialId, this.CurSoulTrialCharacterId, 0f, this.SoulTrialCharacters, int.MaxValue);
        }
        else
        {
            this.IsInBattle = false;
        }
    }

    private void ResMopSoulTrialMessage(Message msg)
    {
        ResMopSoulTrialMessage resMop = msg as ResMopSoulTrialMessage;

        // A nonzero Result leaves the mop reward list unchanged and raises no event.
        if (resMop.Result != 0)
        {
            if (Global.DEBUG) Debug.LogWarning(string.Format("mopSoulTrial failed:{0}", resMop.Result));
            return;
        }

        this._mopRewardList = resMop.GetSoulTrialMopReward();
        if (this.MopFinishedEvent != null)
        {
            MopFinishedEvent();
        }
    }

    private void ReqMopSoulTrial()
    {
        ReqMopSoulTrialMessage req = new ReqMopSoulTrialMessage();
        UnityNetWork.Instance.SendMessage(req, false);
    }

    /// <summary>
    /// Returns true once the request is sent, not when the count is granted. The checks require the
    /// mode to be open, Count below _maxSoulTrialCount, and at least AddCountCost soul.
    /// </summary>
    public bool ReqAddSoulTrialCount()
    {
        if (!IsSoulTrialOpen) return false;
        // Reads _soulTrialInfo without a guard, so an info reply must have arrived first.
        if (this._soulTrialInfo.Count >= this._maxSoulTrialCount) return false;
        if (GameManager.Instance.MainPlayer.PlayerInfo.Soul < GetSoultrialSetting().AddCountCost) return false;
        ReqAddSoulTrialCountMessage req = new ReqAddSoulTrialCountMessage();

        UnityNetWork.Instance.SendMessage(req, false);
        return true;
    }

    /// <summary>
    /// The shared battle lock is checked before this manager's own flag, which also covers battles
    /// started by other systems. Success means only that the request was sent; the battle starts in
    /// ResStartSoulTrial.
    /// </summary>
    public SoulTrialFailType StartSoulTrial(int characterId)
    {
        if (this.IsSoulTrialOpen == false)
        {
            return SoulTrialFailType.Invalid;
        }

        if (GameManager.Instance.Battle.IsBattleLocked)
        {
            return SoulTrialFailType.InSoulTrial;
        }

        if (this.IsInBattle)
        {
            return SoulTrialFailType.InSoulTrial;
        }

        SoulTrialHp hp = this.GetSoulTrialHpByCharacterId(characterId);
        if (hp == null || hp.CharacterHp <= 0)
        {
            return SoulTrialFailType.HpNotEnough;
        }

        this.CurSoulTrialCharacterId = characterId;

        this.ReqStartSoulTrial();

        return SoulTrialFailType.Success;
    }

    /// <summary>
    /// Runs the same checks as StartSoulTrial but sends nothing and leaves the current fighter
    /// unchanged.
    /// </summary>
    public SoulTrialFailType CheckFightCharacerId(int charId)
    {
        if (this.IsSoulTrialOpen == false)
        {
            return SoulTrialFailType.Invalid;
        }

        if (GameManager.Instance.Battle.IsBattleLocked)
        {
            return SoulTrialFailType.InSoulTrial;
        }

        if (this.IsInBattle)
        {
            return SoulTrialFailType.InSoulTrial;
        }

        SoulTrialHp hp = this.GetSoulTrialHpByCharacterId(charId);
        if (hp == null || hp.CharacterHp <= 0)
        {
            return SoulTrialFailType.HpNotEnough;
        }

        return SoulTrialFailType.Success;
    }

    private void ReqStartSoulTrial()
    {
        // IsInBattle is set before sending, so a second start is rejected and the battle lock is
        // held until the reply or a timeout.
        this.IsInBattle = true;
        _isSoulTrialFinish = false;

        ReqStartSoulTrialMessage reqStartSoulTrialMessage = new ReqStartSoulTrialMessage();

        Debug.LogWarning("=====ReqStartSoulTrial : " + this._curTrialId);
        // Emptied so RewardItems stays empty until the next reward reply for this run.
        _rewardItems.Clear();

        reqStartSoulTrialMessage.TrialId = this._curTrialId;
        reqStartSoulTrialMessage.CharacterId = this.CurSoulTrialCharacterId;
        UnityNetWork.Instance.SendMessage(reqStartSoulTrialMessage, false);
    }

    public void ReqRestartSoulTrial()
    {
        if (this.IsSoulTrialOpen == false)
        {
            return;
        }

        // A count of 0 stops the request here; the server reply is not handled in this class.
        if (LeftResetTimes == 0)
        {
            return;
        }

        ReqRestartSoulTrialMessage reqRestartSoulTrialMessage = new ReqRestartSoulTrialMessage();

        UnityNetWork.Instance.SendMessage(reqRestartSoulTrialMessage, false);
    }

    /// <summary>
    /// Returns true once the request is sent. The outcome arrives through ResRewardResult, or
    /// through a false reward event on timeout.
    /// </summary>
    public bool ReqRewardSoulTrial()
    {
        if (this.IsSoulTrialOpen == false)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ReqRewardSoulTrial SoulTrial is not Open!");
            }

            return false;
        }

        ReqRewardSoulTrialMessage reqRewardSoulTrialMessage = new ReqRewardSoulTrialMessage();

        UnityNetWork.Instance.SendMessage(reqRewardSoulTrialMessage, false);

        return true;
    }

    public void ReqGetSoulTrialOppenent()
    {
        if (this.IsSoulTrialOpen == false)
        {
            return;
        }

        ReqGetSoulTrialOppenentMessage req = new ReqGetSoulTrialOppenentMessage();

        UnityNetWork.Instance.SendMessage(req, false);
    }

    /// <summary>
    /// A timed-out start request releases the battle lock. A timed-out reward request raises the
    /// reward event with false.
    /// </summary>
    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        if (lockMsgInfo.MsgType == typeof(ReqStartSoulTrialMessage))
        {
            IsInBattle = false;
        }
        else if (lockMsgInfo.MsgType == typeof(ReqRewardSoulTrialMessage))
        {
            if (OnSoulTrialRewardEvent != null)
            {
                OnSoulTrialRewardEvent(false);
            }
        }
    }

    /// <summary>
    /// Checks run in order. Example: MaxMopLevel 0 returns VipNotEnough even if a mop was already
    /// done this round, and Moped is only checked after the level and PassAll tests pass.
    /// </summary>
    public MopSoulTrialResult CanMopSoulTrial()
    {
        if (this.MaxMopLevel == 0)
        {
            return MopSoulTrialResult.VipNotEnough;
        }
        if (GetSoulTrialLevelId(this.CurSoulTrialId) > this.MaxMopLevel || this.SoulTrialGlobalState == SoulTrialGlobalState.PassAll)
        {
            return MopSoulTrialResult.PassedMaxMopSoulTrialLevel;
        }
        if (_soulTrialInfo.Moped == 1)
        {
            return MopSoulTrialResult.AlreadyMopInThisRound;
        }
        return MopSoulTrialResult.Success;
    }

    public MopSoulTrialResult MopSoulTrial()
    {
        MopSoulTrialResult result = CanMopSoulTrial();

        if (result == MopSoulTrialResult.Success)
        {
            this.ReqMopSoulTrial();
        }

        return result;
    }

    private void LoadLocalCache()
    {
        // A missing or empty file gives an empty dictionary. Otherwise the dictionary is filled
        // from the JSON map of player id to fighter id.
        string json = ResourceManager.LoadTextFile("Cache/SoulTrialCache", ".txt");
        if (string.IsNullOrEmpty(json))
        {
            this._cachedSoulTrialCharacterDict = new Dictionary<long, int>();
        }
        else
        {
            this._cachedSoulTrialCharacterDict =
                Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<long, int>>(json);
        }
    }

    private void CacheSoulTrialCharacter()
    {
        // Nothing is cached while there is no player info.
        PlayerBaseInfo playerInfo = GameManager.Instance.MainPlayer.PlayerInfo;
        if (playerInfo == null)
        {
            return;
        }

        long playerId = playerInfo.PlayerId;
        if (this._cachedSoulTrialCharacterDict.ContainsKey(playerId))
        {
            this._cachedSoulTrialCharacterDict[playerId] = this.CurSoulTrialCharacterId;
        }
        else
        {
            this._cachedSoulTrialCharacterDict.Add(playerId, this.CurSoulTrialCharacterId);
        }
    }

    public override void Save()
    {
        // Save is skipped when the cache was never loaded, so an empty file is not written before
        // Init.
        if (this._cachedSoulTrialCharacterDict == null)
        {
            return;
        }
        string json = Newtonsoft.Json.JsonConvert.SerializeObject(this._cachedSoulTrialCharacterDict,
            Newtonsoft.Json.Formatting.None);
        ResourceManager.SaveTextFile("Cache/SoulTrialCache", json, ".txt");
    }

    private int GetCachedSoulTrialCharacter()
    {
        long playerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;

        int characterId = 0;
        // TryGetValue leaves 0 when the player has no entry, which InitSoulTrialCharacterId treats
        // as no cached pick.
        this._cachedSoulTrialCharacterDict.TryGetValue(playerId, out characterId);
        return characterId;
    }


    public bool IsAllCharacterhHPZero()
    {
        // Returns true for an empty fighter list.
        bool isAllZero = true;
        int count = this._soulTrialCharacters.Count;
        for (int i = 0; i < count; i++)
        {
            SoulTrialHp hp = this.GetSoulTrialHpByCharacterId(this._soulTrialCharacters[i].charId);

            if (hp.CharacterHp > 0)
            {
                isAllZero = false;

                break;

            }
        }
        return isAllZero;
    }

    private void OnActivitiesChange()
    {
        this.UpdateRewardMultiply();
    }

    private void OnVipPrivilegeChange()
    {
        // Both VIP-driven limits are recomputed on any privilege change. Each setter raises its
        // event only when the value differs.
        VipMgr vipMgr = GameManager.Instance.VipMgr;

        //客户端已经含了免费次数，需要+1
        var vipCounts = vipMgr.GetVipInfo(PrivilegeID.SoulTrialResetTimes);
        this.MaxResetTimes = vipCounts.GetFunctionValue() + 1;

        var maxCounts = vipMgr.GetVipInfo(PrivilegeID.MaxMopSoulTrialLevel);
        // The MaxMopLevel setter also recomputes CanMop.
        this.MaxMopLevel = maxCounts.GetFunctionValue();
    }

    private void OnActivityChange(CampType type)
    {
        if (type == CampType.FightReward)
        {
            UpdateRewardMultiply();
        }
    }
    //更新倍数
    private void UpdateRewardMultiply()
    {
        int _mulitply = 1;
        // A value of -1 means the FightReward activity gives no parameter, so the multiplier falls
        // back to 1. Example: 2 sets the multiplier to 2 and raises the event once; a later -1
        // returns it to 1.
        int _p2 = GameManager.Instance.CampMgr.GetOpenedSystemParam(CampType.FightReward, 2);
        if (_p2 != -1) _mulitply = _p2;
        if (_mulitply != _rewardMulitply)
        {
            _rewardMulitply = _mulitply;
            if (this.OnRewardMultiplyChangeEvent != null)
            {
                OnRewardMultiplyChangeEvent();
            }
        }
    }

    public int RewardMulitply
    { get { return _rewardMulitply; } }

}
