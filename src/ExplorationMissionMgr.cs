/*
 * Client-side controller for exploration missions: it sends requests, applies server responses to
 * a single ExplorationMissionPanelData and fans changes out to the UI through Callback events. The
 * panel data is created only by the full mission-list response, and most other response handlers
 * return early until it exists. A timer registered in Init drives RefreshCDTick, which advances
 * the free-refresh cooldown and every running mission's countdown. Team selection is kept in
 * _currentSelectTeamIds, sent by ReqAcceptExplorationMissionsMessage and moved into
 * _usedCharacters only when the server accepts. Score bands parsed from server strings map a
 * team's summed character quality scores to an EarningsPlusRadio.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class ExplorationMissionMgr : GameSystem {
    private const int DEFAULT_MESSAGE_FAIL_LANID = 0;
    /// <summary>
    /// Divisor turning the server's ratio field into the multiplier stored in EarningsPlusRadio,
    /// e.g. 200 becomes 2.
    /// </summary>
    private const int HUNDRED = 100;  // 百分数
    /// <summary>
    /// Exact team size an accept request needs; also the cap in AddMissionCharactorId, and plus one
    /// it gives the field count of a score entry.
    /// </summary>
    public const int ONCE_CHARACTER_COUNT = 3;  // 派遣武侠数量
    /// <summary>
    /// Block size for SpeedUpCost: the remaining countdown is charged per started block of this
    /// many units.
    /// </summary>
    public const int SIXTEEN = 60;  // 60进位
    private ExplorationMissionPanelData _missionPanelData;  // 探险面板数据
    /// <summary>
    /// Ids already sent on missions; replaced by the full mission-list response, grown on each
    /// accepted mission and emptied by the used-character reset.
    /// </summary>
    private List<int> _usedCharacters;  // 已使用的武侠
    /// <summary>
    /// Pending team for the next accept request; kept until the server confirms, so a rejected
    /// request leaves the selection intact.
    /// </summary>
    private List<int> _currentSelectTeamIds;  // 選中的團隊中 角色id
    /// <summary>
    /// Score bands in server order; GetEarningsPlusRatioByScore returns the first band that
    /// contains a score.
    /// </summary>
    private List<EarningsPlusRadio> _earningsPlusRatio;  // 團隊評分區間分數
    private TimerEvent _timerEvent;  // 計時器
    private bool _isSystemOpen;  // 系統开启

    public event Callback OnRefreshExplorationMissionsEvent;  // 刷新任务数据通知
    public event Callback OnRefreshDoingExplorationMissionsEvent;  // 刷新进行中的任务数据通知
    public event Callback OnFreeRefreshCountChangeEvent;  // 改变免费刷新次数通知
    public event Callback OnCanAcceptMissionCountChangeEvent;  // 改变剩余可接取任务次数通知
    public event Callback OnRefreshTimeUpdateEvent;  // 刷新免费刷新时间通知
    public event Callback OnDoingTimeUpdateEvent;  // 正在进行中的任务倒计时
    public event Callback<List<ItemInfo>> OnGetRewardEvent;  // 获得物品通知
    public event Callback<int> OnErrorEvent;  // Error统一处理
    public event Callback OnIsCanGetRewardChangeEvent;
    public event Callback OnIsCanReviceMissionChangeEvent;

    public List<int> UsedCharacters {
        get { return _usedCharacters; }
    }

    /// <summary>
    /// Logs in debug builds when read before the full mission-list response has arrived, but still
    /// returns null, so callers must check.
    /// </summary>
    public ExplorationMissionPanelData MissionPanelData {
        get {
            if (_missionPanelData == null && Global.DEBUG) {
                UnityEngine.Debug.LogError("ExplorationMissionMgr::MissionData not init missiondata");
            }
            return _missionPanelData;
        }
    }

    private bool _isCanGetReward;
    public bool IsCanGetReward {
        get { return _isCanGetReward; }
        // Raises OnIsCanGetRewardChangeEvent on every assignment, even with an unchanged value;
        // driven by the panel's tick update, this fires once per RefreshCDTick.
        private set {
            _isCanGetReward = value;
            if (OnIsCanGetRewardChangeEvent != null) {
                OnIsCanGetRewardChangeEvent();
            }
        }
    }

    private bool _isCanReviceMission;
    public bool IsCanReviceMission {
        get { return _isCanReviceMission; }
        // Like IsCanGetReward, notifies on every assignment, not only on a change.
        private set {
            _isCanReviceMission = value;
            if (OnIsCanReviceMissionChangeEvent != null) {
                OnIsCanReviceMissionChangeEvent();
            }
        }
    }

    /// <summary>
    /// 检查是否还可以接取任务
    /// </summary>
    private void CheckIsCanReviceMission() {
        if (_missionPanelData == null) {
            return;
        }
        // True only while daily accepts remain and fewer than three missions are running: 1 accept
        // left with 2 running gives true, while 0 left or 3 running gives false.
        IsCanReviceMission = _missionPanelData.DailyAcceptCount > 0 && _missionPanelData.CurMissions.Count < 3;
    }

    public override void Init() {
        // The timer handle is kept so Destroy can cancel it; RefreshCDTick does nothing until
        // panel data exists.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(1f, RefreshCDTick, 0, 1f, TimeType.Unscaled);
        // The lists are allocated before SubscribeEvent, so response handlers arriving after
        // subscription find them ready.
        _usedCharacters = new List<int>();
        _earningsPlusRatio = new List<EarningsPlusRadio>();
        _currentSelectTeamIds = new List<int>();

        SubscribeEvent();
    }

    #region GameSystem methods
    public override void OnStart(bool isInit) {
        // Only the initial start resets and checks the unlock state; later starts keep it.
        if (!isInit) {
            return;
        }
        _isSystemOpen = false;
        CheckSystemOpen();
    }

    private void CheckSystemOpen() {
        // Once opened the system stays open, so the unlock manager is told only on the first check
        // that meets the level.
        if (_isSystemOpen) {
            return;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        int currentPlayerLevel = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;
        // The requirement comes from MissionSetting config 1; e.g. player level 20 against
        // RequireLevel 18 unlocks, level 17 does not.
        int openLevel = Singleton<ConfigManager>.Instance.MissionSetting.FindConfigById(1).RequireLevel;
        if (currentPlayerLevel >= openLevel) {
            _isSystemOpen = true;
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.ExplorationMission, true, 0);
        }
    }

    public override void Destroy() {
        // Unsubscribes first, then cancels the timer and nulls the handle so a second Destroy does
        // not cancel it again.
        UnsubscribeEvent();
        if (_timerEvent != null) {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }
    #endregion
    /// <summary>
    /// Target of the panel data's OnCanGetRewardEvent, wired in ResExplorationMissionsMessage;
    /// forwards the flag computed each tick.
    /// </summary>
    public void OnCanGetReward(bool b) {
        IsCanGetReward = b;
    }
    #region 客户端请求协议发送
    /// <summary>
    /// 客户端通知服务器接受探险任务
	/// 注：接受任务后，删除请求成员已使用武侠列表
    /// </summary>
    /// <param name="missionId">可接受派遣任务ID</param>
    public bool ReqAcceptExplorationMissionsMessage(int missionId) {
        // Rejects any team other than exactly ONCE_CHARACTER_COUNT ids, or a non-positive mission
        // id, without sending; the selection is cleared only in
        // ResAcceptExplorationMissionsMessage after success.
        if (_currentSelectTeamIds.Count != ExplorationMissionMgr.ONCE_CHARACTER_COUNT || missionId <= 0) {
            if (Global.DEBUG) {
                // The builder is the shared Global.defaultStringBuilder, so it is cleared before
                // the id list for the warning is built.
                StringBuilder sb = Global.defaultStringBuilder;
                sb.Clear();
                for (int i = 0; i < _currentSelectTeamIds.Count; i++) {
                    sb.Append(_currentSelectTeamIds[i]).Append(",");
                }
                UnityEngine.Debug.LogWarning(string.Format("ExplorationMissionMgr::ReqAcceptExplorationMissionsMessage data is error. missionId:{0}  teamIds:{1}", missionId, sb));
            }
            return false;
        }
        ReqAcceptExplorationMissionsMessage msg = new ReqAcceptExplorationMissionsMessage();
        msg.MissionId = missionId;
        msg.SetTeamIds(_currentSelectTeamIds);
        SendMessage(msg);
        return true;
    }

    /// <summary>
    /// 客户端发送探险任务加速
    /// </summary>
    /// <param name="missionId">需要加速的任务id</param>
    public ExplorationStatus ReqExplorationMissionSpeedUp(int missionId) {
        // Sends only when the local check passes; the status is returned either way, so the caller
        // can tell a soul shortage from success.
        ExplorationStatus rst = CanSpeedUpExploration(missionId);
        if (rst == ExplorationStatus.Success) {
            ReqExplorationMissionSpeedUpMessage msg = new ReqExplorationMissionSpeedUpMessage();
            msg.MissionId = missionId;
            SendMessage(msg);
        }
        return rst;
    }
    /// <summary>
    /// 客户端发送获得任务奖励
    /// </summary>
    /// <param name="missionId">任务Id</param>
    public void ReqGetExplorationMissionRewardsMessage(int missionId) {
        // Sent without a local check; the server's State code decides the outcome.
        ReqGetExplorationMissionRewardsMessage msg = new ReqGetExplorationMissionRewardsMessage();
        msg.MissionId = missionId;
        SendMessage(msg);
    }
    /// <summary>
    /// 客户端刷新探险任务
    /// </summary>
    public ExplorationStatus ReqRefreshExplorationMissionsMessage() {
        // Gated by remaining daily refreshes and then by the soul cost, in the order
        // CanRefreshExploration checks them.
        ExplorationStatus rst = CanRefreshExploration();
        if (rst == ExplorationStatus.Success) {
            ReqRefreshExplorationMissionsMessage msg = new ReqRefreshExplorationMissionsMessage();
            SendMessage(msg);
        }
        return rst;
    }
    #endregion

    #region 服务器协议处理
    /// <summary>
    /// 可探险任务协议处理
    /// 注：登陆游戏需要请求的任务协议
    /// </summary>
    /// <param name="msg">服务器协议</param>
    private void ResExplorationMissionsMessage(Message msg) {
        ResExplorationMissionsMessage message = msg as ResExplorationMissionsMessage;
        // The new panel object must be assigned before SetMissionDataList runs, because that
        // method reads _missionPanelData.MissionSetting.Accelerate.
        _missionPanelData = new ExplorationMissionPanelData();
        _missionPanelData.CurMissions = SetMissionDataList(message.GetCurMissions());
        _missionPanelData.Missions = SetMissionDataList(message.GetMissions());
        _missionPanelData.DailyAcceptCount = message.DailyAcceptCount;
        _missionPanelData.DailyRefreshCount = message.DailyRefreshCount;
        _missionPanelData.InitFreeFreshCd(message.FreeFreshTime);
        // The list returned by the message replaces the one created in Init.
        _usedCharacters = message.GetUsedCharacters();
        InitScoreConfig(message.GetScoreConfigs());
        // Hooks the per-tick reward check to IsCanGetReward; each new panel object needs the hook
        // again, since it lives on the instance.
        _missionPanelData.OnCanGetRewardEvent = OnCanGetReward;

        // Events fire only after every field is set, so listeners see a consistent state.
        if (OnRefreshExplorationMissionsEvent != null) {
            OnRefreshExplorationMissionsEvent();
        }

        if (OnRefreshDoingExplorationMissionsEvent != null) {
            OnRefreshDoingExplorationMissionsEvent();
        }
        
        if (OnFreeRefreshCountChangeEvent != null) {
            OnFreeRefreshCountChangeEvent();
        }

        if (OnCanAcceptMissionCountChangeEvent != null) {
            OnCanAcceptMissionCountChangeEvent();
        }
        CheckIsCanReviceMission();
    }
    /// <summary>
    /// 接收探险任务返回消息
    /// </summary>
    /// <param name="msg">服务器协议</param>
    private void ResAcceptExplorationMissionsMessage(Message msg) {
        if (_missionPanelData == null) {
            if (Global.DEBUG) {
                UnityEngine.Debug.LogError("ExplorationMissionMgr::ResAcceptExplorationMissionsMessage not init missiondata");
            }
            return;
        }
        ResAcceptExplorationMissionsMessage message = msg as ResAcceptExplorationMissionsMessage;
        // A non-zero State is an error code passed to OnErrorEvent; nothing local changes, and the
        // selected team stays selected.
        if (message.State != 0) {
            if (OnErrorEvent != null) {
                OnErrorEvent(message.State);
            }
            return;
        }
        // On success the server's running list replaces CurMissions and the selected ids move into
        // _usedCharacters. The selection is then emptied, the accepted mission is marked in
        // progress in Missions, and one daily accept is spent, clamped at zero by the setter.
        _missionPanelData.CurMissions = SetMissionDataList(message.GetMissions());
        _usedCharacters.AddRange(_currentSelectTeamIds.ToArray());
        _currentSelectTeamIds.Clear();
        SetMissionToDoingState(message.MissionId);
        _missionPanelData.DailyAcceptCountLessOne();

        if (OnRefreshExplorationMissionsEvent != null) {
            OnRefreshExplorationMissionsEvent();
        }
        if (OnRefreshDoingExplorationMissionsEvent != null) {
            OnRefreshDoingExplorationMissionsEvent();
        }

        if (OnCanAcceptMissionCountChangeEvent != null) {
            OnCanAcceptMissionCountChangeEvent();
        }
        // Rechecked last, after both the accept count and the running list have changed.
        CheckIsCanReviceMission();
    }

    /// <summary>
    /// Sets state to 1 on the first mission in Missions with this id only; an id not in Missions
    /// changes nothing.
    /// </summary>
    private void SetMissionToDoingState(int missionId) {
        List<ExplorationMissionData> list = _missionPanelData.Missions;
        for (int i = 0, length = list.Count; i < length; i++) {
            ExplorationMissionData data = list[i];
            if (data.Data.missionId == missionId) {
                data.Data.state = 1;
                break;
            }
        }
    }

    private void ResetAcceptAndRefreshCountMessage(Message msg) {
        if (_missionPanelData == null) {
            if (Global.DEBUG) {
                UnityEngine.Debug.LogError("ExplorationMissionMgr::ResetAcceptAndRefreshCountMessage not init missiondata");
            }
            return;
        }
        ResetAcceptAndRefreshCountMessage message = msg as ResetAcceptAndRefreshCountMessage;
        // Server values overwrite both counts; the setters clamp negatives to zero.
        _missionPanelData.DailyAcceptCount = message.DailyAcceptCount;
        _missionPanelData.DailyRefreshCount = message.DailyRefreshCount;

        if (OnCanAcceptMissionCountChangeEvent != null) {
            OnCanAcceptMissionCountChangeEvent();
        }
        if (OnFreeRefreshCountChangeEvent != null) {
            OnFreeRefreshCountChangeEvent();
        }
        CheckIsCanReviceMission();
    }
    /// <summary>
    /// 探险任务 加速接收处理
    /// </summary>
    /// <param name="msg">服务器协议</param>
    private void ResExplorationMissionSpeedUpMessage(Message msg) {
        if (_missionPanelData == null) {
            if (Global.DEBUG) {
                UnityEngine.Debug.LogError("ExplorationMissionMgr::ResExplorationMissionSpeedUpMessage not init missiondata");
            }
            return;
        }
        ResExplorationMissionSpeedUpMessage message = msg as ResExplorationMissionSpeedUpMessage;
        if (message.State != 0) {
            if (OnErrorEvent != null) {
                OnErrorEvent(message.State);
            }
            return;
        }
        // On success the mission is dropped from CurMissions, and only the running-list listeners
        // are notified.
        RemoveCurMission(message.MissionId);

        if (OnRefreshDoingExplorationMissionsEvent != null) {
            OnRefreshDoingExplorationMissionsEvent();
        }
    }
    /// <summary>
    /// 接收探险任务奖励返回消息
    /// </summary>
    /// <param name="msg">服务器协议</param>
    private void ResGetExplorationMissionRewardsMessage(Message msg) {
        if (_missionPanelData == null) {
            if (Global.DEBUG) {
                UnityEngine.Debug.LogError("ExplorationMissionMgr::ResGetExplorationMissionRewardsMessage not init missiondata");
            }
            return;
        }
        ResGetExplorationMissionRewardsMessage message = msg as ResGetExplorationMissionRewardsMessage;
        if (message.State != 0) {
            if (OnErrorEvent != null) {
                OnErrorEvent(message.State);
            }
            return;
        }
        // Claiming the reward likewise removes the mission from CurMissions.
        RemoveCurMission(message.MissionId);
        
        if (OnRefreshDoingExplorationMissionsEvent != null) {
            OnRefreshDoingExplorationMissionsEvent();
        }
    }

    /// <summary>
    /// Removes the first matching entry; the break is required because RemoveAt shifts later
    /// entries, and the cached length would then overrun the list.
    /// </summary>
    private void RemoveCurMission(int missionId) {
        List<ExplorationMissionData> curList = _missionPanelData.CurMissions;
        for (int i = 0, length = curList.Count; i < length; i++) {
            ExplorationMissionData data = curList[i];
            if (data.Data.missionId == missionId) {
                curList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// 探险任务刷新(准备探险传回协议)
    /// </summary>
    /// <param name="msg">服务器协议</param>
    private void ResRefreshDoingExplorationMissionsMessage(Message msg) {
        if (_missionPanelData == null) {
            if (Global.DEBUG) {
                UnityEngine.Debug.LogError("ExplorationMissionMgr::ResRefreshDoingExplorationMissionsMessage not init missiondata");
            }
            return;
        }
        ResRefreshDoingExplorationMissionsMessage message = msg as ResRefreshDoingExplorationMissionsMessage;
        // Replaces the running list, then rechecks whether another mission can be accepted, since
        // the running count may have changed.
        _missionPanelData.CurMissions = SetMissionDataList(message.GetMissions());

        if (OnRefreshDoingExplorationMissionsEvent != null) {
            OnRefreshDoingExplorationMissionsEvent();
        }
        CheckIsCanReviceMission();
    }
    /// <summary>
    /// 可探险任务列表刷新
    /// </summary>
    /// <param name="datas">探险任务列表</param>
    private List<ExplorationMissionData> SetMissionDataList(List<ExplorationMissionInfo> datas) {
        // Needs _missionPanelData to exist; each entry becomes an ExplorationMissionData, which
        // fixes its end time and speed-up rate when built.
        List<ExplorationMissionData> rst = new List<ExplorationMissionData>();
        for (int i = 0, length = datas.Count; i < length; i++) {
            rst.Add(new ExplorationMissionData(datas[i], _missionPanelData.MissionSetting.Accelerate));
        }
        return rst;
    }
    /// <summary>
    /// 可探险任务列表刷新(时间到刷新列表)
    /// </summary>
    /// <param name="msg">服务器协议</param>
    private void ResRefreshExplorationMissionListMessage(Message msg) {
        if (_missionPanelData == null) {
            if (Global.DEBUG) {
                UnityEngine.Debug.LogError("ExplorationMissionMgr::ResRefreshExplorationMissionListMessage not init missiondata");
            }
            return;
        }
        ResRefreshExplorationMissionListMessage message = msg as ResRefreshExplorationMissionListMessage;
        // -1 from the server leaves the free-refresh cooldown running; any other value restarts
        // it.
        if (message.FreeFreshTime != -1) {
            _missionPanelData.InitFreeFreshCd(message.FreeFreshTime);
        }
        _missionPanelData.Missions = SetMissionDataList(message.GetMissions());

        if (OnRefreshExplorationMissionsEvent != null) {
            OnRefreshExplorationMissionsEvent();
        }
    }

    /// <summary>
    /// 可探险任务列表刷新(手动刷新)
    /// 注：处理刷新任务协议返回
    /// </summary>
    /// <param name="msg">服务器协议</param>
    private void ResRefreshExplorationMissionsMessage(Message msg) {
        if (_missionPanelData == null) {
            if (Global.DEBUG) {
                UnityEngine.Debug.LogError("ExplorationMissionMgr::ResRefreshExplorationMissionsMessage not init missiondata");
            }
            return;
        }
        ResRefreshExplorationMissionsMessage message = msg as ResRefreshExplorationMissionsMessage;
        if (message.State != 0) {
            if (OnErrorEvent != null) {
                OnErrorEvent(message.State);
            }
            return;
        }
        // On success the available list is replaced and one daily refresh is spent, clamped at
        // zero.
        _missionPanelData.Missions = SetMissionDataList(message.GetMissions());
        _missionPanelData.DailyRefreshCountLessOne();

        if (OnRefreshExplorationMissionsEvent != null) {
            OnRefreshExplorationMissionsEvent();
        }
        if (OnFreeRefreshCountChangeEvent != null) {
            OnFreeRefreshCountChangeEvent();
        }
    }

    /// <summary>
    /// 刷新队伍评分区间以及对应的收益倍数
    /// </summary>
    /// <param name="message">服务器协议</param>
    private void ResRefreshExplorationMissionScoreConfigMessage(Message message) {
        if (_missionPanelData == null) {
            if (Global.DEBUG) {
                UnityEngine.Debug.LogError("ExplorationMissionMgr::ResRefreshExplorationMissionScoreConfigMessage not init missiondata");
            }
            return;
        }
        ResRefreshExplorationMissionScoreConfigMessage msg = message as ResRefreshExplorationMissionScoreConfigMessage;
        InitScoreConfig(msg.GetScoreConfigs());        
    }
    /// <summary>
    /// 初始化让队伍加分和满足积分对应奖励倍数映射
    /// </summary>
    /// <param name="list">队伍是否满足那个区间条件</param>
    private void InitScoreConfig(List<string> list) {
        // Cleared first, so each message replaces the table rather than appending to it.
        _earningsPlusRatio.Clear();
        for (int i = 0, length = list.Count; i < length; i++) {
            // Each entry is id,left,right,ratio: "5,0,10,200" yields config id 5, scores 0 to 10
            // and ratio 200 / HUNDRED = 2.
            string[] arr = list[i].Split(new char[] { ',' });
            // An entry is skipped with a debug warning if it lacks exactly four fields or if any
            // field fails to parse. All four fields are parsed before the decision, so one bad
            // field rejects the whole entry.
            if (arr.Length == ExplorationMissionMgr.ONCE_CHARACTER_COUNT + 1) {
                bool isValid = true;
                int id = 0;
                if (!Int32.TryParse(arr[0], out id)) {
                    isValid = false;
                }
                int scoreRangeLeft = 0;
                if (!Int32.TryParse(arr[1], out scoreRangeLeft)) {
                    isValid = false;
                }
                int scoreRangeRight = 0;
                if (!Int32.TryParse(arr[2], out scoreRangeRight)) {
                    isValid = false;
                }
                int radio = 0;
                if (!Int32.TryParse(arr[3], out radio)) {
                    isValid = false;
                }
                if (isValid) {
                    _earningsPlusRatio.Add(new EarningsPlusRadio(id, scoreRangeLeft, scoreRangeRight, radio / ExplorationMissionMgr.HUNDRED));
                } else {
                    if (Global.DEBUG) {
                        UnityEngine.Debug.LogWarningFormat("ExplorationMissionMgr::InitScoreConfig length error:{0}", list[i]);
                    }
                }
            } else {
                if (Global.DEBUG) {
                    UnityEngine.Debug.LogWarningFormat("ExplorationMissionMgr::InitScoreConfig length error:{0}", list[i]);
                }
            }
        }
    }

    /// <summary>
    /// 接收后台重置的可用武侠消息
    /// </summary>
    /// <param name="message">服务器协议</param>
    private void OnResRefreshUsedCharacterMessage(Message message) {
        if (_missionPanelData == null) {
            if (Global.DEBUG) {
                UnityEngine.Debug.LogError("ExplorationMissionMgr::OnResRefreshUsedCharacterMessage not init missiondata");
            }
            return;
        }
        ResRefreshUsedCharacterMessage received = message as ResRefreshUsedCharacterMessage;
        // The server reset empties the used-character list.
        _usedCharacters.Clear();
    }

    private void OnResRewardResultMessage(Message message) {
        ResRewardResultMessage msg = message as ResRewardResultMessage;
        // Reward results carry a system type, and only those tagged ExplorationMission are handled
        // here.
        if (msg.SystemType != (int)SystemType.ExplorationMission) {
            return;
        }
        List<ItemInfo> list = msg.GetRewardInfo();
        // The message's list is sorted in place by ItemId ascending before listeners receive it.
        list.Sort(SortReward);
        if (OnGetRewardEvent != null) {
            OnGetRewardEvent(list);
        }
    }

    private static int SortReward(ItemInfo a, ItemInfo b) {
        return a.ItemId < b.ItemId ? -1 : 1;
    }
    #endregion

    #region private method
    /// <summary>
    /// Does nothing until the full mission-list response has created the panel data.
    /// UpdateFreeRefreshCD also advances mission countdowns and reports the reward flag before the
    /// two time events fire.
    /// </summary>
    private void RefreshCDTick() {
        if (_missionPanelData != null) {
            _missionPanelData.UpdateFreeRefreshCD();
            if (OnRefreshTimeUpdateEvent != null) {
                OnRefreshTimeUpdateEvent();
            }
            if (OnDoingTimeUpdateEvent != null) {
                OnDoingTimeUpdateEvent();
            }
        }
    }
    /// <summary>
    /// 刷新是否可以通过检测报文
    /// </summary>
    private ExplorationStatus CanRefreshExploration() {
        // Count is checked before cost, so with no refreshes left the result is TimesNotEnough
        // even when soul also falls short; soul equal to ClearCDCost passes.
        if (_missionPanelData.DailyRefreshCount <= 0) {
            return ExplorationStatus.TimesNotEnough;
        }
        if (_missionPanelData.MissionSetting.ClearCDCost > Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul) {
            return ExplorationStatus.SoulNotEnough;
        }
        return ExplorationStatus.Success;
    }
    private ExplorationStatus CanSpeedUpExploration(int missionId) {
        // Only the first running mission with the id is priced; an id not found, or an empty
        // running list, yields Success, and soul equal to the cost passes.
        if (_missionPanelData.CurMissions != null && _missionPanelData.CurMissions.Count > 0) {
            for (int i = 0, length = _missionPanelData.CurMissions.Count; i < length; i++) {
                if (_missionPanelData.CurMissions[i].Data.missionId == missionId) {
                    int cost = _missionPanelData.CurMissions[i].SpeedUpCost;
                    if (cost > Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul) {
                        return ExplorationStatus.SoulNotEnough;
                    }
                    break;
                }
            }
        }
        return ExplorationStatus.Success;
    }
    /// <summary>
    /// 计算团队总评分对应的收益倍数
    /// </summary>
    public EarningsPlusRadio GetTeamQuality(int missionId) {
        // Sums the quality score of each member of the running mission's team; e.g. members
        // scoring 3, 3 and 4 total 10. An id not among running missions leaves the score at 0.
        int score = 0;
        for (int i = 0; i < _missionPanelData.CurMissions.Count; i++) {
            ExplorationMissionData data = _missionPanelData.CurMissions[i];
            if (data.Data.missionId == missionId) {
                score = 0;
                List<int> list = data.Data.GetTeamIds();
                for (int j = 0, length = list.Count; j < length; j++) {
                    CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(list[j]);
                    score += GetCharacterQualityScore(config.RoleGrade);                    
                }
                break;
            }
        }
        // May be null when no score band contains the total.
        return GetEarningsPlusRatioByScore(score);
    }

    public EarningsPlusRadio GetEarningsPlusRatioByScore(int score) {
        for (int i = 0, length = _earningsPlusRatio.Count; i < length; i++) {
            EarningsPlusRadio ratio = _earningsPlusRatio[i];
            // Both ends are inclusive, and bands are tried in table order, so with overlapping
            // bands the earlier one wins; null when none match.
            if (score >= ratio.RangeLeft && score <= ratio.RangeRight) {
                return ratio;
            }
        }
        return null;
    }

    public int GetCharacterQualityScore(int qualityId) {
        CharacterQualityScore[] array = _missionPanelData.MissionSetting.CharacterQualityScore;
        for (int i = 0, length = array.Length; i < length; i++) {
            CharacterQualityScore tempScore = array[i];
            // Qualities absent from MissionSetting.CharacterQualityScore count as 0.
            if (tempScore.quality == qualityId) {
                return tempScore.score;
            }
        }
        return 0;
    }
    /// <summary>
    /// 获取选择的武侠id
    /// </summary>
    public List<int> CurrentSelectTeamIds {
        // Returns the live list, so changes made through it skip the size cap and duplicate check
        // in AddMissionCharactorId.
        get {
            return _currentSelectTeamIds;
        }
    }
    /// <summary>
    /// 将武侠id从请求名单中移除
    /// </summary>
    public void RemoveMissionCharatorId(int charId) {
        if (_currentSelectTeamIds.Contains(charId)) {
            _currentSelectTeamIds.Remove(charId);
        }
    }
    /// <summary>
    /// 将武侠id添加到请求名单中
    /// </summary>
    public void AddMissionCharactorId(int charId) {
        // Adding is silently ignored once ONCE_CHARACTER_COUNT ids are selected, and a duplicate
        // id is not added twice.
        if (_currentSelectTeamIds.Count >= ExplorationMissionMgr.ONCE_CHARACTER_COUNT) {
            return;
        }
        if (!_currentSelectTeamIds.Contains(charId)) {
            _currentSelectTeamIds.Add(charId);
        }
    }
    /// <summary>
    /// 清空武侠请求名单
    /// </summary>
    public void AddMissionCharactorIdClear() {
        // Empties the pending selection without touching _usedCharacters.
        _currentSelectTeamIds.Clear();
    }

    /// <summary>
    /// 客户端统一发送请求方法
    /// </summary>
    /// <param name="msg">服务器协议</param>
    private void SendMessage(Message msg) {
        // Every request in this class goes through this single call to UnityNetWork.
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }
    /// <summary>
    /// 玩家等级改变检测系统开启
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int level) {
        // Only level changes recheck, since CheckSystemOpen compares the player level.
        if (type == PlayerAttributeType.Level) {
            CheckSystemOpen();
        }
    }
    #endregion

    #region 事件注册，和注销
    private void SubscribeEvent() {
        // Each handler attached here is detached in UnsubscribeEvent, and the two lists must stay
        // in step or a handler outlives Destroy.
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResRefreshExplorationMissionListMessage += ResRefreshExplorationMissionListMessage;
        protocol.OnResAcceptExplorationMissionsMessage += ResAcceptExplorationMissionsMessage;
        protocol.OnResetAcceptAndRefreshCountMessage += ResetAcceptAndRefreshCountMessage;
        protocol.OnResExplorationMissionsMessage += ResExplorationMissionsMessage;
        protocol.OnResExplorationMissionSpeedUpMessage += ResExplorationMissionSpeedUpMessage;
        protocol.OnResGetExplorationMissionRewardsMessage += ResGetExplorationMissionRewardsMessage;
        protocol.OnResRefreshDoingExplorationMissionsMessage += ResRefreshDoingExplorationMissionsMessage;
        protocol.OnResRefreshExplorationMissionsMessage += ResRefreshExplorationMissionsMessage;
        protocol.OnResRefreshExplorationMissionScoreConfigMessage += ResRefreshExplorationMissionScoreConfigMessage;

        protocol.OnResRefreshUsedCharacterMessage += OnResRefreshUsedCharacterMessage;
        protocol.OnResRewardResultMessage += OnResRewardResultMessage;
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    private void UnsubscribeEvent() {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        // Each singleton is null-checked before detaching, so Destroy still completes when either
        // is absent.
        if (net != null) {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResRefreshExplorationMissionListMessage -= ResRefreshExplorationMissionListMessage;
            protocol.OnResAcceptExplorationMissionsMessage -= ResAcceptExplorationMissionsMessage;
            protocol.OnResetAcceptAndRefreshCountMessage -= ResetAcceptAndRefreshCountMessage;
            protocol.OnResExplorationMissionsMessage -= ResExplorationMissionsMessage;
            protocol.OnResExplorationMissionSpeedUpMessage -= ResExplorationMissionSpeedUpMessage;
            protocol.OnResGetExplorationMissionRewardsMessage -= ResGetExplorationMissionRewardsMessage;
            protocol.OnResRefreshDoingExplorationMissionsMessage -= ResRefreshDoingExplorationMissionsMessage;
            protocol.OnResRefreshExplorationMissionsMessage -= ResRefreshExplorationMissionsMessage;
            protocol.OnResRefreshExplorationMissionScoreConfigMessage -= ResRefreshExplorationMissionScoreConfigMessage;

            protocol.OnResRefreshUsedCharacterMessage -= OnResRefreshUsedCharacterMessage;
            protocol.OnResRewardResultMessage -= OnResRewardResultMessage;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null) {
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }
    #endregion
}
