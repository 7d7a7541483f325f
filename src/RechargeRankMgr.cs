/*
 * Tracks two server-driven ranking events, recharge and consume, each held as a RechargeRankInfo
 * in a two-slot array indexed by RankType. A sync message rebuilds both slots, counts the open
 * ones, updates the system unlock state and starts a shared countdown timer if any event is open.
 * A separate list message then fills in the day and total rankings of the open events. Tick counts
 * down each open event's remaining time and cancels the timer once nothing is open, and listeners
 * are notified through callback events after each step.
 */
using System.Collections.Generic;
using UnityEngine;

public class RechargeRankMgr : GameSystem
{
    public enum ShowType
    {
        OneDay,
        All
    }
    public enum OpenType
    {
        Close,
        Open
    }

    /// <summary>
    /// Recharge and Consume double as indices into infoArr, so they must stay 0 and 1; Count and
    /// All are only produced as results of GetOpenRankType.
    /// </summary>
    public enum RankType
    {
        Recharge,
        Consume,
        Count,
        All,
    }

    /// <summary>
    /// Values start at 1 and match the Type code carried by each ranking bean; ResRechargeRankList
    /// treats any value other than the two recharge ones as a consume ranking.
    /// </summary>
    public enum ContentType
    {
        RechargeOneDay = 1,
        RechargeAll,
        ConsumeOneDay,
        ConsumeAll
    }

    /// <summary>
    /// One timer is shared by both events; the first open event in FixRankData creates it and
    /// CancelTimer clears it.
    /// </summary>
    private TimerEvent _timerEvent;
    private float _leftTime;
    /// <summary>
    /// Number of open events in the last sync, from 0 to 2; it is reset before each rebuild.
    /// </summary>
    private int _openNum;
    private RechargeRankInfo[] infoArr = new RechargeRankInfo[2];
    /// <summary>
    /// Snapshot of one event: dates, rewards and remaining time are filled only when it is open,
    /// while DayRank and SumRank arrive later from the ranking list message.
    /// </summary>
    public class RechargeRankInfo
    {
        public bool IsOpen;
        public string StartTime;
        public string EndTime;
        public float TodayLeftTime;
        public RankType type;
        public RechargeRankBean DayRank;
        public RechargeRankBean SumRank;
        public List<RankingReward> DayReward = new List<RankingReward>();
        public List<RankingReward> SumReward = new List<RankingReward>();
        public RechargeRankInfo(RankType type, bool isOpen)
        {
            this.type = type;
            this.IsOpen = isOpen;
        }

    }
    /// <summary>
    /// Both server handlers stay subscribed for the life of the manager; Destroy removes the same
    /// two.
    /// </summary>
    public RechargeRankMgr()
    {
        var protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResSyncRechargeRankMessage += ResSyncRechargeRank;
        protocol.OnResRechargeRankListMessage += ResRechargeRankList;
    }

    public event Callback OnTickEvent;
    public event Callback OnRechargeRankListEvent;
    public event Callback OnRankingRewardListEvent;
    public event Callback OnResSyncInfoEvent;
    public event Callback OnRankCloseEvent;

