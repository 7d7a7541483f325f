/*
 * Tracks the gang's buildings, their combined privilege bonuses, the timed building reward, and
 * which buildings the captain could upgrade now. Server responses replace or update the
 * GangBuildInfo list, then rebuild the privilege map and the upgrade-notice list. Changes to gang
 * detail, build points, job or gang level rebuild only the notice list. A countdown built from the
 * server's next-refresh seconds ticks on an unscaled timer and, at zero, asks the server to
 * refresh the reward state. UI listens through the events and sends upgrade and reward requests
 * through UpgradeBuild and GetBuildReward.
 */
using UnityEngine;
using System.Collections.Generic;

public class GangBuildMgr : GameSystem
{
    public event Callback<int> OnGangBuildLevelChangeEvent;
    public event Callback OnGangBuildRewardChangeEvent;
    public event Callback<List<ItemInfo>> OnGangBuildRewardItemsEvent;
    public event Callback OnBuildRewardTimeTickEvent;
    public event Callback OnBuildPrivilegeChangeEvent;
    public event Callback OnBuildUpgradeNoticeChangeEvent;

    private bool _canReward;

    private TimerEvent _refreshRewardTimer;
    private float _refreshRewardTime;

    private List<GangBuildInfo> _gangBuildInfoList = new List<GangBuildInfo>();
    /// <summary>
    /// Keyed by privilege id across all FunctionPrivilege buildings. UpdateGangBuildPrivileges
    /// rebuilds it wholesale.
    /// </summary>
    private Dictionary<PrivilegeID, PrivilegeInfo> _curGangBuildPrivilegeDic = new Dictionary<PrivilegeID, PrivilegeInfo>();
    /// <summary>
    /// Returned by GetBuildPrivilegeInfo for unknown ids, so callers get an object rather than
    /// null.
    /// </summary>
    private PrivilegeInfo _invalidPrivilegeInfo = new PrivilegeInfo();

    /// <summary>
    /// Ids of buildings whose CheckCanUpgrade returned Success at the last rebuild. It is only
    /// refilled while the player is captain.
    /// </summary>
    private List<int> _canUpgradeBuildList = new List<int>();

    /// <summary>
    /// Seconds left until the reward refresh. -1 means the server sent no countdown and no timer
    /// runs.
    /// </summary>
    private float _refreshRewardTimeCD = -1;

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResGangBuildInfoMessage += OnResGangBuildInfoMsg;
        protocol.OnResGangBuildUpMessage += OnResGangBuildUpMsg;
        protocol.OnResGangBuildRewardMessage += OnResGangBuildRewardMsg;
        protocol.OnResGangBuildRewardRefreshMessage += OnResGangBuildRewardRefreshMsg;

        GameManager gameMgr = Singleton<GameManager>.Instance;

        GangManager gangMgr = gameMgr.GangMgr;
        gangMgr.OnGangDetailChangeEvent += OnGangDetailChange;
        gangMgr.OnGangAttributeChangeEvent += OnGangAttributeChange;
        gameMgr.GangMgr.OnSelfJobChangedEvent += OnSelfJobChangedEvent;

