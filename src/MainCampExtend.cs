/*
 * Groups campaign entries under one main tab and tracks a countdown for the group. The file also
 * holds a small flag that pairs an entrance type with whether a reward can be claimed. InitTime
 * must run before UpdateLeftTime, which callers repeat to refresh OverTimeLeft.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainCampExtend
{
    public int group;

    private float _initOverTime;
    private float _leftTime;

    public List<CampVoExtend> subTabInfoList = new List<CampVoExtend>();
    public Dictionary<int, List<CampVoExtend>> campDic = new Dictionary<int, List<CampVoExtend>>();

    public MainCampExtend()
    {
        
    }
    
    public void InitTime(int overTime)
    {
        // Turns the relative time into an absolute end point on the TimeManager clock. For
        // example, 600 with SystemTime 1000 gives 1600.
        _initOverTime = overTime + Singleton<TimeManager>.Instance.SystemTime;
    }

    public void UpdateLeftTime()
    {
        // Clamped at 0, so once the clock passes the end the countdown stays at 0 instead of going
        // negative.
        _leftTime = Mathf.Max(0, _initOverTime - Singleton<TimeManager>.Instance.SystemTime);
    }

    public float OverTimeLeft
    {
        get { return _leftTime; }
    }
}

public class CampRewardStateExtendInfo
{
    private CampEntranceType _type;
    private bool _canGetReward = false;
    
    public CampRewardStateExtendInfo(CampEntranceType type,bool canGetReward)
    {
        _type = type;
        _canGetReward = canGetReward;
    }

    public CampEntranceType Type
    {
        get { return _type; }
    }

    public bool CanGetReward
    {
        get { return _canGetReward; }
        set
        {
            if (_canGetReward == value)
            {
                return;
            }

            _canGetReward = value;
        }
    }
}