    public int OpenNum { get { return _openNum; } }
    /// <summary>
    /// Null slots, which exist before the first sync, count as closed.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            bool isOpen = false;
            for (int i = 0; i < infoArr.Length; i++)
            {
                if (infoArr[i] != null && infoArr[i].IsOpen)
                {
                    isOpen = true;
                    break;
                }
            }
            return isOpen;
        }
    }

    public bool IsRechargeOpen
    {
        get
        {
            RechargeRankInfo info = infoArr[0];
            if (info == null || !info.IsOpen)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The open count is reset so it reflects only this message, and both slots are rebuilt before
    /// the unlock state is computed, because IsOpen reads the newly stored infos.
    /// </summary>
    private void ResSyncRechargeRank(Message arg)
    {
        ResSyncRechargeRankMessage data = arg as ResSyncRechargeRankMessage;
        _openNum = 0;
        FixRankData(data.Recharge, RankType.Recharge);
        FixRankData(data.Consume, RankType.Consume);
        SetUnlockState(IsOpen);
        if (OnResSyncInfoEvent != null)
        {
            OnResSyncInfoEvent();
        }
    }

    /// <summary>
    /// The slot is always replaced by a new info, so rankings from an earlier list message are
    /// dropped and must be requested again. The timer is created only if none exists, so two open
    /// events share one timer.
    /// </summary>
    void FixRankData(RechargeRankDate data, RankType type)
    {
        RechargeRankInfo newInfo = new RechargeRankInfo(type, data.Type == (int)OpenType.Open);
        if (newInfo.IsOpen)
        {
            newInfo.StartTime = data.StartTime;
            newInfo.EndTime = data.EndTime;
            newInfo.TodayLeftTime = data.TodayLeftTime;
            newInfo.DayReward.AddRange(data.GetDayReward());
            newInfo.SumReward.AddRange(data.GetSumReward());
            if (_timerEvent == null)
            {
                _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1, TimeType.Unscaled);
            }
            _openNum++;
        }
        infoArr[(int)type] = newInfo;
    }

    /// <summary>
    /// Each bean is routed by its ContentType to the day or total ranking of its event; beans for
    /// an event that is closed or not yet synced are skipped. Listeners are notified once after the
    /// whole list, even if every bean was skipped.
    /// </summary>
    private void ResRechargeRankList(Message arg)
    {
        ResRechargeRankListMessage data = arg as ResRechargeRankListMessage;
        List<RechargeRankBean> listArr = data.GetRankInfo();
        for (int idx = 0; idx < listArr.Count; idx++)
        {
            RechargeRankBean bean = listArr[idx];
            ContentType contentType = (ContentType)bean.Type;
            if (contentType == ContentType.RechargeAll || contentType == ContentType.RechargeOneDay)
            {
                RechargeRankInfo info = infoArr[(int)RankType.Recharge];
                if (info == null || !info.IsOpen)
                {
                    if (Global.DEBUG)
                    {
                        UnityEngine.Debug.LogWarning("receive recharge rank!but this is not open!");
                    }
                    continue;
                }
                if (contentType == ContentType.RechargeOneDay)
                {
                    info.DayRank = bean;
                }
                else
                {
                    info.SumRank = bean;
                }
            }
            else
            {
                RechargeRankInfo info = infoArr[(int)RankType.Consume];
                if (info == null || !info.IsOpen)
                {
                    if (Global.DEBUG)
                    {
                        UnityEngine.Debug.LogWarning("receive consume rank!but this is not open!");
                    }
                    continue;
                }
                if (contentType == ContentType.ConsumeOneDay)
                {
                    info.DayRank = bean;
                }
                else
                {
                    info.SumRank = bean;
                }
            }
        }

        if (OnRechargeRankListEvent != null)
        {
            OnRechargeRankListEvent();
        }
    }

    /// <summary>
    /// The reply arrives later through ResRechargeRankList, which raises OnRechargeRankListEvent.
    /// </summary>
    public void OpenPanelCommand()
    {
        ReqRechargeRankListMessage req = new ReqRechargeRankListMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    public override void OnLogin(bool isInit)
    {
        base.OnLogin(isInit);
    }

    public override void Destroy()
    {
        base.Destroy();
        var network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResRechargeRankListMessage -= ResRechargeRankList;
            protocol.OnResSyncRechargeRankMessage -= ResSyncRechargeRank;
        }
        CancelTimer();
    }

    /// <summary>
    /// Clearing the field lets FixRankData create a new timer on the next sync that opens an event.
    /// </summary>
    void CancelTimer()
    {
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    /// <summary>
    /// The timer stops itself once no event is open. Otherwise each call lowers every open event's
    /// remaining time by 1, clamped at 0, then notifies tick listeners; for example 3 becomes 2,
    /// and 0.5 becomes 0.
    /// </summary>
    void Tick()
    {
        if (!IsOpen)
        {
            CancelTimer();
            return;
        }

        float now = Singleton<TimeManager>.Instance.SystemTime;
        for (int i = 0; i < infoArr.Length; i++)
        {
            RechargeRankInfo info = infoArr[i];
            if (info != null && info.IsOpen)
            {
                info.TodayLeftTime = Mathf.Max(0, info.TodayLeftTime -= 1);
            }
        }

        if (OnTickEvent != null)
        {
            OnTickEvent();
        }
    }
    /// <summary>
    /// OnRankCloseEvent fires only when the system is closed, never when it opens.
    /// </summary>
    private void SetUnlockState(bool isOpen)
    {
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.RechargeRank, isOpen, 0);
        if (!isOpen && OnRankCloseEvent != null)
        {
            OnRankCloseEvent();
        }
    }

    //===============后台配置接口Start==================
    public RechargeRankInfo GetRankInfoByType(RankType _rankType)
    {
        // A closed event and an event not yet synced both give null, so callers cannot tell them
        // apart.
        RechargeRankInfo info = infoArr[(int)_rankType];
        if (info == null || !info.IsOpen)
        {
            return null;
        }
        return info;
    }

    /// <summary>
    /// OneDay selects the day ranking and any other ShowType the total ranking; the result is null
    /// if the event is closed or its list has not arrived.
    /// </summary>
    public RechargeRankBean GetRankListByTypeAndShowType(RankType _rankType, ShowType _showType)
    {
        RechargeRankInfo info = GetRankInfoByType(_rankType);
        if (info != null)
        {
            return (_showType == ShowType.OneDay) ? info.DayRank : info.SumRank;
        }
        return null;
    }

    /// <summary>
    /// Starts at Count to mean none open, takes the type of the first open slot, and becomes All if
    /// a second slot is open; for example, only Consume open gives Consume, and both open give All.
    /// </summary>
    public RankType GetOpenRankType()
    {
        RankType returnType = RankType.Count;
        for (int i = 0; i < infoArr.Length; i++)
        {
            RechargeRankInfo info = infoArr[i];
            if (info != null && info.IsOpen)
            {
                if (returnType == RankType.Count)
                {
                    returnType = (RankType)i;
                }
                else
                {
                    returnType = RankType.All;
                }
            }
        }
        return returnType;
    }
    //===============后台配置接口End==================
}
