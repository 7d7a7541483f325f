/*
 * Manages recovering missed health and exp from past days. Server messages supply a setting, made
 * of unlock conditions, cost items and exchange percents, and a per-day list of recoverable
 * amounts. The system unlocks once player level and normal-stage progress meet the setting, then
 * stays unlocked until the next first login. The CanRetrieve checks test unlock, index, amount
 * left and affordability, and cached flags from the aggregate checks are refreshed when the list
 * arrives or Soul changes. ReqBuyHealth runs the indexed check before sending a purchase, and the
 * server's reply raises BuyRetrieveResult only on success.
 */
using UnityEngine;
using System.Collections.Generic;

public class RetrieveMgr : GameSystem
{
    public enum RetrieveType
    {
        Health = 0,
        Exp
    }

    /// <summary>
    /// Ok is an alias of Success, so both compare equal.
    /// </summary>
    public enum RetrieveResult
    {
        Success = 0,

        /// <summary>
        /// 无效的回收数据下标
        /// </summary>
        InvalidRetrieveIndex = 1,
        /// <summary>
        /// 该系统未开启
        /// </summary>
        NotOpen = 2,
        /// <summary>
        /// 当前没有体力可回收
        /// </summary>
        NoHealthRetrieve = 3,
        /// <summary>
        /// 圣杯不足以回收体力
        /// </summary>
        NotEnoughItemToRetrieveHealth = 4,
        /// <summary>
        /// 当前没有潜能可回收
        /// </summary>
        NoExpRetrieve = 5,
        /// <summary>
        /// 石英不足以回收经验
        /// </summary>
        NotEnoughItemToRetrieveExp = 6,
        Ok = Success,
    }

    /// <summary>
    /// Each mode is used as an index into the setting's need-item and percent-exchange lists, so
    /// Cheap reads entry 0 and Expensive reads entry 1.
    /// </summary>
    public enum RetrieveExpMode
    {
        Cheap,
        Expensive
    }

    /// <summary>
    /// Holds the server's resource-back setting: the unlock conditions, a cost item per
    /// RetrieveExpMode and an exchange percent per mode. If both conditions are zero,
    /// IsMeetOpenCondition keeps the system closed.
    /// </summary>
    public class RetrieveSetting
    {
        int _conditionLevelId;
        int _conditionPlayerLevel;
        int _maxBackDays;
        List<ItemInfo> _needItem = new List<ItemInfo>();
        List<int> _percentExchange = new List<int>();

        public int ConditionLevelId
        {
            set { _conditionLevelId = value; }
            get { return _conditionLevelId; }
        }

        public int ConditionPlayerLevel
        {
            set { _conditionPlayerLevel = value; }
            get { return _conditionPlayerLevel; }
        }

        public int MaxBackDays
        {
            set { _maxBackDays = value; }
            get { return _maxBackDays; }
        }

        public List<ItemInfo> GetNeedItem()
        {
            return _needItem;
        }

        public void SetNeedItem(List<ItemInfo> NeedItem)
        {
            this._needItem = NeedItem;
        }

        public List<int> GetPercentExchange()
        {
            return _percentExchange;
        }

        public void SetPercentExchange(List<int> PercentExchange)
        {
            this._percentExchange = PercentExchange;
        }

    }

