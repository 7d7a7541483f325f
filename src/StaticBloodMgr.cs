/*
 * Runs the static blood upgrade system for the main player's characters: it unlocks by player
 * level, keeps a cached list of characters able to upgrade, and derives energy, HP and fight power
 * from a blood id. Server setting messages supply the level requirement and two energy tables,
 * which are sorted by Key. The total star count and the count of characters at the last blood
 * config then select the current and next rows of those tables for display. Character, item and
 * gold changes and upgrade results recheck the cached list, and its event fires only when
 * membership changes. Network handlers attach in the constructor and the rest in Init, and Destroy
 * detaches both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StaticBloodMgr : GameSystem
{
    /// <summary>
    /// Results of the local checks in CanUpgradeStaticBlood; an upgrade request is sent only on
    /// Success.
    /// </summary>
    public enum StaticBloodResult
    {
        Success = 0,                // 成功
        NotOpen = 1,                        // 体系未开启
        MaxLevel = 2,                    // 已满级
        CharacterLocked = 3,            // 角色未解锁
        NotMaterial = 4,                    // 所需材料不足
        InvalidStaticBlood = 5,             // 非法的静血id
    }

    /// <summary>
    /// Sent with InfoChangedEvent: Upgrade or Breach after an upgrade result, TotalStar after a
    /// star recount, Setting after a new server setting.
    /// </summary>
    public enum ChangeType
    {
        Upgrade,
        Breach,
        TotalStar,
        Setting
    }

    /// <summary>
    /// Holds the last server setting. ResStaticBloodSetting sorts both energy lists ascending by
    /// Key when it stores them, and every lookup below depends on that order.
    /// </summary>
    public class SettingInfo
    {
        int _needLevel;
        List<StaticBloodEnergy> _actorFullStageEnergy = new List<StaticBloodEnergy>();
        List<StaticBloodEnergy> _totalStarEnergy = new List<StaticBloodEnergy>();

        int _fightPowerRatio;

        public List<StaticBloodEnergy> TotalStarEnergy
        {
            get
            {
                return _totalStarEnergy;
            }
            set
            {
                _totalStarEnergy = value;
            }
        }

        public List<StaticBloodEnergy> ActorFullStageEnergy
        {
            get
            {
                return _actorFullStageEnergy;
            }
            set
            {
                _actorFullStageEnergy = value;
            }
        }

        public int NeedLevel
        {
            get
            {
                return _needLevel;
            }
            set
            {
                _needLevel = value;
            }
        }

        public int FightPowerRatio
        {
            get { return _fightPowerRatio; }
            set { _fightPowerRatio = value; }
        }
    }

    bool _isSystemOpened;
    int _totalStarCount;
    int _fullStageCharCount;
    /// <summary>
    /// Display rows from ActorFullStageEnergy for the current and next full-stage thresholds,
    /// rebuilt by SetCharacherBymaxStage.
    /// </summary>
    List<StaticBloodEnergy> _actorList = new List<StaticBloodEnergy>();
    /// <summary>
    /// Display rows from TotalStarEnergy for the current and next star thresholds, rebuilt by
    /// SetEnergyByStarCount.
    /// </summary>
    List<StaticBloodEnergy> _starlist = new List<StaticBloodEnergy>();

    List<int> _canStaticBloodCharacters = new List<int>();  //可以升级静血的角色列表
    SettingInfo _settingInfo = new SettingInfo();

    public event Callback<ChangeType, int> InfoChangedEvent;
    public event Callback OnCanStaticBloodCharacterListChangedEvent;

    /// <summary>
    /// 总星数
    /// </summary>
    public int TotalStarCount
    {
        get { return _totalStarCount; }
    }
    /// <summary>
    ///     满阶角色的数量
    /// </summary>
    public int FullStageCharCount
    {
        get { return _fullStageCharCount; }
    }
    public List<StaticBloodEnergy> ActorList
    {
        get
        {
            return _actorList;
        }
    }
    public List<StaticBloodEnergy> Starlist
    {
        get
        {
            return _starlist;
        }
    }
    /// <summary>
    /// Network handlers attach at construction, before Init, so UnityNetWork._instance must already
    /// exist when this manager is created.
    /// </summary>
    public StaticBloodMgr()
    {
        Protocol protocol = UnityNetWork._instance.Protocol;
        protocol.OnResStaticBloodSettingMessage += ResStaticBloodSetting;
        protocol.OnResStaticBloodUpResultMessage += ResStaticBloodUpResult;
    }

    public override void Init()
    {
        GameManager gameMgr = GameManager._instance;

        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameMgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
    }

    public override void Destroy()
    {
        UnityNetWork networkMgr = UnityNetWork._instance;
        if (networkMgr != null)
        {
            Protocol protocol = networkMgr.Protocol;
            protocol.OnResStaticBloodSettingMessage -= ResStaticBloodSetting;
            protocol.OnResStaticBloodUpResultMessage -= ResStaticBloodUpResult;
        }

        GameManager gameMgr = GameManager._instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }
    }
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // An init login clears every cached count and list; they stay empty until the level check
        // opens the system.
        _isSystemOpened = false;
        _canStaticBloodCharacters.Clear();
        _totalStarCount = 0;
        _fullStageCharCount = 0;

        _actorList.Clear();
        _starlist.Clear();
    }
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // A Level change with value 0 runs the unlock check against the current player level.
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        if (!_isSystemOpened)
        {
            return;
        }

        // 如果解锁该角色，那么去算是否可以静血升级
        if (type == CharacterChangedType.Unlock)
        {
            // An unlocked character may now pass CanUpgradeStaticBlood, and its stars count toward
            // the total.
            UpdateCanStaticBloodCharacter(character);
            UpdateTotalStarCount();
        }

        // 如果角色升阶
        if (type == CharacterChangedType.ExceedGrowth)
        {
            UpdateTotalStarCount();
        }
    }

    void OnItemInfoChanged(ItemInfo info, int oldCount)
    {
        if (!_isSystemOpened)
        {
            return;
        }

        // 材料发生变化，算下哪些角色可以静血了
        ItemConfig cfg = ConfigManager._instance.Item.GetConfigById(info.ItemId);
        // Only items whose config type is StaticBlood recheck every character; other item changes
        // are ignored.
        ItemType type = (ItemType)cfg.ItemType;
        if (type == ItemType.StaticBlood)
        {
            UpdateCanStaticBloodCharacterList();
        }
    }

    void OnPlayerAttributeChanged(PlayerAttributeType type, int val)
    {
        if (!_isSystemOpened && type == PlayerAttributeType.Level)
        {
            GameManager gameMgr = GameManager._instance;
            // Example: NeedLevel 30 with player level 30 opens the system; level 29 waits for a
            // later Level change.
            if (GetStaticBloodSetting().NeedLevel <= gameMgr.MainPlayer.PlayerInfo.PlayerLevel)
            {
                _isSystemOpened = true;
                gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.StaticBlood, true);
                
                // After opening, the cached values are computed for the first time: the
                // can-upgrade list, then the full-stage count (which rebuilds _actorList), then
                // the star total (which rebuilds _starlist).
                UpdateCanStaticBloodCharacterList();
                UpdateFullStageCharCount();
                UpdateTotalStarCount();
            }
        }

        // Gold changes recheck every character, but only once the system is open.
        if ( type == PlayerAttributeType.Gold )
        {
            if ( _isSystemOpened )
            {
                UpdateCanStaticBloodCharacterList();
            }
        }


    }
    //-------------------------------------协议处理------------------------------------------

    void ResStaticBloodSetting(Message msg)
    {
        ResStaticBloodSettingMessage rm = msg as ResStaticBloodSettingMessage;

        _settingInfo.NeedLevel = rm.NeedLevel;
        _settingInfo.TotalStarEnergy = rm.GetTotalStarEnergy();
        _settingInfo.ActorFullStageEnergy = rm.GetActorFullStageEnergy();
        _settingInfo.FightPowerRatio = rm.FightPowerRatio;

        // Sorting ascending by Key comes first because the row pairing and the percent lookups
        // walk these lists by position.
        _settingInfo.TotalStarEnergy.Sort(new Comparison<StaticBloodEnergy>(SortEnergy));
        _settingInfo.ActorFullStageEnergy.Sort(new Comparison<StaticBloodEnergy>(SortEnergy));
        // Both display lists are rebuilt against the new tables using the counts already cached.
        SetEnergyByStarCount();
        SetCharacherBymaxStage();

        if (InfoChangedEvent != null)
            InfoChangedEvent(ChangeType.Setting, GameManager._instance.MainPlayer.CurCharacter);

        if (Global.LOG)
        {
            Debug.Log(string.Format("ResStaticBloodSettingMessage NeedLevel:{0} fightPowerRatio:{1}", _settingInfo.NeedLevel, _settingInfo.FightPowerRatio));
        }
    }

    void ResStaticBloodUpResult(Message msg)
    {
        ResStaticBloodUpResultMessage rm = msg as ResStaticBloodUpResultMessage;
        int result = rm.Result;
        if (result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("StaticBloodLevelUp failed:{0}", result));
            }
        }
        else
        {
            int characterId = rm.CharacterId;
            // rm.StaticBloodId is the new id. The character still holds the old id until
            // SetStaticBloodId runs, so the stage comparison has to happen before that call.
            int lastLevel = rm.StaticBloodId;
            int lastStaticBloodId = GameManager._instance.MainPlayer.GetCharacterById(characterId).StaticBloodId;
            ChangeType fightPowerType = ChangeType.Upgrade;
            // A stage change between the old and new id is a Breach. An old id of 0 is always
            // reported as Upgrade.
            if (lastStaticBloodId != 0)
            {
                int lastStage = StaticBloodConfigs.GetBloodStage(lastStaticBloodId);
                int currentStage = StaticBloodConfigs.GetBloodStage(lastLevel);
                if (lastStage != currentStage)
                {
                    fightPowerType = ChangeType.Breach;
                }
            }

            // Stores the new id on the character and rechecks only that character's can-upgrade
            // state.
            SetStaticBloodId(characterId, lastLevel);

            UpdateFullStageCharCount();


            if (InfoChangedEvent != null)
            {
                InfoChangedEvent(fightPowerType, characterId);
            }
        }
    }

    int SortEnergy(StaticBloodEnergy item1, StaticBloodEnergy item2)
    {
        if (item1.Key < item2.Key)
            return -1;
        else
            return 1;
    }

    void SetStaticBloodId(int characterId, int staticBloodId)
    {
        if (Global.DEBUG)
        {
            Debug.Log(string.Format("characterId:{0},staticBloodId:{1}", characterId, staticBloodId));
        }

        MainPlayer mainPlayer = GameManager._instance.MainPlayer;
        mainPlayer.SetCharacterStaticBlood(characterId, staticBloodId);
        Character character = mainPlayer.GetCharacterById(characterId);
        UpdateCanStaticBloodCharacter(character);
    }

    void UpdateTotalStarCount()
    {
        MainPlayer mainPlayer = GameManager._instance.MainPlayer;
        // _starlist depends on this count, so it is rebuilt right after the count changes.
        _totalStarCount = mainPlayer.GetTotalStar();

        SetEnergyByStarCount();

        if (InfoChangedEvent != null)
        {
            InfoChangedEvent(ChangeType.TotalStar, mainPlayer.CurCharacter);
        }
    }
    /// <summary>
    ///     将更新满阶角色的数量
    /// </summary>
    void UpdateFullStageCharCount()
    {
        // Counts unlocked characters whose blood id is the last config; a locked character is
        // skipped even when it holds the last id.
        _fullStageCharCount = 0;
        MainPlayer mainPlayer = GameManager._instance.MainPlayer;
        StaticBloodConfigs configs = ConfigManager._instance.StaticBloodConfig;
        List<Character> characters = mainPlayer.CharacterList;
        for (int i = 0; i < characters.Count; i++)
        {
            Character character = characters[i];
            if (!character.IsUnlocked)
            {
                continue;
            }

            if (configs.IsLast(character.StaticBloodId))
            {
                _fullStageCharCount++;
            }
        }
        if (Global.LOG)
        {
            Debug.Log(string.Format("当前满阶角色个数:{0}", _fullStageCharCount));
        }

        // _actorList depends on the new count, so it is rebuilt here.
        SetCharacherBymaxStage();
    }

    #region public

    //升级命令
    public StaticBloodResult OnLevelUpCommand(int charId)
    {
        // The request goes out only when every local check passes; the new id comes back later
        // through ResStaticBloodUpResult.
        GameManager gameMgr = GameManager._instance;
        Character character = gameMgr.MainPlayer.GetCharacterById(charId);
        StaticBloodResult result = CanUpgradeStaticBlood(character);
        if (result == StaticBloodResult.Success)
        {
            // 静血升级是实时的，不应该弹出奖励窗口
            ReqStaticBloodLevelUpMessage msg = new ReqStaticBloodLevelUpMessage();
            msg.CharacterId = charId;
            UnityNetWork._instance.SendMessage(msg,false);
        }

        return result;
    }

    public bool IsCanUpgradeStaticBlood(int characterId)
    {
        // Reads the cached list, so the answer reflects the last recheck rather than a fresh
        // CanUpgradeStaticBlood call.
        return CanStaticBloodCharacters.Contains(characterId);
    }
    /// <summary>
    /// 当前静血的阶级，经验是否达到可以升级
    /// </summary>
    /// <param name="character"></param>
    /// <returns></returns>
    public StaticBloodResult CanUpgradeStaticBlood(Character character)
    {
        // Checks run in a fixed order: system open, character unlocked, not at the last id, config
        // exists, materials held. The first failure decides the result.
        if (!_isSystemOpened)
        {
            return StaticBloodResult.NotOpen;
        }

        if (!character.IsUnlocked)
        {
            return StaticBloodResult.CharacterLocked;
        }

        // 本身就是满级就不要再检测了
        StaticBloodConfigs configs = ConfigManager._instance.StaticBloodConfig;
        int curStaticBloodId = character.StaticBloodId;
        if (configs.IsLast(curStaticBloodId))
        {
            return StaticBloodResult.MaxLevel;
        }

        // The material requirements come from the config of the current id, not the next one.
        StaticBloodConfig cfg = GetStaticBloodConfig(curStaticBloodId);

        if (cfg == null)
        {
            return StaticBloodResult.InvalidStaticBlood;
        }

        // 缺少材料也不要再检测了
        // Stops at the first item the player holds too few of.
        foreach (var item in cfg.NeedItem)
        {
            int count = ItemUtil.GetItemCount(item.id);
            if (count < item.count)
            {
                return StaticBloodResult.NotMaterial;
            }
        }

        return StaticBloodResult.Success;
    }

    /// <summary>
    /// 排除自己外还有其他可以升级静血的角色
    /// </summary>
    /// <param name="curCharacterId"></param>
    /// <returns></returns>
    public bool IsOtherCharacterCanStaticBlood(int curCharacterId)
    {
        // Example: an empty list gives false; the list {5} gives false for 5 and true for 7; two
        // or more entries give true, because ids are never duplicated and so one of them differs
        // from curCharacterId.
        if (_canStaticBloodCharacters.Count == 0)
            return false;

        if (_canStaticBloodCharacters.Count == 1)
        {
            return !_canStaticBloodCharacters.Contains(curCharacterId);
        }

        return true;

    }

    void UpdateCanStaticBloodCharacter(Character character)
    {
        // Fires the listener event only when this character was added to or removed from the list.
        bool changed = CheckCharacterCanStaticBlood(character);
        if (changed)
        {
            if (OnCanStaticBloodCharacterListChangedEvent != null)
            {
                OnCanStaticBloodCharacterListChangedEvent();
            }
        }
    }
    void UpdateCanStaticBloodCharacterList()
    {
        // Collects changes across all characters so the listener event fires at most once per full
        // recheck.
        bool changed = false;
        List<Character> characters = GameManager._instance.MainPlayer.CharacterList;
        for (int i = 0; i < characters.Count; i++)
        {
            if (CheckCharacterCanStaticBlood(characters[i]))
            {
                changed = true;
            }
        }

        if (changed)
        {
            if (OnCanStaticBloodCharacterListChangedEvent != null)
            {
                OnCanStaticBloodCharacterListChangedEvent();
            }
        }
    }
    /// <summary>
    /// Keeps one character's membership in line with CanUpgradeStaticBlood and returns whether it
    /// was added or removed. An id is added only when absent, so the list never holds duplicates.
    /// </summary>
    bool CheckCharacterCanStaticBlood(Character character)
    {
        bool changed = false;
        int charId = character.Info.CharId;
        StaticBloodResult result = CanUpgradeStaticBlood(character);
        bool isPreContain = _canStaticBloodCharacters.Contains(charId);
        bool isCurContain = result == StaticBloodResult.Success;
        if (!isPreContain && isCurContain)
        {
            changed = true;
            _canStaticBloodCharacters.Add(charId);
        }
        else if (isPreContain && !isCurContain)
        {
            changed = true;
            _canStaticBloodCharacters.Remove(charId);
        }

        return changed;
    }
    /// <summary>
    /// Takes the pair of rows around the full-stage count: at each i it looks at row i+1 and stops
    /// at the first whose Key exceeds the count. Example with keys 1, 3, 5: a count of 0 or 2 takes
    /// rows 1 and 3, a count of 4 takes rows 3 and 5, and 5 or more finds no row, so only the last
    /// row is kept.
    /// </summary>
    void SetCharacherBymaxStage()
    {
        _actorList.Clear();
        List<StaticBloodEnergy> energylist = GetStaticBloodSetting().ActorFullStageEnergy;
        if (energylist.Count == 0)
            return;
        int currentCahrNum = FullStageCharCount;
        int count = energylist.Count;
        for (int i = 0; i < count; i++)
        {
            int index = i == count - 1 ? i : i + 1;
            StaticBloodEnergy info = energylist[index];
            if (currentCahrNum < info.Key)
            {
                _actorList.Add(energylist[i]);
                _actorList.Add(info);
                break;
            }
        }
        if (_actorList.Count == 0)
        {
            _actorList.Add(energylist[count - 1]);
        }
    }

    /// <summary>
    /// Uses the same row pairing as SetCharacherBymaxStage, applied to TotalStarEnergy and the
    /// total star count.
    /// </summary>
    void SetEnergyByStarCount()
    {
        _starlist.Clear();
        List<StaticBloodEnergy> totalStarEnergylist = GetStaticBloodSetting().TotalStarEnergy;
        if (totalStarEnergylist.Count == 0)
            return;
        int currentstarlevel = TotalStarCount;
        int count = totalStarEnergylist.Count;
        for (int i = 0; i < count; i++)
        {
            int index = i == count - 1 ? i : i + 1;
            StaticBloodEnergy info = totalStarEnergylist[index];
            if (currentstarlevel < info.Key)
            {
                _starlist.Add(totalStarEnergylist[i]);
                _starlist.Add(info);
                break;
            }
        }
        if (_starlist.Count == 0)
        {
            _starlist.Add(totalStarEnergylist[count - 1]);
        }
    }
    /// <summary>
    /// 取到静血对应的最大星级数量
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetMaxStarById(int id)
    {
        // Walks ids upward from id+1 until FindStaticBloodConfig returns null, then takes the star
        // number of the last id that exists. Example: if ids 101 to 105 exist, id 101 probes 102
        // through 106 and returns the stars of 105.
        int maxStarNum = 0;
        int nextId = id;
        do
        {
            nextId = nextId + 1;
            if (FindStaticBloodConfig(nextId) == null)
            {
                maxStarNum = StaticBloodConfigs.GetBloodStarNum(nextId - 1);
                break;
            }

        } while (true);
        return maxStarNum;
    }
    /// <summary>
    ///     根据静血id，获取下一阶静血id
    ///     如果当前静血为满阶静血，则无下一阶，函数返回传进来的静血id
    /// </summary>
    /// <param name="bloodId"></param>
    /// <returns></returns>
    public int GetNextStaticBloodId(int bloodId)
    {
        // The last id has no successor, so the input id is returned unchanged.
        if (ConfigManager._instance.StaticBloodConfig.IsLast(bloodId))
        {
            return bloodId;
        }

        StaticBloodConfig cfg = GetStaticBloodConfig(bloodId);
        // 说明这阶静血还有下一个等级
        if (cfg.UpLevelNum != 1)
        {
            return bloodId + 1;
        }

        // With UpLevelNum 1 the stage is exhausted, so the next id is the first one of the
        // following stage.
        int nextStage = StaticBloodConfigs.GetBloodStage(bloodId) + 1;
        return StaticBloodConfigs.GetBloodId(nextStage, 0);
    }
    //能量值的计算----------------------------------

    /// <summary>
    ///     根据总星数的到对应的能量
    /// </summary>
    /// <param name="staticBloodId"> 静血Id </param>
    /// <returns></returns>
    int GetStarEnergy(int staticBloodId)
    {
        // The percent is the value of the highest TotalStarEnergy row whose Key is at most
        // TotalStarCount, scaled by INT_TO_FLOAT_FACTOR. The int cast then truncates the product
        // toward zero.
        float percent = GetPercentByStarCount(TotalStarCount) * Global.INT_TO_FLOAT_FACTOR;
        int starEnergy = GetBaseEnergy(staticBloodId);

        return (int)(starEnergy * percent);
    }


    /// <summary>
    /// 得到静血升级加成的基础能量
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetBaseEnergy(int id)
    {
        StaticBloodConfig cfg = GetStaticBloodConfig(id);
        return cfg.Attributes;

    }

    /// <summary>
    ///     得到人物总的静血能量
    /// </summary>
    /// <param name="staticBloodId"></param>
    /// <returns></returns>
    public int GetTotalEnergy(int staticBloodId)
    {
        // Returns 0 while the system is closed; otherwise it adds the star bonus to the base
        // energy. Example: base 200 with a percent that scales to 0.1 gives 20 + 200 = 220.
        if (!_isSystemOpened)
        {
            return 0;
        }
        int extra = GetStarEnergy(staticBloodId);
        int normal = GetBaseEnergy(staticBloodId);
        return extra + normal;
    }

    /// <summary>
    /// 根据星数通过读取的表来获得对应的静血加成比例
    /// </summary>
    /// <param name="starCount"></param>
    /// <returns></returns>
    int GetPercentByStarCount(int starCount)
    {
        List<StaticBloodEnergy> energys = GetStaticBloodSetting().TotalStarEnergy;
        // Scans from the highest Key down. Example with keys 10 and 20: a count of 15 returns the
        // value of key 10. A count below every Key, or an empty table, returns 0.
        for (int i = energys.Count - 1; i >= 0; --i)
        {
            StaticBloodEnergy info = energys[i];
            if (starCount >= info.Key)
            {
                return info.Value;
            }
        }

        return 0;
    }

    /// <summary>
    ///  根据满阶角色的数量，通过读取表得到相应的生命换算比例
    /// </summary>
    /// <param name="fullStageActorCount"></param>
    /// <returns></returns>
    int GetHpRatio(int fullStageActorCount)
    {
        List<StaticBloodEnergy> energys = GetStaticBloodSetting().ActorFullStageEnergy;
        if (energys.Count == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("staticBloodSetting actorFullStageEnergy is empty"));
            }
            // An empty table yields 1, so GetHp divides by 1.
            return 1;
        }

        //遍历数组
        for (int i = energys.Count - 1; i >= 0; --i)
        {
            StaticBloodEnergy info = energys[i];

            if (fullStageActorCount >= info.Key)
            {
                return info.Value;
            }
        }

        // A count below every Key falls back to the value of the first row rather than 0.
        return energys[0].Value;
    }

    #endregion

    #region 属性
    public List<int> CanStaticBloodCharacters
    {
        get { return _canStaticBloodCharacters; }
    }
    public bool IsSystemOpend
    {
        get { return _isSystemOpened; }
    }
    #endregion

    #region 静态方法
    public static StaticBloodConfig GetStaticBloodConfig(int id)
    {
        return ConfigManager._instance.StaticBloodConfig.GetConfigById(id);
    }

    public static StaticBloodConfig FindStaticBloodConfig(int id)
    {
        return ConfigManager._instance.StaticBloodConfig.FindConfigById(id);
    }

    public SettingInfo GetStaticBloodSetting()
    {
        return _settingInfo;
    }

    public static float GetFightPower(int id)
    {
        // Scales HP by the global hp fight factor and by FightPowerRatio converted with
        // INT_TO_FLOAT_FACTOR.
        float k = GameManager._instance.StaticBloodMgr.GetStaticBloodSetting().FightPowerRatio * Global.INT_TO_FLOAT_FACTOR;
        return GetHp(id) * ConfigManager._instance.GlobalSetting.GetConfigById(1).FightAbilityFactor.hp * k * 0.02f;
    }

    public static int GetHp(int id)
    {
        StaticBloodMgr staticBloodMgr = GameManager._instance.StaticBloodMgr;
        // A closed system or an id with no config gives 0 HP.
        if (!staticBloodMgr.IsSystemOpend)
        {
            return 0;
        }

        StaticBloodConfig cfg = GetStaticBloodConfig(id);

        if (cfg == null)
        {
            return 0;
        }

        // HP is the total energy divided by the ratio for the current full-stage count, using
        // integer division. Example: energy 220 and ratio 4 gives 55.
        int totalEnergy = staticBloodMgr.GetTotalEnergy(id);
        int hpRatio = staticBloodMgr.GetHpRatio(staticBloodMgr.FullStageCharCount);

        return totalEnergy / hpRatio;
    }

    #endregion
}
