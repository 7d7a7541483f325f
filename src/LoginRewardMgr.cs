/*
 * Tracks daily login rewards from two server messages. A static config list sets MaxDay, and the
 * player's per-day records are padded with local placeholder days up to MaxDay, sorted by day and
 * scanned for the first claimable day. Received 0 marks a claimable day, a successful claim sets
 * 1, and padding uses 2. UpdateRewardList pads only up to MaxDay, which is zero until the config
 * message arrives. The unlock state combines mission progress with whether any reward remains.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LoginRewardMgr : GameSystem
{
    /// <summary>
    /// 所有可领取的奖励内容条目数
    /// </summary>
    private int _maxDay;

    /// <summary>
    /// 当前登陆天数
    /// </summary>
    private int _curLoginDay;

    /// <summary>
    /// 当前可以领取的奖励天数,-1代表没有可领取的了
    /// </summary>
    private int _curCanRewardDay = -1;

    /// <summary>
    /// 已领取，未领取，不可领取的列表
    /// </summary>
    private List<LoginRewardInfo> _rewardList = null;

    /// <summary>
    /// Config entries in day order, read as index day - 1; null until
    /// ResLoginNewcomerRewardsInfoMsg arrives.
    /// </summary>
    private List<LoginNewcomerRewardsInfo> _LoginRewardConfigList = null;


    /// <summary>
    /// Whether mission progress has reached the needed level; once true, OnLeveRecordChanged skips
    /// further checks.
    /// </summary>
    private bool _isLoginRewardOpen;      // 记录系统的开启状态

    /// <summary>
    /// 奖励可能被领取
    /// </summary>
    public event Callback<LoginRewardInfo> OnLoginRewardedEvent;

    /// <summary>
    /// 每日奖励全部更新事件
    /// </summary>
    public event Callback OnLoginRewardChangeEvent;

    /// <summary>
    /// 每日奖励提示改变 
    /// </summary>
    public event Callback OnLoginRewardNoticeEvent;

    /// <summary>
    /// 获取静态配置表
    /// </summary>
    public event Callback OnLoginRewardItemInfoEvent;


    /// <summary>
    /// Subscribes to three responses and to mission level-record changes; Destroy removes the same
    /// handlers.
    /// </summary>
    public LoginRewardMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResLoginRewardInfoMessage += ResLoginRewardInfoMsg;
        protocol.OnResReceiveLoginRewardMessage += ResReceiveLoginRewardMsg;
        protocol.OnResLoginNewcomerRewardsInfoMessage += ResLoginNewcomerRewardsInfoMsg;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.Mission.OnLevelRecordChangedEvent += OnLeveRecordChanged;
    }

    public override void Destroy()
    {
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        if (unityNetWork != null)
        {
            Protocol protocol = unityNetWork.Protocol;
            protocol.OnResLoginRewardInfoMessage -= ResLoginRewardInfoMsg;
            protocol.OnResReceiveLoginRewardMessage -= ResReceiveLoginRewardMsg;
			protocol.OnResLoginNewcomerRewardsInfoMessage -= ResLoginNewcomerRewardsInfoMsg;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Mission.OnLevelRecordChangedEvent -= OnLeveRecordChanged;
        }
    }

    public override void OnStart(bool isInit)
    {
        if(!isInit)
        {
            return;
        }
        _isLoginRewardOpen = false;
        // The flag is reset first so the call runs the unlock check instead of returning early.
        OnLeveRecordChanged();
    }

    /// <summary>
    /// 用未领取的数据补充队列
    /// </summary>
    private void UpdateRewardList()
    {
        // The server list length, taken before padding, is the login day count. E.g. days 1 to 3
        // with MaxDay 7 give CurLoginDay 3, and days 4 to 7 are added.
        _curLoginDay = _rewardList.Count;

        for (int i = _rewardList.Count; i < MaxDay;i++ )
        {
            LoginRewardInfo newInfo = new LoginRewardInfo();
            newInfo.Day = i + 1;
            // 2 is neither 0 nor 1, so padded days are never claimable.
            newInfo.Received = 2;
            _rewardList.Add(newInfo);
        }

        // Sorting puts the lowest claimable day first for UpdateCurCanRewardDay.
        _rewardList.Sort(SortDay);
    }

    public List<LoginRewardInfo> RewardList
    {
        get { return _rewardList; }
    }

    public int CurLoginDay
    {
        get { return _curLoginDay; }
    }

    public int CurCanRewardDay
    {
        get { return _curCanRewardDay; }
    }

    /// <summary>
    /// 总共的可领奖励条目数
    /// </summary>
    public int MaxDay
    {
        get { return _maxDay; }
    }


 

    public List<LoginNewcomerRewardsInfo> LoginRewardConfigList
    {
        get
        {
            return _LoginRewardConfigList;
        }
    }

    #region 静态配置表信息返回

    private void ResLoginNewcomerRewardsInfoMsg(Message message)
    {
        ResLoginNewcomerRewardsInfoMessage mes = message as ResLoginNewcomerRewardsInfoMessage;
        _LoginRewardConfigList = mes.GetInfos();
        // The number of config entries is the number of reward days.
        _maxDay = _LoginRewardConfigList.Count;
        if (OnLoginRewardItemInfoEvent != null)
        {
            OnLoginRewardItemInfoEvent();
        }
    }
    #endregion

    #region 回包

    private void ResLoginRewardInfoMsg(Message message)
    {
        ResLoginRewardInfoMessage mes = message as ResLoginRewardInfoMessage;

        _rewardList = mes.GetRewardInfos();
        // Padding and sorting must come before the claimable-day scan, and both results feed the
        // unlock check.
        UpdateRewardList();
        UpdateCurCanRewardDay();
        UpdateSystemUnlockState();

        if (OnLoginRewardChangeEvent != null)
        {
            OnLoginRewardChangeEvent();
        }
        if (OnLoginRewardNoticeEvent != null)
        {
            OnLoginRewardNoticeEvent();
        }
    }

    private void ResReceiveLoginRewardMsg(Message message)
    {
        ResReceiveLoginRewardMessage mes = message as ResReceiveLoginRewardMessage;

        // A nonzero Res leaves every record unchanged.
        if (mes.Res != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to get login reward");
            }
            return;
        }

        LoginRewardInfo rewardInfo = null;
        for (int i = 0; i < _rewardList.Count; i++)
        {
            if (mes.Day == _rewardList[i].Day)
            {
                rewardInfo = _rewardList[i];
                break;
            }
        }
        // Marks the day claimed; the rescan below may then yield the next claimable day or -1.
        rewardInfo.Received = 1;

        UpdateCurCanRewardDay();
        UpdateSystemUnlockState();

        if (OnLoginRewardedEvent != null)
        {
            OnLoginRewardedEvent(rewardInfo);
        }
        if (OnLoginRewardNoticeEvent != null)
        {
            OnLoginRewardNoticeEvent();
        }
    }
    #endregion

    #region 请求

    public void ReqLoginReward(int day)
    {
        ReqReceiveLoginRewardMessage mes = new ReqReceiveLoginRewardMessage();
        mes.Day = day;

        Singleton<UnityNetWork>.Instance.SendMessage(mes);
    }
    #endregion

    private void OnLeveRecordChanged()
    {
        if(_isLoginRewardOpen)
        {
            return;
        }
        UpdateSystemUnlockState();
    }

    private void UpdateSystemUnlockState()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        GlobalSetting globalSetting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        // Compares the Normal-difficulty value from Mission.GetLastLevelDifficultId with
        // LoginRewardNeedLevel.
        _isLoginRewardOpen = gameMgr.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal) >= globalSetting.LoginRewardNeedLevel;

        // True when nothing is claimable and login days cover every reward day, e.g. MaxDay 7,
        // CurLoginDay 7, all claimed; the system is then reported locked.
        bool has = CurCanRewardDay == -1 && CurLoginDay >= gameMgr.LoginRewardMgr.MaxDay;

        bool isUnLock = _isLoginRewardOpen && !has;
        gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.LoginReward, isUnLock);
    }


    /// <summary>
    /// 传入的参数是从1开始的
    /// </summary>
    public bool CanGetReward(int day)
    {
        // Days above MaxDay and days missing from the list both return false.
        if (day > MaxDay)
        {
            return false;
        }

        for (int i = 0; i < _rewardList.Count; i++)
        {
            LoginRewardInfo info = _rewardList[i];
            if (info.Day == day)
            {
                return info.Received == 0;
            }
        }
        return false;
    }

    private void UpdateCurCanRewardDay()
    {
        // Stays -1 when no record has Received 0.
        _curCanRewardDay = -1;
        for (int i = 0; i < _rewardList.Count; i++)
        {
            LoginRewardInfo info = _rewardList[i];
            if (info.Received == 0)
            {
                _curCanRewardDay = info.Day;
                break;
            }
        }
    }

    /// <summary>
    /// day从1开始
    /// </summary>
    public LoginNewcomerRewardsInfo GetLoginRewardInfo(int day)
    {
        if (day > _LoginRewardConfigList.Count)
            return null;
        // Day 1 maps to index 0.
        return _LoginRewardConfigList[day - 1];
    }

    /// <summary>
    /// Ascending by Day.
    /// </summary>
    private static int SortDay(LoginRewardInfo a, LoginRewardInfo b)
    {
        return a.Day.CompareTo(b.Day);
    }
}
