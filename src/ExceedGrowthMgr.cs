/*
 * Tracks which of the main player's characters can currently do an exceed growth, and sends the
 * growth request for one of them. The protocol reply handler is hooked up in the constructor; Init
 * hooks the character, equipment, player-attribute and item events. Until the player reaches the
 * level in settings row 1, every handler except the level check returns early. Once the system
 * opens, each relevant change re-runs CanExceedGrowth for one character or all of them and keeps
 * _canExceedGrowthCharacters in step. Listeners hear through
 * OnCanExceedGrowthCharacterListChangedEvent only when membership changes, and through
 * OnExceedGrowthEvent after a successful reply.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ExceedGrowthMgr : GameSystem
{
    private bool _isSystemOpened;
    /// <summary>
    /// Snapshot of the character's final attributes taken just before a growth reply is applied, so
    /// listeners of OnExceedGrowthEvent can compare old and new values.
    /// </summary>
    private CharacterAttributes _preExceedGrowthAttributes = new CharacterAttributes();
    /// <summary>
    /// Character ids that currently pass CanExceedGrowth; CheckCharacterCanExeceedGrowth adds an id
    /// only when it is absent, so the list holds no duplicates.
    /// </summary>
    private List<int> _canExceedGrowthCharacters = new List<int>();
    /// <summary>
    /// Scratch list that GetExceedGrowthCostItems clears and refills on each call, so the list it
    /// returns is overwritten by the next call.
    /// </summary>
    private List<RewardItem> _tempExceedGrowthCostItemList = new List<RewardItem>();

    #region 事件

    public event Callback<int> OnExceedGrowthEvent;

    public event Callback OnCanExceedGrowthCharacterListChangedEvent;

    #endregion

    #region 初始化

    public ExceedGrowthMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        // The reply handler is registered at construction, while the game-event handlers wait for
        // Init, since they need GameManager's subsystems.
        protocol.OnResUpCharacterGrowthLevelMessage += ResExceedGrowthMsg;
    }

    public override void Init()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;

        gameManager.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameManager.Equipment.OnEquipInfoChangedEvent += OnEquipInfoChanged;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameManager.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
    }

    public override void OnLogin(bool isInit)
    {
        if(isInit == false)
        {
            return;
        }
        // Both the open flag and the list are reset on a fresh login, so a previous session's
        // state cannot leak; OnStart then decides again whether the system is open.
        _isSystemOpened = false;
        _canExceedGrowthCharacters.Clear();
    }

    public override void OnStart(bool isInit)
    {
        if(isInit == false)
        {
            return;
        }
        _isSystemOpened = false;
        // Reuses the level handler to check the unlock level at start; the value argument is
        // ignored because the handler reads the player level itself.
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        // Each singleton is checked for null before unsubscribing, so teardown still works when
        // the network or game manager is already gone.
        if (network != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResUpCharacterGrowthLevelMessage -= ResExceedGrowthMsg;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameManager.Equipment.OnEquipInfoChangedEvent -= OnEquipInfoChanged;
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameManager.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
        }
    }


    #endregion

    #region 属性

    public CharacterAttributes PreExceedGrowthAttributes
    {
        get { return _preExceedGrowthAttributes; }
    }

    public List<int> CanExceedGrowthCharacters
    {
        get { return _canExceedGrowthCharacters; }
    }

    public bool IsSystemOpend
    {
        get { return _isSystemOpened; }
    }

    #endregion

    #region Data 行为

    private void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        if(_isSystemOpened == false)
        {
            return;
        }
        // Only a stage-up can change this character's result here, because the basic requirement
        // compares Stage against BaseExceedLimit.
        if (type == CharacterChangedType.StageUp)
        {
            UpdateCanExceedGrowthCharacter(character);
        }
    }

    private void OnEquipInfoChanged(int characterId, Equipment equip, EquipmentAttributeType type)
    {
        if (_isSystemOpened == false)
        {
            return;
        }
        // Breach and None are the equipment changes rechecked, since the basic requirement reads
        // the level of the character's first equipment.
        if(type == EquipmentAttributeType.Breach || type == EquipmentAttributeType.None)
        {
            Character tempChar = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(characterId);
            UpdateCanExceedGrowthCharacter(tempChar);
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int val)
    {
        // Runs only while the system is closed and the change is to the player level, so the
        // unlock happens at most once until OnLogin or OnStart reset the flag. For example, with
        // NeedPlayerLevel 20, a player at level 19 stays closed and level 20 opens it.
        if (_isSystemOpened == false && type == PlayerAttributeType.Level)
        {
            ExceedGrowthSetting setting = Singleton<ConfigManager>.Instance.ExceedGrowthSetting.GetConfigById(1);
            GameManager gameManager = Singleton<GameManager>.Instance;
            if (setting.NeedPlayerLevel <= gameManager.MainPlayer.PlayerInfo.PlayerLevel)
            {
                _isSystemOpened = true;
                gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.ExceedGrowth, true, 0);
                // On opening, every character is checked at once, because the handlers ignored all
                // earlier changes while the system was closed.
                UpdateCanExceedGrowthCharacterList();
            }
        }
    }

    private void OnItemInfoChanged(ItemInfo info, int oldCount)
    {
        if (_isSystemOpened == false)
        {
            return;
        }
        ItemConfig itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(info.ItemId);
        ItemType type = (ItemType)itemConfig.ItemType;
        // Any character's cost may include these item types, so the whole list is rechecked
        // instead of one character.
        if(type == ItemType.ExceedGrowthNormal || type == ItemType.ExceedGrowthSpecial || type == ItemType.SoulPiece)
        {
            UpdateCanExceedGrowthCharacterList();
        }
    }


    #endregion

    #region 进阶 IO

    private void ResExceedGrowthMsg(Message message)
    {
        ResUpCharacterGrowthLevelMessage msg = message as ResUpCharacterGrowthLevelMessage;
        // A nonzero result leaves the growth level, the snapshot and the list untouched and fires
        // no event; the warning is logged only in debug builds.
        if (msg.Result != 0)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("Up Growth Level failed: " + msg.Result);
            }
            return;
        }

        int characterId = msg.CharacterId;
        int level = msg.GrowthLevel;

        GameManager gameManager = Singleton<GameManager>.Instance;
        Character tempChar = gameManager.MainPlayer.GetCharacterById(characterId);
        // 保存之前的属性信息

        CharacterAttributes attributes = tempChar.FinalAttributes;
        // Copied field by field into the manager's own instance before the growth level is set, so
        // it keeps the pre-growth values.
        _preExceedGrowthAttributes.hp = attributes.hp;
        _preExceedGrowthAttributes.atk = attributes.atk;
        _preExceedGrowthAttributes.def = attributes.def;
        _preExceedGrowthAttributes.sta = attributes.sta;
        _preExceedGrowthAttributes.crit = attributes.crit;
        _preExceedGrowthAttributes.mp = attributes.mp;

        // The new level is applied to the equipment and then to the character before the recheck,
        // because the cost looked up in CanExceedGrowth depends on the character's GrowthLevel.
        gameManager.Equipment.SetEquipmentGrowthLevel(characterId, level);
        gameManager.MainPlayer.SetCharacterGrowthLevel(characterId, msg.GrowthLevel);

        UpdateCanExceedGrowthCharacter(tempChar);


        // Fired after the list update, so listeners see the updated list and the saved pre-growth
        // attributes.
        if (OnExceedGrowthEvent != null)
        {
            OnExceedGrowthEvent(characterId);
        }
    }

    private void ReqExceedGrowth(int characterId)
    {
        ReqUpCharacterGrowthLevelMessage message = new ReqUpCharacterGrowthLevelMessage();
        message.CharacterId = characterId;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// Recomputes one character's result and adds or removes its id to match; returns true only if
    /// membership changed, so callers can skip the change event when nothing moved.
    /// </summary>
    private bool CheckCharacterCanExeceedGrowth(Character character)
    {
        CharacterExceedGrowthResult state = CanExceedGrowth(character);
        int charId = character.Info.CharId;
        bool isInList = _canExceedGrowthCharacters.Contains(charId);
        bool isCanExceed = state == CharacterExceedGrowthResult.Success;
        bool isUpdate = false;
        if (!isInList && isCanExceed)
        {
            isUpdate = true;
            _canExceedGrowthCharacters.Add(charId);
        }
        else if (isInList && !isCanExceed)
        {
            isUpdate = true;
            _canExceedGrowthCharacters.Remove(charId);
        }

        return isUpdate;
    }

    /**
     * 更新角色是否可以突破
     */
    private void UpdateCanExceedGrowthCharacter(Character character)
    {
        bool isUpdate = CheckCharacterCanExeceedGrowth(character);
        if (isUpdate && OnCanExceedGrowthCharacterListChangedEvent != null)
        {
            OnCanExceedGrowthCharacterListChangedEvent();
        }
    }

    /**
     * 更新当前可以突破的角色列表
     */
    private void UpdateCanExceedGrowthCharacterList()
    {
        // Collects changes across all characters so the change event fires at most once for the
        // whole pass.
        bool isUpdate = false;
        List<Character> charList = Singleton<GameManager>.Instance.MainPlayer.CharacterList;
        for (int i = 0; i < charList.Count; i++)
        {
            if (CheckCharacterCanExeceedGrowth(charList[i]))
            {
                isUpdate = true;
            }
        }
        if (isUpdate && OnCanExceedGrowthCharacterListChangedEvent != null)
        {
            OnCanExceedGrowthCharacterListChangedEvent();
        }
    }
    #endregion




    public bool IsInCanExccedGrowthList(int charId)
    {
        return _canExceedGrowthCharacters.Contains(charId);
    }

    /// <summary>
    /// Answers whether some character other than the given one is in the list. For example, [5]
    /// with id 5 gives false, [5] with id 7 gives true, and two or more entries always give true
    /// because ids are never duplicated.
    /// </summary>
    public bool IsOtherCharacterCanExccedGrowth(int curCharacterId)
    {
        if(_canExceedGrowthCharacters.Count == 0)
        {
            return false;
        }
        if(_canExceedGrowthCharacters.Count == 1)
        {
            return !_canExceedGrowthCharacters.Contains(curCharacterId);
        }

        return true;
    }

    /**
     * 角色是否满足进阶基本条件
     */
    public CharacterExceedGrowthResult IsMeetExceedGrowthBasicRequirement(Character character)
    {
        // Checks run in order and the first failure is returned: unlocked, then Stage at least
        // BaseExceedLimit, then first equipment level at least EquipmentExceedLimit. With
        // BaseExceedLimit 3, a stage-2 character gets CharacterNoStage even if its equipment is
        // too low as well.
        if (character.IsUnlocked == false)
        {
            return CharacterExceedGrowthResult.CharacterLocked;
        }
        ExceedGrowthSetting setting = Singleton<ConfigManager>.Instance.ExceedGrowthSetting.GetConfigById(1);
        if (character.Stage < setting.BaseExceedLimit)
        {
            return CharacterExceedGrowthResult.CharacterNoStage;
        }
        Equipment equip = character.EquipmentList[0];
        if (equip.Level < setting.EquipmentExceedLimit)
        {
            return CharacterExceedGrowthResult.CharcterEquipNoLevel;
        }

        return CharacterExceedGrowthResult.CharacterBasicSuccess;
    }

    /**
     * 角色是否可以进阶
     */
    public CharacterExceedGrowthResult CanExceedGrowth(Character character)
    {
        // A closed system reports SystemNotOpen before anything else, which is why the list stays
        // empty until the unlock level is reached.
        if (_isSystemOpened == false)
        {
            return CharacterExceedGrowthResult.SystemNotOpen;
        }
        CharacterExceedGrowthResult checkBasicResult = IsMeetExceedGrowthBasicRequirement(character);
        if (checkBasicResult != CharacterExceedGrowthResult.CharacterBasicSuccess)
        {
            return checkBasicResult;
        }

        ExceedGrowthSetting setting = Singleton<ConfigManager>.Instance.ExceedGrowthSetting.GetConfigById(1);
        if (character.GrowthLevel >= setting.MaxGrowthLevel)
        {
            return CharacterExceedGrowthResult.MaxLevel;
        }
        // Costs are looked up by the current growth level, i.e. the price of the next step; the
        // loop stops at the first item whose owned count is below the required count.
        List<RewardItem> rewardItems = GetExceedGrowthCostItems(character.Info.CharId, character.GrowthLevel);
        ItemManager itemManager = Singleton<GameManager>.Instance.ItemMgr;
        for (int i = 0; i < rewardItems.Count; i++)
        {
            RewardItem reward = rewardItems[i];
            if (itemManager.GetItemCount(reward.itemId) < reward.itemCount)
            {
                return CharacterExceedGrowthResult.ItemNotEnough;
            }
        }

        return CharacterExceedGrowthResult.Success;
    }

    public List<RewardItem> GetExceedGrowthCostItems(int charcterId, int growthLevel)
    {
        _tempExceedGrowthCostItemList.Clear();
        // The config row is keyed by growth level. Base costs are added as they are, while each
        // extra cost's item id is offset by the character id, so every character pays its own
        // item: an extra item 1000 for character 12 is counted as item 1012.
        ExceedGrowthConfig growthConfig = Singleton<ConfigManager>.Instance.ExceedGrowthConfig.GetConfigById(growthLevel);

        _tempExceedGrowthCostItemList.AddRange(growthConfig.BaseExceedCost);
        for (int i = 0; i < growthConfig.ExtraExceedCost.Length; i++)
        {
            RewardItem extraReward = growthConfig.ExtraExceedCost[i];
            extraReward.itemId += charcterId;
            _tempExceedGrowthCostItemList.Add(extraReward);
        }

        return _tempExceedGrowthCostItemList;
    }

    /// <summary>
    /// Sends the request only when every check passes and returns the check result either way; the
    /// level itself changes later, in ResExceedGrowthMsg, once the server replies.
    /// </summary>
    public CharacterExceedGrowthResult ExceedGrowth(int characterId)
    {

        GameManager gameManager = Singleton<GameManager>.Instance;
        Character tempChar = gameManager.MainPlayer.GetCharacterById(characterId);
        CharacterExceedGrowthResult result = CanExceedGrowth(tempChar);
        if(result == CharacterExceedGrowthResult.Success)
        {
            ReqExceedGrowth(characterId);
        }

        return result;
    }

    public static int GetDefaultGrowthLevel(int characterId)
    {
        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
        if(config == null)
        {
            // A character id with no config gets growth level 0.
            return 0;
        }
        return config.GrowthLevel;
    }
}
