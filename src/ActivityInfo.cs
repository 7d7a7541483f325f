/*
 * Tracks one gang instance activity's remaining open time and the player's challenge cooldown.
 * Server-relative seconds are turned into absolute deadlines against TimeManager.SystemTime. The
 * constructor seeds from the instance info and pulls self info from GangActivityMgr. The two
 * Update...Info methods replace data only when ids match, and UpdateActivityCloseTime and
 * UpdateActivityCD are called repeatedly to recompute the countdowns from those deadlines.
 */
using UnityEngine;
using DG.Tweening;

public class ActivityInfo
{
    int _id;
    GangInstanceInfo _info;
    GangInstanceSelfInfo _selfInfo;
    float _activityCloseTime;		// 活动关闭的时间点
    float _activityCloseLeftTime;	// 活动剩余开启时间

    float _activityCoolingTime;		// 冷却的时间点
    float _activityCD;

    public ActivityInfo(GangInstanceInfo info)
    {
        _id = info.InstanceId;
        _info = info;
        _activityCloseLeftTime = info.ResetSec;
        // Storing an absolute deadline lets the countdown be recomputed from the clock; ResetSec
        // 300 at SystemTime 1000 gives 1300.
        _activityCloseTime = _activityCloseLeftTime + Singleton<TimeManager>.Instance.SystemTime;

        GangActivityMgr activitymgr = Singleton<GameManager>.Instance.GangActivityMgr;
        GangInstanceSelfInfo selfInfo = activitymgr.GetGangActivitySelfInfoByInstanceID(_id); ;
        // Null self info is ignored, so _selfInfo stays null and _activityCD stays zero.
        UpdateActivitySelfInfo(selfInfo);

    }

    public int Id
    {
        get { return _id; }
    }

    public bool IsOpened
    {
        // Reads the server snapshot rather than the local countdown, so this changes only when
        // UpdateActivity supplies new info.
        get { return _info.ResetSec > 0 && _info.Hp > 0; }
    }

    public GangInstanceInfo Info
    {
        get { return _info; }
    }

    public GangInstanceSelfInfo SelfInfo
    {
        get { return _selfInfo; }
    }

    public float ActivityCloseLeftTime
    {
        get { return _activityCloseLeftTime; }
    }

    public float ActivityCD
    {
        get { return _activityCD; }
    }

    public void UpdateActivity(GangInstanceInfo info)
    {
        // Info with a different id is dropped without changing any state.
        if (_id != info.InstanceId)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("Gang activity id mismatch! Id {0}, newId {1}", _id, info.InstanceId));
            return;
        }
        _info = info;
        _activityCloseLeftTime = info.ResetSec;
        _activityCloseTime = _activityCloseLeftTime + Singleton<TimeManager>.Instance.SystemTime;
    }

    public void UpdateActivitySelfInfo(GangInstanceSelfInfo info)
    {
        if (info == null)
        {
            return;
        }

        if (_id != info.InstanceId)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("Gang activity id mismatch! Id {0}, newId {1}", _id, info.InstanceId));
            return;
        }
        _selfInfo = info;
        _activityCD = info.ChallengeCD;
        _activityCoolingTime = _activityCD + Singleton<TimeManager>.Instance.SystemTime;
    }

    public void UpdateActivityCloseTime()
    {
        // Once the countdown reaches 0 it stays there until UpdateActivity resets it, and the
        // clamp keeps it from going negative.
        if (_activityCloseLeftTime > 0)
            _activityCloseLeftTime = Mathf.Max(_activityCloseTime - Singleton<TimeManager>.Instance.SystemTime, 0);
    }

    public void UpdateActivityCD()
    {
        // With a cooling time of 1300, SystemTime 1250 gives 50 and 1400 gives 0.
        if (_activityCD > 0)
            _activityCD = Mathf.Max(_activityCoolingTime - Singleton<TimeManager>.Instance.SystemTime, 0);
    }
}
