/*
 * Keeps the player's soul press state on the client. That state is a combined id encoding stage
 * and star, whether the system is unlocked by player level, a countdown effect that matters only
 * at stage 1, the attribute bonus derived from these, and whether an upgrade is currently
 * affordable. The constructor hooks the server replies, and Init hooks player, character and item
 * events and loads a per-player display-stage cache. An info reply sets the id and countdown, then
 * recomputes attributes, upgrade eligibility and unlock state. UpgradeSoulPress checks locally
 * before sending a request, the upgrade reply steps the id forward, and Save writes the
 * display-stage cache back to a text file.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoulPressMgr : GameSystem
{
    bool _isSystemOpen;

    /// <summary>
    /// Zero means no info reply has arrived yet; the CurSoulPressId getter falls back to the first
    /// config id in that case.
    /// </summary>
    int _curSoulPressId;
    /// <summary>
    /// Seconds of the stage 1 effect still remaining, recomputed each Tick from _effectEndTime
    /// rather than decremented, so tick jitter does not accumulate.
    /// </summary>
    float _effectLeftTime;
    /// <summary>
    /// Absolute end moment on the TimeManager.SystemTime clock, set when an info reply starts the
    /// countdown.
    /// </summary>
    float _effectEndTime;
    /// <summary>
    /// Exists only while a stage 1 countdown runs; cancelled when time reaches zero, when the stage
    /// rises above 1, on each new info reply and in Destroy.
    /// </summary>
    TimerEvent _timer;

    bool _canUpgrade;

    int _showStage;

    /// <summary>
    /// Player id to chosen display stage, so several accounts on one device each keep their own
    /// choice.
    /// </summary>
    Dictionary<long, int> _cachedShowStageDict;

    /// <summary>
    /// One instance for the object's lifetime; UpdateEffect mutates it with Clear and Set, so
    /// anyone holding the Attributes reference sees the new values.
    /// </summary>
    CharacterAttributesMin _attributes = new CharacterAttributesMin();

    // 关联道具
    List<int> _relationItemList = new List<int>();

    /// <summary>
    /// Raised by UpdateEffect after the attribute bonus is recomputed, including when it has just
    /// been cleared.
    /// </summary>
    public event Callback AttributesChangedEvent;

    public event Callback EffectStageEchangedEvent;
    public event Callback OnSoulPressInfoEvent;

    public event Callback<SoulPressChangeType> OnSoulPressChangeEvent;
    public event Callback OnSoulPressCDTimeEvent;
    public event Callback CanUpgradeStateChangedEvent;

    /// <summary>
    /// True while the system is locked, or at stage 1 once the countdown is finished; above stage 1
    /// the effect never lapses.
    /// </summary>
    public bool IsLoseEfficacy
    {
        get
        {
            if (_isSystemOpen == false)
            {
                return true;
            }
            return _effectLeftTime == 0.0f && CurStage == 1;
        }
    }
    void UpdateEffectStage()
    {
        if (EffectStageEchangedEvent != null)
        {
            EffectStageEchangedEvent();
        }
    }

    public bool IsSystemUnlock
    {
        get
        {
            return _isSystemOpen;
        }
    }

    // 界面显示层
    public int ShowStage
    {
        get
        {
            return _showStage;
        }
        // Ignores repeats and stages outside 1..CurStage, so a stale cached stage cannot be shown;
        // an accepted value is also written to the in-memory per-player cache.
        set
        {
            if (_showStage == value)
            {
                return;
            }
            if (!IsValidStage(value))
            {
                return;
            }
            _showStage = value;
            CacheShowStage();
        }
    }

    /// <summary>
    /// With CurStage 3, only 1, 2 and 3 pass.
    /// </summary>
    bool IsValidStage(int stage)
    {
        return stage > 0 && stage <= CurStage;
    }

    public float EffectLeftTime
    {
        get
        {
            return _effectLeftTime;
        }
    }

    public bool CanUpgrade
    {
        get
        {
            return _canUpgrade;
        }
        // Raises CanUpgradeStateChangedEvent only on a real change, so repeated rechecks do not
        // spam listeners.
        private set
        {
            if (_canUpgrade == value)
            {
                return;
            }
            _canUpgrade = value;
            if (CanUpgradeStateChangedEvent != null)
            {
                CanUpgradeStateChangedEvent();
            }
        }
    }

    public bool IsMaxLevel
    {
        get
        {
            return Singleton<ConfigManager>.Instance.SoulPressConfig.IsLast(CurSoulPressId);
        }
    }


    public int CurSoulPressId
    {
        get
        {
            // Before the first info reply this returns the first config id instead of 0, so stage
            // and star lookups still resolve to a real level.
            if (_curSoulPressId == 0)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("_curSoulPressId not init");
                }
                return Singleton<ConfigManager>.Instance.SoulPressConfig.FirstId;
            }
            return _curSoulPressId;
        }
        private set
        {
            if (_curSoulPressId == value)
            {
                return;
            }
            _curSoulPressId = value;

            // The item list is rebuilt for the new level so OnItemInfoChanged reacts only to items
            // this level's upgrade consumes.
            _relationItemList.Clear();
            SoulSuppressConfig ssc = GetSoulSuppressConfig(_curSoulPressId);
            ItemNeed[] items = ssc.NeedItem;
            for (int i = 0; i < items.Length; ++i)
            {
                _relationItemList.Add(items[i].id);
            }
        }
    }
    /// <summary>
    /// Example: id 305 gives stage 3 and star 5.
    /// </summary>
    public int CurStage { get { return GetSoulPressStage(CurSoulPressId); } }
    public int CurStar { get { return GetSoulPressStar(CurSoulPressId); } }
    /// <summary>
    /// Walks ids upward from the current one until a config is missing, then takes the star of the
    /// last id that existed. Example: at 302 with configs 303 and 304 but no 305, the result is 4.
    /// This relies on stars within a stage having consecutive ids.
    /// </summary>
    public int CurStageMaxStar
    {
        get
        {
            int curStageMaxStar = 0;
            int id = CurSoulPressId;
            while (true)
            {
                id++;
                SoulSuppressConfig ssc = FindSoulSuppressConfig(id);
                if (ssc == null)
                {
                    curStageMaxStar = GetSoulPressStar(id - 1);
                    break;
                }
            }
            return curStageMaxStar;
        }
    }

    public bool IsCurMaxStar
    {
        get
        {
            // True when the next consecutive id has no config, meaning the current star is the top
            // of its stage.
            return FindSoulSuppressConfig(CurSoulPressId + 1) == null;
        }
    }

    public CharacterAttributesMin Attributes
    {
        get
        {
            return _attributes;
        }
    }

    public CharacterAttributesMin NextAttributes
    {
        get
        {
            // At the last level GetNextLevelSoulPressConfig returns the current config, so this
            // then equals the current bonus.
            SoulSuppressConfig nextSSC = GetNextLevelSoulPressConfig(CurSoulPressId);
            return nextSSC.Attributes;
        }
    }

    public SoulPressMgr()
    {
        // Subscriptions are made at construction and removed in Destroy.
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResSoulPressInfoMessage += OnResSoulPressInfoMsg;
        protocol.OnResSoulPressUpgradeMessage += OnResSoulPressUpgradeMsg;
    }

    public override void Destroy()
    {
        // Each singleton is checked for null before unsubscribing, and the timer is cancelled so
        // Tick stops running.
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResSoulPressInfoMessage -= OnResSoulPressInfoMsg;
            protocol.OnResSoulPressUpgradeMessage -= OnResSoulPressUpgradeMsg;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    public override void Init()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
        // Must run before ShowStage is set or GetCachedShowStage is called, since both dereference
        // _cachedShowStageDict.
        LoadLocalCache();
    }

    public override void OnStart(bool isInit)
    {
        if (isInit)
        {
            UpdateSystemOpen();
        }
    }

    /// <summary>
    /// Fields are reset directly rather than through setters, so no change events fire during
    /// login.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (isInit)
        {
            _isSystemOpen = false;
            _canUpgrade = false;
            _curSoulPressId = 0;
            _attributes.Clear();
        }
    }

    void OnItemInfoChanged(ItemInfo itemInfo, int count)
    {
        // Only items required by the current level's upgrade can change eligibility.
        if (!_relationItemList.Contains(itemInfo.ItemId))
        {
            return;
        }
        UpdateUpgadeNotice();
    }

    void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Once open, level changes are irrelevant; before that, only PlayerLevel changes trigger
        // the open check.
        if (_isSystemOpen)
        {
            return;
        }
        if (type == PlayerAttributeType.PlayerLevel)
        {
            UpdateSystemOpen();
        }
    }

    void UpdateSystemOpen()
    {
        if (IsMeetOpenLevel())
        {
            UpdateUnlockState();
        }
    }

    /// <summary>
    /// Marks the system open unconditionally and registers the unlock with SystemUnLockMgr; called
    /// from the level check and from every info reply.
    /// </summary>
    void UpdateUnlockState()
    {
        _isSystemOpen = true;
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.SoulPress, true, 0);
        UpdateUpgadeNotice();
    }

    bool IsMeetOpenLevel()
    {
        // Setting row 1 holds the player level needed to open the system.
        SoulSuppressSetting sss = Singleton<ConfigManager>.Instance.SoulPressSetting.GetConfigById(1);
        int needLevel = sss.NeedLevel;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        return gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= needLevel;
    }

    void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        if (_isSystemOpen == false)
        {
            return;
        }
        // Stage-ups and unlocks can raise the total character stage that CanUpgradeSoulPress
        // compares against UpLevelNum.
        if (changeType == CharacterChangedType.StageUp || changeType == CharacterChangedType.Unlock)
        {
            UpdateUpgadeNotice();
        }
    }

    void UpdateUpgadeNotice()
    {
        CanUpgrade = CanUpgradeSoulPress() == SoulPressUpResult.Success;
    }

    /// <summary>
    /// At the last level this returns the current config. Otherwise it tries id + 1, and if that is
    /// missing (the stage's top star), it jumps to star 0 of the next stage. Example: 305 with no
    /// 306 gives stage 4 and id 400. The fallback stage is taken from CurSoulPressId, not from the
    /// argument.
    /// </summary>
    SoulSuppressConfig GetNextLevelSoulPressConfig(int soulPressId)
    {
        bool isLast = Singleton<ConfigManager>.Instance.SoulPressConfig.IsLast(soulPressId);
        int nextId = isLast ? soulPressId : (soulPressId + 1);
        SoulSuppressConfig ssc = FindSoulSuppressConfig(nextId);
        if (ssc == null)
        {
            int nextStage = GetSoulPressStage(CurSoulPressId) + 1;
            int nextSoulPressId = GetSoulPressId(nextStage, 0);
            ssc = GetSoulSuppressConfig(nextSoulPressId);
        }
        return ssc;
    }

    private void OnResSoulPressInfoMsg(Message message)
    {
        ResSoulPressInfoMessage rcvValue = message as ResSoulPressInfoMessage;
        int soulPressId = rcvValue.SoulPressId;
        // A zero id from the server is replaced by the first config id, matching the getter's
        // fallback.
        if (soulPressId == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("server init soulPressId is 0");
            }
            soulPressId = Singleton<ConfigManager>.Instance.SoulPressConfig.FirstId;
        }
        CurSoulPressId = soulPressId;

        _effectLeftTime = rcvValue.EffectLeftTime;
        // The old timer is cancelled first so repeated info replies never leave two timers
        // ticking.
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }

        int stage = CurStage;
        // A countdown runs only at stage 1 with time left. The end moment is stored as an absolute
        // time so Tick can recompute the remaining time against the system clock.
        if (_effectLeftTime > 0.0f && stage == 1)
        {
            _effectEndTime = _effectLeftTime + Singleton<TimeManager>.Instance.SystemTime;
            _timer = Singleton<TimerEventMgr>.Instance.Add(0.0f, Tick, 0, 1.0f, TimeType.Unscaled);
        }
        UpdateEffectStage();
        UpdateUpgadeNotice();
        UpdateEffect();

        // A result of 0 means nothing is cached for this player, so the current stage is shown. A
        // cached stage above CurStage is rejected by the setter, which leaves the previous value.
        int showStage = GetCachedShowStage();
        ShowStage = showStage == 0 ? CurStage : showStage;

        // Receiving info unlocks the system regardless of the local level check.
        UpdateUnlockState();

        if (OnSoulPressInfoEvent != null)
        {
            OnSoulPressInfoEvent();
        }
    }

    private void OnResSoulPressUpgradeMsg(Message message)
    {
        ResSoulPressUpgradeMessage rcvValue = message as ResSoulPressUpgradeMessage;
        // Result 0 is success. Any other code is only logged in debug builds and leaves the state
        // unchanged.
        bool isSuccess = rcvValue.Result == 0;
        if (!isSuccess)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("upgrade soul press failed:{0}", rcvValue.Result));
            }
            return;
        }
        // The stage is captured before the id advances, so the change can be classed as a stage
        // jump or a star step.
        int oldStage = GetSoulPressStage(CurSoulPressId);
        SoulSuppressConfig nextSSC = GetNextLevelSoulPressConfig(CurSoulPressId);
        CurSoulPressId = nextSSC.Id;
        int newStage = CurStage;
        // Leaving stage 1 makes the effect permanent, so the countdown is no longer needed.
        if (newStage > 1 && _timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        UpdateUpgadeNotice();
        UpdateEffect();
        UpdateEffectStage();

        SoulPressChangeType type = oldStage != newStage ? SoulPressChangeType.Stage : SoulPressChangeType.Star;
        if (OnSoulPressChangeEvent != null)
        {
            OnSoulPressChangeEvent(type);
        }
    }

    void ReqUpgradeSoulPress()
    {
        ReqSoulPressUpgradeMessage sndValue = new ReqSoulPressUpgradeMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(sndValue, false);
    }

    /// <summary>
    /// The request is sent only when the local checks pass. The id changes only when the server
    /// reply arrives.
    /// </summary>
    public SoulPressUpResult UpgradeSoulPress()
    {
        SoulPressUpResult result = CanUpgradeSoulPress();
        if (result == SoulPressUpResult.Success)
        {
            ReqUpgradeSoulPress();
        }
        return result;
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure is returned, so a locked system reports
    /// NotOpen even if other checks would also fail.
    /// </summary>
    public SoulPressUpResult CanUpgradeSoulPress()
    {
        if (_isSystemOpen == false)
        {
            return SoulPressUpResult.NotOpen;
        }

        if (IsMaxLevel)
        {
            return SoulPressUpResult.MaxLevel;
        }

        SoulSuppressConfig ssc = Singleton<ConfigManager>.Instance.SoulPressConfig.GetConfigById(CurSoulPressId);
        if (ssc == null)
        {
            return SoulPressUpResult.InvalidSoulPress;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The total stage across all characters must reach the level's UpLevelNum.
        int allCharacterStage = gameMgr.MainPlayer.GetAllCharactersStage();
        if (allCharacterStage < ssc.UpLevelNum)
        {
            return SoulPressUpResult.StageNotEnough;
        }

        // Every required item must be held in at least its required count; the first shortfall
        // returns ItemNotEnough.
        ItemNeed[] relationItems = ssc.NeedItem;
        int number = relationItems.Length;
        for (int i = 0; i < number; ++i)
        {
            ItemNeed item = relationItems[i];
            if (gameMgr.ItemMgr.GetItemCount(item.id) < item.count)
            {
                return SoulPressUpResult.ItemNotEnough;
            }
        }
        return SoulPressUpResult.Success;
    }

    /// <summary>
    /// Recomputes the remaining time from the end moment. At zero it stops the timer, clears the
    /// bonus through UpdateEffect and raises the stage event. The countdown event fires on every
    /// tick, including the final one.
    /// </summary>
    void Tick()
    {
        if (_isSystemOpen == false)
        {
            return;
        }
        _effectLeftTime = Mathf.Max(0.0f, _effectEndTime - Singleton<TimeManager>.Instance.SystemTime);
        if (_effectLeftTime == 0.0f)
        {
            _timer.Cancel();
            _timer = null;
            UpdateEffect();
            UpdateEffectStage();
        }

        if (OnSoulPressCDTimeEvent != null)
        {
            OnSoulPressCDTimeEvent();
        }
    }

    /// <summary>
    /// The bonus applies above stage 1 always, and at stage 1 only while the countdown has time
    /// left; otherwise the attributes stay cleared.
    /// </summary>
    void UpdateEffect()
    {
        _attributes.Clear();
        if ((CurStage == 1 && _effectLeftTime != 0.0f) || (CurStage > 1))
        {
            SoulSuppressConfig ssc = GetSoulSuppressConfig(CurSoulPressId);
            _attributes.Set(ssc.Attributes);
        }
        if (AttributesChangedEvent != null)
        {
            AttributesChangedEvent();
        }
    }

    void LoadLocalCache()
    {
        string cachedFile = ResourceManager.LoadTextFile("Cache/SoulPressCache", ".txt");
        // A missing or empty cache file yields an empty dictionary.
        if (string.IsNullOrEmpty(cachedFile))
        {
            _cachedShowStageDict = new Dictionary<long, int>();
        }
        else
        {
            _cachedShowStageDict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<long, int>>(cachedFile);
        }
    }

    /// <summary>
    /// Updates only the in-memory dictionary; Save writes it to disk. Does nothing if player info
    /// is not yet available.
    /// </summary>
    void CacheShowStage()
    {
        PlayerBaseInfo pbInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        if (pbInfo == null)
        {
            return;
        }
        long playerId = pbInfo.PlayerId;
        if (_cachedShowStageDict.ContainsKey(playerId))
        {
            _cachedShowStageDict[playerId] = ShowStage;
        }
        else
        {
            _cachedShowStageDict.Add(playerId, ShowStage);
        }
    }

    public override void Save()
    {
        // Skips writing if the cache was never loaded.
        if (_cachedShowStageDict == null)
        {
            return;
        }
        string json = Newtonsoft.Json.JsonConvert.SerializeObject(_cachedShowStageDict, Newtonsoft.Json.Formatting.None);
        ResourceManager.SaveTextFile("Cache/SoulPressCache", json, ".txt");
    }

    int GetCachedShowStage()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        int stage = 0;
        // TryGetValue leaves 0 when the player has no entry, which callers treat as "none cached".
        _cachedShowStageDict.TryGetValue(playerId, out stage);
        return stage;
    }

    /// <summary>
    /// Ids encode stage * 100 + star, so stars must stay below 100. Example: 203 is stage 2, star
    /// 3, and GetSoulPressId(4, 0) is 400.
    /// </summary>
    public static int GetSoulPressStage(int soulPressId)
    {
        return soulPressId / 100;
    }
    public static int GetSoulPressStar(int soulPressId)
    {
        return soulPressId % 100;
    }
    public static int GetSoulPressId(int stage, int id)
    {
        return stage * 100 + id;
    }
    /// <summary>
    /// True once the stage reaches the threshold of any skill condition entry.
    /// </summary>
    public static bool EnableSkill(int stage)
    {
        SoulSuppressSetting sss = GetSoulSuppressSetting();
        SoulSuppressSetting.SuppressSkill[] suppressSkills = sss.SkillCondition;
        for (int i = 0; i < suppressSkills.Length; ++i)
        {
            SoulSuppressSetting.SuppressSkill ss = suppressSkills[i];
            if (stage >= ss.soulPressStage)
            {
                return true;
            }
        }
        return false;
    }

    public static float GetSoulPressFightPower(CharacterAttributesMin attributes)
    {
        GlobalSetting gs = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        AttributeFightAbilityFactor factor = gs.FightAbilityFactor;
        // Crit scales only the attack term multiplicatively. Example: atk 100, atk factor 1 and
        // crit 0.5 with crit factor 1 give 150 before the other terms.
        float atkPower = attributes.atk * factor.atk * (1.0f + attributes.crit * factor.crit);
        float defPower = attributes.def * factor.def;
        float hpPower = attributes.hp * factor.hp;
        float staPower = attributes.sta * factor.sta;
        // The weighted sum is scaled by 0.02; example: a total of 1000 gives 20.
        return (atkPower + defPower + hpPower + staPower) * 0.02f;
    }

    public static SoulSuppressConfig GetSoulSuppressConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.SoulPressConfig.GetConfigById(id);
    }
    /// <summary>
    /// Used where a missing id is an expected outcome, such as walking past the last star, with
    /// null returned in that case.
    /// </summary>
    public static SoulSuppressConfig FindSoulSuppressConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.SoulPressConfig.FindConfigById(id);
    }
    public static SoulSuppressSetting GetSoulSuppressSetting()
    {
        return Singleton<ConfigManager>.Instance.SoulPressSetting.GetConfigById(1);
    }
}
