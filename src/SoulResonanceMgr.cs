/*
 * Keeps the client-side state of soul resonance skills. Init builds one SoulResonance record per
 * skill listed in each group config; those records are held in a flat list and in that group's
 * list. Server replies write levels and enable flags onto the records in the flat list, rebuild
 * the selected, unlocked and upgradable lists from them, and raise the matching events. The set of
 * upgradable skills depends on the level config, the player's gold and item counts, so it is
 * recomputed on gold changes, item changes and upgrades, but only once the player's level has
 * opened the system. The Req methods only send requests; local state changes when the server's
 * reply arrives.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 英灵共鸣系统管理脚本
/// </summary>
public class SoulResonanceMgr : GameSystem
{
    //一套共鸣技能组(随机技能组)要可解锁的组成的最大个数
    public const int MAX_SELECT_COUNT = 3;

    /// <summary>
    /// Filled only in InitSoulResonance and never cleared in this class, so records stay for the
    /// whole session and every lookup by SkillId goes through this list in config order.
    /// </summary>
    private List<SoulResonance> _allSoulResonanceList = new List<SoulResonance>();//所有激活的的英灵共鸣算上无等级的技能

    /// <summary>
    /// Holds only records with Level &gt; 0, sorted ascending by SkillId; it is rebuilt from the
    /// full info message and appended to on a first upgrade.
    /// </summary>
    private List<SoulResonance> _unlockedSoulResonanceList = new List<SoulResonance>();//解锁
    public List<SoulResonance> UnlockedSoulResonanceList
    {
        get { return _unlockedSoulResonanceList; }
    }
    /// <summary>
    /// One entry per SoulResonanceGroupConfig, in config order, built once in InitSoulResonance.
    /// </summary>
    private List<SoulResonanceGroupInfo> _soulResonanceGroupList = new List<SoulResonanceGroupInfo>();//英灵共鸣的技能组
    public List<SoulResonanceGroupInfo> SoulReonanceGroupList
    {
        get { return _soulResonanceGroupList; }
    }

    /// <summary>
    /// Ids whose IsEnable is 1; the full info message fills it in the server's list order, and the
    /// select reply fills it in _allSoulResonanceList order.
    /// </summary>
    private List<int> _selectSoulResonanceList = new List<int>();//选择的激活技能Id
    public List<int> SelectSoulResonanceList
    {
        get { return _selectSoulResonanceList; }
    }

    /// <summary>
    /// Holds no duplicates: the item handler checks Contains before adding, and
    /// RefreshCanUpgradeSoulResonance clears the list before rebuilding it.
    /// </summary>
    private List<int> _canUpgradeSoulResonanceList = new List<int>();//可强化的技能Id
    public List<int> CanUpgradeSoulResonanceList
    {
        get { return _canUpgradeSoulResonanceList; }
    }

    /// <summary>
    /// Once true it is only set back to false by OnStart with isInit, because the level check runs
    /// only while the system is closed.
    /// </summary>
    private bool _isSystemOpen;
    public bool IsSystemOpen
    {
        get { return _isSystemOpen; }
    }

    public event Callback OnSoulResonanceInitEvent;//初始化完毕
    public event Callback OnSelectedSoulResonanceChangedEvent;//选中的英灵共鸣技能改变
    public event Callback OnCanUpgradeSoulResonanceChangedEvent;//可强化的英灵共鸣技能改变
    /// <summary>
    /// Carries the upgraded SkillId and is raised after the unlocked and upgradable lists are
    /// already refreshed.
    /// </summary>
    public event Callback<int> OnSoulResonanceUpgradeEvent;//英灵共鸣强化

    public SoulResonanceMgr()
    {
        // Protocol handlers are attached at construction, before Init, and are removed in Destroy.
        Protocol protocol = UnityNetWork.Instance.Protocol;
        protocol.OnResPlayerSoulResonanceMessage += OnResPlayerSoulResonanceMsg;
        protocol.OnResSoulResonanceSelectMessage += OnResSoulResonanceSelectMsg;
        protocol.OnResSoulResonanceUpLevelMessage += OnResSoulResonanceUpLevelMsg;
    }
    public override void Destroy()
    {
        // Each singleton is null-checked so Destroy can still run when that manager no longer
        // exists.
        UnityNetWork unityNetWork = UnityNetWork.Instance;
        if (unityNetWork != null)
        {
            Protocol protocol = unityNetWork.Protocol;
            protocol.OnResPlayerSoulResonanceMessage -= OnResPlayerSoulResonanceMsg;
            protocol.OnResSoulResonanceSelectMessage -= OnResSoulResonanceSelectMsg;
            protocol.OnResSoulResonanceUpLevelMessage -= OnResSoulResonanceUpLevelMsg;
        }

        GameManager gameManager = GameManager.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChange;
            gameManager.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }
    }
    public override void Init()
    {
        GameManager gameManager = GameManager.Instance;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChange;
        gameManager.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
        // The server message handlers look records up in _allSoulResonanceList, so this must have
        // filled it before those messages are handled.
        InitSoulResonance();
    }
    /// <summary>
    /// Each skill id becomes a record with Level 0 and IsEnable 0. If a skill id appears in two
    /// groups it gets two records, and GetSoulResonance will only ever return the first one.
    /// </summary>
    private void InitSoulResonance()
    {
        ConfigManager configManager = ConfigManager.Instance;
        List<SoulResonanceGroupConfig> groupConfigs = configManager.SoulResonanceGroupConfig.ConfigList;
        List<SoulResonance> resonances = null;
        for (int i = 0; i < groupConfigs.Count; i++)
        {
            SoulResonanceGroupConfig groupConfig = groupConfigs[i];
            resonances = new List<SoulResonance>();
            for (int j = 0; j < groupConfig.ResonanceSkill.Length; j++)
            {
                SoulResonance resonance = new SoulResonance();
                resonance.SkillId = groupConfig.ResonanceSkill[j];
                resonance.Level = 0;
                resonance.IsEnable = 0;
                resonances.Add(resonance);
                _allSoulResonanceList.Add(resonance);
            }
            SoulResonanceGroupInfo group = new SoulResonanceGroupInfo(groupConfig.ID, resonances);
            _soulResonanceGroupList.Add(group);
        }
    }
    private void ResetSoulResonance()
    {
        for (int i = 0; i < _soulResonanceGroupList.Count; i++)
        {
            // Resetting is left to each group's own method; no record field is assigned in this
            // class here.
            _soulResonanceGroupList[i].ResetSoulResonanceGroupInfo();
        }
    }
    public override void OnLogin(bool isInit)
    {
        // Only the initial login clears the derived lists; the full info message from the server
        // then rebuilds them.
        if (!isInit)
        {
            return;
        }

        _selectSoulResonanceList.Clear();
        _canUpgradeSoulResonanceList.Clear();
        _unlockedSoulResonanceList.Clear();

        ResetSoulResonance();
    }
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // The flag is forced to false before the level check, so a player below NeedLevel starts
        // this session with the system closed.
        _isSystemOpen = false;
        UpdateSystemOpenState();
    }
    //玩家属性的监听事件
    private void OnPlayerAttributeChange(PlayerAttributeType type, int value)
    {
        //玩家等级
        if (!_isSystemOpen)
        {
            // While closed, only level changes matter; once open, only gold changes trigger a full
            // upgradable refresh, and later level changes are ignored here.
            if (type == PlayerAttributeType.Level)
            {
                UpdateSystemOpenState();
            }
        }
        else
        {
            //玩家金钱数量
            if (type == PlayerAttributeType.Gold)
            {
                RefreshCanUpgradeSoulResonance();
            }
        }
    }
    private void UpdateSystemOpenState()
    {
        GameManager gameManager = GameManager.Instance;
        ConfigManager configManager = ConfigManager.Instance;
        //获取系统激活的所需等级
        int needLevel = configManager.SoulResonanceSetting.GetConfigById(1).NeedLevel;
        // Example: with NeedLevel 30, a level 29 player stays closed; reaching 30 marks the system
        // unlocked, refreshes the group buffs and builds the upgradable list.
        _isSystemOpen = gameManager.MainPlayer.PlayerInfo.PlayerLevel >= needLevel;
        if (_isSystemOpen)
        {
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.SoulResonance, true);
            RefreshSoulResonanceGroupBuffEffect();
            RefreshCanUpgradeSoulResonance();
        }
    }
    //物品信息改变的监听方法
    private void OnItemInfoChanged(ItemInfo itemInfo, int value)
    {
        if (!_isSystemOpen)
        {
            return;
        }

        // Maps an item id to the skill ids whose level configs need that item, so only those
        // skills are rechecked instead of doing a full refresh.
        Dictionary<int, List<int>> nItemsLevelConfig = ConfigManager.Instance.SoulResonanceLevelConfig.NeedItemsToSoulResonanceDic;
        List<int> needItemAffectSoulResonanceList = null;
        bool isChanged = false;

        if (nItemsLevelConfig.TryGetValue(itemInfo.ItemId, out needItemAffectSoulResonanceList))
        {
            for (int i = 0; i < needItemAffectSoulResonanceList.Count; i++)
            {
                int soulResonanceId = needItemAffectSoulResonanceList[i];
                //如果相关的英灵共鸣技能可强化，添加到可强化集合中
                if (CanUpgradeSoulResonace(GetSoulResonance(soulResonanceId)))
                {
                    if (!_canUpgradeSoulResonanceList.Contains(soulResonanceId))
                    {
                        _canUpgradeSoulResonanceList.Add(soulResonanceId);
                        isChanged = true;
                    }
                }
                //否则，要是这个英灵共鸣技能之前可强化、现在不可强化（物品不足），还需要将其移出这个集合
                else
                {
                    int index = _canUpgradeSoulResonanceList.IndexOf(soulResonanceId);
                    if (index >= 0)
                    {
                        _canUpgradeSoulResonanceList.RemoveAt(index);
                        isChanged = true;
                    }
                }
            }
        }

        // The event fires only when an id was actually added or removed, unlike the full refresh,
        // which always fires it.
        if (isChanged && OnCanUpgradeSoulResonanceChangedEvent != null)
        {
            OnCanUpgradeSoulResonanceChangedEvent();
        }
    }

    private void RefreshCanUpgradeSoulResonance()
    {
        // Rebuilt from scratch in _allSoulResonanceList order, and the event is raised even if the
        // contents did not change.
        _canUpgradeSoulResonanceList.Clear();
        for (int i = 0; i < _allSoulResonanceList.Count; i++)
        {
            if (CanUpgradeSoulResonace(_allSoulResonanceList[i]))
            {
                _canUpgradeSoulResonanceList.Add(_allSoulResonanceList[i].SkillId);
            }
        }

        if (OnCanUpgradeSoulResonanceChangedEvent != null)
        {
            OnCanUpgradeSoulResonanceChangedEvent();
        }
    }

    //刷新英灵共鸣组内的buff
    private void RefreshSoulResonanceGroupBuffEffect()
    {
        for (int i = 0; i < _soulResonanceGroupList.Count; i++)
        {
            _soulResonanceGroupList[i].UpdateLevelAndBuff();
        }
    }

    //英灵共鸣信息获取
    private void OnResPlayerSoulResonanceMsg(Message message)
    {
        // The message's records are not stored. Their IsEnable and Level values are copied onto
        // the matching local records, and any local record that is absent from the message keeps
        // its previous values.
        ResPlayerSoulResonanceMessage data = message as ResPlayerSoulResonanceMessage;
        List<SoulResonance> list = data.GetSoulResonanceList();
        _selectSoulResonanceList.Clear();
        _unlockedSoulResonanceList.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            SoulResonance soulResonance = list[i];
            SoulResonance localSoulResonance = GetSoulResonance(soulResonance.SkillId);
            localSoulResonance.IsEnable = soulResonance.IsEnable;
            localSoulResonance.Level = soulResonance.Level;
            //英灵共鸣已经被选中
            if (localSoulResonance.IsEnable == 1)
            {
                _selectSoulResonanceList.Add(localSoulResonance.SkillId);
            }
            //英灵共鸣已经被解锁
            if (localSoulResonance.Level > 0)
            {
                _unlockedSoulResonanceList.Add(localSoulResonance);
            }
        }
        //已解锁的英灵共鸣技能按ID排序
        _unlockedSoulResonanceList.Sort(SortSoulResonance);

        if (OnSoulResonanceInitEvent != null)
        {
            OnSoulResonanceInitEvent();
        }
    }
    private void OnResSoulResonanceSelectMsg(Message message)
    {
        // The reply is treated as the complete selection: every record whose id is missing from it
        // is set back to IsEnable 0.
        ResSoulResonanceSelectMessage data = message as ResSoulResonanceSelectMessage;
        List<int> selectList = data.GetSelectSkillIds();
        _selectSoulResonanceList.Clear();
        for (int i = 0; i < _allSoulResonanceList.Count; i++)
        {
            SoulResonance soulResonance = _allSoulResonanceList[i];
            if (selectList.Contains(soulResonance.SkillId))
            {
                soulResonance.IsEnable = 1;
                _selectSoulResonanceList.Add(soulResonance.SkillId);
            }
            else
            {
                soulResonance.IsEnable = 0;
            }
        }

        if (OnSelectedSoulResonanceChangedEvent != null)
        {
            OnSelectedSoulResonanceChangedEvent();
        }
    }
    //英灵强化
    private void OnResSoulResonanceUpLevelMsg(Message message)
    {
        ResSoulResonanceUpLevelMessage data = message as ResSoulResonanceUpLevelMessage;
        // A nonzero Success means the upgrade failed; no local state changes and no event is
        // raised.
        if (data.Success != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulResonance upgrade failed: " + data.Success);
            }
            return;
        }

        SoulResonance soulResonance = GetSoulResonance(data.SoulResonance.SkillId);
        // Only the level is taken from the reply; IsEnable on the local record stays as it was.
        soulResonance.Level = data.SoulResonance.Level;
        for (int i = 0; i < _soulResonanceGroupList.Count; i++)
        {
            // Every group receives the id; the group's own method decides whether the skill
            // belongs to it.
            _soulResonanceGroupList[i].OnSoulResonanceUp(soulResonance.SkillId);
        }
        // Only a first upgrade from level 0 adds the record, and the list is re-sorted to keep it
        // ordered by SkillId.
        if (soulResonance.Level > 0 && !_unlockedSoulResonanceList.Contains(soulResonance))
        {
            _unlockedSoulResonanceList.Add(soulResonance);
            _unlockedSoulResonanceList.Sort(SortSoulResonance);
        }

        // A full refresh follows because the upgrade has spent gold and items, which can change
        // whether other skills are upgradable.
        RefreshCanUpgradeSoulResonance();
        if (OnSoulResonanceUpgradeEvent != null)
        {
            OnSoulResonanceUpgradeEvent(data.SoulResonance.SkillId);
        }
    }
    private static int SortSoulResonance(SoulResonance a, SoulResonance b)
    {
        // Gives ascending order by SkillId, e.g. 105, 102 and 110 become 102, 105, 110.
        return a.SkillId.CompareTo(b.SkillId);
    }
    //请求英灵共鸣技能强化
    public void ReqUpgradeSoulResonance(int soulResonanceId)
    {
        ReqSoulResonanceUpLevelMessage message = new ReqSoulResonanceUpLevelMessage();
        message.SkillId = soulResonanceId;
        // The message is sent without waiting for a reply; OnResSoulResonanceUpLevelMsg applies
        // the result later.
        UnityNetWork.Instance.SendMessage(message, false);
    }
    //请求英灵共鸣技能选择
    public void ReqSelectSoulResonance(List<int> selectList)
    {
        ReqSoulResonanceSelectMessage message = new ReqSoulResonanceSelectMessage();
        message.SetSelectSkillIds(selectList);
        UnityNetWork.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// A linear scan that returns the first record with this SkillId, or null (with a debug
    /// warning) if none matches.
    /// </summary>
    public SoulResonance GetSoulResonance(int id)
    {
        for (int i = 0; i < _allSoulResonanceList.Count; i++)
        {
            if (id == _allSoulResonanceList[i].SkillId)
            {
                return _allSoulResonanceList[i];
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning("not exist SoulResonance");
        }
        return null;
    }
    //获取英灵强化技能的描述文本
    public static string GetSoulResonanceDesc(int soulResonanceId, int level)
    {
        ConfigManager configManager = ConfigManager.Instance;
        SoulResonanceConfig config = configManager.SoulResonanceConfig.GetConfigById(soulResonanceId);
        // The level config id comes from the skill id and the level together. Its SystemBuffLevel
        // drives the buff text, while the passive skill text uses the raw level.
        SoulResonanceLevelConfig levelConfig = configManager.SoulResonanceLevelConfig.GetConfigById(SoulResonanceLevelConfigs.GetSoulResonanceLevelId(soulResonanceId, level));
        int systemBuffLevel = levelConfig.SystemBuffLevel;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < config.SystemBuffId.Length; i++)
        {
            SystemBuffConfig systemBuffConfig = configManager.SystemBuff.GetConfigById(config.SystemBuffId[i]);
            if (systemBuffConfig != null)
            {
                sb.Append(systemBuffConfig.GetBuffAttributeDesc(systemBuffLevel, 1f));
            }
            else if (Global.DEBUG)
            {
                Debug.LogWarning("not exist system buff：" + config.SystemBuffId[i]);
            }
        }
        string systemBuffStr = (sb).ToString();
        // The same builder is reused for the passive text, so it is cleared after the buff text
        // has been taken out.
        sb.Clear();
        for (int i = 0; i < config.PassiveSkillId.Length; i++)
        {
            sb.Append(PassiveSkillManager.Instance.GetPassiveSkillDesc(config.PassiveSkillId[i], level));
        }
        string passiveSkillStr = (sb).ToString();

        // The localized Desc is a format string: {0} receives the joined buff text and {1} the
        // joined passive skill text.
        return string.Format(LanUtil.GetLanStr(config.Desc), systemBuffStr, passiveSkillStr);
    }
    //判断指定的英灵共鸣技能是否可强化：假设需要强化技能A等级为1（假设英灵共鸣技能A已解锁、未满级），
    //玩家只需要判断存在A的下一级配置，且A当前等级配置对应的财富、物品是否满足
    public bool CanUpgradeSoulResonace(SoulResonance soulResonance)
    {
        SoulResonanceLevelConfigs levelConfigs = ConfigManager.Instance.SoulResonanceLevelConfig;
        // For a locked skill at Level 0 this looks up level 1; cost and items are then read from
        // the level 0 config, so that config must exist for the skill ever to count as upgradable.
        SoulResonanceLevelConfig nextLv = levelConfigs.FindConfigById(SoulResonanceLevelConfigs.GetSoulResonanceLevelId(soulResonance.SkillId, soulResonance.Level + 1));
        //已升到满级 或者 已达到玩家可升的最高级别（前提是技能本身已解锁）
        if (nextLv == null)
        {
            return false;
        }
        //得到当前技能等级对应的配置
        SoulResonanceLevelConfig lv = levelConfigs.GetConfigById(SoulResonanceLevelConfigs.GetSoulResonanceLevelId(soulResonance.SkillId, soulResonance.Level));
        if (lv == null)
        {
            return false;
        }

        GameManager gameManager = GameManager.Instance;

        //判断财富是否足够
        if (gameManager.MainPlayer.PlayerInfo.Gold < lv.Cost)
        {
            return false;
        }

        //判断所有需要物品数量是否足够
        for (int i = 0; i < lv.BreachItem.Length; i++)
        {
            ItemNeed itemNeed = lv.BreachItem[i];
            // Every BreachItem entry must be met. Example: needing 5 of an item while holding 4
            // returns false even if gold suffices.
            if (gameManager.ItemMgr.GetItemCount(itemNeed.id) < itemNeed.count)
            {
                return false;
            }
        }
        return true;
    }

    //判断是否存在英灵共鸣技能已解锁（等级大于0）
    public bool HasUnlockedSoulResonance()
    {
        // True as soon as any record has reached Level 1 or higher.
        return _unlockedSoulResonanceList.Count > 0;
    }

    //英灵共鸣技能选择改变
    public void ChangeSelectSoulResonance(List<int> selectList)
    {
        //选中的数量改变了，则一定改变了选中的技能
        bool changed = selectList.Count != _selectSoulResonanceList.Count;
        // Example: the current selection is [3,5]. A new selection of [5,3] has the same count and
        // every id is present, so no request is sent. A new selection of [5,7] has 7 missing, so a
        // request is sent.
        if (!changed)//选中了相同数量，则需要遍历判断
        {
            //有不包含在之前的选择里，则说明改变了
            for (int i = 0; i < selectList.Count; i++)
            {
                if (!_selectSoulResonanceList.Contains(selectList[i]))
                {
                    changed = true;
                    break;
                }
            }
        }
        if (changed)
        {
            // Local lists are not touched here; OnResSoulResonanceSelectMsg updates them when the
            // server answers.
            ReqSelectSoulResonance(selectList);
        }
    }

    //是否支持英灵共鸣
    public static bool IsSupport(BattleSystemType systemType)
    {
        SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(systemType);
        // Only a SoulEcho value of exactly 1 in the battle system's global config enables soul
        // resonance.
        return config.SoulEcho == 1;
    }
}
