/*
 * Keeps one character's attributes and fight ability current while the game's other systems
 * change. Once unlocked, the character subscribes to the managers that feed it and caches their
 * contributions; most handlers set a bit in a change mask and then recompute. Base, soul press,
 * soul skeleton, meridian, equipment, friendship and buff attributes are summed into total
 * attributes, and global buffs are added on top to give final attributes. Fight ability is derived
 * from those plus soul abilities, skills and static blood. The first flag set after a quiet period
 * snapshots the old values, and UpdateFinalAttributesDelta later reports the difference and clears
 * the mask.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Character : IDestroy
{
    /// <summary>
    /// Bit flags combined with OR in the change mask, so a single report can name several causes.
    /// </summary>
    public enum AttributeChangeType
    {
        None = 0,
        Unlock = 1,
        LevelUp = 1 << 1,
        StageUp = 1 << 2,
        EquipLevelUp = 1 << 3,
        EquipStageUp = 1 << 4,
        EquipBreach = 1 << 5,
        FriendShipCharUnlock = 1 << 6,
        FriendShipCharStageUp = 1 << 7,
        Buff = 1 << 8,
        GlobalBuff = 1 << 9,
        PassiveSkill = 1 << 10,
        Skill = 1 << 11,
        CharacterGrowthLevel = 1 << 12,
        EquipGrowthLevel = 1 << 13,
        SoulPress = 1 << 14,
        SoulSkeleton = 1 << 15,
        StaticBlood = 1 << 16,
        Meridians = 1 << 17,
    }

    public enum CharacterQualityType
    {
        Copper,
        Silver,
        Gold,
    }

    /// <summary>
    /// The int argument is the whole accumulated AttributeChangeType mask, not a single value.
    /// </summary>
    public event Callback<Character, int> OnAttributeChangedEvent; //int为AttributeChangeType

    private CharacterInfos _info;
    private List<Equipment> _equipmentList = new List<Equipment>();
    private List<FriendShip> _friendshipList = new List<FriendShip>();
    private List<BuffInfo> _buffList = new List<BuffInfo>();
    private List<PassiveSkillInfo> _passiveSkillList = new List<PassiveSkillInfo>();
    private List<Skill> _skillList = new List<Skill>();

    private CharacterAttributesMin _baseAttributes = new CharacterAttributesMin();
    private CharacterAttributesMin _soulPressAttributes = new CharacterAttributesMin();
    private CharacterAttributesMin _soulSkeletonAttributes = new CharacterAttributesMin();
    private CharacterAttributesMin _meridiansAttributes = new CharacterAttributesMin();
    private CharacterAttributes _buffAttributes = new CharacterAttributes();


    private CharacterAttributes _totalAttributes = new CharacterAttributes();
    private CharacterAttributes _finalAttributes = new CharacterAttributes();
    private CharacterAttributesExtras _finalAttributesExtras = new CharacterAttributesExtras();


    private float _staticHpFightAbility;
    /// <summary>
    /// Like _attributesDelta, this holds the old fight ability while changes accumulate and the
    /// difference after UpdateFinalAttributesDelta.
    /// </summary>
    private float _fightAbilityDelta;
    /// <summary>
    /// Zero means nothing has changed since the last UpdateFinalAttributesDelta; the setter of
    /// CurAttributeChangeType relies on that.
    /// </summary>
    private int _attributeChangeType;

    //计算属性延时过程中使用的临时对象
    private static CharacterAttributesMin s_attributesMinTemp = new CharacterAttributesMin();
    /// <summary>
    /// These static scratch objects are shared by every character. FinalAttributesWithTemporaryBuff
    /// returns s_attributesTemp itself, so its result is overwritten by the next call from any
    /// character.
    /// </summary>
    private static CharacterAttributes s_attributesTemp = new CharacterAttributes();

    /// <summary>
    /// Holds the snapshot of final attributes while changes accumulate, and the difference once
    /// UpdateFinalAttributesDelta has run.
    /// </summary>
    private CharacterAttributesMin _attributesDelta = new CharacterAttributesMin();
    public CharacterAttributesMin AttributesDelta
    {
        get { return _attributesDelta; }
    }

    private float _fightAbility;
    private float _baseFightAbility;
    private float _soulFightAblity;
    private float _skillFightFactor;
    private bool _isUnlocked;
    public bool IsUnlocked
    {
        get { return _isUnlocked; }
        set
        {
            // Unlocking is one-way: once the value is true, any later assignment is ignored, so
            // Init and its event subscriptions run at most once.
            if (_isUnlocked || _isUnlocked == value)
            {
                return;
            }
            _isUnlocked = value;
            if (_isUnlocked)
            {
                Init();
            }
        }
    }
    public int Stage
    {
        get { return _info.StageLevel; }
        set
        {
            if (_info.StageLevel == value)
                return;

            _info.StageLevel = value;
            // The flag is set before the recompute so that, if this is the first change, the
            // snapshot holds the attributes from before the change.
            CurAttributeChangeType |= (int)AttributeChangeType.StageUp;
            UpdateAttributes();
        }
    }
    public int StaticBloodId
    {
        get { return _info.StaticBloodId; }
        set
        {
            if (_info.StaticBloodId == value)
                return;
            // Only the id is stored here; its fight power is refreshed by
            // OnStaticBloodInfoChanged.
            _info.StaticBloodId = value;
        }
    }
    public int GrowthLevel
    {
        get { return _info.GrowthLevel; }
        set
        {
            if (_info.GrowthLevel == value)
                return;
            _info.GrowthLevel = value;
            CurAttributeChangeType |= (int)AttributeChangeType.CharacterGrowthLevel;
            UpdateAttributes();
        }
    }
    public List<FriendShip> FriendshipList
    {
        get { return _friendshipList; }
    }
    public CharacterAttributesMin BaseAttributes
    {
        get { return _baseAttributes; }
    }
    public CharacterAttributes TotalAttributes
    {
        get { return _totalAttributes; }
    }
    public CharacterAttributes FinalAttributes
    {
        get { return _finalAttributes; }
    }
    public CharacterAttributesExtras FinalAttributesExtras
    {
        get { return _finalAttributesExtras; }
    }
    public float FightAbility
    {
        get { return _fightAbility; }
    }
    public float FightAbilityDelta
    {
        get { return _fightAbilityDelta; }
    }
    public CharacterAttributes FinalAttributesWithTemporaryBuff
    {
        get
        {
            // Adds the time-limited global buffs, which UpdateFinalAttributes leaves out, and
            // recomputes them on every read.
            s_attributesTemp.Set(_finalAttributes);
            GlobalBuffManager buffMgr = GameManager.Instance.BuffMgr;
            s_attributesTemp.Add(buffMgr.TemporaryGlobalBuffAttributes);
            s_attributesTemp.Apply();
            return s_attributesTemp;
        }
    }


    public Character(CharacterInfos info, bool isUnlocked = false)
    {
        _info = info;
        // Goes through the setter, so a character created unlocked runs Init right here.
        IsUnlocked = isUnlocked;
    }

    #region 初始化与销毁
    private void Init()
    {
        GameManager gm = GameManager.Instance;

        MainPlayer mainPlayer = gm.MainPlayer;
        mainPlayer.OnCharacterListReceivedEvent += OnCharacterListChanged;
        mainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;

        gm.SoulPressMgr.AttributesChangedEvent += OnSoulPressAttributesChanged;
        gm.SoulSkeletonMgr.AttributesChangedEvent += OnSoulSkeletonAttributesChanged;
        gm.Equipment.OnEquipInfoChangedEvent += OnEquipmentInfoChanged;
        gm.MeridiansMgr.OnRefreshMeridiansInfoEvent += OnMeridiansAttributesChanged;

        GlobalBuffManager buffMgr = gm.BuffMgr;
        buffMgr.OnBuffChangedEvent += OnBuffChanged;
        buffMgr.OnGlobalBuffChangedEvent += OnGlobalBuffChanged;

        gm.SkillMgr.OnPassiveSkillChangedEvent += OnPassiveSkillChanged;
        gm.StaticBloodMgr.InfoChangedEvent += OnStaticBloodInfoChanged;


        // Assigning through the setter rebuilds the skill list and sets the first change flag. The
        // snapshot is therefore taken before the attribute totals are first computed.
        SkillInfoList = Info.GetSkillInfo();
        InitEquipmentList();

        // The cached contributions are filled before UpdateAttributes so that the first totals
        // already include them.
        UpdateSoulPress();
        UpdateSoulSkeletonAttributes();
        UpdateStaticBloodAttributes();
        UpdateMeridians();

        CurAttributeChangeType |= (int)AttributeChangeType.Unlock;
        // Extras are built here and afterwards only when a global buff without a time limit
        // changes.
        UpdateFinalAttributesExtras();
        UpdateAttributes();
    }

    public int CurAttributeChangeType//当前累计属性改变类型，大于0表示有属性改变
    {
        get { return _attributeChangeType; }
        private set
        {
            if (_attributeChangeType == value)
                return;
            //由没有任何属性改变变更为有属性改变，记录battleDelta(初始值)
            if (_attributeChangeType == 0)
            {
                _attributesDelta.Set(_finalAttributes);
                _fightAbilityDelta = _fightAbility;
            }
            _attributeChangeType = value;
        }
    }

    private void InitEquipmentList()
    {
        // Equipment objects are created once from the character info, and this list is not rebuilt
        // later.
        List<EquipInfo> infoList = _info.GetEquipInfo();
        for (int i = 0; i < infoList.Count; ++i)
        {
            _equipmentList.Add(new Equipment(infoList[i]));
        }
    }

    public void Destroy()
    {
        // Nothing was subscribed unless Init ran, and Init only runs on unlock.
        if (!_isUnlocked)
        {
            return;
        }

        GameManager gm = GameManager.Instance;

        // Removes each handler that Init added.
        MainPlayer mainPlayer = gm.MainPlayer;
        mainPlayer.OnCharacterListReceivedEvent -= OnCharacterListChanged;
        mainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;

        gm.Equipment.OnEquipInfoChangedEvent -= OnEquipmentInfoChanged;

        GlobalBuffManager buffMgr = gm.BuffMgr;
        buffMgr.OnBuffChangedEvent -= OnBuffChanged;
        buffMgr.OnGlobalBuffChangedEvent -= OnGlobalBuffChanged;

        gm.SoulPressMgr.AttributesChangedEvent -= OnSoulPressAttributesChanged;
        gm.SoulSkeletonMgr.AttributesChangedEvent -= OnSoulSkeletonAttributesChanged;

        gm.SkillMgr.OnPassiveSkillChangedEvent -= OnPassiveSkillChanged;
        gm.StaticBloodMgr.InfoChangedEvent -= OnStaticBloodInfoChanged;
        gm.MeridiansMgr.OnRefreshMeridiansInfoEvent -= OnMeridiansAttributesChanged;
    }
    #endregion

    #region 与角色相关的信息改变的事件处理

    private void OnCharacterListChanged()
    {
        UpdateFriendships();//刷新角色的羁绊
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        // This fires for any character, not only this one, because friendship bonuses depend on
        // the state of other characters. Info and ExceedGrowth changes are skipped.
        if (type == CharacterChangedType.Info || type == CharacterChangedType.ExceedGrowth)
        {
            return;
        }
        if (type == CharacterChangedType.StageUp)
        {
            CurAttributeChangeType |= (int)AttributeChangeType.FriendShipCharStageUp;
        }
        else if (type == CharacterChangedType.Unlock)
        {
            CurAttributeChangeType |= (int)AttributeChangeType.FriendShipCharUnlock;
        }

        //此时虽然本角色的属性不会改变，但是可能有羁绊会起作用，所以需要重新刷新羁绊
        UpdateFriendships();
    }

    #endregion

    #region 与装备相关的信息改变的事件处理

    /// <summary>
    /// Base attributes scale with the main player's level, which UpdateAttributes reads, so this
    /// only flags and recomputes; locked characters are skipped.
    /// </summary>
    public void LevelUp()
    {
        if (!IsUnlocked)
        {
            return;
        }

        CurAttributeChangeType |= (int)AttributeChangeType.LevelUp;
        UpdateAttributes();
    }

    public void OnEquipmentInfoChanged(int characterId, Equipment equip, EquipmentAttributeType type)
    {
        // The event covers every character's equipment, so only equipment held in this character's
        // own list is handled.
        if (_info.CharId != characterId || !_equipmentList.Contains(equip))
        {
            return;
        }

        if (type == EquipmentAttributeType.Info)
        {
            CurAttributeChangeType |= (int)AttributeChangeType.EquipLevelUp;
        }
        else if (type == EquipmentAttributeType.Breach)
        {
            CurAttributeChangeType |= (int)AttributeChangeType.EquipBreach;
        }
        else if (type == EquipmentAttributeType.ExceedGrowth)
        {
            CurAttributeChangeType |= (int)AttributeChangeType.EquipGrowthLevel;
        }
        // Other change types still recompute but set no flag.
        UpdateFinalAttributes();
    }
    #endregion

    #region 与灵压相关的信息改变的事件处理

    private void OnSoulPressAttributesChanged()
    {
        CurAttributeChangeType |= (int)AttributeChangeType.SoulPress;
        UpdateSoulPress();
        UpdateFinalAttributes();
    }

    void UpdateSoulPress()
    {
        _soulPressAttributes.Clear();
        // Soul press, soul skeleton and meridian bonuses come from manager-wide attributes with no
        // character id, so every unlocked character takes the same values.
        CharacterAttributesMin attributes = GameManager.Instance.SoulPressMgr.Attributes;
        _soulPressAttributes.Set(attributes);
    }

    #endregion

    #region 将星图属性改变

    void OnMeridiansAttributesChanged()
    {
        CurAttributeChangeType |= (int)AttributeChangeType.Meridians;
        UpdateMeridians();
        UpdateFinalAttributes();
    }

    void UpdateMeridians()
    {
        _meridiansAttributes.Clear();
        CharacterAttributesMin attributes = GameManager.Instance.MeridiansMgr.CurAddtionAttri;
        _meridiansAttributes.Set(attributes);
    }

    #endregion

    #region 与灵骸相关的信息改变的事件处理

    private void OnSoulSkeletonAttributesChanged()
    {
        CurAttributeChangeType |= (int)AttributeChangeType.SoulSkeleton;
        UpdateSoulSkeletonAttributes();
        UpdateFinalAttributes();
    }

    void UpdateSoulSkeletonAttributes()
    {
        _soulSkeletonAttributes.Clear();
        CharacterAttributesMin attributes = GameManager.Instance.SoulSkeletonMgr.Attributes;
        _soulSkeletonAttributes.Set(attributes);
    }

    void OnStaticBloodInfoChanged(StaticBloodMgr.ChangeType type, int charId)
    {
        // The type and charId are ignored, and each character refreshes from its own
        // StaticBloodId. Static blood only adds flat fight power, so only fight ability is
        // recomputed.
        CurAttributeChangeType |= (int)AttributeChangeType.StaticBlood;
        UpdateStaticBloodAttributes();
        UpdateFightAbility();
    }
    #endregion

    #region 静血装相关属性改变
    void UpdateStaticBloodAttributes()
    {
        _staticHpFightAbility = 0;
        _staticHpFightAbility = StaticBloodMgr.GetFightPower(_info.StaticBloodId);
    }
    #endregion

    #region 属性更新

    /// <summary>
    /// When the mask is nonzero, the baseline snapshot is subtracted from the current values. The
    /// event fires only if fight ability or mp went up, and the mask is reset either way. Example:
    /// baseline fight ability 1000 and current 1200 give a delta of 200, so the event is raised.
    /// With a zero mask, both deltas are simply cleared.
    /// </summary>
    public void UpdateFinalAttributesDelta()
    {
        if (CurAttributeChangeType == 0)
        {
            _fightAbilityDelta = 0;
            _attributesDelta.Clear();
            return;
        }

        s_attributesMinTemp.Set(_attributesDelta);
        _attributesDelta.Set(_finalAttributes);
        _attributesDelta.Sub(s_attributesMinTemp);

        // _fightAbilityDelta still holds the baseline at this point, so this line turns it into
        // the difference.
        _fightAbilityDelta = _fightAbility - _fightAbilityDelta;
        if (_fightAbilityDelta > 0 || _attributesDelta.mp > 0)//战力及属性提升或者怒气值增加
        {
            if (OnAttributeChangedEvent != null)
                OnAttributeChangedEvent(this, _attributeChangeType);
        }
        CurAttributeChangeType = 0;
    }

    /// <summary>
    /// Builds a readable breakdown per source. Soul press, soul skeleton and meridian values are
    /// read from the managers rather than from the cached fields, and static blood is printed but
    /// not added to the totals.
    /// </summary>
    public string AttributesToString()
    {
        CharacterAttributes tempAttr = new CharacterAttributes();
        tempAttr.Clear();
        GameManager gm = GameManager.Instance;
        CharacterConfig config = ConfigManager.Instance.Character.GetConfigById(_info.CharId);

        string result = LanUtil.GetLanStr(config.Name) + " ID:" + _info.CharId + " 阶级:" + _info.StageLevel + "\n总战斗力:" + _fightAbility + "\n";
        result += "\t基础战斗力:" + _baseFightAbility + " 鬼道战斗力:" + _soulFightAblity + " 技能系数:" + _skillFightFactor + "\n";
        result += "基本属性:\n\t";
        result += _baseAttributes.ToString();
        tempAttr.Add(_baseAttributes);

        CharacterAttributesMin equipAttr = new CharacterAttributesMin();
        equipAttr.Clear();
        for (int i = 0; i < _equipmentList.Count; ++i)
        {
            equipAttr.Add(_equipmentList[i].Attributes);
        }
        result += "\n装备属性:\n\t";
        result += equipAttr.ToString();
        tempAttr.Add(equipAttr);

        
        CharacterAttributesMin soulPressAttributes = gm.SoulPressMgr.Attributes;
        result += "\n灵压属性:\n\t";
        result += soulPressAttributes.ToString();
        tempAttr.Add(soulPressAttributes);

        CharacterAttributesMin soulSkletonAttr = gm.SoulSkeletonMgr.Attributes;
        result += "\n灵骸属性:\n\t";
        result += soulSkletonAttr.ToString();
        tempAttr.Add(soulSkletonAttr);

        result += "\n静血装:\n\t";
        result += string.Format("能量值:{0},血量:{1},战斗力:{2}", 
            gm.StaticBloodMgr.GetTotalEnergy(_info.StaticBloodId),
            StaticBloodMgr.GetHp(_info.StaticBloodId),
            StaticBloodMgr.GetFightPower(_info.StaticBloodId));
        
        CharacterAttributesMin soulMeridiansAttr = gm.MeridiansMgr.CurAddtionAttri;
        result += "\n将星图属性C:\n\t";
        result += soulMeridiansAttr.ToString();
        tempAttr.Add(soulMeridiansAttr);

        CharacterAttributes friendShipAttr = new CharacterAttributes();
        for (int i = 0; i < _friendshipList.Count; ++i)
        {
            friendShipAttr.Add(_friendshipList[i].Attributes);
        }
        result += "\n羁绊属性:\n\t";
        result += friendShipAttr.ToString();
        tempAttr.Add(friendShipAttr);

        GlobalBuffManager buffMgr = GameManager.Instance.BuffMgr;
        result += "\n角色Buff:";
        result += buffMgr.BuffAttributesToString(_buffList);
        result += "\n角色Buff总属性:\n\t" + _buffAttributes.ToString();
        tempAttr.Add(_buffAttributes);
        tempAttr.Add(buffMgr.GlobalBuffAttributes);

        result += "\n角色总属性:\n\t";
        result += tempAttr.ToString();

        result += "\n角色最终属性:\n\t";
        // The summed totals are printed once before Apply and once after it.
        tempAttr.Apply();
        result += tempAttr.ToString();

        return result;
    }

    private void UpdateFinalAttributes()
    {
        // Both objects are rebuilt from scratch each time, so every source's current contribution
        // must already be cached in its field.
        _totalAttributes.Clear();
        _finalAttributes.Clear();

        _totalAttributes.Add(_baseAttributes);
        _totalAttributes.Add(_soulPressAttributes);
        _totalAttributes.Add(_soulSkeletonAttributes);
        _totalAttributes.Add(_meridiansAttributes);

        for (int i = 0, count = _equipmentList.Count; i < count; ++i)
        {
            _totalAttributes.Add(_equipmentList[i].Attributes);
        }

        for (int i = 0, count = _friendshipList.Count; i < count; ++i)
        {
            _totalAttributes.Add(_friendshipList[i].Attributes);
        }

        _totalAttributes.Add(_buffAttributes);

        // The final attributes take the totals before Apply runs on them; the global buffs without
        // a time limit are then added and Apply runs once on the result.
        _finalAttributes.Add(_totalAttributes);
        _totalAttributes.Apply();

        _finalAttributes.Add(GameManager.Instance.BuffMgr.GlobalBuffAttributes);
        _finalAttributes.Apply();

        // Fight ability depends on the final attributes, so it is refreshed after them.
        UpdateFightAbility();
    }

    private void UpdateFinalAttributesExtras()
    {
        CharacterConfig config = ConfigManager.Instance.Character.GetConfigById(_info.CharId);
        // Without a config row, the previous extras are left as they were.
        if (config == null)
        {
            return;
        }
        _finalAttributesExtras.Clear();

        // Fixed defaults come first. The dash and recovery percentages are integer config values
        // scaled by INT_TO_FLOAT_FACTOR, and the global extras are added on top.
        _finalAttributesExtras.mpCostRatio = 1.0f;
        _finalAttributesExtras.mpRecoverSpeed = config.MpRecoverSpeed;
        _finalAttributesExtras.mpHitRecover = 0.0f;
        _finalAttributesExtras.mpHurtRecover = config.HurtMpRecover;
        _finalAttributesExtras.spDashCostPct = config.DashSpCostPct * Global.INT_TO_FLOAT_FACTOR;
        _finalAttributesExtras.spDefenceCostPct = 1.0f;
        _finalAttributesExtras.spRecoverSpeedPct = config.SpRecoverSpeedPct * Global.INT_TO_FLOAT_FACTOR;

        _finalAttributesExtras.Add(GameManager.Instance.BuffMgr.GlobalAttributesExtras);
    }

    private void UpdateFightAbility()
    {
        CharacterAttributes finalAttributes = _finalAttributes;

        ConfigManager configMgr = ConfigManager.Instance;
        GlobalSetting globalSetting = ConfigManager.Instance.GlobalSetting.GetConfigById(1);
        AttributeFightAbilityFactor fightAbilityFactor = globalSetting.FightAbilityFactor;
        // Example with every factor 1 except hp at 0.1: atk 100, crit 0.5, def 50, hp 1000 and sta
        // 0 give (100 × 1.5 + 50 + 100 + 0) × 0.02 = 6.
        _baseFightAbility = ((finalAttributes.atk * fightAbilityFactor.atk) * (1 + finalAttributes.crit * fightAbilityFactor.crit)
            + finalAttributes.def * fightAbilityFactor.def + finalAttributes.hp * fightAbilityFactor.hp + finalAttributes.sta * fightAbilityFactor.sta) * 0.02f;

        _soulFightAblity = 0;
        List<SoulAbilityInfo> soulList = _info.GetSoulAbilityInfos();
        for (int i = 0; i < soulList.Count; ++i)
        {
            SoulAbilityConfig soulAbility = configMgr.SoulAbility.GetConfigById(soulList[i].Id);
            // Each soul ability adds its configured fight ability multiplied by its level.
            _soulFightAblity += soulAbility.FightAbility * soulList[i].SoulAbilityLevel;
        }

        _skillFightFactor = 0;
        for (int i = 0, count = _skillList.Count; i < count; ++i)
        {
            SkillConfig skillConfig = configMgr.Skill.GetConfigById(_skillList[i].id);
            _skillFightFactor += skillConfig.SkillFightAbilityFactor;
        }
        // The summed integer skill factors become a multiplier; with no skills it is exactly 1.
        _skillFightFactor = _skillFightFactor * Global.INT_TO_FLOAT_FACTOR + 1;

        // Static blood power is added after the skill multiplier, so skills do not scale it.
        _fightAbility = (_baseFightAbility + _soulFightAblity) * _skillFightFactor + _staticHpFightAbility;
    }

    private void UpdateAttributes()
    {
        ConfigManager configMgr = ConfigManager.Instance;
        CharacterConfig config = configMgr.Character.GetConfigById(_info.CharId);
        if (config == null)
        {
            return;
        }
        // Uses the main player's level rather than a per-character level, so every character's
        // base attributes rise with the player.
        int playerLevel = GameManager.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        // Example: a stage and growth rate of 0.05 at player level 20 gives a ratio of 2, so a
        // config atk of 100 becomes 200.
        float ratio = GetGrowthRatio(playerLevel, _info.StageLevel, _info.GrowthLevel);
        _baseAttributes.atk = config.Atk * ratio;
        _baseAttributes.def = config.Def * ratio;
        // Crit is not scaled by the ratio, and mp comes from the growth-level table instead of the
        // character config.
        _baseAttributes.crit = config.Crit * Global.INT_TO_FLOAT_FACTOR;
        _baseAttributes.sta = config.Sta * ratio;
        _baseAttributes.hp = config.Hp * ratio;

        ExceedGrowthConfig growthConfig = configMgr.ExceedGrowthConfig.GetConfigById(_info.GrowthLevel);

        _baseAttributes.mp = growthConfig.Mp;

        UpdateFinalAttributes();
    }

    #region 羁绊属性相关
    private void UpdateFriendships()
    {
        // The list is cleared first, so a missing character config leaves no friendships and skips
        // the recompute.
        _friendshipList.Clear();
        CharacterConfig config = ConfigManager.Instance.Character.GetConfigById(_info.CharId);
        if (config == null)
        {
            return;
        }
        // Each configured friendship contributes at most one level, its highest active one.
        int[] friendshipIdList = config.FriendShip;
        for (int i = 0; i < friendshipIdList.Length; ++i)
        {
            //查找每一个羁绊养成中激活的级别
            FriendshipLevelConfig levelConfig = GetMaxActiveFriendshipLevel(friendshipIdList[i]);
            if (levelConfig != null)
            {
                _friendshipList.Add(new FriendShip(levelConfig.ID));
            }
        }
        UpdateFinalAttributes();
    }

    private static FriendshipLevelConfig GetMaxActiveFriendshipLevel(int friendshipId)
    {
        FriendshipConfigs friendshipConfigs = ConfigManager.Instance.Friendship;
        FriendshipConfig friendshipConfig = friendshipConfigs.GetConfigById(friendshipId);
        if (friendshipConfig == null)
        {
            return null;
        }

        FriendshipLevelConfigs levelConfigs = ConfigManager.Instance.FriendshipLevel;
        FriendshipLevelConfig result = null;
        // Level ids are the config's FriendshipID times 100 plus 1, 2, 3 and so on, and the scan
        // stops at the first missing or inactive level. Example: FriendshipID 7 with 701 and 702
        // active and 703 inactive returns 702; if 701 is inactive, the result is null.
        int levelTempId = friendshipConfig.FriendshipID * 100;
        int levelIndex = 1;
        while (true)
        {
            int levelId = levelTempId + levelIndex;
            FriendshipLevelConfig levelConfig = levelConfigs.FindConfigById(levelId);
            if (levelConfig == null)
            {
                break;
            }
            if (!IsFriendshipLevelActived(levelConfig))
            {
                break;
            }

            result = levelConfig;
            ++levelIndex;
        }
        return result;
    }

    public static bool IsFriendshipLevelActived(FriendshipLevelConfig config)
    {
        if (config == null)
        {
            return false;
        }
        MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
        // A level is active only if the main player meets every rank requirement, so an empty
        // requirement list counts as active.
        bool result = true;
        for (int i = 0; i < config.RankNeed.Length; ++i)
        {
            FriendshipRankNeed need = config.RankNeed[i];
            if (!mainPlayer.IsMeetFriendshipRequirement(need))
            {
                result = false;
                break;
            }
        }
        return result;
    }
    #endregion


	#region buff相关属性
    private void OnBuffChanged(BuffInfo buff, GlobalBuffUpdateType type)
    {
        //不是当前角色的buff
        if (buff.CharacterId != _info.CharId)
        {
            return;
        }

        if (type == GlobalBuffUpdateType.Add)
        {
            AddBuff(buff);
        }
        else if (type == GlobalBuffUpdateType.Remove)
        {
            RemoveBuff(buff);
        }

        // Any other update type leaves the list unchanged but still rebuilds the buff totals.
        CurAttributeChangeType |= (int)AttributeChangeType.Buff;
        UpdateBuffAttributes();
    }

    private void OnGlobalBuffChanged(GlobalBuffUpdateType type, bool isTimeLimited)
    {
		//如果是限时全局buff更改的话，那么需要等到时间限制最后生效的时候来做刷新了
        if (isTimeLimited)
        {
            return;
        }
        CurAttributeChangeType |= (int)AttributeChangeType.GlobalBuff;
        // Global buffs feed both the extras and the final attributes, so both are rebuilt.
        UpdateFinalAttributesExtras();
        UpdateFinalAttributes();
    }

    private void AddBuff(BuffInfo buff)
    {
        // Duplicates are ignored, so the same buff is never counted twice.
        if (_buffList.Contains(buff))
        {
            return;
        }
        _buffList.Add(buff);
    }

    public void RemoveBuff(BuffInfo buff)
    {
        if (!_buffList.Contains(buff))
        {
            return;
        }
        _buffList.Remove(buff);
    }

    private void UpdateBuffAttributes()
    {
        SystemBuffConfigs buffConfigs = ConfigManager.Instance.SystemBuff;
        _buffAttributes.Clear();
        for (int i = 0, count = _buffList.Count; i < count; ++i)
        {
            BuffInfo buff = _buffList[i];
            int level = buff.Level;
            // Enhance is an integer scaled by INT_TO_FLOAT_FACTOR and added to 1, so an Enhance of
            // 0 leaves the buff's values unchanged.
            float enhanceRatio = 1.0f + buff.Enhance * Global.INT_TO_FLOAT_FACTOR;
            SystemBuffConfig config = buffConfigs.GetConfigById(buff.Id);
            AttributeTypeValueEx[] attributes = config.Attributes;
            for (int j = 0; j < attributes.Length; ++j)
            {
                _buffAttributes.Add(attributes[j], level, enhanceRatio);
            }
        }
        // The buff totals feed UpdateFinalAttributes, so it runs after every rebuild.
        UpdateFinalAttributes();
    }
    #endregion


    #region 技能相关属性
    private void OnPassiveSkillChanged(PassiveSkillInfo skill, PassiveSkillUpdateType type)
    {
        // Passive skill events are filtered by this character's id.
        if (skill.characterId != _info.CharId)
        {
            return;
        }
        if (type == PassiveSkillUpdateType.Add)
        {
            AddPassiveSkill(skill);
        }
        else if (type == PassiveSkillUpdateType.Remove)
        {
            RemovePassiveSkill(skill);
        }
        CurAttributeChangeType |= (int)AttributeChangeType.PassiveSkill;
        // Only fight ability is recomputed here; the attribute totals are left alone.
        UpdateFightAbility();
    }

    private void AddPassiveSkill(PassiveSkillInfo skill)
    {
        if (_passiveSkillList.Contains(skill))
        {
            return;
        }
        _passiveSkillList.Add(skill);
    }

    private void RemovePassiveSkill(PassiveSkillInfo skill)
    {
        if (!_passiveSkillList.Contains(skill))
        {
            return;
        }
        _passiveSkillList.Remove(skill);
    }


	#endregion

    #endregion
    public CharacterInfos Info
    {
        get { return _info; }
    }

    public List<Equipment> EquipmentList
    {
        get { return _equipmentList; }
    }

    public List<BuffInfo> BuffList
    {
        get { return _buffList; }
    }

    public List<PassiveSkillInfo> PassiveSkillList
    {
        get { return _passiveSkillList; }
    }

    public List<SkillInfo> SkillInfoList
    {
        get { return _info.GetSkillInfo(); }
        set
        {
            // Writes the list back into the character info and rebuilds _skillList, scaling each
            // enhance value from its integer form. Skill is a struct, so each added entry is a
            // value copy.
            List<SkillInfo> skillInfo = value;
            _info.SetSkillInfo(skillInfo);
            _skillList.Clear();
            for (int i = 0; i < skillInfo.Count; ++i)
            {
                SkillInfo info = skillInfo[i];
                Skill skill;
                skill.id = info.SkillId;
                skill.enhanceFactor = info.Enhance * Global.INT_TO_FLOAT_FACTOR;
                _skillList.Add(skill);
            }
            CurAttributeChangeType |= (int)AttributeChangeType.Skill;
            UpdateFightAbility();
        }
    }

    public List<Skill> SkillList
    {
        get { return _skillList; }
    }

    public List<SoulAbilityInfo> SoulAbilityList
    {
        get { return _info.GetSoulAbilityInfos(); }
    }

    public List<SpecialTrainingBuffInfo> SpecialTrainingList
    {
        get { return _info.GetSpecialTrainingBuffInfos(); }
    }

    /// <summary>
    /// 获得潜力加成比例
    /// </summary>
    /// <param name="playerLevel">玩家等级</param>
    /// <param name="stage">阶级</param>
    /// <param name="growthLevel">潜力等级</param>
    /// <returns></returns>
    public static float GetGrowthRatio(int playerLevel, int stage, int growthLevel)
    {
        // Example: a rate of 0.05 from the two-argument overload at player level 10 gives 1.5.
        return 1.0f + GetGrowthRatio(stage, growthLevel) * playerLevel;
    }

    /// <summary>
    /// 获得单一的晋升ration，不包括和等级的相乘
    /// </summary>
    /// <param name="stage"></param>
    /// <param name="growthLevel"></param>
    /// <returns></returns>
    public static float GetGrowthRatio(int stage, int growthLevel)
    {
        ExceedGrowthConfig config = ConfigManager.Instance.ExceedGrowthConfig.GetConfigById(growthLevel);
        ExceedGrowthSetting setting = ConfigManager.Instance.ExceedGrowthSetting.GetConfigById(1);

        // Both config values are integers scaled by INT_TO_FLOAT_FACTOR, and their product is the
        // rate that the player level multiplies.
        return config.BaseGrowthRate * Global.INT_TO_FLOAT_FACTOR * setting.GetBaseGrowth(stage) * Global.INT_TO_FLOAT_FACTOR ;
    }
}
