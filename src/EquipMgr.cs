/*
 * Keeps an index of every character's equipment and derives two live sets from it: equipment ready
 * to level up, and equipment ready to breach. Each set sends its change event only when its
 * membership actually changes. Player, mission, item and network events feed in: a new character
 * list rebuilds the index, level, gold and StageUp item changes rescan it, and server replies
 * update one item's level before that item alone is rechecked. Upgrade requests are checked
 * locally against the strengthen-open flag, player level, gold, items or a privilege card before
 * any message is sent. Both sets hold packed keys from GetEquipKey, and the open flag is reset by
 * OnStart and set by OnUpdateLevelRecord.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装备管理系统
/// </summary>
public sealed class EquipMgr : GameSystem
{
    // 强化系统是否开放
    private bool _isStrengthenOpen;

    // 装备信息表
    private Dictionary<int, Equipment> _equipDict = new Dictionary<int, Equipment>();

    // 可进阶装备列表
    private List<int> _canBreachList = new List<int>();

    // 可升级装备列表
    private List<int> _canUpgradeList = new List<int>();

    // 当装备属性发生改变时候的通知接口.
    // 当成功强化后发送通知，三个参数：1，强化装备的characterId; 2，变化的装备; 3，变化的属性类型.
    public event Callback<int, Equipment, EquipmentAttributeType> OnEquipInfoChangedEvent;

    // 当侧边栏可进阶武装列表发生改变时候的通知接口.
    public event Callback<List<int>> OnCanBreachEquipChangedEvent;

    // 当侧边栏可升级武装列表发生改变时候的通知接口
    public event Callback<List<int>> OnCanUpgradeEquipChangedEvent;

    // 当强化系统开放后发送通知
    public event Callback OnStrengthenOpenEvent;

    // 强化系统是否开放
    public bool IsStrengthenOpen
    {
        get { return _isStrengthenOpen; }
    }

    /// <summary>
    /// Returns the live list itself, the same instance passed with OnCanBreachEquipChangedEvent, so
    /// callers see later changes and any edits made through it bypass CheckBreachState.
    /// </summary>
    public List<int> CanBreachList
    {
        get
        {
            return _canBreachList;
        }
    }

    public List<int> CanUpgradeList
    {
        get
        {
            return _canUpgradeList;
        }
    }

    /// <summary>
    /// Subscribing in the constructor needs the UnityNetWork and GameManager singletons, including
    /// MainPlayer, Mission and ItemMgr, to exist before this manager is built.
    /// </summary>
    public EquipMgr()
    {
        SubscribeEvent();
    }

    public override void Destroy()
    {
        UnsubscribeEvent();
    }

    private void SubscribeEvent()
    {
        // 网络事件监听
        var protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResEquipLevelUpMessage += ResEquipLevelUp;

        // 强化面板相关事件
        protocol.OnResAllEquipLevelUpMessage += ResAllEquipLevelUpMsg;
        protocol.OnResOneEquipLevelUpMessage += ResOneEquipLevelUpMsg;

        var gameManager = Singleton<GameManager>.Instance;
        var mainPlayer = gameManager.MainPlayer;
        mainPlayer.OnCharacterListReceivedEvent += OnCharacterListReceived;
        mainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        mainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameManager.Mission.OnLevelRecordChangedEvent += OnUpdateLevelRecord;
        gameManager.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
    }

    /// <summary>
    /// Each singleton is checked for null so Destroy still completes when either is already gone;
    /// the handlers removed are the same ones added in SubscribeEvent.
    /// </summary>
    private void UnsubscribeEvent()
    {
        var unityNetWork = Singleton<UnityNetWork>.Instance;
        if (unityNetWork != null)
        {
            var protocol = unityNetWork.Protocol;
            protocol.OnResEquipLevelUpMessage -= ResEquipLevelUp;

            protocol.OnResAllEquipLevelUpMessage -= ResAllEquipLevelUpMsg;
            protocol.OnResOneEquipLevelUpMessage -= ResOneEquipLevelUpMsg;
        }

        var manager = Singleton<GameManager>.Instance;
        if (manager != null)
        {
            var mainPlayer = manager.MainPlayer;
            mainPlayer.OnCharacterListReceivedEvent -= OnCharacterListReceived;
            mainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            mainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;

            manager.Mission.OnLevelRecordChangedEvent -= OnUpdateLevelRecord;
            manager.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }
    }

    /// <summary>
    /// Only a first-time login clears the two sets; the index itself is rebuilt only when the
    /// character list arrives.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _canBreachList.Clear();
        _canUpgradeList.Clear();
    }

    /// <summary>
    /// Resetting the flag before calling OnUpdateLevelRecord lets the unlock check run again, so
    /// OnStrengthenOpenEvent can fire anew after a fresh start.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        _isStrengthenOpen = false;
        OnUpdateLevelRecord();
    }

	/// <summary>
	/// Once open, this returns at once, so the unlock-state update and OnStrengthenOpenEvent happen
	/// at most once until OnStart resets the flag. Example: with StrengthenNeedLevel 10, a last
	/// normal level id of 9 keeps it closed and 10 opens it.
	/// </summary>
	private void OnUpdateLevelRecord()
	{
        if (_isStrengthenOpen)
        {
            return;
        }

	    var gameManager = Singleton<GameManager>.Instance;
	    var characterSetting = Singleton<ConfigManager>.Instance.CharacterSetting.GetConfigById(1);
		var normalLevelId = gameManager.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
        if (normalLevelId >= characterSetting.StrengthenNeedLevel)
        {
            _isStrengthenOpen = true;
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Equip, true, 0);
            if (OnStrengthenOpenEvent != null)
            {
                OnStrengthenOpenEvent();
            }
        }
	}

    private void OnCharacterListReceived()
    {
        // Clears the index and rebuilds it from the full character list; Dictionary.Add throws if
        // two entries produce the same key, such as one character listing the same equipment id
        // twice.
        _equipDict.Clear();
        var characterList = Singleton<GameManager>.Instance.MainPlayer.CharacterList;
        for (int i = 0; i < characterList.Count; i++)
        {
            var character = characterList[i];
            var equipList = character.EquipmentList;
            for (int j = 0; j < equipList.Count; j++)
            {
                var equipment = equipList[j];
                _equipDict.Add(GetEquipKey(character.Info.CharId, equipment.Info.EquipmentId), equipment);
            }
        }

        // Both sets are recomputed over the rebuilt index, and each sends its event only if its
        // membership changed.
        UpdateCanEquipBreachStatus();
        // 更新武装是否可升级状态
        UpdateCanEquipUpgradeStatus();
    }

    /// <summary>
    /// Only unlock changes matter here; other CharacterChangedType values leave the index and the
    /// sets untouched.
    /// </summary>
    private void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        if (type == CharacterChangedType.Unlock)
        {
            OnCharacterUnlock(character);
            UpdateCanEquipBreachStatus();
            // 更新武装是否可升级状态
            UpdateCanEquipUpgradeStatus();
        }
    }

    /// <summary>
    /// 当人物解锁时候，更新人物对应的装备
    /// </summary>
    private void OnCharacterUnlock(Character character)
    {
        var equipList = character.EquipmentList;
        for (int i = 0; i < equipList.Count; i++)
        {
            var equip = equipList[i];
            var key = GetEquipKey(character.Info.CharId, equip.Info.EquipmentId);
            // Unlike the full rebuild, keys already in the index are skipped, so a repeated unlock
            // adds nothing and does not throw.
            if (_equipDict.ContainsKey(key))
            {
                continue;
            }
            _equipDict.Add(key, equip);
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Player level and gold are the inputs of the level and money conditions in
        // IsEquipmentCanUpgrade, so only these two attributes trigger a rescan.
        if (type == PlayerAttributeType.Level || type == PlayerAttributeType.Gold)
        {
            UpdateCanEquipBreachStatus();
            // 更新武装是否可升级状态
            UpdateCanEquipUpgradeStatus();
        }
    }

    private void OnItemInfoChanged(ItemInfo item, int oldCount)
    {
        var itemSetting = Singleton<ConfigManager>.Instance.Item.GetConfigById(item.ItemId);
        // Items of any type other than StageUp return here without a rescan.
        if (itemSetting.ItemType != (int)ItemType.StageUp)
        {
            return;
        }

        UpdateCanEquipBreachStatus();
        // 更新武装是否可升级状态
        UpdateCanEquipUpgradeStatus();
    }

    /// <summary>
    /// 遍历装备库，更新所有装备是否可进阶状态
    /// </summary>
    private void UpdateCanEquipBreachStatus()
    {
        // shouldSend records whether any item's membership changed, so one scan sends at most one
        // event carrying the whole list, rather than one event per item.
        var shouldSend = false;
        foreach (var pair in _equipDict)
        {
            if (CheckBreachState(pair.Value, pair.Key))
            {
                shouldSend = true;
            }
        }
        if (shouldSend && OnCanBreachEquipChangedEvent != null)
        {
            OnCanBreachEquipChangedEvent(_canBreachList);
        }
    }

    /// <summary>
    /// 遍历装备库，更新所有装备是否可升级状态
    /// </summary>
    private void UpdateCanEquipUpgradeStatus()
    {
        // Uses the same single-event pattern as the breach scan, applied to the upgrade set.
        var shouldSend = false;
        foreach (var pair in _equipDict)
        {
            if (CheckUpgradeState(pair.Value, pair.Key))
            {
                shouldSend = true;
            }
        }
        if (shouldSend && OnCanUpgradeEquipChangedEvent != null)
        {
            OnCanUpgradeEquipChangedEvent(_canUpgradeList);
        }
    }

    #region 强化装备相关功能

    /// <summary>
    /// 请求强化武器
    /// </summary>
    public EquipUpgradeResult ReqEquipLevelUp(int characterId, Equipment equipment)
    {
        // A request can be refused locally with Invalid, LevelNotPermit, MoneyNotEnough or
        // ItemNotEnough. Success here means only that the message was sent; the real outcome
        // arrives in ResEquipLevelUp.
        if (!IsStrengthenOpen)
        {
            // 无法发起请求，强化界面未开放
            return EquipUpgradeResult.Invalid;
        }

        var result = IsEquipmentCanUpgrade(equipment);
        if (result != EquipUpgradeResult.Success)
        {
            return result;
        }

        ReqEquipLevelUpMessage message = new ReqEquipLevelUpMessage();
        message.CharacterId = characterId;
        message.EquipmentId = equipment.Info.EquipmentId;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);

        return EquipUpgradeResult.Success;
    }

    private void ReqAllEquipLevelUp()
    {
        var message = new ReqAllEquipLevelUpMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    private void ReqOneEquipLevelUp(int charId, int equipId)
    {
        ReqOneEquipLevelUpMessage message = new ReqOneEquipLevelUpMessage();
        message.CharacterId = charId;
        message.EquipeId = equipId;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// 服务器返回装备强化消息
    /// </summary>
    private void ResEquipLevelUp(Message msg)
    {
        ResEquipLevelUpMessage message = msg as ResEquipLevelUpMessage;
        bool healthDown = false;
        // Ret 0 means success; any other value is passed to ErrorMgr as the error id under
        // SystemType.Equip.
        bool success = (message.Ret == 0);
        if (!success)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Equip {0},{1} level up failed!", message.CharacterId, message.EquipmentId));
            }

            Singleton<GameManager>.Instance.ErrorMgr.SendErrorEvent(SystemType.Equip, 0, message.Ret);
            return;
        }

        int equipKey = GetEquipKey(message.CharacterId, message.EquipmentId);
        Equipment oldEquipment;
        if (!_equipDict.TryGetValue(equipKey, out oldEquipment))
        {
            if (Global.DEBUG)
            {
                Debug.LogError(string.Format("Equipment {0} not exist!", message.EquipmentId));
            }
            return;
        }
        // If the level before this increment equals the stage's breach level, this level-up is a
        // breach: Stage also advances, and the change is reported as Breach rather than Level.
        // Example: at level 20 with BreachLevel 20, Stage goes up by one and Level becomes 21.
        var breachInfo = Singleton<ConfigManager>.Instance.EquipBreach.FindConfigById(oldEquipment.StageId);
        if (breachInfo != null && oldEquipment.Level == breachInfo.BreachLevel)
        {
            healthDown = true;
            oldEquipment.Stage++;
        }
        // The local level is advanced by one rather than read from the reply.
        oldEquipment.Level++;
        OnEquipLevelUp(equipKey, healthDown);
    }

    /// <summary>
    /// 全部装备强化返回
    /// </summary>
    private void ResAllEquipLevelUpMsg(Message message)
    {
        var resMeg = message as ResAllEquipLevelUpMessage;
        // These replies use Result 1 for success, unlike the Ret 0 rule in ResEquipLevelUp, and a
        // failure is only logged, not passed to ErrorMgr.
        if (resMeg.Result != 1)
        {
            // 升级失败
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("Up All Equip failed: " + resMeg.Result);
            }
            return;
        }
        // Each character entry lists its equipment with final levels, and every item goes through
        // UpgradeEuipLevel, so each one fires its own change events.
        var list = resMeg.GetCharacterEquipInfoList();
        for (int i = 0; i < list.Count; i++)
        {
            var charEquips = list[i];
            var equips = charEquips.GetEquipInfoList();
            for (int j = 0; j < equips.Count; j++)
            {
                UpgradeEuipLevel(charEquips.CharacterId, equips[j].EquipmentId, equips[j].Level);
            }
        }
    }

    /// <summary>
    /// 单个装备强化返回
    /// </summary>
    private void ResOneEquipLevelUpMsg(Message message)
    {
        var resMeg = message as ResOneEquipLevelUpMessage;
        if (resMeg.Result != 1)
        {
            // 升级失败
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("Up One Equip failed: " + resMeg.Result);
            }
            return;
        }
        // Follows the same path as the all-equipment reply, for a single character entry.
        var charEquips = resMeg.CharacterEquipInfo;
        var equips = charEquips.GetEquipInfoList();
        for (int i = 0; i < equips.Count; i++)
        {
            UpgradeEuipLevel(charEquips.CharacterId, equips[i].EquipmentId, equips[i].Level);
        }
    }

    /// <summary>
    /// Unlike ResEquipLevelUp, this sets the level to the value the server sent instead of adding
    /// one, and it never touches Stage, so the change is always reported as a Level change.
    /// </summary>
    private void UpgradeEuipLevel(int characterId, int equipId, int level)
    {
        var equipKey = GetEquipKey(characterId, equipId);
        Equipment oldEquipment;
        if (!_equipDict.TryGetValue(equipKey, out oldEquipment))
        {
            if (Global.DEBUG)
            {
                Debug.LogError(string.Format("Equipment {0} not exist!", equipId));
            }
            return;
        }
        oldEquipment.Level = level;
        OnEquipLevelUp(equipKey);
    }

    /// <summary>
    /// Fires OnEquipInfoChangedEvent with the character id decoded from the key, then rechecks only
    /// this equipment against both sets; each set event is sent only when this item's membership
    /// changed.
    /// </summary>
    private void OnEquipLevelUp(int equipKey, bool isBreach = false)
    {
        Equipment equipment;
        _equipDict.TryGetValue(equipKey, out equipment);
        if (OnEquipInfoChangedEvent != null)
        {
            OnEquipInfoChangedEvent(GetCharacterIdByEquipKey(equipKey), equipment,
                isBreach? EquipmentAttributeType.Breach : EquipmentAttributeType.Level);
        }

        var shouldSend = false;
        if (equipment != null)
        {
            shouldSend = CheckBreachState(equipment, equipKey);
            if (shouldSend && OnCanBreachEquipChangedEvent != null)
            {
                OnCanBreachEquipChangedEvent(_canBreachList);
            }
            shouldSend = CheckUpgradeState(equipment, equipKey);
            if (shouldSend && OnCanUpgradeEquipChangedEvent != null)
            {
                OnCanUpgradeEquipChangedEvent(_canUpgradeList);
            }
        }
    }

    /// <summary>
    /// 检查装备可否升级，如果结果有改变，返回true，否则返回false
    /// </summary>
    private bool CheckUpgradeState(Equipment equipment, int equipKey)
    {
        // Returns true only when membership flips: the key is added when the item newly passes and
        // removed when it newly fails; false means the list already agreed.
        var shouldSend = false;
        var shouldAdd = EquipMgr.IsEquipmentCanUpgrade(equipment) == EquipUpgradeResult.Success;
        var contains = _canUpgradeList.Contains(equipKey);
        if (shouldAdd && !contains)
        {
            shouldSend = true;
            _canUpgradeList.Add(equipKey);
        }
        else if (!shouldAdd && contains)
        {
            shouldSend = true;
            _canUpgradeList.Remove(equipKey);
        }

        return shouldSend;
    }

    private bool CheckBreachState(Equipment equipment, int equipKey)
    {
        var shouldSend = false;

        // An item qualifies only when it sits exactly at its stage's breach level and
        // IsEquipmentCanUpgrade succeeds, which at that level means the breach conditions are met;
        // any other item is removed if present.
        var shouldAdd = false;
        // 需要进阶的装备，设置为可进阶的武装
        if (EquipMgr.IsEquipmentNeedBreach(equipment))
        {
            shouldAdd = EquipMgr.IsEquipmentCanUpgrade(equipment) == EquipUpgradeResult.Success;
        }
            
        var contains = _canBreachList.Contains(equipKey);
        if (shouldAdd && !contains)
        {
            shouldSend = true;
            _canBreachList.Add(equipKey);
        }
        else if (!shouldAdd && contains)
        {
            shouldSend = true;
            _canBreachList.Remove(equipKey);
        }

        return shouldSend;
    }
    #endregion

    #region 内部功能函数
    // 通过装备key获取角色id
    public static int GetCharacterIdByEquipKey(int key)
    {
        // Recovers the high part of a key built by GetEquipKey. Example: 196613 >> 16 gives 3.
        return key >> 16;
    }

    // 通过装备key获取装备id
    public static int GetEquipIdByEquipKey(int key)
    {
        // Keeps the low 16 bits. Example: 196613 & 0xFFFF gives 5.
        return key & 0xFFFF;
    }

    public static int GetEquipKey(int characterId, int equipId)
    {
        // Packs the character id into the upper bits and the equipment id into the low 16.
        // Example: character 3 and equipment 5 give 3 * 65536 + 5 = 196613. The decode methods
        // recover both parts only while equipId stays within 0 to 65535.
        return (characterId << 16) + equipId;
    }

    #endregion

    #region 一些外部接口
    // 角色是否有武装可以进阶
    public bool IsCharacterCanBreachEquip(int charId)
    {
        return GetCharacterCanBreachEquipCount(charId) > 0;
    }

    // 角色是否有武装可以升级
    public bool IsCharacterCanUpgradeEquip(int charId)
    {
        return GetCharacterCanUpgradeEquipCount(charId) > 0;
    }

    // 除了自身外其他人物是否有武装可以进阶
    public bool IsOtherCharacterCanBreachEquip(int curCharacterId)
    {
        // If the list holds more keys than the current character accounts for, some other
        // character owns one. Example: 4 keys with 1 belonging to the current character returns
        // true, while 1 key of 1 returns false. A locked or unknown current character counts as 0.
        if (CanBreachList.Count == 0)
        {
            return false;
        }

        int upBreachEquipCount = GetCharacterCanBreachEquipCount(curCharacterId);
        return CanBreachList.Count > upBreachEquipCount;
    }

    // 除了自身外其他人物是否有武装可以升级
    public bool IsOtherCharacterCanUpgradeEquip(int curCharacterId)
    {
        // Applies the same subtraction as IsOtherCharacterCanBreachEquip to the upgrade list.
        if (CanUpgradeList.Count == 0)
        {
            return false;
        }

        int upBreachEquipCount = GetCharacterCanUpgradeEquipCount(curCharacterId);
        return CanUpgradeList.Count > upBreachEquipCount;
    }

    // 获取角色可以进阶装备数量
    public int GetCharacterCanBreachEquipCount(int charId)
    {
        // Locked or unknown characters count as zero even if their keys are in the list; otherwise
        // each equipment id in the character's info is packed into a key and counted if present.
        GameManager gameManager = Singleton<GameManager>.Instance;
        MainPlayer mainPlayer = gameManager.MainPlayer;
        var character = mainPlayer.FindCharacterById(charId);
        if (character == null || !character.IsUnlocked)
        {
            return 0;
        }

        var equipList = character.Info.GetEquipInfo();
        var upList = CanBreachList;

        int upBreachCount = 0;
        for (int i = 0; i < equipList.Count; ++i)
        {
            EquipInfo equipInfo = equipList[i];
            int equipKey = GetEquipKey(character.Info.CharId, equipInfo.EquipmentId);
            if (!upList.Contains(equipKey))
            {
                continue;
            }

            upBreachCount++;
        }

        return upBreachCount;
    }

    // 获取角色可以升级装备数量
    public int GetCharacterCanUpgradeEquipCount(int charId)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        MainPlayer mainPlayer = gameManager.MainPlayer;
        var character = mainPlayer.FindCharacterById(charId);
        if (character == null || !character.IsUnlocked)
        {
            return 0;
        }

        var equipList = character.Info.GetEquipInfo();
        var upList = gameManager.Equipment.CanUpgradeList;

        int upBreachCount = 0;
        for (int i = 0; i < equipList.Count; ++i)
        {
            EquipInfo equipInfo = equipList[i];
            int equipKey = GetEquipKey(character.Info.CharId, equipInfo.EquipmentId);
            if (!upList.Contains(equipKey))
            {
                continue;
            }

            upBreachCount++;
        }

        return upBreachCount;
    }

    /// <summary>
    /// 为开门红 设置武装本命石
    /// </summary>
    public void SetEquipmentGrowthLevel(int charaterId, int growthLevel)
    {
        // Always targets the first entry of the character's EquipmentList and reports the change
        // as ExceedGrowth; the index and the two sets are not rechecked.
        Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charaterId);
        Equipment equipment = character.EquipmentList[0];
        equipment.GrowthLevel = growthLevel;
        if (OnEquipInfoChangedEvent != null)
        {
            OnEquipInfoChangedEvent(charaterId, equipment, EquipmentAttributeType.ExceedGrowth);
        }
    }

    #endregion

    #region 内部功能实现

    /// <summary>
    /// 判断当前装备是否可以强化.
    /// </summary>
    /// <param name="equipment">需要判断的装备</param>
    /// <param name="isOnlyUpgrade">判断是否是进阶专用的 升级等级上限</param>
    /// <returns>EquipUpgradeResult</returns>
    public static EquipUpgradeResult IsEquipmentCanUpgrade(Equipment equipment, bool isOnlyUpgrade = false)
    {
        // With isOnlyUpgrade set, an item already at its breach level is rejected as Invalid, so
        // only a plain level step can succeed.
        if (isOnlyUpgrade)
        {
            var breachConfig = Singleton<ConfigManager>.Instance.EquipBreach.GetConfigById(equipment.StageId);
            if (equipment.Info.Level == breachConfig.BreachLevel)
            {
                //判断若为待进阶 则不可升级
                return EquipUpgradeResult.Invalid;
            }
        }

        // Checks run in order: null, level, money, then breach conditions, and the first failure
        // is returned. For example, an item failing both level and money reports LevelNotPermit.
        var result = IsEquipmentMeetUpgradeCondition(equipment);
        if (result != EquipUpgradeResult.Success)
        {
            return result;
        }

        if (IsEquipmentNeedBreach(equipment))
        {
            //需要进阶
            return IsEquipmentMeetBreachCondition(equipment);
        }

        return EquipUpgradeResult.Success;
    }

    /// <summary>
    /// 判断装备是否应该进阶 
    /// </summary>
    public static bool IsEquipmentNeedBreach(Equipment equipment)
    {
        var manager = Singleton<ConfigManager>.Instance;
        // A stage without a breach config never needs a breach; otherwise an item needs one
        // exactly when its level equals BreachLevel.
        var breachConfig = manager.EquipBreach.FindConfigById(equipment.StageId);
        if (breachConfig != null && equipment.Info.Level == breachConfig.BreachLevel)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 判断当前装备是否达到了可以升级的条件，即玩家等级大于武装等级并且玩家金币足够.
    /// </summary>
    private static EquipUpgradeResult IsEquipmentMeetUpgradeCondition(Equipment equipment)
    {
        if (equipment == null)
        {
            return EquipUpgradeResult.Invalid;
        }

        var isMeetLevelCondition = IsEquipmentUpgradeMeetLevelCondition(equipment);
        if (!isMeetLevelCondition)
        {
            return EquipUpgradeResult.LevelNotPermit;
        }

        var isMeetMoneyCondition = IsEquipmentUpgradeMeetMoneyCondition(equipment);
        if (!isMeetMoneyCondition)
        {
            return EquipUpgradeResult.MoneyNotEnough;
        }

        return EquipUpgradeResult.Success;
    }

    /// <summary>
    /// 检查装备的等级条件
    /// </summary>
    public static bool IsEquipmentUpgradeMeetLevelCondition(Equipment equipment)
    {
        var equipInfo = equipment.Info;
        var playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        // The check is strictly greater, so equipment can be raised up to the player's level but
        // not past it. Example: a level 10 player can upgrade items at level 9 or below, ending at
        // 10 at most.
        return playerInfo.PlayerLevel > equipInfo.Level;
    }

    /// <summary>
    /// 检查装备的金钱条件
    /// </summary>
    public static bool IsEquipmentUpgradeMeetMoneyCondition(Equipment equipment)
    {
        var playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        var manager = Singleton<ConfigManager>.Instance;
        // Only the cost of the next single level is checked, looked up by the current level.
        return playerInfo.Gold >= manager.EquipUpgrade.GetUpgradeNeededMoney(equipment.Info.Level);
    }

    /// <summary>
    /// 装备升级至下一个资格线需要的金额，若已经达到，返回0.
    /// </summary>
    public static int GetEquipmentUpgradeMoneyToBreachLevel(Equipment equipment)
    {
        // Sums per-level costs from the current level up to, but not including, the lower of
        // breach level and player level. Example: current 5, breach 10, player 8 sums the costs at
        // levels 5, 6 and 7. The result is zero with no breach config, when the level equals
        // either cap, or when it is already above the lower cap, so the loop never runs.
        int needMoney = 0;
        int curLevel = equipment.Info.Level;
        var manager = Singleton<ConfigManager>.Instance;
        var breachInfo = Singleton<ConfigManager>.Instance.EquipBreach.FindConfigById(equipment.StageId);
        if (breachInfo == null)
        {
            return needMoney;
        }

        int breachLevel = breachInfo.BreachLevel;
        int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        if (curLevel == breachLevel || curLevel == playerLevel)
        {
            return needMoney;
        }

        for (int i = curLevel, count = Mathf.Min(breachLevel, playerLevel); i < count; ++i)
        {
            needMoney += manager.EquipUpgrade.GetUpgradeNeededMoney(i);
        }

        return needMoney;
    }

    /// <summary>
    /// 检查装备的进阶条件
    /// </summary>
    private static EquipUpgradeResult IsEquipmentMeetBreachCondition(Equipment equipment)
    {
        var manager = Singleton<ConfigManager>.Instance;
        var breachConfig = manager.EquipBreach.GetConfigById(equipment.StageId);
        var gameManager = Singleton<GameManager>.Instance;
        var playerInfo = gameManager.MainPlayer.PlayerInfo;
        // 进阶需要的玩家等级大于当前等级
        if (playerInfo.PlayerLevel <= breachConfig.BreachLevel)
        {
            return EquipUpgradeResult.LevelNotPermit;
        }

        //进阶需要的要材道具
        ItemNeed[] breachItems = breachConfig.BreachItem;
        //计算材料是否足够
        ItemManager itemManager = gameManager.ItemMgr;
        for (int i = 0, count = breachItems.Length; i < count; ++i)
        {
            ItemNeed needItem = breachItems[i];
            ItemInfo info = itemManager.GetItemInfo(needItem.id);
            if ((info == null) || (info.ItemCount < needItem.count))
            {
                return EquipUpgradeResult.ItemNotEnough;
            }
        }

        return EquipUpgradeResult.Success;
    }

    #endregion

    #region 一键强化功能

    /// <summary>
    /// 获取强化到下一个资格线需要的金钱，
    /// </summary>
    public int GetAllEquipUpMoney()
    {
        int needMoney = 0;
        // Totals the cost over every indexed equipment of every character; each item adds zero
        // when it cannot move toward its cap.
        foreach (var equip in _equipDict.Values)
        {
            needMoney += GetEquipmentUpgradeMoneyToBreachLevel(equip);
        }

        return needMoney;
    }

    public bool CanOneKeyUpToBreach
    {
        get
        {
            var gameManager = Singleton<GameManager>.Instance;
            // One-key upgrades are allowed only while MonthCardMgr reports a privilege card.
            return gameManager.MonthCardMgr.HasPrivilegeCard;
        }
    }

    /// <summary>
    /// Checks the card, then the total cost against gold, then sends one request for everything;
    /// levels change later, in ResAllEquipLevelUpMsg.
    /// </summary>
    public EquipUpgradeResult UpAllEquipToBreach()
    {
        if (!CanOneKeyUpToBreach)
        {
            return EquipUpgradeResult.NoPrivilegeCard;
        }

        int needMoney = GetAllEquipUpMoney();
        if (needMoney > Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold)
        {
            return EquipUpgradeResult.MoneyNotEnough;
        }

        ReqAllEquipLevelUp();
        return EquipUpgradeResult.Success;
    }

    /// <summary>
    /// Uses the same cap as the cost calculation: true only when the level is below both the breach
    /// level and the player level. Example: with caps 10 and 8, level 7 gives true and level 8
    /// gives false.
    /// </summary>
    public bool CanUpToBreach(Equipment equipment)
    {
        int currLevel = equipment.Info.Level;
        var breachInfo = Singleton<ConfigManager>.Instance.EquipBreach.FindConfigById(equipment.StageId);
        if (breachInfo == null)
        {
            return false;
        }
        int breachLevel = breachInfo.BreachLevel;
        int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        int minlevel = Mathf.Min(breachLevel, playerLevel);
        return currLevel < minlevel;
    }

    /// <summary>
    /// Costs and checks only this item, then asks the server; the new level arrives in
    /// ResOneEquipLevelUpMsg.
    /// </summary>
    public EquipUpgradeResult UpOneEquipToBreach(int charId, Equipment equip)
    {
        if (!CanOneKeyUpToBreach)
        {
            return EquipUpgradeResult.NoPrivilegeCard;
        }

        int needMoney = GetEquipmentUpgradeMoneyToBreachLevel(equip);
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold < needMoney)
        {
            return EquipUpgradeResult.MoneyNotEnough;
        }

        ReqOneEquipLevelUp(charId, equip.Info.EquipmentId);
        return EquipUpgradeResult.Success;
    }

    #endregion
}
