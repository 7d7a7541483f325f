/*
 * Keeps the gang's event log for display. The whole list is replaced from the gang detail whenever
 * that detail changes, and each entry pushed by the server is appended one at a time. Both paths
 * raise OnGangLogChangeEvent. GetLogString turns one entry into text, using a title and a
 * description format from the log config and a localized timestamp.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 门派日志管理
/// </summary>
public class GangLogMgr : GameSystem
{
    public event Callback OnGangLogChangeEvent;

    private List<GangEventInfo> _gangLogList = new List<GangEventInfo>();

    public List<GangEventInfo> GangLogList
    {
        get { return _gangLogList; }
    }

    private StringBuilder logStrBuilder = new StringBuilder();

    #region 继承方法

    public override void Init()
    {
        SubscribeEvent();
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Only the initial login empties the log; otherwise it stays until the next detail change
        // replaces it.
        _gangLogList.Clear();
    }

    public override void Destroy()
    {
        UnsubscribeEvent();
    }

    #endregion

    #region 事件

    private void SubscribeEvent()
    {
        Protocol protocal = UnityNetWork.Instance.Protocol;
        protocal.OnResGangLogMessage += ResGangLog;
        GameManager.Instance.GangMgr.OnGangDetailChangeEvent += InitGangLog;
    }

    /// <summary>
    /// Each instance is checked for null before detaching, so teardown tolerates a missing network
    /// or game manager.
    /// </summary>
    private void UnsubscribeEvent()
    {
        UnityNetWork network = UnityNetWork.Instance;
        if (network != null)
        {
            network.Protocol.OnResGangLogMessage -= ResGangLog;
        }

        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.OnGangDetailChangeEvent -= InitGangLog;
        }
    }

    private void ResGangLog(Message msg)
    {
        ResGangLogMessage res = msg as ResGangLogMessage;
        _gangLogList.Add(res.EventInfo);
        if (OnGangLogChangeEvent != null)
        {
            OnGangLogChangeEvent.Invoke();
        }
    }

    private void InitGangLog()
    {
        GangDetailInfo gangDetail = GameManager.Instance.GangMgr.GangDetail;
        this._gangLogList = gangDetail.GetEvents();
        if (this.OnGangLogChangeEvent != null)
        {
            this.OnGangLogChangeEvent();
        }
    }

    #endregion

    #region 公共方法

    /// <summary>
    /// 获取文字说明
    /// </summary>
    /// <returns>The log string.</returns>
    public string GetLogString(GangEventInfo info)
    {
        // Entries whose event type has no config produce an empty string instead of text.
        GangLogConfig logConfig = ConfigManager.Instance.GangLogConfig.GetConfigById(info.EventType);
        if (logConfig == null)
        {
            return string.Empty;
        }

        // One builder is reused across calls, so it is cleared first and returned as a new string.
        logStrBuilder.Clear();
        // The title format receives the formatted time; the description format receives the
        // event's parameters as its arguments.
        logStrBuilder.AppendFormat(LanUtil.GetLanStr(logConfig.TitleID), GetTimeText(info.EventTime));
        logStrBuilder.AppendFormat(LanUtil.GetLanStr(logConfig.DescID), info.GetEventParams().ToArray());

        return logStrBuilder.ToString();
    }

    private string GetTimeText(long time)
    {
        DateTime dt = TimeConverter.ConvertUnixTimeToDateTime(time);

        // This uses a different shared builder, so clearing it does not disturb logStrBuilder
        // while GetLogString is building.
        StringBuilder builder = Global.defaultStringBuilder;
        builder.Clear();

        int month = dt.Month;
        builder.AppendFormat(LanUtil.GetLanStr(4699), month);

        int day = dt.Day;
        builder.AppendFormat(LanUtil.GetLanStr(4700), day);

        // The time is appended in 24-hour form after the localized month and day parts.
        builder.Append(dt.ToString("HH:mm"));

        return builder.ToString();
    }

    #endregion
}
