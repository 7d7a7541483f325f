/*
 * Manages every character's biography: it builds RoleSchemaData objects from the server list,
 * keeps them in a dictionary, a full list and three grade lists, and pushes the resulting buffs
 * into the global buff manager. Init starts a one-second timer and subscribes to network and game
 * events; OnStart checks the unlock level and the can-train state. Req methods run local checks
 * and send requests; the response handlers change Info fields, call RefreshData and UpdateBuff,
 * re-sort the lists and raise events for the UI. IsHaveNewOperation merges the can-activate list
 * with the can-train flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色传记系统
/// </summary>
public class RoleSchemaMgr : GameSystem
{
    public const int FALSE_SIGN = 0;
    public const int TRUE_SING = 1;

    public event Callback OnRefresRoleSchemaListEvent;               //刷新角色传记列表
    public event Callback OnResetDailyContactTimesEvent;             //重置每日联系次数
    public event Callback<bool> OnRoleSchemaActiveEvent;             //角色传记激活返回结果
    public event Callback OnRoleSchemaTrainReslutEvent;              //角色传记联系返回结果
    public event Callback<List<ItemInfo>> OnGetRewardEvent;          //角色传记获得奖励
    public event Callback OnRefreshTimeUpdateEvent;                  //刷新时间变化
    public event Callback<int> OnResRoleSchemaPortraitSwitchMessageEvent;      //回包替换原画
    public event Callback OnNewSpecailSchemaUnlockEvent;                       //可以替换新原画
    public event Callback<int> OnErrorEvent;                                   //返回错误码

    /// <summary>
    /// Raised whenever the can-activate list or the can-train flag is recomputed, even when nothing
    /// changed.
    /// </summary>
    public event Callback OnNewOperationEvent;                              //可以新的操作事件

    /// <summary>
    /// The dictionary and the full list hold the same objects; the three grade lists are subsets of
    /// them. All are rebuilt in ResRoleSchemaListMessage.
    /// </summary>
    private Dictionary<int, RoleSchemaData> _roleSchemaDataDic = new Dictionary<int, RoleSchemaData>();  //角色传记列表
    private List<RoleSchemaData> _roleSchemaDataList = new List<RoleSchemaData>();                       //角色传记列表
    /// <summary>
    /// _rSchemaList holds grade C, _srSchemaList grade B and _ssrSchemaList grade A, the same
    /// mapping used by CurShowSchemaList.
    /// </summary>
    private List<RoleSchemaData> _rSchemaList = new List<RoleSchemaData>();                              //根据类型则分类切换列表
    private List<RoleSchemaData> _srSchemaList = new List<RoleSchemaData>();
    private List<RoleSchemaData> _ssrSchemaList = new List<RoleSchemaData>();

    /// <summary>
    /// Ids of unlocked characters whose biography is not yet active; AddCanActiveSchema keeps them
    /// unique.
    /// </summary>
    private List<int> _canActiveSchemaList = new List<int>();                                            //可激活角色传记列表

    private CharacterGradeType _curGradeType;                                                            //当前的类型筛选
    private TimerEvent _timerEvent;                                                                      //定时器

    private bool _isSystemOpen;
    /// <summary>
    /// Cached result of UpdateCanUpgradeState, read by IsHaveNewOperation.
    /// </summary>
    private bool _isCanLevelUpSchema;

    #region Override Methods
    public override void Init()
    {
        // Runs RefreshCDTick on unscaled time; the handle is kept so Destroy can cancel it.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(1, RefreshCDTick, 0, 1, TimeType.Unscaled);
        _curGradeType = CharacterGradeType.None;
        SubscribeEvent();
    }

    /// <summary>
    /// Inactive entries are skipped. Each active entry whose countdown has ended triggers a full
    /// UpdateCanUpgradeState scan, so several finished entries repeat that scan and its event in
    /// one tick; running countdowns are advanced instead.
    /// </summary>
    private void RefreshCDTick()
    {
        if (_roleSchemaDataList != null && _roleSchemaDataList.Count > 0)
        {
            for (int i = 0, i_max = _roleSchemaDataList.Count; i < i_max; i++)
            {
                if (_roleSchemaDataList[i].Info.isActive == 0)
                {
                    continue;
                }

                if (_roleSchemaDataList[i].Info.trainCountDown <= 0)
                {
                    UpdateCanUpgradeState();
                }
                else
                {
                    _roleSchemaDataList[i].UpdateCountDown();
                }
            }

            if (OnRefreshTimeUpdateEvent != null)
            {
                OnRefreshTimeUpdateEvent();
            }
        }
    }

    public override void OnStart(bool isInit)
    {
        // Only the first start does the work.
        if (!isInit)
        {
            return;
        }

        // Reset so CheckSystemOpen does a real check instead of returning early.
        _isSystemOpen = false;
        CheckSystemOpen();
        UpdateCanUpgradeState();
    }

    private void CheckSystemOpen()
    {
        // Once opened the system stays open; this also runs on every level record change.
        if(_isSystemOpen)
        {
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        int needLv = Singleton<ConfigManager>.Instance.RoleSchemaSetting.FindConfigById(1).NeedLevel;
        int curLv = gameMgr.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
        // Compares the last cleared Normal level id with NeedLevel from setting id 1.
        if (curLv >= needLv)
        {
            _isSystemOpen = true;
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.RoleSchema, true);
        }
    }

    private void OnCharacterInfoChanged(Character arg1, CharacterChangedType arg2)
    {
        if (arg2 == CharacterChangedType.Unlock)
        {
            // Runs whether or not the system is open, so unlocks made before opening still land in
            // the list.
            AddCanActiveSchema(arg1.Info.CharId);
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        if(!_isSystemOpen)
        {
            return;
        }

        // Gold is the only player attribute that triggers a recheck.
        if (type == PlayerAttributeType.Gold)
        {
            UpdateCanUpgradeState();
        }
    }

    private void OnItemInfoChanged(ItemInfo itemInfo, int count)
    {
        if (!_isSystemOpen)
        {
            return;
        }

        UpdateCanUpgradeState();
    }

    /// <summary>
    /// The flag becomes true when any active entry has its countdown at 0 or below, enough items
    /// for NeedItem and contacts left today. With ContactTimes 5 and dailyContactTimes 5, leftCount
    /// is 0 and that entry does not count.
    /// </summary>
    private void UpdateCanUpgradeState()
    {
        bool isCanUpgrade = false;
        int maxDailyContactlut = Singleton<ConfigManager>.Instance.RoleSchemaSetting.FindConfigById(1).ContactTimes;
        for (int i = 0, i_max = _roleSchemaDataList.Count; i < i_max; i++)
        {
            RoleSchemaData data_ = _roleSchemaDataList[i];
            if(data_.Info.isActive == 0)
            {
                continue;
            }

            int leftCount = maxDailyContactlut - data_.Info.dailyContactTimes;
            if (data_.Info.trainCountDown <= 0 && data_.IsHaveEnoughCost
                && leftCount > 0)
            {
                isCanUpgrade = true;
                break;
            }
        }
        
        _isCanLevelUpSchema = isCanUpgrade;
        if (OnNewOperationEvent != null)
        {
            OnNewOperationEvent();
        }
    }

    public override void Destroy()
    {
        UnsubscribeEvent();

        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }
    #endregion

    #region Properties
    public List<RoleSchemaData> CurShowSchemaList
    {
        get
        {
            // None and any unlisted grade fall back to the full list.
            switch (_curGradeType)
            {
                case CharacterGradeType.None:
                    return _roleSchemaDataList;
                case CharacterGradeType.C:
                    return _rSchemaList;
                case CharacterGradeType.B:
                    return _srSchemaList;
                case CharacterGradeType.A:
                    return _ssrSchemaList;
                default:
                    return _roleSchemaDataList;
            }
        }
    }

    public List<int> CanActiveSchemaList
    {
        get { return _canActiveSchemaList; }
    }

    /// <summary>
    /// Adds up each entry's current attributes scaled by its grade's multiplier. The multiplier
    /// comes from the summed Stage of active characters in that grade, looked up in
    /// RoleSchemaGrade; entries of another grade are added unscaled.
    /// </summary>
    public CharacterAttributesMin GetTotalAddtionAttributes()
    {
        int rRoleSchemaGradeLv = GetGradeLevelByGradeType(CharacterGradeType.C);
        int srRoleSchemaGradeLv = GetGradeLevelByGradeType(CharacterGradeType.B);
        int ssrRoleSchemaGradeLv = GetGradeLevelByGradeType(CharacterGradeType.A);
        
        float addtionR = GetRoleSchemaGradeByGrade(CharacterGradeType.C, rRoleSchemaGradeLv);
        float addtionSR = GetRoleSchemaGradeByGrade(CharacterGradeType.B, srRoleSchemaGradeLv);
        float addtionSSR = GetRoleSchemaGradeByGrade(CharacterGradeType.A, ssrRoleSchemaGradeLv);

        CharacterAttributesMin attributes = new CharacterAttributesMin();
        attributes.Clear();
        for (int i = 0, i_max = _roleSchemaDataList.Count; i < i_max; i++)
        {
            RoleSchemaData data_ = _roleSchemaDataList[i];
            // A copy of the data object's attributes takes the multiplier, so the stored ones stay
            // as they are and each call gives the same totals.
            CharacterAttributesMin tmpAttributes = new CharacterAttributesMin();
            tmpAttributes.Set(data_.CurAttributes);
            switch ((CharacterGradeType)Enum.ToObject(typeof(CharacterGradeType), data_.CharacterConfig.RoleGrade))
            {
                case CharacterGradeType.C:
                    tmpAttributes.MultiplyBy(addtionR);
                    break;
                case CharacterGradeType.B:
                    tmpAttributes.MultiplyBy(addtionSR);
                    break;
                case CharacterGradeType.A:
                    tmpAttributes.MultiplyBy(addtionSSR);
                    break;
                default: break;
            }

            attributes.Add(tmpAttributes);
        }

        return attributes;
    }
    #endregion
    
    #region Public Methods

    /// <summary>
    /// 改变类型
    /// </summary>
    public void ChangeShowType(CharacterGradeType typeEnum)
    {
        // Selecting the type already shown raises no event.
        if (_curGradeType == typeEnum)
        {
            return;
        }

        _curGradeType = typeEnum;

        if (OnRefresRoleSchemaListEvent != null)
        {
            OnRefresRoleSchemaListEvent();
        }
    }

    /// <summary>
    /// 请求角色传记激活requst
    /// </summary>
    public bool ReqRoleSchemaActiveMessage(int charId)
    {
        Character tmpCharacter = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        // A locked character returns false and sends nothing; true only means the request went
        // out.
        if (!tmpCharacter.IsUnlocked)
        {
            return false;
        }
        
        ReqRoleSchemaActiveMessage req = new ReqRoleSchemaActiveMessage();
        req.charId = charId;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
        return true;
    }

    /// <summary>
    /// 请求角色传记联系request
    /// </summary>
    public RoleSchemaTrainResultType ReqRoleSchemaTrainMessage(int charId)
    {
        // Checks run in order: unknown id, daily limit, then cost; the first failure is returned
        // and nothing is sent.
        if (!_roleSchemaDataDic.ContainsKey(charId))
        {
            return RoleSchemaTrainResultType.NotHaveChar;
        }

        RoleSchemaData data_ = _roleSchemaDataDic[charId];

        int maxDailyContactlut = Singleton<ConfigManager>.Instance.RoleSchemaSetting.FindConfigById(1).ContactTimes;
        if (data_.Info.dailyContactTimes >= maxDailyContactlut)
        {
            return RoleSchemaTrainResultType.NotEnoughTimes;
        }

        //消耗
        IdPair[] needArray = data_.SchemaConfig.NeedItem;
        for (int i = 0, i_max = needArray.Length; i < i_max; i++)
        {
            CurrencyType curType = ItemManager.GetCurrencyById(needArray[i].id);
            int activedCount = 0;
            // Ids that map to a currency are read from the player's currency; all others from the
            // item count.
            if (curType == CurrencyType.None)
            {
                activedCount = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(needArray[i].id);
            }
            else
            {
                activedCount = Singleton<GameManager>.Instance.MainPlayer.GetCurrency(curType);
            }

            int needCount = needArray[i].value;
            if (activedCount < needCount)
            {
                return RoleSchemaTrainResultType.NotEnoughConsum;
            }
        }

        ReqRoleSchemaTrainMessage req = new ReqRoleSchemaTrainMessage();
        req.charId = charId;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
        return RoleSchemaTrainResultType.Success;
    }

    /// <summary>
    /// 请求替换原画
    /// </summary>
    public void ReqRoleSchemaPortraitSwitchMessage(int charId, int porId)
    {
        // No local check; the result arrives in OnResRoleSchemaPortraitSwitchMessage.
        ReqRoleSchemaPortraitSwitchMessage req = new ReqRoleSchemaPortraitSwitchMessage();
        req.charId = charId;
        req.porId = porId;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }
    #endregion
    
    #region Private Methods
    /// <summary>
    /// Rebuilds all collections from scratch. Server infos are indexed by character id, then every
    /// RoleSchema config entry gets a data object built from its server info, or from a blank
    /// inactive info when the server sent none. Hidden characters are dropped in both passes.
    /// Afterwards the lists are sorted, buffs are applied for all grades and the list event fires.
    /// </summary>
    private void ResRoleSchemaListMessage(Message message)
    {
        ResRoleSchemaListMessage tmpMessage = message as ResRoleSchemaListMessage;
        List<RoleSchemaInfo> infoList = tmpMessage.GetRoleSchemas();

        //清空数据
        _roleSchemaDataDic.Clear();
        _roleSchemaDataList.Clear();
        _rSchemaList.Clear();
        _srSchemaList.Clear();
        _ssrSchemaList.Clear();
        _canActiveSchemaList.Clear();

        //获得R-SR-SSR枚举
        int rType = (int)CharacterGradeType.C;
        int srType = (int)CharacterGradeType.B;
        int ssrType = (int)CharacterGradeType.A;

        Dictionary<int, RoleSchemaInfo> infoDic = new Dictionary<int, RoleSchemaInfo>();

        //已经激活则放入列表中，未激活则是空
        for (int i = 0, i_max = infoList.Count; i < i_max; i++)
        {
            RoleSchemaInfo info = infoList[i];
            CharacterConfig tmpConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(info.charId);
            if (tmpConfig.IsHide1)
            {
                continue;
            }
            // Dictionary.Add throws if the server list holds the same charId twice.
            infoDic.Add(info.charId, info);
            // Only characters present in the server list are checked for the can-activate list.
            CheckCanActiveSchema(info);
        }

        foreach (var kv in Singleton<ConfigManager>.Instance.RoleSchema.Configs)
        {
            var config = Singleton<ConfigManager>.Instance.Character.GetConfigById(kv.Value.Id);
            if (config.IsHide1) //不存在，是否隐藏模式角色
            {
                continue;
            }
            RoleSchemaInfo tmpInfo;
            if (infoDic.ContainsKey(kv.Key))
            {
                tmpInfo = infoDic[kv.Key];
            }
            else
            {
                // Characters without server data still appear, inactive with a ratio of zero.
                tmpInfo = new RoleSchemaInfo();
                tmpInfo.charId = kv.Key;
                tmpInfo.curPorId = 0;
                tmpInfo.isActive = 0;
                tmpInfo.curContactRatio = 0;
                tmpInfo.dailyContactTimes = 0;
                tmpInfo.trainCountDown = 0;
            }

            var data_ = new RoleSchemaData(tmpInfo);

            // A repeated id keeps the first entry; the later one is left out of every collection.
            if (_roleSchemaDataDic.ContainsKey(tmpInfo.charId))
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarningFormat("RoleSchemaMgr::ResRoleSchemaListMessage _roleSchemaDataDic is contact charid:{0}", tmpInfo.charId);
                }
                continue;
            }

            _roleSchemaDataDic.Add(tmpInfo.charId, data_);
            _roleSchemaDataList.Add(data_);

            if (data_.CharacterConfig.RoleGrade == rType)
            {
                _rSchemaList.Add(data_);
            }
            else if (data_.CharacterConfig.RoleGrade == srType)
            {
                _srSchemaList.Add(data_);
            }
            else if (data_.CharacterConfig.RoleGrade == ssrType)
            {
                _ssrSchemaList.Add(data_);
            }
        }

        ReSortRoleList();
        // None re-buffs the full list, since every entry is new.
        UpdateBuff(CharacterGradeType.None);
        if (OnRefresRoleSchemaListEvent != null)
        {
            OnRefresRoleSchemaListEvent();
        }
    }

    private void CheckCanActiveSchema(RoleSchemaInfo info)
    {
        bool isUnlock = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(info.charId).IsUnlocked;
        if (info.isActive == 0 && isUnlock)
        {
            AddCanActiveSchema(info.charId);
        }
    }

    /// <summary>
    /// 添加一个激活角色传记
    /// </summary>
    private void AddCanActiveSchema(int charId)
    {
        // The Contains guard keeps ids unique; the event fires either way.
        if (!_canActiveSchemaList.Contains(charId))
        {
            _canActiveSchemaList.Add(charId);
        }

        if (OnNewOperationEvent != null)
        {
            OnNewOperationEvent();
        }
    }

    /// <summary>
    /// 移除一个激活角色传记
    /// </summary>
    private void RemoveCanActiveSchema(int charId)
    {
        if (_canActiveSchemaList.Contains(charId))
        {
            _canActiveSchemaList.Remove(charId);
        }

        if (_roleSchemaDataDic.ContainsKey(charId))
        {
            // Also marks the entry active, the same write that ResRoleSchemaActiveMessage repeats.
            _roleSchemaDataDic[charId].Info.isActive = 1;
        }

        if (OnNewOperationEvent != null)
        {
            OnNewOperationEvent();
        }
    }

    /// <summary>
    /// 重置每日联系时间，直接操作属性来更改提示
    /// </summary>
    private void ResRestDailyContactTimesMessage(Message message)
    {
        if (_roleSchemaDataList == null)
        {
            return;
        }

        for (int i = 0, i_max = _roleSchemaDataList.Count; i < i_max; i++)
        {
            // Writes straight into each Info so the next RefreshCDTick and UI refresh see the
            // reset counts.
            _roleSchemaDataList[i].Info.dailyContactTimes = 0;
        }

        if (OnResetDailyContactTimesEvent != null)
        {
            OnResetDailyContactTimesEvent();
        }

        if (OnRefresRoleSchemaListEvent != null)
        {
            OnRefresRoleSchemaListEvent();
        }
    }

    /// <summary>
    /// 激活角色传记response
    /// </summary>
    private void ResRoleSchemaActiveMessage(Message message)
    {
        ResRoleSchemaActiveMessage tmpMessage = message as ResRoleSchemaActiveMessage;

        // A state of 0 means success; any other value is passed to OnErrorEvent and nothing else
        // changes.
        bool isSuccess = tmpMessage.state == 0;
        if (!isSuccess)
        {
            if(OnErrorEvent != null)
            {
                OnErrorEvent(tmpMessage.state);
            }
            return;
        }

        RemoveCanActiveSchema(tmpMessage.charId);
        RoleSchemaData data_ = GetRoleSchemaDataById(tmpMessage.charId);
        data_.Info.isActive = 1;
        // RefreshData must run after isActive is set so the unlock buff enters the current
        // attributes.
        data_.RefreshData();

        ReSortRoleList();
        // Only that grade's list is re-buffed, because activation changes that grade's summed
        // Stage and thus its multiplier.
        UpdateBuff((CharacterGradeType)Enum.ToObject(typeof(CharacterGradeType), data_.CharacterConfig.RoleGrade));
        if (OnRoleSchemaActiveEvent != null)
        {
            OnRoleSchemaActiveEvent(isSuccess);
        }

        if (OnRefresRoleSchemaListEvent != null)
        {
            OnRefresRoleSchemaListEvent();
        }
    }

    /// <summary>
    /// 角色传记联系response
    /// </summary>
    private void ResRoleSchemaTrainMessage(Message message)
    {
        ResRoleSchemaTrainMessage tmpMessage = message as ResRoleSchemaTrainMessage;

        if (tmpMessage.state == 0)
        {
            // On success the contact is applied on the client through
            // AddDailyContactTimesByCharId, not taken from values in the response.
            AddDailyContactTimesByCharId(tmpMessage.charId);

            if (OnRoleSchemaTrainReslutEvent != null)
            {
                OnRoleSchemaTrainReslutEvent();
            }
        }
        else
        {
            if (OnErrorEvent != null)
            {
                OnErrorEvent(tmpMessage.state);
            }
        }
    }

    /// <summary>
    /// 获取角色传记奖励response
    /// </summary>
    private void OnResRewardResultMessage(Message message)
    {
        ResRewardResultMessage tmpMessage = message as ResRewardResultMessage;

        // Rewards for other systems share this message and are ignored here.
        if(tmpMessage.SystemType != (int)SystemType.RoleSchema)
        {
            return;
        }

        List<ItemInfo> rewardList = tmpMessage.GetRewardInfo();
        // Sorted ascending by item id.
        rewardList.Sort((a, b) => SortReward(a, b));
        if (OnGetRewardEvent != null)
        {
            OnGetRewardEvent(rewardList);
        }
    }

    /// <summary>
    /// 原画替换response
    /// </summary>
    private void OnResRoleSchemaPortraitSwitchMessage(Message message)
    {
        ResRoleSchemaPortraitSwitchMessage tmpMessage = message as ResRoleSchemaPortraitSwitchMessage;

        if(_roleSchemaDataDic.ContainsKey(tmpMessage.charId))
        {
            _roleSchemaDataDic[tmpMessage.charId].Info.curPorId = tmpMessage.porId;
        }

        if (OnResRoleSchemaPortraitSwitchMessageEvent != null)
        {
            OnResRoleSchemaPortraitSwitchMessageEvent(tmpMessage.porId);
        }
    }


    private static int SortReward(ItemInfo a, ItemInfo b)
    {
        // Returns -1 when a's id is smaller and 1 otherwise, including for equal ids.
        if (a.ItemId < b.ItemId)
        {
            return -1;
        }

        return 1;
    }

    /// <summary>
    /// 将角色传记排序，已激活的放在最前面
    /// </summary>
    private void ReSortRoleList()
    {
        _roleSchemaDataList.Sort(CompareList);
        _rSchemaList.Sort(CompareList);
        _srSchemaList.Sort(CompareList);
        _ssrSchemaList.Sort(CompareList);
    }

    private int CompareList(RoleSchemaData data1, RoleSchemaData data2)
    {
        // Sorts by isActive descending, so active entries (1) come before inactive ones (0);
        // List.Sort is not stable, so order inside each group can change.
        return data2.Info.isActive.CompareTo(data1.Info.isActive);
    }

    /// <summary>
    /// Every handler added here is removed in UnsubscribeEvent.
    /// </summary>
    private void SubscribeEvent()
    {
        //人物属性
        Singleton<GameManager>.Instance.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;

        Protocol proc = Singleton<UnityNetWork>.Instance.Protocol;
        //reg listener
        proc.OnResRestDailyContactTimesMessage += this.ResRestDailyContactTimesMessage;
        proc.OnResRoleSchemaActiveMessage += this.ResRoleSchemaActiveMessage;
        proc.OnResRoleSchemaListMessage += this.ResRoleSchemaListMessage;
        proc.OnResRoleSchemaTrainMessage += this.ResRoleSchemaTrainMessage;
        proc.OnResRewardResultMessage += OnResRewardResultMessage;
        proc.OnResRoleSchemaPortraitSwitchMessage += OnResRoleSchemaPortraitSwitchMessage;

        Singleton<GameManager>.Instance.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        Singleton<GameManager>.Instance.Mission.OnLevelRecordChangedEvent += CheckSystemOpen;
    }

    private void UnsubscribeEvent()
    {
        UnityNetWork unityNW = Singleton<UnityNetWork>.Instance;

        if (unityNW != null)
        {
            Protocol proc = Singleton<UnityNetWork>.Instance.Protocol;
            proc.OnResRestDailyContactTimesMessage -= this.ResRestDailyContactTimesMessage;
            proc.OnResRoleSchemaActiveMessage -= this.ResRoleSchemaActiveMessage;
            proc.OnResRoleSchemaListMessage -= this.ResRoleSchemaListMessage;
            proc.OnResRoleSchemaTrainMessage -= this.ResRoleSchemaTrainMessage;
            proc.OnResRewardResultMessage -= OnResRewardResultMessage;
            proc.OnResRoleSchemaPortraitSwitchMessage -= OnResRoleSchemaPortraitSwitchMessage;

            // Only this handler is removed inside the network check.
            Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }

        // The remaining game handlers are removed only when GameManager still exists.
        GameManager gameMgr = Singleton<GameManager>.Instance;

        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameMgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
            gameMgr.Mission.OnLevelRecordChangedEvent -= CheckSystemOpen;
        }
    }

    /// <summary>
    /// 联系增加
    /// </summary>
    public void AddDailyContactTimesByCharId(int charId)
    {
        RoleSchemaData data_ = GetRoleSchemaDataById(charId);
        RoleSchemaSetting config = Singleton<ConfigManager>.Instance.RoleSchemaSetting.GetConfigById(1);
        int[] contactRatioArray = config.ContactRatio;
        int tmpIndex = data_.Info.dailyContactTimes;
        if (data_.Info.dailyContactTimes >= contactRatioArray.Length)
        {
            tmpIndex = contactRatioArray.Length - 1;
        }

        // Taken before the ratio changes so a crossed portrait threshold can be detected
        // afterwards.
        int oldIndex = data_.GetSpcialPortraitIndex();

        int addRatio = contactRatioArray[tmpIndex];

        data_.Info.curContactRatio += addRatio;
        if (data_.Info.curContactRatio > data_.SchemaConfig.MaxDating)
        {
            data_.Info.curContactRatio = data_.SchemaConfig.MaxDating;
        }

        data_.Info.trainCountDown = config.WaitTime;
        data_.Info.dailyContactTimes++;

        //刷新data，重新计算原画条件
        int newIndex = data_.GetSpcialPortraitIndex();
        if (newIndex != oldIndex)
        {
            if (OnNewSpecailSchemaUnlockEvent != null)
            {
                OnNewSpecailSchemaUnlockEvent();
            }
        }

        // RefreshData also rebuilds the countdown deadline from the new WaitTime, recalculates the
        // portrait multiplier and the attributes, and UpdateBuff then pushes them to the buff
        // manager.
        data_.RefreshData();
        UpdateBuff((CharacterGradeType)Enum.ToObject(typeof(CharacterGradeType), data_.CharacterConfig.RoleGrade));
    }

    /// <summary>
    /// 更改buff
    /// </summary>
    /// <param name="characterGradeType"></param>
    public void UpdateBuff(CharacterGradeType characterGradeType)
    {
        int rRoleSchemaGradeLv = GetGradeLevelByGradeType(CharacterGradeType.C);//获取传记加成等级
        int srRoleSchemaGradeLv = GetGradeLevelByGradeType(CharacterGradeType.B);
        int ssrRoleSchemaGradeLv = GetGradeLevelByGradeType(CharacterGradeType.A);

        float addtionR = GetRoleSchemaGradeByGrade(CharacterGradeType.C, rRoleSchemaGradeLv);
        float addtionSR = GetRoleSchemaGradeByGrade(CharacterGradeType.B, srRoleSchemaGradeLv);
        float addtionSSR = GetRoleSchemaGradeByGrade(CharacterGradeType.A, ssrRoleSchemaGradeLv);

        List<RoleSchemaData> list = _roleSchemaDataList;
        switch (characterGradeType)
        {
            case CharacterGradeType.C:
                list = _rSchemaList;
                break;
            case CharacterGradeType.B:
                list = _srSchemaList;
                break;
            case CharacterGradeType.A:
                list = _ssrSchemaList;
                break;
        }

        //激活OK Buff
        for (int i = 0, i_max = list.Count; i < i_max; i++)
        {
            RoleSchemaData data_ = list[i];
            GlobalBuffManager buffMgr = Singleton<GameManager>.Instance.BuffMgr;

            // Stays 1 for grades other than C, B and A.
            float curAddtion = 1f;
            switch (data_.CharacterConfig.RoleGrade)
            {
                case (int)CharacterGradeType.C:  //R
                    {
                        curAddtion = addtionR;
                        break;
                    }
                case (int)CharacterGradeType.B:  //SR
                    {
                        curAddtion = addtionSR;
                        break;
                    }
                case (int)CharacterGradeType.A:  //SSR
                    {
                        curAddtion = addtionSSR;
                        break;
                    }
            }

            if(data_.SpcialPortraitAddtion != 0)
            {
                curAddtion *= data_.SpcialPortraitAddtion;
            }

            //激活本身加成
            if (data_.Info.isActive == 1)
            {
                bool isHaveUnlock_ = buffMgr.HasBuff(data_.SchemaConfig.UnlockBuffId);
                if (!isHaveUnlock_)
                {
                    buffMgr.AddBuff(data_.SchemaConfig.UnlockBuffId, 1);
                }
                buffMgr.BuffEnhence(data_.SchemaConfig.BuffId, curAddtion);
            }

            if (data_.Info.curContactRatio > 0)
            {
                bool isHaveBuff = buffMgr.HasBuff(data_.SchemaConfig.BuffId);
                if (!isHaveBuff)
                {
                    buffMgr.AddBuff(data_.SchemaConfig.BuffId, 1);
                }
                buffMgr.BuffLevelUp(data_.SchemaConfig.BuffId, data_.Info.curContactRatio);
                buffMgr.BuffEnhence(data_.SchemaConfig.BuffId, curAddtion);
            }
        }
    }

    /// <summary>
    /// 根据传记的总等级赋值
    /// </summary>
    /// <param name="totoalGrade"></param>
    public float GetRoleSchemaGradeByGrade(CharacterGradeType gradeType, int totoalGrade)
    {
        if (gradeType == CharacterGradeType.None)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("RoleSchemaMgr::GetRoleSchemaGradeByGrade type is none");
            }
            return 1;
        }

        Dictionary<int, RoleSchemaGrade> dic = Singleton<ConfigManager>.Instance.RoleSchemaGrade.Configs;
        int index = 1;
        foreach (var kv in dic)
        {
            int gradeValue = 0;
            switch (gradeType)
            {
                case CharacterGradeType.C:
                    gradeValue = kv.Value.RTotalGrade;
                    break;
                case CharacterGradeType.B:
                    gradeValue = kv.Value.SRTotalGrade;
                    break;
                case CharacterGradeType.A:
                    gradeValue = kv.Value.SSRTotalGrade;
                    break;
            }

            if (totoalGrade < gradeValue)
            {
                break;
            }

            if (totoalGrade >= gradeValue)
            {
                index = kv.Key;
            }
        }

        return (dic[index].Addition) * Global.INT_TO_FLOAT_FACTOR;
    }

    /// <summary>
    /// Sums Stage over active entries of the grade; None sums over all entries.
    /// </summary>
    public int GetGradeLevelByGradeType(CharacterGradeType grade)
    {
        int allStage = 0;
        List<RoleSchemaData> list = _roleSchemaDataList;
        switch (grade)
        {
            case CharacterGradeType.C:
                list = _rSchemaList;
                break;
            case CharacterGradeType.B:
                list = _srSchemaList;
                break;
            case CharacterGradeType.A:
                list = _ssrSchemaList;
                break;
        }

        for (int i = 0, i_max = list.Count; i < i_max; i++)
        {
            RoleSchemaData data_ = list[i];
            if (data_.Info.isActive == 0)
            {
                continue;
            }
            allStage += data_.Character.Stage;
        }
        return allStage;
    }

    /// <summary>
    /// 根据角色id查询传记数据
    /// </summary>
    public RoleSchemaData GetRoleSchemaDataById(int charId)
    {
        RoleSchemaData data_;

        if (!_roleSchemaDataDic.TryGetValue(charId, out data_))
        {
            return null;
        }

        return data_;
    }
    #endregion

    /// <summary>
    /// True when a biography can be activated or any active biography can be trained.
    /// </summary>
    public bool IsHaveNewOperation
    {
        get { return IsHaveNewSchema || _isCanLevelUpSchema; }
    }

    /// <summary>
    /// 是否有角色传记解锁标记
    /// </summary>
    public bool IsHaveNewSchema
    {
        get { return _canActiveSchemaList.Count > 0; }
    }
}
