/*
 * Tracks how long a gang bag has left, counting down against TimeManager's system time, and asks
 * GangBagMgr for fresh bag info once the time runs out.
 */
using UnityEngine;

public class GangBagTimeInfo
{
    private long _bagId;
    private float _startTime;
    private float _bagRemainTime;
    private GangBagInfo _bagInfo;

    public GangBagTimeInfo(GangBagInfo info)
    {
        _bagInfo = info;
        _bagId = info.BagId;
        _bagRemainTime = info.SurplusTime;
        // Holds the end moment, not a start: with SurplusTime 60 and system time 1000 it is 1060,
        // and at 1030 Update leaves 30.
        _startTime = info.SurplusTime + Singleton<TimeManager>.Instance.SystemTime;
    }

    public long BagId
    {
        get { return _bagId; }
    }
    public float BagRemainTime
    {
        get { return _bagRemainTime; }
    }

    public GangBagInfo BagInfo
    {
        get
        {
            return _bagInfo;
        }
    }

    /// <summary>
    /// After the remaining time reaches zero, the early return stops further updates, so the
    /// refresh request is sent once; a bag created with zero time never sends it.
    /// </summary>
    public void Update()
    {
        if (_bagRemainTime == 0.0f)
        {
            return;
        }

        _bagRemainTime = Mathf.Max(_startTime - Singleton<TimeManager>.Instance.SystemTime, 0.0f);
        if (_bagRemainTime == 0.0f)
        {
            GangBagMgr mgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
            mgr.RequestGangBagInfo(_bagId);
        }
    }
}