        gameMgr.GangLevelMgr.OnGangLevelChangeEvent += OnGangLevelChange;
    }
    public override void Destroy()
    {
        // Protocol handlers are removed before the GameManager null check, so they are detached
        // even when GameManager is already gone.
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResGangBuildInfoMessage -= OnResGangBuildInfoMsg;
        protocol.OnResGangBuildUpMessage -= OnResGangBuildUpMsg;
        protocol.OnResGangBuildRewardMessage -= OnResGangBuildRewardMsg;
        protocol.OnResGangBuildRewardRefreshMessage -= OnResGangBuildRewardRefreshMsg;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr == null)
        {
            return;
        }

        GangManager gangMgr = gameMgr.GangMgr;
        gangMgr.OnGangDetailChangeEvent -= OnGangDetailChange;
        gangMgr.OnGangAttributeChangeEvent -= OnGangAttributeChange;
        gameMgr.GangMgr.OnSelfJobChangedEvent -= OnSelfJobChangedEvent;

        gameMgr.GangLevelMgr.OnGangLevelChangeEvent -= OnGangLevelChange;
    }

    public override void OnLogin(bool isInit)
    {
        // Only a fresh login clears the cached buildings, privileges, notices and reward flag.
        // Otherwise the state is kept until the server sends new info.
        if (!isInit)
        {
            return;
        }
        _curGangBuildPrivilegeDic.Clear();
        _gangBuildInfoList.Clear();
        _canUpgradeBuildList.Clear();

        _canReward = false;
    }

    /// <summary>
    /// 奖励刷新时间
    /// </summary>
    public float RefreshRewardTimeCD
    {
        get { return _refreshRewardTimeCD; }
    }

    /// <summary>
    /// 可否领取奖励
    /// </summary>
    public bool CanReward
    {
        get { return _canReward; }
        private set
        {
            // Raises OnGangBuildRewardChangeEvent only when the value actually flips, so repeated
            // server messages with the same flag stay silent.
            if (_canReward == value) return;
            _canReward = value;
            if (OnGangBuildRewardChangeEvent != null) OnGangBuildRewardChangeEvent();
        }
    }

    public bool HasBuildNotice
    {
        // True when a reward is claimable or at least one building can be upgraded.
        get { return CanReward || _canUpgradeBuildList.Count > 0; }
    }

    /// <summary>
    /// 行会变化
    /// </summary>
    void OnGangDetailChange()
    {
        UpdateCanUpgradeBuildList();
    }

    void OnSelfJobChangedEvent()
    {
        UpdateCanUpgradeBuildList();
    }

    /// <summary>
    /// 行会属性变化
    /// </summary>
    void OnGangAttributeChange(GangAttribute type)
    {
        // Other gang attributes do not affect the upgrade checks, which read only the build point.
        if (type != GangAttribute.GangBuildPoint) return;

        UpdateCanUpgradeBuildList();
    }

    void OnGangLevelChange()
    {
        UpdateCanUpgradeBuildList();
    }

    void OnResGangBuildInfoMsg(Message message)
    {
        ResGangBuildInfoMessage msg = message as ResGangBuildInfoMessage;
        // The whole list is rebuilt from the message, so any building missing from it is dropped.
        _gangBuildInfoList.Clear();
        List<BuildInfo> infoList = msg.GetBuildInfoList();
        for (int i = 0; i < infoList.Count; ++i)
        {
            _gangBuildInfoList.Add(new GangBuildInfo(infoList[i]));
        }

        UpdateRefreshTime(msg.NexRefreshTimeSeconds);
        CanReward = msg.CanReward == 1;

        // Privileges must be rebuilt after the list is refilled, because they are read from the
        // new GangBuildInfo objects.
        UpdateGangBuildPrivileges();
        UpdateCanUpgradeBuildList();
    }

    void OnResGangBuildUpMsg(Message message)
    {
        ResGangBuildUpMessage msg = message as ResGangBuildUpMessage;
        // A nonzero Result means the server rejected the upgrade, and the local level stays
        // unchanged.
        if (msg.Result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Upgrade build faild : " + msg.Result);
            }
            return;
        }

        GangBuildInfo info = GetBuildInfo(msg.BuildInfo.Id);
        // The Level setter rebuilds this building's privilege list, and UpdateGangBuildPrivileges
        // below then collects it into the map.
        info.Level = msg.BuildInfo.Level;
        if (info.Type == GangBuildType.FunctionPrivilege)
        {
            UpdateGangBuildPrivileges();
        }

        if (OnGangBuildLevelChangeEvent != null)
        {
            OnGangBuildLevelChangeEvent(info.BuildId);
        }

        UpdateRefreshTime(msg.NexRefreshTimeSeconds);
        CanReward = msg.CanReward == 1;

        UpdateCanUpgradeBuildList();
    }

    void OnResGangBuildRewardMsg(Message message)
    {
        ResGangBuildRewardMessage msg = message as ResGangBuildRewardMessage;
        if (msg.Result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Get Build Reward faild: " + msg.Result);
            }
            return;
        }

        // Claiming succeeded, so the flag is cleared locally before listeners receive the reward
        // items.
        CanReward = false;

        if (OnGangBuildRewardItemsEvent != null)
        {
            OnGangBuildRewardItemsEvent(msg.GetRewardList());
        }
    }

    void OnResGangBuildRewardRefreshMsg(Message message)
    {
        ResGangBuildRewardRefreshMessage msg = message as ResGangBuildRewardRefreshMessage;
        UpdateRefreshTime(msg.NexRefreshTimeSeconds);
        CanReward = msg.CanReward == 1;
    }

    /// <summary>
    /// 请求领取行会建筑奖励
    /// </summary>
    private void ReqGetGangBuildRewardMsg()
    {
        ReqGangBuildRewardMessage msg = new ReqGangBuildRewardMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 请求升级行会建筑
    /// </summary>
    private void ReqUpgradeGangBuildMsg(int buildId)
    {
        ReqGangBuildUpMessage msg = new ReqGangBuildUpMessage();
        msg.BuildId = buildId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 请求刷新行会奖励
    /// </summary>
    private void ReqRefreshGangBuildRewardMsg()
    {
        ReqGangBuildRewardRefreshMessage msg = new ReqGangBuildRewardRefreshMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 更新行会建筑的加成效果
    /// </summary>
    private void UpdateGangBuildPrivileges()
    {
        _curGangBuildPrivilegeDic.Clear();

        for (int i = 0; i < _gangBuildInfoList.Count; ++i)
        {
            GangBuildInfo build = _gangBuildInfoList[i];
            if (build.Type != GangBuildType.FunctionPrivilege) continue;

            List<PrivilegeInfo> privilegeList = build.PrivilegesList;
            for (int j = 0; j < privilegeList.Count; ++j)
            {
                PrivilegeInfo privilege = privilegeList[j];
                // Dictionary.Add throws ArgumentException if two buildings supply the same
                // privilege id. Otherwise each building adds its own ids.
                _curGangBuildPrivilegeDic.Add(privilege.Id, privilege);
            }
        }

        if (OnBuildPrivilegeChangeEvent != null) OnBuildPrivilegeChangeEvent();
    }

    /// <summary>
    /// 更新刷新时间
    /// </summary>
    private void UpdateRefreshTime(int refreshCD)
    {
        _refreshRewardTimeCD = refreshCD;

        // Any earlier timer is cancelled first, so only one countdown callback runs.
        if (_refreshRewardTimer != null)
        {
            _refreshRewardTimer.Cancel();
            _refreshRewardTimer = null;
        }
        if (_refreshRewardTimeCD == -1)
        {
            return;
        }
        // Turns the relative seconds into an absolute deadline. For example, refreshCD 30 at
        // SystemTime 1000 gives 1030.
        _refreshRewardTime = _refreshRewardTimeCD + Singleton<TimeManager>.Instance.SystemTime;
        _refreshRewardTimer = Singleton<TimerEventMgr>.Instance.Add(0, UpdateRefreshRewardTimeCD, 0, 1, TimeType.Unscaled); 
    }

    private void UpdateRefreshRewardTimeCD()
    {
        // Recomputes the remaining seconds from the deadline, clamped at 0. At SystemTime 1012 the
        // CD is 18; at 1031 it is 0.
        _refreshRewardTimeCD = Mathf.Max(0, _refreshRewardTime - Singleton<TimeManager>.Instance.SystemTime);
        // At zero the timer is stopped and one refresh request is sent. The refresh response then
        // sets the next countdown through UpdateRefreshTime.
        if (_refreshRewardTimeCD == 0)
        {
            _refreshRewardTimer.Cancel();
            _refreshRewardTimer = null;

            ReqRefreshGangBuildRewardMsg();
        }
        // The tick event fires on every call, including the final one at zero, so listeners see
        // the 0.
        if (OnBuildRewardTimeTickEvent != null) OnBuildRewardTimeTickEvent();
    }

    private void UpdateCanUpgradeBuildList()
    {
        // For non-captains the method returns without clearing, so the list keeps its last
        // contents and no notice event fires.
        if (!Singleton<GameManager>.Instance.GangMgr.SelfIsCaptain()) return;

        _canUpgradeBuildList.Clear();
        for (int i = 0; i < _gangBuildInfoList.Count; ++i)
        {
            GangBuildInfo build = _gangBuildInfoList[i];
            GangBuildUpgradeResult result = build.CheckCanUpgrade();
            if (result == GangBuildUpgradeResult.Success)
            {
                _canUpgradeBuildList.Add(build.BuildId);
            }
        }

        if (OnBuildUpgradeNoticeChangeEvent != null) OnBuildUpgradeNoticeChangeEvent();
    }

    /// <summary>
    /// 获取行会建筑信息
    /// </summary>
    /// <param name="buildId">建筑编号</param>
    public GangBuildInfo GetBuildInfo(int buildId)
    {
        // Linear search. Returns null, with a debug warning, when no building has this id.
        for (int i = 0; i < _gangBuildInfoList.Count; ++i)
        {
            if (_gangBuildInfoList[i].BuildId == buildId)
            {
                return _gangBuildInfoList[i];
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning("no find gang build info: " + buildId);
        }
        return null;
    }

    public GangBuildUpgradeResult UpgradeBuild(int buildId)
    {
        // The captain check comes first, then the client-side CheckCanUpgrade. The request is sent
        // only when both pass, and the result is returned either way for UI feedback.
        if (!Singleton<GameManager>.Instance.GangMgr.SelfIsCaptain())
        {
            return GangBuildUpgradeResult.NoCaptain;
        }

        GangBuildInfo info = GetBuildInfo(buildId);
        GangBuildUpgradeResult result = info.CheckCanUpgrade();
        if (result == GangBuildUpgradeResult.Success)
        {
            ReqUpgradeGangBuildMsg(buildId);
        }
        return result;
    }

    /// <summary>
    /// 根据特权ID获取特权效果
    /// </summary>
    /// <returns>特权效果</returns>
    public PrivilegeInfo GetBuildPrivilegeInfo(PrivilegeID privilegeId)
    {
        PrivilegeInfo result;

        if (_curGangBuildPrivilegeDic.TryGetValue(privilegeId, out result))
        {
            return result;
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find build privilege info {0}!", privilegeId));
        }

        return _invalidPrivilegeInfo;
    }

    /// <summary>
    /// 领取行会建筑奖励
    /// </summary>
    public void GetBuildReward()
    {
        // Sends the claim request only while the server has flagged a reward. The flag itself is
        // cleared by the response handler.
        if (CanReward)
        {
            ReqGetGangBuildRewardMsg();
        }
    }

    /// <summary>
    /// 显示升级提示
    /// </summary>
    public bool CanShowUpgradeNotice(int buidId)
    {
        // Reflects the list from the last UpdateCanUpgradeBuildList run.
        return _canUpgradeBuildList.Contains(buidId);
    }
}
