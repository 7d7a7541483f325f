/*
 * Keeps the player's item inventory in step with server messages and answers inventory questions
 * for other game systems. A full list message rebuilds the id dictionary, the timed-item
 * dictionary and five per-type lists kept sorted by ItemId. Later single-item and batch update
 * messages go through UpdateSingleItem, which adjusts the dictionary, the shared list and the
 * matching type list, and then the timed-item dictionary. A repeating unscaled timer compares
 * timed items with the clock and asks the server to expire them. Sell and use requests are checked
 * locally first and return a SellItemResult without sending anything when a check fails.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class ItemManager : GameSystem
{
    /// <summary>
    /// Ceiling on gold after a sale: CheckItem refuses any sale whose proceeds would lift the
    /// player's gold above this value.
    /// </summary>
    public const int MAX_GOLD = 2000000000;
    public const int BASE_ITEM = 1000;
    public const int CHARGE_SOUL = 10;  // chongzhi soul
    public const int RANK_POINT = 12;   // jueshi jifeng
    public const int MILLION_SCORE = 13;  // baiwan zhanli
    public const int GANG_EXP = 14;       // jia zu jingyan
    public const int GANG_BUILD_POINT = 15; // jia zu jianshedian
    public const int ESCORT_HEALTH = 17;    // Ding shi hu song xueliang
    public const int ICHIGO_TRIAL_CURRENCY = 20;    // Chs lichi de qian
    /// <summary>
    /// GOLD_ID and SOUL_ID are the only ids GetCurrencyById maps to a currency; every other id
    /// gives CurrencyType.None.
    /// </summary>
    private const int GOLD_ID = 2;
    private const int SOUL_ID = 4;
    public event Callback OnItemListReceivedEvent;
    /// <summary>
    /// Receives the incoming item and the count held before the change, which is 0 when the item
    /// was not held.
    /// </summary>
    public event Callback<ItemInfo, int> OnItemInfoChangedEvent;
    public event Callback<List<ItemInfo>> OnGetRewardEvent;
    public event Callback<int> OnErrorEvent;   // used to show a tip when system use item error.

    /// <summary>
    /// Keyed by ItemId and holding the same ItemInfo objects as _itemList, so a count written
    /// through one is seen through the other.
    /// </summary>
    private Dictionary<int, ItemInfo> _itemDict = new Dictionary<int, ItemInfo>();
    /// <summary>
    /// Assigned only by ResItemList; until the first full list message arrives it is null, and
    /// ItemList returns null.
    /// </summary>
    private List<ItemInfo> _itemList;
    /// <summary>
    /// Each per-type list holds a subset of _itemList sorted ascending by ItemId; GetItemListByType
    /// hands out these live lists rather than copies.
    /// </summary>
    private List<ItemInfo> _normalItemsList = new List<ItemInfo>();
    private List<ItemInfo> _soulChipsList = new List<ItemInfo>();
    private List<ItemInfo> _strengthItemList = new List<ItemInfo>();
    private List<ItemInfo> _foodMaterialList = new List<ItemInfo>();
    private List<ItemInfo> _fashionItemList = new List<ItemInfo>();
    /// <summary>
    /// Items whose Validity is above zero; Tick scans only these, and an entry leaves only when its
    /// count reaches 0 or the full list is reloaded.
    /// </summary>
    private Dictionary<int, ItemInfo> _timeItemDic = new Dictionary<int, ItemInfo>();

    public List<ItemInfo> ItemList
    {
        get { return _itemList; }
    }

    /// <summary>
    /// One reused object, overwritten by each sell request with the id and count that were just
    /// sent.
    /// </summary>
    private ItemInfo _sellItemInfo = new ItemInfo();
    public ItemInfo SellItemInfo
    {
        get { return _sellItemInfo; }
    }

    /// <summary>
    /// Once true, CheckBagOpen returns at once; OnStart(true) is the only place that sets it back
    /// to false.
    /// </summary>
    private bool _isBagUnlocked;
    private TimerEvent _timerEvent;

    /// <summary>
    /// Subscribes five protocol handlers and starts the expiry timer; Destroy removes the same
    /// handlers and cancels the timer.
    /// </summary>
    public ItemManager()
    {
        Protocol network = Singleton<UnityNetWork>.Instance.Protocol;
        network.OnResItemInfoMessage += ResItemList;
        network.OnResSingleItemInfoMessage += ResReceiveItem;
        network.OnResUpdateItemInfoMessage += ResUpdateItemInfo;
        network.OnResRewardResultMessage += OnResRewardResultMessage;
        network.OnResUseItemMessage += OnResUseItemMessage;
        // Uses unscaled time, so a changed Unity time scale does not slow or pause the expiry
        // checks.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0.0f, Tick, 0, 1.0f, TimeType.Unscaled);
    }

    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        //when unloadresource, this will be destroy already
        if (network != null)
        {
            network.Protocol.OnResItemInfoMessage -= ResItemList;
            network.Protocol.OnResSingleItemInfoMessage -= ResReceiveItem;
            network.Protocol.OnResUpdateItemInfoMessage -= ResUpdateItemInfo;
            network.Protocol.OnResRewardResultMessage -= OnResRewardResultMessage;
            network.Protocol.OnResUseItemMessage -= OnResUseItemMessage;        
        }

        if (_timerEvent != null)
        {
            // The field is cleared after cancelling so a second Destroy call skips the timer.
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    /// <summary>
    /// Applies a batch of item changes in message order; entries whose id has no item config are
    /// skipped before any state changes.
    /// </summary>
    void ResUpdateItemInfo(Message msg)
    {
        var res = msg as ResUpdateItemInfoMessage;
        var itemList = res.GetItemList();
        if (Global.LOG) Debug.Log("updateItemInfo ResUpdateItemInfoMessage");
        for (int i = 0; i < itemList.Count; ++i)
        {
            ItemInfo itemInfo = itemList[i];
            ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemInfo.ItemId);
            if (config == null)
            {
                continue;
            }

            if (Global.DEBUG)
            {
                string itemName = LanUtil.GetLanStr(config.ItemName);
                Debug.Log(string.Format("update itemInfo itemId:{0} itemName:{1} time:{2}", itemInfo.ItemId, itemName, Singleton<TimeManager>.Instance.SystemTime));
            }
            UpdateSingleItem(itemInfo);
        }
    }

    void OnResRewardResultMessage(Message message)
    {
        var rsp = message as ResRewardResultMessage;
        // Only reward results whose SystemType is Raid reach OnGetRewardEvent; every other system
        // type is ignored here.
        if (rsp.SystemType == (int)SystemType.Raid)
        {
            List<ItemInfo> rewards = rsp.GetRewardInfo();
            // Need resort:
            rewards.Sort(SortReward);

            if (OnGetRewardEvent != null)
            {
                OnGetRewardEvent(rewards);
            }
        }
    }

    static int SortReward(ItemInfo left, ItemInfo right)
    {
        return left.ItemId < right.ItemId ? -1 : 1;
    }

    private void OnResUseItemMessage(Message message)
    {
        var rsp = message as ResUseItemMessage;
        // State 0 is treated as success and produces nothing here; any other value is passed
        // unchanged to OnErrorEvent.
        if (rsp.State != 0)
        {
            if (OnErrorEvent != null)
            {
                OnErrorEvent(rsp.State);
            }
        }
    }

    /// <summary>
    /// Re-runs the bag unlock check each time the mission manager reports a changed level record;
    /// Unit removes the same handler.
    /// </summary>
    public override void Init()
    {
        MissionMgr misson = Singleton<GameManager>.Instance.Mission;
        misson.OnLevelRecordChangedEvent += CheckBagOpen;
    }

    public override void Unit()
    {
        MissionMgr misson = Singleton<GameManager>.Instance.Mission;
        misson.OnLevelRecordChangedEvent -= CheckBagOpen;
    }

    /// <summary>
    /// Sends an expiry request for every timed item whose Validity is earlier than now. Entries are
    /// not removed here, so the request repeats each tick until a server update brings the count to
    /// 0.
    /// </summary>
    private void Tick()
    {
        if (_timeItemDic.Count == 0)
        {
            return;
        }
        System.DateTime startTime = System.DateTime.Now;
        // The 1970 epoch is converted to local time so that local now minus it yields Unix
        // seconds; in UTC+8, for example, endTime is 1970-01-01 08:00, and the eight hours cancel
        // out.
        System.DateTime endTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        int now = (int)(startTime - endTime).TotalSeconds;

        foreach (KeyValuePair<int, ItemInfo> kv in _timeItemDic)
        {
            ItemInfo item = kv.Value;
            if (now > item.Validity)
            {
                ReqItemValidityOver(item.ItemId);
            }
        }
    }

    public override void OnStart(bool isInit)
    {
        // Only the initial start resets the unlock flag and checks again; later starts keep the
        // current state.
        if (!isInit)
        {
            return;
        }
        _isBagUnlocked = false;
        CheckBagOpen();
    }

    private void CheckBagOpen()
    {
        if (_isBagUnlocked)
        {
            return;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The unlock threshold comes from the WareHouse global setting.
        GlobalSetting setting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById((int)GlobalSettingType.WareHouse);
        int finishMaxLevel = gameMgr.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
        // Compares the highest Normal-difficulty level id cleared with BagNeedFinishLevel: a
        // cleared id of 105 against a setting of 103 unlocks the bag, while 102 does not.
        if (finishMaxLevel >= setting.BagNeedFinishLevel)
        {
            _isBagUnlocked = true;
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Bag, true, 0);
        }
    }

    //retrieve the item list by type
    public List<ItemInfo> GetItemListByType(ItemBaseType type)
    {
        // Returns the live sorted list for one of the five handled types and null for any other
        // type, so callers must check for null.
        switch (type)
        {
            case ItemBaseType.Normal:
                return _normalItemsList;
            case ItemBaseType.SoulPiece:
                return _soulChipsList;
            case ItemBaseType.Strengthen:
                return _strengthItemList;
            case ItemBaseType.Food:
                return _foodMaterialList;
            case ItemBaseType.Fashion:
                return _fashionItemList;
            default:
                return null;
        }
    }

    //retrieve the item by id
    public ItemInfo GetItemInfo(int itemId)
    {
        // Returns null when the item is not held, because entries are removed from the dictionary
        // once their count reaches 0.
        ItemInfo info = null;
        _itemDict.TryGetValue(itemId, out info);
        return info;
    }

    //retrieve the item number
    public int GetItemCount(int itemId)
    {
        // Returns 0 for an item that is not in the dictionary.
        int num = 0;
        ItemInfo item = null;
        if (_itemDict.TryGetValue(itemId, out item))
        {
            num = item.ItemCount;
        }
        return num;
    }

    /// <summary>
    /// Returns false both when the item is absent and when its stored count is zero or less.
    /// </summary>
    public bool HasItem(int itemId)
    {
        ItemInfo item = null;
        if (_itemDict.TryGetValue(itemId, out item))
        {
            return item.ItemCount > 0;
        }
        return false;
    }

    /// <summary>
    /// For a locked character, returns the character config's PiecesCount whatever itemId is. For
    /// an unlocked one, returns 0 when no stage config exists for StageLevel + 1. Otherwise it
    /// returns the count listed for itemId in the current stage's RankupItem array, or 0 if itemId
    /// is not listed. At StageLevel 3, for example, it checks stage 4 for existence and reads the
    /// amounts from stage 3.
    /// </summary>
    public static int GetCharacterRankUpNeedItemNum(int charId, int itemId)
    {
        int itemNum = 0;
        Character m_char = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        if (m_char == null)
        {
            return 0;
        }
        CharacterInfos info = m_char.Info;
        int cardID = info.CharId;
        if (m_char.IsUnlocked == false)
        {
            CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(cardID);
            itemNum = config.PiecesCount;
        }
        else
        {
            int currenttConfigId = CharacterRankupConfig.GetConfigId(cardID, info.StageLevel);
            CharacterRankupConfig current = Singleton<ConfigManager>.Instance.CharacterStage.GetConfigById(currenttConfigId);

            int nexConfigId = CharacterRankupConfig.GetConfigId(cardID, info.StageLevel + 1);
            // The next stage config is read only to test whether it exists.
            CharacterRankupConfig next = Singleton<ConfigManager>.Instance.CharacterStage.FindConfigById(nexConfigId);
            if (next == null)
            {
                return 0;
            }
            ItemNeed[] items = current.RankupItem;
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].id == itemId)
                {
                    itemNum = items[i].count;
                    break;
                }
            }
        }
        return itemNum;
    }

    /// <summary>
    /// Looks only at the character's first equipment. Stage StageId + 1 must exist in EquipStage,
    /// or 0 is returned. The amount then comes from the EquipBreach config for the current StageId.
    /// With StageId 5, for example, it checks EquipStage 6 and reads BreachItem from EquipBreach 5.
    /// </summary>
    public static int GetEquipRankUpNeedItemNum(int charId, int itemId)
    {
        Character mainChar = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        if (mainChar == null)
        {
            return 0;
        }
        if (mainChar.IsUnlocked == false || mainChar.EquipmentList == null || mainChar.EquipmentList.Count == 0)
        {
            return 0;
        }

        Equipment equip = mainChar.EquipmentList[0];
        if (equip == null)
        {
            return 0;
        }
        int nexExquipConfigId = equip.StageId + 1;
        EquipmentRankupConfig nextConfig =
               Singleton<ConfigManager>.Instance.EquipStage.FindConfigById(nexExquipConfigId);
        if (nextConfig == null)
        {
            return 0;
        }
        int currentExquipConfigId = equip.StageId;
        EquipmentBreachConfig currentConfig =
            Singleton<ConfigManager>.Instance.EquipBreach.GetConfigById(currentExquipConfigId);
        if (currentConfig == null)
        {
            return 0;
        }

        int needNum = 0;
        ItemNeed[] items = currentConfig.BreachItem;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].id == itemId)
            {
                needNum = items[i].count;
                break;
            }
        }
        return needNum;
    }

    /// <summary>
    /// Starts from the localized default text. When the item config links a character, relativeType
    /// 1 asks for the character rank-up need and relativeType 2 for the equipment rank-up need. A
    /// nonzero need is formatted into the localized string strId; any other case keeps the default.
    /// </summary>
    public static string GetItemDescription(int itemId, int defaultDescId)
    {
        ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        string itemDesc = LanUtil.GetLanStr(defaultDescId);
        StageUpNeed need = config.Character;
        if (need.characterId != 0)
        {
            int cahrId = need.characterId;
            if (config.Character.relativeType == 1)
            {
                int itemNum = GetCharacterRankUpNeedItemNum(cahrId, config.ItemID);
                if (itemNum != 0)
                {
                    itemDesc = string.Format(LanUtil.GetLanStr(config.Character.strId), itemNum);
                }
            }
            else if (config.Character.relativeType == 2)
            {
                int itemNum = GetEquipRankUpNeedItemNum(cahrId, config.ItemID);
                if (itemNum != 0)
                {
                    itemDesc = string.Format(LanUtil.GetLanStr(config.Character.strId), itemNum);
                }
            }
        }
        return itemDesc;
    }

    /// <summary>
    /// True when the held count plus increasedCount is above the config Maxcount. With 95 held, a
    /// max of 99 and an increase of 10, the total of 105 exceeds the max; an increase of 4 gives
    /// 99, which does not.
    /// </summary>
    public bool IsExceedMaxCount(int itemId, int increasedCount = 0)
    {
        int count = GetItemCount(itemId);
        ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        return count + increasedCount > config.Maxcount;
    }

    /// <summary>
    /// Orders by ascending ItemId and is used for all five per-type lists.
    /// </summary>
    private static int SortItem(ItemInfo left, ItemInfo right)
    {
        return left.ItemId < right.ItemId ? -1 : 1;
    }

    //update the all item list
    private void UpdateAllItemList()
    {
        // Rebuilds the five per-type lists from _itemList. Items with no config, or with a base
        // type outside the five, stay in _itemList and _itemDict but appear in none of the lists.
        _normalItemsList.Clear();
        _soulChipsList.Clear();
        _strengthItemList.Clear();
        _foodMaterialList.Clear();
        _fashionItemList.Clear();

        for (int i = 0; i < _itemList.Count; ++i)
        {
            ItemInfo info = _itemList[i];
            ItemConfig cfg = Singleton<ConfigManager>.Instance.Item.GetConfigById(info.ItemId);
            if (cfg == null)
            {
                continue;
            }

            var itemType = (ItemBaseType)cfg.ItemBaseType;

            switch (itemType)
            {
                case ItemBaseType.Normal:
                    _normalItemsList.Add(info);
                    break;
                case ItemBaseType.SoulPiece:
                    _soulChipsList.Add(info);
                    break;
                case ItemBaseType.Strengthen:
                    _strengthItemList.Add(info);
                    break;
                case ItemBaseType.Food:
                    _foodMaterialList.Add(info);
                    break;
                case ItemBaseType.Fashion:
                    _fashionItemList.Add(info);
                    break;
                default:
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning("Invalid item base type: " + itemType);
                    }
                    break;
            }
        }
        _normalItemsList.Sort(SortItem);
        _soulChipsList.Sort(SortItem);
        _strengthItemList.Sort(SortItem);
        _foodMaterialList.Sort(SortItem);
        _fashionItemList.Sort(SortItem);
    }

    //when receive for the first time
    private void ResItemList(Message msg)
    {
        // Replaces the whole inventory with the message's list, then rebuilds both dictionaries
        // from it.
        var res = msg as ResItemInfoMessage;
        _itemList = res.GetItemInfos();
        _itemDict.Clear();
        _timeItemDic.Clear();

        for (int i = 0; i < _itemList.Count; ++i)
        {
            ItemInfo info = _itemList[i];

            // If an id appears twice, the later entry replaces the first in _itemDict but both
            // stay in _itemList. Only the first occurrence can enter the timed dictionary.
            if(_itemDict.ContainsKey(info.ItemId))
            {
                _itemDict[info.ItemId] = info;
            }
            else
            {
                _itemDict.Add(info.ItemId, info);
                if (info.Validity > 0)
                {
                    _timeItemDic.Add(info.ItemId, info);
                }
            }
        }

        // The type lists are rebuilt only after the dictionaries, and listeners are notified last,
        // so they see a consistent state.
        UpdateAllItemList();
        if (OnItemListReceivedEvent != null)
        {
            OnItemListReceivedEvent();
        }
    }

    //update after the item num changed
    private void UpdateItemList(ItemInfo item, bool isAdd)
    {
        //process the ItemList
        ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(item.ItemId);
        // The config must exist and its base type must be one of the five handled types, or
        // GetItemListByType returns null.
        var type = (ItemBaseType)config.ItemBaseType;
        List<ItemInfo> itemBaseTypeList = GetItemListByType(type);
        if (isAdd)
        {
            // Insertion keeps the list sorted. With ids [3, 7, 9] and a new id 8, the loop stops
            // at index 2 because 9 > 8, giving [3, 7, 8, 9].
            int i = 0;
            for (; i < itemBaseTypeList.Count; ++i)
            {
                ItemInfo itemInfo = itemBaseTypeList[i];
                if (itemInfo.ItemId > item.ItemId)
                {
                    break;
                }
            }
            itemBaseTypeList.Insert(i, item);
        }
        else
        {
            itemBaseTypeList.Remove(item);
        }
    }

    private void UpdateTimeInfo(ItemInfo item)
    {
        // Runs after UpdateItemInfo. A tracked entry is dropped when the count reaches 0, and an
        // untracked item is added when its Validity is above zero.
        int itemId = item.ItemId;
        ItemInfo timeItem;
        if (_timeItemDic.TryGetValue(itemId, out timeItem))
        {
            if (item.ItemCount == 0)
            {
                _timeItemDic.Remove(itemId);
            }
        }
        else
        {
            if (item.Validity > 0)
            {
                _timeItemDic.Add(itemId, item);
            }
        }
    }

    //update after the item num changed
    private void UpdateItemInfo(ItemInfo item)
    {
        //process the itemDict
        int itemCountNow = item.ItemCount;
        // Handles four cases. A held item whose count drops to 0 is removed from _itemList,
        // _itemDict and its type list. A held item with a nonzero count has its count copied into
        // the stored object, and the incoming object is not kept. An unheld item with a positive
        // count is added to all three. An unheld item with count 0 only logs. With 5 held and an
        // update to 2, for example, the stored count becomes 2 and listeners receive (item, 5).
        int itemCountOld = 0;
        ItemInfo info = null;
        if(_itemDict.TryGetValue(item.ItemId, out info))
        {
            itemCountOld = info.ItemCount;
            
            if (itemCountNow == 0)
            {
                _itemList.Remove(info);
                _itemDict.Remove(item.ItemId);
                // The stored object is passed rather than the incoming one, so Remove finds the
                // instance that is actually in the type list.
                UpdateItemList(info, false);
            }
            else
            {
                info.ItemCount = itemCountNow;
            }
        }
        else
        {
            if (itemCountNow > 0) 
            {
                _itemList.Add(item);
                _itemDict.Add(item.ItemId, item);
                UpdateItemList(item, true);
            }
            else
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Item {0} not exist!", item.ItemId));
                }
            }
	    }
		
		// The event fires in all four cases, including the unheld zero-count case that changed
		// nothing.
		if (OnItemInfoChangedEvent != null)
		{
			OnItemInfoChangedEvent(item, itemCountOld);
		}
    }

    /// <summary>
    /// Clamps a negative count to 0, so a negative update is treated as removal. The item map is
    /// updated before the timed dictionary, because UpdateTimeInfo reads the final count.
    /// </summary>
    private void UpdateSingleItem(ItemInfo item)
    {
        // Ensure item count is not negative.
        if (item.ItemCount < 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid item {0} count {1}!", item.ItemId, item.ItemCount));
            }
            item.ItemCount = 0;
        }

        // Update item and list.
        UpdateItemInfo(item);

        // Update time item dict with validity.
        UpdateTimeInfo(item);
    }

    //when receive a new item
    private void ResReceiveItem(Message msg)
    {
        var res = msg as ResSingleItemInfoMessage;
        ItemInfo newItem = res.ItemInfo;

        // Items with no config are ignored, which keeps UpdateItemList from looking up a type list
        // for an unknown item.
        ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(newItem.ItemId);
        if (config == null)
        {
            return;
        }

        UpdateSingleItem(newItem);
    }

    //tell the server the item validity is over
    private void ReqItemValidityOver(int itemId)
    {
        // Only notifies the server; the local count changes when the server later sends an item
        // update.
        ReqItemValidityOverMessage req = new ReqItemValidityOverMessage();
        req.ItemId = itemId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    //sell item request
    public SellItemResult ReqSellItem(int itemId, int sellCount)
    {
        // Local counts are not changed here, and a Success result means only that the request was
        // sent.
        SellItemResult result = CheckItem(itemId, sellCount, ItemUseType.Sell);

        if (result != SellItemResult.Success)
        {
            return result;
        }

        ItemConfig item = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);

        // Records the request so other code can read what was last offered for sale through
        // SellItemInfo.
        _sellItemInfo.ItemId = itemId;
        _sellItemInfo.ItemCount = sellCount;

        ReqSellMessage req = new ReqSellMessage();
        req.Sid = itemId;
        req.Num = sellCount;
        // The price sent is the item's config Price.
        req.Price = item.Price;

        Singleton<UnityNetWork>.Instance.SendMessage(req, false);

        return SellItemResult.Success;
    }

    //use item request
    public SellItemResult ReqUseItem(int itemId, int useCount)
    {
        // Sends the use request only after every check passes; the server's reply is handled in
        // OnResUseItemMessage.
        SellItemResult result = CheckItem(itemId, useCount, ItemUseType.Use);

        if (result != SellItemResult.Success)
        {
            return result;
        }

        ReqUseItemMessage req = new ReqUseItemMessage();
        req.ItemId = itemId;
        req.Count = useCount;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);

        return SellItemResult.Success;
    }

    /// <summary>
    /// Checks run in this order: the item is held, the count is positive, and the count is at most
    /// the held amount; then come the sell or use rules. The first failure decides the result.
    /// </summary>
    SellItemResult CheckItem(int itemId, int sellCount, ItemUseType useType)
    {
        ItemInfo itemInfo = GetItemInfo(itemId);
        if (itemInfo == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Sell invalid item: {0}.", itemId));
            }
            return SellItemResult.InvalidItemId;
        }

        if (sellCount <= 0)
        {
            return SellItemResult.SellAmountTooSmall;
        }

        if (sellCount > itemInfo.ItemCount)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Sell item invalid sell count {0}.", sellCount));
            }
            return SellItemResult.SellAmountTooLarge;
        }


        if (useType == ItemUseType.Sell)
        {
            ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
            int currentGold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
            // With 1,999,999,000 gold and 3 items at price 500, the total is 2,000,000,500, which
            // is above MAX_GOLD, so ExceedMaxGold is returned.
            if (currentGold + sellCount * config.Price > MAX_GOLD)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Sell item exceed max gold!");
                }
                return SellItemResult.ExceedMaxGold;
            }
        }
        else if (useType == ItemUseType.Use)
        {
            ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);

            if (!config.CanUse)
            {
                return SellItemResult.NotCanUse;
            }
            // Items without CanUseMulity may be used only one at a time; a count of exactly 1
            // still passes.
            if (!config.CanUseMulity && sellCount > 1)
            {
                return SellItemResult.NotCanUseMulty;
            }
        }
        return SellItemResult.Success;
    }

    /// <summary>
    /// Returns the first item in list order that IsFullItem reports as full and sets item to null
    /// when none is.
    /// </summary>
    public bool HasFullItem(List<ItemInfo> itemList, out ItemInfo item)
    {
        for (int i = 0; i < itemList.Count; ++i)
        {
            ItemInfo thisItem = itemList[i];
            if (IsFullItem(thisItem))
            {
                item = thisItem;
                return true;
            }
        }
        item = null;
        return false;
    }

    /// <summary>
    /// Treats itemInfo.ItemCount as an amount to add to the held count. With 90 held, 15 incoming
    /// and a max of 99, the total of 105 exceeds the max, so the item counts as full.
    /// </summary>
    public bool IsFullItem(ItemInfo itemInfo)
    {
        ItemConfigs itemCfg = Singleton<ConfigManager>.Instance.Item;

        //Additional the items in the server
        int itemCountNow = GetItemCount(itemInfo.ItemId);

        ItemConfig itemconfigInfo = itemCfg.GetConfigById(itemInfo.ItemId);
        if (itemInfo.ItemCount + itemCountNow > itemconfigInfo.Maxcount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps GOLD_ID to Gold and SOUL_ID to Soul; any other id gives None.
    /// </summary>
    public static CurrencyType GetCurrencyById(int id)
    {
        if (id == GOLD_ID)
        {
            return CurrencyType.Gold;
        }
        else if (id == SOUL_ID)
        {
            return CurrencyType.Soul;
        }
        return CurrencyType.None;
    }
}
