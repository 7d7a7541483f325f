/*
 * Tracks the player's buffs, fed by server buff info, start and stop messages and by local add,
 * level, enhance and remove calls. Each change goes through OnBuffChanged, which records it in
 * LastBuffUpdateState. It then either raises OnBuffChangedEvent or, for buffs whose config has
 * IsGlobal == 1, passes the change to OnGlobalBuffChanged. That method keeps separate permanent
 * and time-limited global lists and rebuilds the matching attribute totals from the whole list. A
 * one-second unscaled timer removes expired time-limited buffs. The constructor sets up the
 * subscriptions and the timer, and Destroy tears them down.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GlobalBuffManager : GameSystem {

    /// <summary>
    /// This is the master list used for every id lookup. Global buffs also appear in one of the two
    /// lists below as the same BuffInfo objects.
    /// </summary>
    private List<BuffInfo> _buffList = new List<BuffInfo>();	  // 所有的Buff列表
    private List<BuffInfo> _globalBuffList = new List<BuffInfo>();	 //  全局永久生效的Buff列表
    private List<BuffInfo> _timeLimitedGlobalBuffList = new List<BuffInfo>(); //  全局时间限制Buff列表
    private CharacterAttributes _globalAttributes = new CharacterAttributes();	// 永久生效的全局属性
    private CharacterAttributesExtras _globalAttributesExtras = new CharacterAttributesExtras();
    private CharacterAttributes _temporaryGlobalAttributes = new CharacterAttributes();	// 临时生效的全局属性
    private CharacterAttributesExtras _temporaryGlobalAttributesExtras = new CharacterAttributesExtras();
    /// <summary>
    /// The one instance that GetBuffAttributes clears and returns, so each call overwrites the
    /// previous result.
    /// </summary>
    private CharacterAttributesMin _tempAttributes = new CharacterAttributesMin();
    /// <summary>
    /// Overwritten by every change whose buff has a config, so it only ever describes the latest
    /// one.
    /// </summary>
    private BuffUpdateState _lastBuffUpdateState = new BuffUpdateState();    // 上次变化的BUff信息

    //临时buff增加和移除的回调
    public event Callback<GlobalBuffUpdateType, bool> OnGlobalBuffChangedEvent;
    public event Callback<BuffInfo, GlobalBuffUpdateType> OnBuffChangedEvent;

    /*<summary>
        每秒钟同步一次回调
        </summary>
    */
    public event Callback TemporaryBuffTimeUpdateEvent;

    /// <summary>
    /// Handle of the repeating timer, kept so that Destroy can cancel it.
    /// </summary>
    private TimerEvent _buffTimeEvent;

    public BuffUpdateState LastBuffUpdateState {
        get {
            return _lastBuffUpdateState;
        }
    }

    public List<BuffInfo> GlobalBuffList {
        get {
            return _globalBuffList;
        }
    }

    public List<BuffInfo> TimeLimitedGlobalBuffList {
        get {
            return _timeLimitedGlobalBuffList;
        }
    }

    public CharacterAttributes GlobalBuffAttributes {
        get {
            return _globalAttributes;
        }
    }

    public CharacterAttributesExtras GlobalAttributesExtras {
        get {
            return _globalAttributesExtras;
        }
    }

    public CharacterAttributes TemporaryGlobalBuffAttributes {
        get {
            return _temporaryGlobalAttributes;
        }
    }

    public CharacterAttributesExtras TemporaryGlobalAttributesExtras {
        get {
            return _temporaryGlobalAttributesExtras;
        }
    }

    public GlobalBuffManager() {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResBuffInfoMessage += new MessageEvent.MessageDelegate(ResBuffInfo);
        protocol.OnResBuffStartMessage += new MessageEvent.MessageDelegate(ResBuffStart);
        protocol.OnResBuffStopMessage += new MessageEvent.MessageDelegate(ResBuffStop);
        // Registers Tick with the timer manager on unscaled time. The returned handle is stored so
        // Destroy can cancel it.
        _buffTimeEvent = Singleton<TimerEventMgr>.Instance.Add(0f, new Callback(Tick), 0, 1f, TimeType.Unscaled);
    }

    public override void Destroy() {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        // The network singleton is checked for null, and unsubscribing is skipped when it is gone.
        if (network != null) {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResBuffInfoMessage -= new MessageEvent.MessageDelegate(ResBuffInfo);
            protocol.OnResBuffStartMessage -= new MessageEvent.MessageDelegate(ResBuffStart);
            protocol.OnResBuffStopMessage -= new MessageEvent.MessageDelegate(ResBuffStop);
        }
        TimerEventMgr tMgr = Singleton<TimerEventMgr>.Instance;
        if (tMgr != null && _buffTimeEvent != null) {
            tMgr.Cancel(_buffTimeEvent);
            _buffTimeEvent = null;
        }
    }

    #region 切换角色刷新数据

    /// <summary>
    /// Only an initial login clears anything. The lists and attribute totals are emptied, but
    /// LastBuffUpdateState and the running timer are left as they are.
    /// </summary>
    public override void OnLogin(bool isInit) {
        if (!isInit) {
            return;
        }
        _buffList.Clear();
        _globalBuffList.Clear();
        _timeLimitedGlobalBuffList.Clear();
        _globalAttributes.Clear();
        _globalAttributesExtras.Clear();
        _temporaryGlobalAttributes.Clear();
        _temporaryGlobalAttributesExtras.Clear();
    }
    #endregion

    public bool HasBuff(int buffId) {
        // Searches _buffList, so it covers global and non-global buffs alike.
        int index = GetBuffIndexById(_buffList, buffId);
        return index != -1;
    }

    // 只能由服务器添加Buff，Client仅在Debug时候做验证
    public void AddBuff(int id, int level, float enhanceFactor = 0f, int characterId = 0) {
        // 是否已经存在
        int index = GetBuffIndexById(_buffList, id);
        // A second add with the same id is ignored, and the existing buff keeps its level and
        // enhance.
        if (index != -1) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Buff: {0} is already exist!", id));
            }
            return;
        }
        BuffInfo buff = new BuffInfo();
        buff.Id = id;
        buff.Level = level;
        // Enhance is stored as an int scaled by 10000, so a factor of 0.25 becomes 2500. The cast
        // truncates toward zero.
        buff.Enhance = (int)(enhanceFactor * 10000.0f);
        buff.CharacterId = characterId;
        AddBuffImpl(buff);
    }

    private void AddBuffImpl(BuffInfo buff) {
        _buffList.Add(buff);
        // The new buff is appended before the change is dispatched. It stays in _buffList even
        // when OnBuffChanged finds no config and returns early.
        OnBuffChanged(buff, GlobalBuffUpdateType.Add, 0, 0);
    }

    public void BuffLevelUp(int id, int level) {
        // 是否存在
        int index = GetBuffIndexById(_buffList, id);
        if (index < 0) {
            return;
        }
        BuffInfo buff = _buffList[index];
        // An unchanged level raises no change and leaves LastBuffUpdateState untouched.
        if (buff.Level == level) {
            return;
        }
        int oldLevel = buff.Level;
        buff.Level = level;
        // The global lists hold this same object, so no list edits are needed; OnGlobalBuffChanged
        // just rebuilds the totals with the new level.
        OnBuffChanged(buff, GlobalBuffUpdateType.LevelUp, oldLevel, buff.Enhance);
    }

    public void BuffEnhence(int id, float enhanceFactor) {
        int index = GetBuffIndexById(_buffList, id);
        if (index < 0) {
            return;
        }
        BuffInfo buff = _buffList[index];
        // When the config exists, these writes are overwritten by OnBuffChanged, which then stores
        // the unchanged level and the old enhance.
        _lastBuffUpdateState.oldEnhance = buff.Enhance;
        _lastBuffUpdateState.oldLevel = buff.Level;
        int oldEnhance = buff.Enhance;
        buff.Enhance = (int)(enhanceFactor * 10000.0f);

        OnBuffChanged(buff, GlobalBuffUpdateType.Enhence, buff.Level, oldEnhance);
    }

    public void RemoveBuff(int id) {
        int index = GetBuffIndexById(_buffList, id);
        if (index == -1)
            return;
        BuffInfo buff = _buffList[index];
        // The buff leaves _buffList here, and OnGlobalBuffChanged then removes it from its global
        // list. Tick relies on that second removal to shrink the list it walks.
        _buffList.RemoveAt(index);
        OnBuffChanged(buff, GlobalBuffUpdateType.Remove, buff.Level, buff.Enhance);
    }

    private void ResetBuff(BuffInfo newBuff) {
        int id = newBuff.Id;
        int index = GetBuffIndexById(_buffList, id);
        if (index == -1) {
            return;
        }
        BuffInfo buff = _buffList[index];
        // A start message for an id already held by another character is ignored.
        if (buff.CharacterId != newBuff.CharacterId) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Buff {0} already add to another character", id));
            }
            return;
        }

        int oldLevel = buff.Level;
        int oldEnhance = buff.Enhance;
        buff.Level = newBuff.Level;
        buff.Enhance = newBuff.Enhance;
        // The incoming TimeLeft is treated as an offset. For time-limited global buffs,
        // OnGlobalBuffChanged turns it into an absolute expiry time.
        buff.TimeLeft = newBuff.TimeLeft;
        buff.CountLeft = newBuff.CountLeft;

        OnBuffChanged(buff, GlobalBuffUpdateType.Reset, oldLevel, oldEnhance);
    }

    private void OnGlobalBuffChanged(BuffInfo buff, GlobalBuffUpdateType updateType) {
        SystemBuffConfigs sysBuffCfgs = Singleton<ConfigManager>.Instance.SystemBuff;
        SystemBuffConfig buffconfig = sysBuffCfgs.GetConfigById(buff.Id);
        // IsTimeLimited selects which list and which pair of attribute totals this change works
        // on.
        bool isTimeLimited = buffconfig.IsTimeLimited;
        List<BuffInfo> tempGlobalBuffList = _globalBuffList;
        CharacterAttributes tempAttributes = _globalAttributes;
        CharacterAttributesExtras tempAttributesExtras = _globalAttributesExtras;
        if (isTimeLimited) {
            tempGlobalBuffList = _timeLimitedGlobalBuffList;
            tempAttributes = _temporaryGlobalAttributes;
            tempAttributesExtras = _temporaryGlobalAttributesExtras;
            if (updateType == GlobalBuffUpdateType.Add || updateType == GlobalBuffUpdateType.Reset) {
                // On Add or Reset, the time is made absolute by adding the rounded system time. A
                // TimeLeft of 3600 at SystemTime 1000.4 becomes 4600, which Tick and
                // GetBuffLeftTime then compare with SystemTime.
                buff.TimeLeft += MathUtil.RoundToInt(Singleton<TimeManager>.Instance.SystemTime);
            }
        }
        if (updateType == GlobalBuffUpdateType.Add) {
            tempGlobalBuffList.Add(buff);
        } else if (updateType == GlobalBuffUpdateType.Remove) {
            tempGlobalBuffList.Remove(buff);
        }

        //重新计算属性
        tempAttributes.Clear();
        tempAttributesExtras.Clear();
        for (int i = 0; i < tempGlobalBuffList.Count; ++i) {
            BuffInfo tempBuff = tempGlobalBuffList[i];
            int level = tempBuff.Level;
            // Enhance is converted back with Global.INT_TO_FLOAT_FACTOR and offset by 1, so a buff
            // with Enhance 0 adds its attributes at a multiplier of 1. The extras take only the
            // level.
            float enhance = 1 + tempBuff.Enhance * Global.INT_TO_FLOAT_FACTOR;
            SystemBuffConfig config = sysBuffCfgs.GetConfigById(tempBuff.Id);
            AttributeTypeValueEx[] attributes = config.Attributes;
            for (int j = 0; j < attributes.Length; ++j) {
                tempAttributes.Add(attributes[j], level, enhance);
                tempAttributesExtras.Add(attributes[j], level);
            }
        }
        if (OnGlobalBuffChangedEvent != null) {
            OnGlobalBuffChangedEvent(updateType, isTimeLimited);
        }
    }

    private void OnBuffChanged(BuffInfo buff, GlobalBuffUpdateType updateType, int oldLevel = 0, int oldEnhance = 0) {
        var sysBuffCfgs = Singleton<ConfigManager>.Instance.SystemBuff;
        SystemBuffConfig buffconfig = sysBuffCfgs.GetConfigById(buff.Id);
        // Buffs with no config are skipped entirely: no state is recorded and no event fires.
        if (buffconfig == null) {
            return;
        }
        _lastBuffUpdateState.oldLevel = oldLevel;
        _lastBuffUpdateState.oldEnhance = oldEnhance;
        _lastBuffUpdateState.buff = buff;
        _lastBuffUpdateState.updateType = updateType;
        // Only IsGlobal == 1 counts as global; any other value goes to OnBuffChangedEvent.
        if (buffconfig.IsGlobal == 1) {
            OnGlobalBuffChanged(buff, updateType);
        } else {
            if (OnBuffChangedEvent != null) {
                OnBuffChangedEvent(buff, updateType);
            }
        }
    }

    /// <summary>
    /// Returns the shared _tempAttributes, left empty when the id has no config. Here enhance is a
    /// plain factor rather than the scaled int, and it is offset by 1 as in the global totals.
    /// </summary>
    public CharacterAttributesMin GetBuffAttributes(int buffId, int level = 1, float enhance = 0f) {
        _tempAttributes.Clear();
        SystemBuffConfig buff = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(buffId);
        if (buff == null) {
            return _tempAttributes;
        }
        foreach (AttributeTypeValueEx attribute in buff.Attributes) {
            _tempAttributes.Add(attribute, level, enhance + 1);
        }
        return _tempAttributes;
    }

    private void ResBuffInfo(Message msg) {
        var buffMsg = msg as ResBuffInfoMessage;
        var buffList = buffMsg.GetBuffInfo();
        for (int i = 0; i < buffList.Count; ++i) {
            BuffInfo buffInfo = buffList[i];
            // Each buff is dispatched before the batch is appended to _buffList, so event handlers
            // cannot yet find these ids through HasBuff.
            OnBuffChanged(buffInfo, GlobalBuffUpdateType.Add, 0, 0);
        }
        _buffList.AddRange(buffList);
    }

    private void ResBuffStart(Message msg) {
        var buffMsg = msg as ResBuffStartMessage;
        BuffInfo buff = buffMsg.Info;
        int id = buff.Id;
        int index = GetBuffIndexById(_buffList, id);
        // A start for a known id resets its values in place. Otherwise the message's BuffInfo
        // object itself becomes the stored buff.
        if (index != -1) {
            ResetBuff(buff);
        } else {
            AddBuffImpl(buff);
        }
    }

    private void ResBuffStop(Message msg) {
        var buffMsg = msg as ResBuffStopMessage;
        int id = buffMsg.BuffId;
        RemoveBuff(id);
    }

    /*<summary>
        每秒钟检查是否有超时的TemporaryBuff
        </summary>
    */
    private void Tick() {
        if (_timeLimitedGlobalBuffList.Count == 0) {
            return;
        }
        float curTime = Singleton<TimeManager>.Instance.SystemTime;
        // Walks backwards because RemoveBuff takes the expired entry out of this same list through
        // OnGlobalBuffChanged.
        for (int i = _timeLimitedGlobalBuffList.Count - 1; i >= 0; --i) {
            BuffInfo buff = _timeLimitedGlobalBuffList[i];
            // TimeLeft is an absolute expiry time here, set when the buff was added or reset.
            if (buff.TimeLeft <= curTime) {
                RemoveBuff(buff.Id);
            }
        }
        // The update event fires on every tick while any time-limited buff exists, including the
        // tick that removes the last one. It stops once the list starts a tick empty.
        if (TemporaryBuffTimeUpdateEvent != null) {
            TemporaryBuffTimeUpdateEvent();
        }
    }

    public BuffInfo GetTimeLimitBuffById(int buffId) {
        for (int i = 0; i < _timeLimitedGlobalBuffList.Count; ++i) {
            BuffInfo buff = _timeLimitedGlobalBuffList[i];
            if (buff.Id == buffId) {
                return buff;
            }
        }
        // Unlike GetGlobalBuffById, a miss here is logged when Global.DEBUG is on.
        if (Global.DEBUG) {
            Debug.LogWarning(string.Format("Can't find timeLimitBuff:{0}", buffId));
        }
        return null;
    }

    public BuffInfo GetGlobalBuffById(int id) {
        int index = GetBuffIndexById(_globalBuffList, id);
        if (index == -1) {
            return null;
        }
        return _globalBuffList[index];
    }

    private static int GetBuffIndexById(List<BuffInfo> bufflist, int id) {
        // A null list and a missing id both give -1; otherwise the index of the first match from a
        // linear scan is returned.
        if (bufflist == null) {
            return -1;
        }
        for (int i = 0; i < bufflist.Count; ++i) {
            BuffInfo buff = bufflist[i];
            if (buff.Id == id) {
                return i;
            }
        }
        return -1;
    }

    public string BuffAttributesToString(List<BuffInfo> list) {
        // Null and empty lists return a fixed no-buff line instead of grouped output.
        if (list == null || list.Count == 0) {
            return "\n\t无Buff";
        }

        Dictionary<int, List<BuffInfo>> dicType = new Dictionary<int, List<BuffInfo>>();
        SystemBuffConfigs sysBuffCfgs = Singleton<ConfigManager>.Instance.SystemBuff;
        List<BuffInfo> tempList = null;
        for (int i = 0; i < list.Count; ++i) {
            BuffInfo tempBuff = list[i];
            SystemBuffConfig buffconfig = sysBuffCfgs.GetConfigById(tempBuff.Id);

            tempList = null;
            // Buffs are grouped by their config's Type value, with one list per type.
            if (!dicType.TryGetValue(buffconfig.Type, out tempList)) {
                tempList = new List<BuffInfo>();
                dicType.Add(buffconfig.Type, tempList);
            }
            tempList.Add(tempBuff);
        }

        string content = string.Empty;
        CharacterAttributes totalAttributes = new CharacterAttributes();
        CharacterAttributes tempAttributes = new CharacterAttributes();
        string totalDes = string.Empty;

        foreach (var key in dicType.Keys) {
            totalDes = string.Empty;
            SystemBuffType type = (SystemBuffType)key;
            List<BuffInfo> tempBufflist = dicType[key];
            //先排个序，按照ID排序
            tempBufflist.Sort(SortBuffByID);
            // Types not covered here add no heading. Their buffs and total line are still written,
            // with an empty total label.
            switch (type) {
                case SystemBuffType.PassiveSkill:
                    content += "\n\t灵魂能力Buff列表";
                    totalDes = "\n\t灵魂能力Buff总属性:";
                    break;
                case SystemBuffType.RoleSchema:
                    content += "\n\t图鉴Buff列表";
                    totalDes = "\n\t图鉴Buff总属性:";
                    break;
                case SystemBuffType.DeathPower:
                    content += "\n\t死神之力Buff列表";
                    totalDes = "\n\t死神之力Buff总属性:";
                    break;
                case SystemBuffType.SpecialTraining:
                    content += "\n\t特训Buff列表";
                    totalDes = "\n\t特训Buff总属性:";
                    break;
                case SystemBuffType.SoulResonance:
                    content += "\n\t灵魂共鸣Buff列表";
                    totalDes = "\n\t灵魂共鸣Buff总属性:";
                    break;
            }

            // totalAttributes and tempAttributes are reused across groups and buffs, so each is
            // cleared before it is filled.
            totalAttributes.Clear();

            for (int i = 0; i < tempBufflist.Count; ++i) {
                BuffInfo tempBuff = tempBufflist[i];
                int level = tempBuff.Level;
                float enhance = 1 + tempBuff.Enhance * Global.INT_TO_FLOAT_FACTOR;
                SystemBuffConfig config = sysBuffCfgs.GetConfigById(tempBuff.Id);
                AttributeTypeValueEx[] attributes = config.Attributes;
                tempAttributes.Clear();
                for (int j = 0; j < attributes.Length; ++j) {
                    tempAttributes.Add(attributes[j], level, enhance);
                }
                // Each buff's own attributes are summed into the group total printed after the
                // group.
                totalAttributes.Add(tempAttributes);
                // The raw scaled Enhance int is printed, not the multiplier.
                content +=
                     "\n\tBuffId:" +
                     tempBuff.Id.ToString() +
                     " Buff等级:" +
                     tempBuff.Level.ToString() +
                     " Buff强化系数:" +
                     tempBuff.Enhance.ToString() +
                     " " +
                     tempAttributes.ToString();
            }
            content += totalDes + totalAttributes.ToString();
        }
        return content;
    }

    /// <summary>
    /// 按照ID排序
    /// </summary>
    static int SortBuffByID(BuffInfo a, BuffInfo b) {
        return a.Id.CompareTo(b.Id);
    }

    public static float GetBuffLeftTime(BuffInfo buff) {
        if (buff == null) {
            return 0;
        }
        // For a time-limited global buff TimeLeft is an absolute expiry, so the result is the
        // seconds remaining. It goes negative once the buff has expired, and a null buff gives 0.
        return buff.TimeLeft - Singleton<TimeManager>.Instance.SystemTime;
    }
}
