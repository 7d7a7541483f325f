/*
 * Manages the gang-joining side for a player. It keeps the joinable-gang list with per-gang
 * applied flags and a paged browse list fetched by index range. It also handles gang creation,
 * name checks and join applications. Requests go out through UnityNetWork, and responses arrive
 * through Protocol handlers that replace the cached lists and raise events for the UI. Join,
 * create and name-verify results come from GangManager's OnJoinGangResultEvent and are routed to
 * the matching event here. ApplyJoinGang records the selected gang so that a failed application
 * can later remove it from the joinable list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GangJoinMgr : GameSystem
{
    public enum CreateGangResult
    {
        Success = 0,
        SoulNotEnough,              // 魂石不足
    }

    public enum CheckGangNameResult
    {
        Success = 0,
        HasTabooWords,              // 有敏感字
        GangNameTooShort,           // 公会名字太短
        GangNameTooLong,            // 公会名字太长
    }

    public event Callback OnJoinableGangInfoListChangeEvent;
    public event Callback<GangInfo> OnJoinableGangInfoChangedEvent;
    public event Callback<GangOperationResult> OnJoinGangResultEvent;
    public event Callback<GangOperationResult> OnCreateGangResultEvent;
    public event Callback<GangOperationResult> OnCheckGangNameResultEvent;
    public event Callback OnGangListUpdateEvent;

    /// <summary>
    /// Names longer than this many characters are rejected locally by IsValidGangName.
    /// </summary>
    private const int MAX_GANG_NAME_LENGTH = 12;

    /// <summary>
    /// Starts far in the past so the first list request passes the cooldown check.
    /// </summary>
    private float _lastRequestGangListTime = -1000;

    private GangInfo _curSelectedGang;
    private List<GangInfo> _joinableGangList = new List<GangInfo>();
    /// <summary>
    /// Page index of the browse list. Each page holds ListNewsCount gangs.
    /// </summary>
    private int _curSyncIndex = 0;
    /// <summary>
    /// Count reported by the server after the last page fetch. While it is zero, CurSyncIndex
    /// refuses to move forward.
    /// </summary>
    private int _leftUnsyncedGangCount = 0;

    private List<GangInfo> _gangList = new List<GangInfo>();

    public GangInfo CurSelectedGang
    {
        get { return _curSelectedGang; }
    }

    public List<GangInfo> JoinableGangList
    {
        get { return _joinableGangList; }
    }

    public override void Init()
    {
        SubscribeEvent();
    }

    public override void OnLogin(bool isInit)
    {
        // Caches are reset only on a fresh login.
        if (!isInit)
        {
            return;
        }
        _curSelectedGang = null;
        _lastRequestGangListTime = -1000;

        _joinableGangList.Clear();
        _curSyncIndex = 0;
        _leftUnsyncedGangCount = 0;

        _gangList.Clear();
    }

    public override void Destroy()
    {
        UnsubscribeEvent();
    }

    private void SubscribeEvent()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResGangAllInfoMessage += ResJoinableGangList;
        protocol.OnResGangInfoByIndexMessage += ResGangListByRange;
        protocol.OnResGangInfoByGangIdMessage += ResJoinableGangInfoById;

        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        gangMgr.OnJoinGangResultEvent += OnJoinGangResult;
        gangMgr.OnQuitGangEvent += OnQuitGang;
    }

    private void UnsubscribeEvent()
    {
        // Both singletons are null-checked, so teardown works when either one is already gone.
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        if (unityNetWork != null)
        {
            Protocol protocol = unityNetWork.Protocol;
            protocol.OnResGangAllInfoMessage -= ResJoinableGangList;
            protocol.OnResGangInfoByIndexMessage -= ResGangListByRange;
            protocol.OnResGangInfoByGangIdMessage -= ResJoinableGangInfoById;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.OnJoinGangResultEvent -= OnJoinGangResult;
            gameMgr.GangMgr.OnQuitGangEvent -= OnQuitGang;
        }
    }

    void OnJoinGangResult(GangOperation operation, GangOperationResult result)
    {
        switch (operation)
        {
            case GangOperation.ApplyJoin:
                // A failed application removes the selected gang from the joinable list. This
                // relies on ApplyJoinGang having set _curSelectedGang to the gang applied for.
                if (result != GangOperationResult.Success)
                {
                    GangInfo info = GetJoinableGangInfo(_curSelectedGang.GangId);
                    if (info != null)
                    {
                        _joinableGangList.Remove(info);
                        if (OnJoinableGangInfoListChangeEvent != null) OnJoinableGangInfoListChangeEvent();
                    }
                }
                // Listeners get the result for both success and failure.
                if (OnJoinGangResultEvent != null) OnJoinGangResultEvent(result);
                break;
            case GangOperation.CreateGang:
                if (OnCreateGangResultEvent != null) OnCreateGangResultEvent(result);
                break;
            case GangOperation.VerifyGangName:
                if (OnCheckGangNameResultEvent != null) OnCheckGangNameResultEvent(result);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 查找指定的可加入行会的信息的索引
    /// </summary>
    public int FindJoinableGangInfoIndex(long id)
    {
        int count = _joinableGangList.Count;
        for (int i = 0; i < count; ++i)
        {
            GangInfo info = _joinableGangList[i];
            if (info.GangId == id)
            {
                return i;
            }
        }
        // Returns -1 when no entry matches, and callers test for it.
        return -1;
    }


    /// <summary>
    /// 获取可加入行会的信息，不存在时输出警告并返回null
    /// </summary>
    public GangInfo GetJoinableGangInfo(long id)
    {
        int index = FindJoinableGangInfoIndex(id);
        if (index != -1)
        {
            return _joinableGangList[index];
        }
        // Same lookup as FindJoinableGangInfo, but logs a warning in debug builds when the gang is
        // missing.
        if (Global.DEBUG)
        {
            Debug.LogWarning("Failed to find joinable gang info: " + id);
        }

        return null;
    }

    /// <summary>
    /// 查找可加入的行会，如果不存在返回null
    /// </summary>
    public GangInfo FindJoinableGangInfo(long id)
    {
        int index = FindJoinableGangInfoIndex(id);
        if (index != -1)
        {
            return _joinableGangList[index];
        }

        return null;
    }

    void OnQuitGang(long gangId)
    {
        GangInfo info = FindJoinableGangInfo (gangId);
        if (info == null)
        {
            return;
        }
	
        // Clearing the applied flag lets the player apply to that gang again. The change event
        // fires only if the flag was set.
        if (info.Applyed != 0)
        {
            info.Applyed = 0;
            if (OnJoinableGangInfoChangedEvent != null) OnJoinableGangInfoChangedEvent(info);
        }
    }
	
	
    /// <summary>
    /// 请求可加入行会列表
    /// </summary>
    /// <param name="isShowCDMessage">If set to <c>true</c> the request CD is checked.</param>
    public float RequestJoinableGangList(bool isShowCDMessage)
    {
        // Returns 0 when the player already has a gang or a request was sent. Otherwise it returns
        // the seconds of cooldown left.
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
        if (gangMgr.HasGang)
        {
            return 0f;
        }
        
        // 判断是否达到CD时间
        if (isShowCDMessage)
        {
            // With RefreshTime 10, a last request at 5 and unscaledTime 8, leftTime is 7 and no
            // request goes out. Passing false skips the check but still restarts the cooldown.
            float deltaTime = Time.unscaledTime - _lastRequestGangListTime;
            float leftTime = setting.RefreshTime - deltaTime;
            if (leftTime > 0)
            {
                return leftTime;
            }
        }

        _lastRequestGangListTime = Time.unscaledTime;

        ReqJoinableGangList();
        return 0f;
    }

    /// <summary>
    /// 是否满足创建行会条件
    /// </summary>
    public CreateGangResult CanCreateGang()
    {
        GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
        int ownSoul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        // Only the soul amount is checked against the configured CreateSoul.
        if (ownSoul < setting.CreateSoul)
        {
            return CreateGangResult.SoulNotEnough;
        }
        
        return CreateGangResult.Success;
    }

    /// <summary>
    /// 判断行会名是否合法不需要请求服务器，比如长度之类的，查看CheckGangNameResult定义
    /// </summary>
    public CheckGangNameResult IsValidGangName(string name)
    {
        // Only length is checked here. "" gives GangNameTooShort, a 13-character name gives
        // GangNameTooLong, and 12 passes. A null name throws NullReferenceException at
        // name.Length.
        if (name.Length <= 0)
        {
            return CheckGangNameResult.GangNameTooShort;
        }
        else if (name.Length > MAX_GANG_NAME_LENGTH)
        {
            return CheckGangNameResult.GangNameTooLong;
        }
        return CheckGangNameResult.Success;
    }

    /// <summary>
    /// 请求向服务器检查行会名是否合法，比如是否包含敏感字，诸如此类
    /// </summary>
    public CheckGangNameResult CheckGangName(string name)
    {

        CheckGangNameResult gangNameState = IsValidGangName(name);
        // The server request is sent only when the local check passes. The server's verdict
        // arrives later through OnCheckGangNameResultEvent.
        if (gangNameState == CheckGangNameResult.Success)
        {
            ReqGangNameCheck(name);
        }

        return gangNameState;
    }

    /// <summary>
    /// 创建行会
    /// </summary>
    public void CreateGang(int flagID, string gangName)
    {
        // Both local checks are repeated here, so an invalid call sends nothing. Failures are only
        // logged in debug.
        if (IsValidGangName(gangName) != CheckGangNameResult.Success)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("gangName length is invalid!");
            }
            
            return;
        }
        if (CanCreateGang() != CreateGangResult.Success)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("create gang failed!");
            }
            return;
        }
        ReqGangCreate(flagID, gangName);
    }

    /// <summary>
    /// 申请加入行会
    /// </summary>
    public bool ApplyJoinGang(long gangID)
    {
        // The selection is stored even when it is null, replacing any earlier selection.
        _curSelectedGang = GetJoinableGangInfo(gangID);
        if (_curSelectedGang == null)
        {
            return false;
        }
	
        // 是否已经申请过
        if (_curSelectedGang.Applyed == 1)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Already send apply request for gang: " + gangID);
            }
            return false;
        }

        // The flag is set before any server reply, so a second apply is refused. OnQuitGang clears
        // it again.
        _curSelectedGang.Applyed = 1;
        if (OnJoinableGangInfoChangedEvent != null) OnJoinableGangInfoChangedEvent(_curSelectedGang);
        ReqApplyJoinGang(gangID);
        return true;
    }

    public List<GangInfo> GangList
    {
        get { return _gangList; }
    }

    public int LeftUnsyncedGangCount
    {
        get { return _leftUnsyncedGangCount; }
    }

    public int CurSyncIndex
    {
        get { return _curSyncIndex; }
        set
        {
            // Negative indices are ignored. Moving forward is allowed only while
            // _leftUnsyncedGangCount is above zero. Setting the same or a lower index always
            // re-requests.
            if (value < 0) return;
            if (value > _curSyncIndex)
            {
                if (_leftUnsyncedGangCount == 0) return;
            }

            _curSyncIndex = value;
            int newCount = Singleton<ConfigManager>.Instance.GangSetting.ListNewsCount;
            // Requests an inclusive range. With ListNewsCount 20 and index 2, Begin is 40 and End
            // is 59.
            ReqGangListByRange(_curSyncIndex * newCount, (_curSyncIndex + 1) * newCount - 1);
        }
    }

    private void ReqGangNameCheck(string name)
    {
        ReqGangNameCheckMessage msg = new ReqGangNameCheckMessage();
        msg.Name = name;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 向服务器发送创建行会消息
    /// </summary>
    private void ReqGangCreate(int flagID, string gangName)
    {
        ReqGangCreateMessage msg = new ReqGangCreateMessage();
        msg.Flag = flagID;
        msg.Name = gangName;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }
    private void ReqJoinableGangList()
    {
        ReqGangInfoMessage msg = new ReqGangInfoMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqApplyJoinGang(long gangID)
    {
        ReqGangApplyMessage msg = new ReqGangApplyMessage();
        msg.GangId = gangID;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 请求特定id的行会信息
    /// </summary>
    public void ReqJoinableGangInfoById(long queryId)
    {
        ReqGangInfoByQueryIdMessage msg = new ReqGangInfoByQueryIdMessage();
        msg.QueryId = queryId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ResJoinableGangInfoById(Message message)
    {
        ResGangInfoByGangIdMessage msg = message as ResGangInfoByGangIdMessage;
        GangInfo gangInfo = msg.GangInfo;
        // A GangId of 0 means no gang was found. The list is then left as it was and no event
        // fires.
        if (gangInfo.GangId == 0)
        {
            gangInfo = null;
        }
        else
        {
            // A found gang replaces the whole joinable list with that single entry.
            _joinableGangList.Clear();
            _joinableGangList.Add(gangInfo);
            if (OnJoinableGangInfoListChangeEvent != null) OnJoinableGangInfoListChangeEvent();
        }
    }

    private void ResJoinableGangList(Message msg)
    {
        ResGangAllInfoMessage message = msg as ResGangAllInfoMessage;
        // The list reference itself is replaced, so a List obtained earlier from JoinableGangList
        // no longer reflects updates.
        _joinableGangList = message.GetInfos();
        _joinableGangList.Sort(SortJoinableGang);
        if (OnJoinableGangInfoListChangeEvent != null) OnJoinableGangInfoListChangeEvent();
    }

    static int SortJoinableGang(GangInfo left, GangInfo right)
    {
        // Sorts by member count descending, then activity descending, then GangId ascending. A
        // gang with Num 30 comes before one with 25, and at equal Num and Active, id 7 precedes id
        // 9.
        if (left.Num != right.Num)
        {
            return right.Num - left.Num;
        }

        if (left.Active != right.Active)
        {
            return right.Active - left.Active;
        }

        return left.GangId.CompareTo(right.GangId);
    }

    /// <summary>
    /// 请求service数据
    /// </summary>
    private void ReqGangListByRange(int beginIndex, int endIndex)
    {
        ReqGangInfoByIndexMessage reqGangInfoByIndex = new ReqGangInfoByIndexMessage();
        reqGangInfoByIndex.Begin = beginIndex;
        reqGangInfoByIndex.End = endIndex;

        Singleton<UnityNetWork>.Instance.SendMessage(reqGangInfoByIndex);
    }

    /// <summary>
    /// 获取service数据
    /// </summary>
    /// <param name="message"></param>
    private void ResGangListByRange(Message message)
    {
        ResGangInfoByIndexMessage resp = message as ResGangInfoByIndexMessage;

        // ReduceNum becomes the count that gates forward paging in CurSyncIndex, and the received
        // page replaces _gangList.
        _leftUnsyncedGangCount = resp.ReduceNum;
        _gangList = resp.GetGangInfoList();

        if (OnGangListUpdateEvent != null) OnGangListUpdateEvent();
    }


    /// <summary>
    /// 获取行会离线时间的描述，超过30天返回固定文本
    /// </summary>
    public static string GetGangOffLineTime(long seconds)
    {
        // -1 maps to a fixed text. Otherwise durations of 30 days or more use another fixed text,
        // shorter ones are formatted by TimeToString7, and either result is inserted into a format
        // string.
        if (seconds == -1)
        {
            return LanUtil.GetLanStr(4644);
        }

        System.TimeSpan time = TimeConverter.ConvertUnixTimeToTimeDuration(seconds);
        string offlineTime = string.Empty;

        if(time.Days >= 30)
        {
            offlineTime = LanUtil.GetLanStr(4866);
        }else
        {
            offlineTime = StringBuilderExtension.TimeToString7(seconds, TimePrecision.UseLowestPrecision);
        }
        return string.Format(LanUtil.GetLanStr(4645), offlineTime);
    }
}