    /// <summary>
    /// Message handlers are registered here, while player and mission events are hooked in Init;
    /// Destroy removes both sets.
    /// </summary>
    public RetrieveMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResRetrieveInfoMessage += OnResRetrieveInfo;
        protocol.OnResBuyHealthResultMessage += OnResBuyHealth;
        protocol.OnResourcebacksettingMessage += OnResourcebacksetting;
    }

    public event Callback CanRetrieveEvent;
    public event Callback InitRetrieveInfoEvent;
    public event Callback BuyRetrieveResult;

    /// <summary>
    /// These flags cache the results of the aggregate checks and are refreshed only by
    /// UpdateCanRetrieveState.
    /// </summary>
    private bool _canRetrieveExp;
    private bool _canRetrieveHealth;
    /// <summary>
    /// Once true, it stays true: SetUnlockState and OnUpdateLevelRecord stop re-checking the
    /// conditions until OnLogin clears it.
    /// </summary>
    private bool _isSystemOpen;
    private List<HealthData> _retrieveInfo = new List<HealthData>();
    private RetrieveSetting _reTrieveSetting = new RetrieveSetting();
    
    public RetrieveSetting Setting
    {
        get { return _reTrieveSetting; }
    }

    public List<HealthData> RetrieveInfo { get { return _retrieveInfo; } }

    public bool CanRetrieveEx { get { return _canRetrieveExp || _canRetrieveHealth; } }

    public bool CanRetrieveExpEx { get { return _canRetrieveExp; } }

    public bool CanRetrieveHealthEx { get { return _canRetrieveHealth; } }

    /// <summary>
    /// On the first start, the unlock state is evaluated by passing a level change to the attribute
    /// handler; that handler ignores the value argument.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
            return;
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    /// <summary>
    /// On the first login, the flags, the open state and the list are cleared so nothing from
    /// before carries over.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
            return;

        _canRetrieveExp = false;
        _canRetrieveHealth = false;
        _isSystemOpen = false;
        _retrieveInfo.Clear();
    }

    public override void Init()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.Mission.OnLevelRecordChangedEvent += OnUpdateLevelRecord;
    }

    public override void Destroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.Mission.OnLevelRecordChangedEvent -= OnUpdateLevelRecord;
        }

        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResRetrieveInfoMessage -= OnResRetrieveInfo;
            protocol.OnResBuyHealthResultMessage -= OnResBuyHealth;
            protocol.OnResourcebacksettingMessage -= OnResourcebacksetting;
        }
    }

    /// <summary>
    /// The new setting is stored first and the unlock state re-evaluated afterwards, because
    /// IsMeetOpenCondition reads these conditions.
    /// </summary>
    private void OnResourcebacksetting(Message msg)
    {
        ResResourcebacksettingMessage recv = msg as ResResourcebacksettingMessage;
        _reTrieveSetting.ConditionLevelId = recv.ConditionLevelId;
        _reTrieveSetting.ConditionPlayerLevel = recv.ConditionPlayerLevel;
        _reTrieveSetting.MaxBackDays = recv.MaxBackDays;
        _reTrieveSetting.SetNeedItem(recv.GetNeedItem());
        _reTrieveSetting.SetPercentExchange(recv.GetPercentExchange());

        OnUpdateLevelRecord();

        if (InitRetrieveInfoEvent != null)
        {
            InitRetrieveInfoEvent();
        }
    }

    /// <summary>
    /// The list is replaced and reversed, so the indices used by ReqBuyHealth and the checks refer
    /// to the reversed order. Flags are recomputed before InitRetrieveInfoEvent so listeners read
    /// fresh state.
    /// </summary>
    private void OnResRetrieveInfo(Message msg)
    {
        ResRetrieveInfoMessage recv = msg as ResRetrieveInfoMessage;
        _retrieveInfo = recv.GetRetrieveInfo();
        _retrieveInfo.Reverse();

        if (Global.LOG)
        {
            string s = string.Format("ResRetrieveInfoMessage _retrieveInfo:{0}", _retrieveInfo.Count);
            Debug.Log(s);
        }

        UpdateCanRetrieveState();

        if (InitRetrieveInfoEvent != null)
        {
            InitRetrieveInfoEvent();
        }
    }

    /// <summary>
    /// A nonzero result is only logged in debug builds and raises no event, so listeners hear only
    /// of success.
    /// </summary>
    private void OnResBuyHealth(Message msg)
    {
        ResBuyHealthResultMessage recv = msg as ResBuyHealthResultMessage;
        int result = recv.Result;
        if (result != 0)
        {
            if (Global.DEBUG)
            {
                string s = string.Format("ResBuyHealthResultMessage failed:{0}", result);
                Debug.LogWarning(s);
            }
            return;
        }

        if (BuyRetrieveResult != null)
        {
            BuyRetrieveResult();
        }
    }

    /// <summary>
    /// Runs the private indexed check first and returns its failure code without sending anything.
    /// For Exp the request carries the raw integer percent of the chosen mode, while Health sends
    /// 0; the day's Time identifies the date. Success here means only that the request was sent.
    /// </summary>
    public RetrieveResult ReqBuyHealth(RetrieveType type, int dataIndex, RetrieveExpMode expMode = RetrieveExpMode.Cheap)
    {
        RetrieveResult result = CanRetrieve(type, dataIndex, expMode);
        if (result != RetrieveResult.Success)
        {
            return result;
        }

        HealthData data = GetRetrieveInfo(dataIndex);
        int _expPercent = 0;
        if (type == RetrieveType.Exp)
        {
            _expPercent = GetResourcesBackSetting().GetPercentExchange()[(int)expMode];
        }
        if (Global.LOG)
        {
            string s = string.Format("ReqBuyHealthMessage type:{0} ExpPercent:{1} Date:{2}",
                type, _expPercent, data.Time);
            Debug.Log(s);
        }

        ReqBuyHealthMessage req = new ReqBuyHealthMessage();
        req.Type = (int)type;
        req.ExpPercent = _expPercent;
        req.Date = data.Time;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return RetrieveResult.Success;
    }

    /// <summary>
    /// A level change can unlock the system, and a Soul change affects affordability, so it
    /// recomputes the cached flags; other attributes are ignored.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int val)
    {
        if (type == PlayerAttributeType.Level)
        {
            SetUnlockState();
        }
        else if (type == PlayerAttributeType.Soul)
        {
            UpdateCanRetrieveState();
        }
    }

    private void OnUpdateLevelRecord()
    {
        if (_isSystemOpen)
            return;

        SetUnlockState();
    }

    /// <summary>
    /// Returns at once if the system is already open, so the unlock manager is told open only when
    /// the conditions are first met, and told closed on each check that fails.
    /// </summary>
    private void SetUnlockState()
    {
        if (_isSystemOpen)
            return;

        _isSystemOpen = IsMeetOpenCondition();
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Retrieve, _isSystemOpen);
    }

    private void UpdateCanRetrieveState()
    {
        _canRetrieveExp = CanRetrieve(RetrieveType.Exp) == RetrieveResult.Success;
        _canRetrieveHealth = CanRetrieve(RetrieveType.Health) == RetrieveResult.Success;

        if (CanRetrieveEvent != null)
        {
            CanRetrieveEvent();
        }
    }

    /// <summary>
    /// Aggregate check over every day in the list; any type other than Exp is checked as Health.
    /// </summary>
    public RetrieveResult CanRetrieve(RetrieveType type)
    {
        if (type == RetrieveType.Exp)
        {
            return CanRetrieveExp();
        }

        return CanRetrieveHealth();
    }

    /// <summary>
    /// 是否可以回收潜能
    /// </summary>
    public RetrieveResult CanRetrieveExp()
    {
        // Succeeds if any day with exp left has a Cheap-mode price that the player's Soul covers;
        // if exp exists but no day is affordable, the result is NotEnoughItemToRetrieveExp.
        if (!_isSystemOpen)
        {
            return RetrieveResult.NotOpen;
        }
        if (!HasExpCanRetrieve())
        {
            return RetrieveResult.NoExpRetrieve;
        }

        int _soul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        for (int i = 0; i < _retrieveInfo.Count; i++)
        {
            HealthData info = _retrieveInfo[i];
            if (info.Exp > 0 && _soul >= GetExpPriceByIndex(i, RetrieveExpMode.Cheap))
            {
                return RetrieveResult.Success;
            }
        }
        return RetrieveResult.NotEnoughItemToRetrieveExp;
    }

    /// <summary>
    /// An empty list gives false.
    /// </summary>
    private bool HasExpCanRetrieve()
    {
        for (int i = 0; i < _retrieveInfo.Count; i++)
        {
            if (_retrieveInfo[i].Exp > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The warning is logged only when the list is nonempty, so an index checked before any data
    /// arrives fails silently.
    /// </summary>
    private bool IsInvalidRetrieveIndex(int index)
    {
        if (index < 0 || index >= _retrieveInfo.Count)
        {
            if (_retrieveInfo.Count > 0 && Global.DEBUG)
            {
                string s = string.Format("Invalid RetrieveIndex:{0}", index);
                Debug.LogWarning(s);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// An invalid index returns a shared empty HealthData instead of null, so callers can read its
    /// fields without a null check.
    /// </summary>
    public HealthData GetRetrieveInfo(int index)
    {
        if (IsInvalidRetrieveIndex(index))
        {
            return defaultHealthData;
        }
        return _retrieveInfo[index];
    }

    /// <summary>
    /// Private overload used by ReqBuyHealth; only Exp uses expMode.
    /// </summary>
    private RetrieveResult CanRetrieve(RetrieveType type, int dataIndex, RetrieveExpMode expMode = RetrieveExpMode.Cheap)
    {
        if (type == RetrieveType.Exp)
        {
            return CanRetrieveExp(dataIndex, expMode);
        }

        return CanRetrieveHealth(dataIndex);
    }

    /// <summary>
    /// Checks run in order: unlock, index and exp left, then whether the held count of the mode's
    /// need item covers the price from GetExpPriceByIndex.
    /// </summary>
    public RetrieveResult CanRetrieveExp(int index, RetrieveExpMode mode)
    {
        if (!_isSystemOpen)
        {
            return RetrieveResult.NotOpen;
        }
        if (IsInvalidRetrieveIndex(index))
        {
            return RetrieveResult.InvalidRetrieveIndex;
        }

        HealthData info = GetRetrieveInfo(index);
        if (info.Exp <= 0)
        {
            return RetrieveResult.NoExpRetrieve;
        }

        int _mode = (int)mode;
        List<ItemInfo> _needItem = GetResourcesBackSetting().GetNeedItem();
        int itemCount = ItemUtil.GetItemCount(_needItem[_mode].ItemId);
        if (itemCount >= GetExpPriceByIndex(index, mode))
        {
            return RetrieveResult.Success;
        }

        return RetrieveResult.NotEnoughItemToRetrieveExp;
    }

    /// <summary>
    /// The price depends on how many times this day was already bought: BuyTimes selects the
    /// exchange row through GetExchangConfig, and the player's Soul must reach that row's
    /// AddEnergyNeedSoul.
    /// </summary>
    public RetrieveResult CanRetrieveHealth(int index)
    {
        if (!_isSystemOpen)
        {
            return RetrieveResult.NotOpen;
        }
        if (IsInvalidRetrieveIndex(index))
        {
            return RetrieveResult.InvalidRetrieveIndex;
        }

        HealthData info = GetRetrieveInfo(index);
        int _HealthTimes = info.HealthTimes;
        int _BuyTimes = info.BuyTimes;

        if (_HealthTimes <= 0)
        {
            return RetrieveResult.NoHealthRetrieve;
        }

        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < GetExchangConfig(_BuyTimes).AddEnergyNeedSoul)
        {
            return RetrieveResult.NotEnoughItemToRetrieveHealth;
        }

        return RetrieveResult.Success;
    }

    /// <summary>
    /// Scans every day and returns Success for the first one that has health left and is
    /// affordable. If some day has health but none is affordable, the result is
    /// NotEnoughItemToRetrieveHealth; if no day has health, including an empty list, it is
    /// NoHealthRetrieve.
    /// </summary>
    public RetrieveResult CanRetrieveHealth()
    {
        if (!_isSystemOpen)
        {
            return RetrieveResult.NotOpen;
        }

        bool _hasHealth = false;
        int _soul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        for (int i = 0; i < _retrieveInfo.Count; i++)
        {
            HealthData info = _retrieveInfo[i];
            if (info.HealthTimes > 0)
            {
                _hasHealth = true;
                if (_soul >= GetExchangConfig(info.BuyTimes).AddEnergyNeedSoul)
                {
                    return RetrieveResult.Success;
                }
            }
        }

        return _hasHealth ? RetrieveResult.NotEnoughItemToRetrieveHealth : RetrieveResult.NoHealthRetrieve;
    }

    /// <summary>
    /// Both conditions at zero, as before any setting arrives, keep the system closed. Otherwise
    /// the player level and the last normal-difficulty stage id must each reach their threshold;
    /// for example, thresholds 20 and 1010 with level 25 and stage 1005 stay closed.
    /// </summary>
    private bool IsMeetOpenCondition()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        RetrieveSetting _RetrieveSetting = GetResourcesBackSetting();

        if (_RetrieveSetting.ConditionLevelId == 0 && _RetrieveSetting.ConditionPlayerLevel == 0)
        {
            return false;
        }

        int _playerLevel = gameManager.MainPlayer.PlayerInfo.PlayerLevel;
        int _xslevelId = gameManager.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
        return _playerLevel >= _RetrieveSetting.ConditionPlayerLevel &&
               _xslevelId >= _RetrieveSetting.ConditionLevelId;
    }

    /// <summary>
    /// Price is the ceiling of mode item count × day exp × mode percent × 0.1; for example, count
    /// 2, exp 15 and percent 0.5 give 1.5, which rounds up to 2. An invalid index costs 0.
    /// </summary>
    public int GetExpPriceByIndex(int index, RetrieveExpMode mode)
    {
        if (IsInvalidRetrieveIndex(index))
        {
            return 0;
        }
        return Mathf.CeilToInt(GetResourcesBackSetting().GetNeedItem()[(int)mode].ItemCount * GetRetrieveInfo(index).Exp * GetExpPercentByIndex(mode) * 0.1f);
    }

    /// <summary>
    /// Converts the mode's raw integer percent by Global.INT_TO_FLOAT_FACTOR; the mode must be
    /// within the percent list.
    /// </summary>
    public float GetExpPercentByIndex(RetrieveExpMode mode)
    {
        return GetResourcesBackSetting().GetPercentExchange()[(int)mode] * Global.INT_TO_FLOAT_FACTOR;
    }

    public RetrieveSetting GetResourcesBackSetting()
    {
        return _reTrieveSetting;
    }

    /// <summary>
    /// Splits on '-' and passes the first two parts as integers to the localized format string; for
    /// example, "3-15" gives 3 and 15. A null date gives an empty string, while a date without '-'
    /// or with non-numeric parts makes the indexing or int.Parse throw.
    /// </summary>
    public string GetFormatDate(string date)
    {
        if (date == null)
        {
            return string.Empty;
        }
        string[] yearDay = date.Split(new char[] { '-' });
        return string.Format(LanUtil.GetLanStr(129500), int.Parse(yearDay[0]), int.Parse(yearDay[1]));
    }

    public static ExchangeConfig GetExchangConfig(int id)
    {
        ExchangeConfigs configs = Singleton<ConfigManager>.Instance.ExchangeConfig;
        // Exchange config ids start at 1, so a BuyTimes of 0 maps to id 1; a BuyTimes past the last
        // row costs as that row.
        return configs.GetConfigById(Mathf.Min(id + 1, configs.Configs.Count));
    }

    /// <summary>
    /// Always reads the row with id 1.
    /// </summary>
    public static ExchangeSetting GetExchangeSetting()
    {
        return Singleton<ConfigManager>.Instance.ExchangeSetting.GetConfigById(1);
    }

    /// <summary>
    /// Every invalid-index lookup in GetRetrieveInfo returns this same instance, so a change to it
    /// would show up in all of them.
    /// </summary>
    private static readonly HealthData defaultHealthData = new HealthData();
}
