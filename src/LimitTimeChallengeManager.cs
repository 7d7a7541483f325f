/*
 * Keeps the player's time-limited challenges in sync with server messages and runs a countdown for
 * each challenge that is still in progress. Four protocol handlers replace or patch the challenge
 * list and the parallel countdown list. Each handler then refreshes the timer, the
 * soonest-expiring alert id, the finished and time-over flags and the system's open state, and
 * raises events for the UI. A TimerEventMgr timer callback recomputes each remaining time from a
 * stored absolute end time, moves expired ids into the time-over list and cancels the timer once
 * nothing is counting down. The alert threshold is read in Init; until then it is zero, so no
 * challenge can qualify for the alert.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Countdown record for one challenge: leftTime is the last computed remaining seconds, endTime the
/// absolute TimeManager.SystemTime at which it reaches zero, e.g. ReduceSeconds 120 received at
/// SystemTime 1000 gives endTime 1120.
/// </summary>
public class LimitTimeChallengeTime
{
    public int id;
    public float leftTime;
    public float endTime;
}

/// <summary>
/// 限时挑战系统管理器
/// </summary>
public class LimitTimeChallengeManager : GameSystem
{
    /// <summary>
    /// Server challenge records, re-sorted with SortChallenge after most changes; ChallengeList
    /// returns this same instance, so callers see later reorders and removals.
    /// </summary>
    private List<LimitTimeChallengeInfoIns> _challengeList = new List<LimitTimeChallengeInfoIns>();

    /// <summary>
    /// One countdown entry per challenge id that is not Finished; entries are dropped when they hit
    /// zero, finish or are confirmed over.
    /// </summary>
    private List<LimitTimeChallengeTime> _challengesTimeInfoList = new List<LimitTimeChallengeTime>();

    /// <summary>
    /// Ids whose countdown reached zero; the tick adds each id once, RemoveChallengeTimeInfo
    /// removes them, and a full list refresh clears them.
    /// </summary>
    private List<int> _timeOverChallengeList = new List<int>();

    /// <summary>
    /// Seconds from global setting record 1; a challenge with 0 &lt; leftTime &lt;= this value is a
    /// candidate for the alert.
    /// </summary>
    private int _minLeftTimeToAlert;

    /// <summary>
    /// Id of the challenge with the smallest remaining time inside the alert window, or -1 when
    /// none qualifies.
    /// </summary>
    private int _minLeftTimeChallengeId = -1;

    /// <summary>
    /// 是否有已完成的限时挑战任务
    /// </summary>
    private bool _hasFinishedChallenge;

    /// <summary>
    /// 是否有超时的限时挑战
    /// </summary>
    private bool _hasTimeOverChallenge;

    /// <summary>
    /// 是否有新增的限时挑战
    /// </summary>
    private bool _hasNewChallenge;

    /// <summary>
    /// Null whenever no countdown is running; UpdateTimer creates one only when this is null, so at
    /// most one timer is registered.
    /// </summary>
    private TimerEvent _timerEvent;

    private bool _isOpen;

    /// <summary>
    /// Ids first seen through a single-challenge update; the full list refresh does not clear it,
    /// only OnLogin and ClearNewChallengeList do.
    /// </summary>
    private List<int> _newChallengeList = new List<int>();      // 保存新增的任务挑战



    /// <param name="updatedChallenge">更新项</param>
    /// <param name="updateType">更新类型</param>
    public event Callback<LimitTimeChallengeInfoIns, LimitTimeChallengeUpdateType> OnChallengeUpdateEvent;

    /// <summary>
    /// Raised at the end of every timer tick, after all remaining times and the time-over flag are
    /// updated.
    /// </summary>
    public event Callback OnLimitTimeChallengeTickEvent;

    /// <param name="hasTimeOver">是否还有超时的任务</param>
    public event Callback<bool> HasTimeOverChallengeStateChangedEvent;

    /// <param name="hasChallenge">是否还有已完成的任务</param>
    public event Callback<bool> HasFinishedChallengeStateChangedEvent;

    /// <param name="hasChallenge">是否还有新的任务</param>
    public event Callback<bool> HasNewChallengeStateChangedEvent;

    /// <summary>
    /// Raised when _minLeftTimeChallengeId changes, either from the tick or from
    /// UpdateMinLeftTimeChallenge; listeners read the new id through MinLeftTimeChallengeId.
    /// </summary>
    public event Callback OnMinLeftTimeChallengeChangedEvent;

    public bool IsSystemOpened
    {
        get { return _isOpen; }
        private set
        {
            // Returning on an unchanged value keeps the unlock manager from being told the same
            // state repeatedly.
            if (_isOpen == value)
            {
                return;
            }
            _isOpen = value;
            Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.LimitTimeChallenge, _isOpen);
        }
    }

    /// <summary>
    /// Subscribes to the four challenge responses; Destroy removes exactly these four handlers.
    /// </summary>
    public LimitTimeChallengeManager()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResLimitTimeChallengeInfosMessage += ResLimitTimeChallengeInfos;
        protocol.OnResLimitTimeChallengeInfoMessage += ResLimitTimeChallengeInfo;
        protocol.OnResLimitTimeChallengeRewardMessage += ResLimitTimeChallengeReward;
        protocol.OnResLimitTimeChallengeInfoBySeeMessage += ResConfirmLimitTimeChallenge;
    }

    public override void Destroy()
    {
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        // Each singleton is null-checked before unsubscribing, so Destroy runs even if either one
        // is already gone.
        if (unityNetWork != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResLimitTimeChallengeInfosMessage -= ResLimitTimeChallengeInfos;
            protocol.OnResLimitTimeChallengeInfoMessage -= ResLimitTimeChallengeInfo;
            protocol.OnResLimitTimeChallengeRewardMessage -= ResLimitTimeChallengeReward;
            protocol.OnResLimitTimeChallengeInfoBySeeMessage -= ResConfirmLimitTimeChallenge;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    public override void Init()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Level changes can open the system later, so the handler is attached here and removed in
        // Destroy.
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        _minLeftTimeToAlert = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).LimitTimeChallengeAlert;
    }

    public override void OnLogin(bool isInit)
    {
        // When isInit is false, all cached challenges, countdowns and flags are kept as they are.
        if (!isInit)
        {
            return;
        }

        _challengeList.Clear();
        _timeOverChallengeList.Clear();
        _challengesTimeInfoList.Clear();
        _newChallengeList.Clear();
        _timeOverChallengeList.Clear();
        _minLeftTimeChallengeId = -1;

        _hasTimeOverChallenge = false;
        _hasFinishedChallenge = false;
        _hasNewChallenge = false;
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // Writing the field bypasses the setter, so nothing is pushed here; UpdateOpenState then
        // notifies the unlock manager only if the computed state is open.
        _isOpen = false;
        UpdateOpenState();
    }

    /// <summary>
    /// Replaces the whole list. The countdown list is rebuilt before sorting because SortChallenge
    /// reads remaining times through GetChallengeLeftTime; sorted without it, every unfinished
    /// challenge would compare as 0 seconds and fall back to id order.
    /// </summary>
    private void ResLimitTimeChallengeInfos(Message message)
    {
        ResLimitTimeChallengeInfosMessage mes = message as ResLimitTimeChallengeInfosMessage;
        _challengeList = mes.GetLimitTimeChallengeInfoIns();

        _challengesTimeInfoList.Clear();
        _timeOverChallengeList.Clear();
        for (int i = 0; i < _challengeList.Count; i++)
        {
            LimitTimeChallengeInfoIns challengeInfo = _challengeList[i];
            // Only NotFinish challenges get a countdown here; any other status gets none and
            // reports 0 from GetChallengeLeftTime.
            if (challengeInfo.Status == (int)CondtionRewardMissionStatus.NotFinish)   // 未完成
            {
                LimitTimeChallengeTime info = new LimitTimeChallengeTime();
                info.id = challengeInfo.LimitTimeChallengeId;
                info.leftTime = challengeInfo.ReduceSeconds;
                info.endTime = info.leftTime + Singleton<TimeManager>.Instance.SystemTime;
                _challengesTimeInfoList.Add(info);
            }
        }
        _challengeList.Sort(SortChallenge);

        // Timer and alert depend on the rebuilt countdown list; the open state is checked last
        // because the list may now be empty or non-empty.
        UpdateTimer();
        UpdateMinLeftTimeChallenge();
        UpdateHasFinishedChallenge();

        UpdateOpenState();
    }

    /// <summary>
    /// Merges one challenge. An unknown id is an Add; otherwise a change of status to Finished is a
    /// Finish, else a changed Value is a ProgressUpdate, else a LeftTimeUpdate.
    /// </summary>
    private void ResLimitTimeChallengeInfo(Message message)
    {
        ResLimitTimeChallengeInfoMessage mes = message as ResLimitTimeChallengeInfoMessage;
        LimitTimeChallengeInfoIns challengeInfo = mes.LimitTimeChallengeInfoIns;
        int challengeId = challengeInfo.LimitTimeChallengeId;

        bool isAddNew = false;
        bool isNewFinish = false;
        bool onlyLeftTimeUpdated = false;
        bool onlyProgressUpdated = false;

        LimitTimeChallengeInfoIns originalInfo = GetChallengeInfo(challengeId);
        if (originalInfo == null)       // 新增的挑战(包括进度为0的新增挑战)
        {
            isAddNew = true;
            _newChallengeList.Add(challengeId);
            _challengeList.Add(challengeInfo);
            UpdateChallengeTimeInfo(challengeInfo);
            _challengeList.Sort(SortChallenge);

            // A new challenge can arrive already Finished; it is then marked both new and
            // finished, but the event still reports Add because Add is checked first below.
            if (challengeInfo.Status == (int)CondtionRewardMissionStatus.Finished)       // 新增的挑战因为有外部事件累积进度而导致状态可以直接变为可领取奖励
            {
                isNewFinish = true;
            }
        }
        else                            // 原有的挑战有信息更新
        {
            // E.g. status NotFinish to Finished while Value goes 3 to 5 counts as a finish, not as
            // a progress update.
            if (originalInfo.Status != challengeInfo.Status && challengeInfo.Status == (int)CondtionRewardMissionStatus.Finished)    // 挑战任务有状态转变，并且是新增的可领取状态，不管时间状态改变与否
            {
                isNewFinish = true;
            }
            else if (originalInfo.Value != challengeInfo.Value)                                     // 进度值有改变，不论时间或者状态改变与否
            {
                onlyProgressUpdated = true;
            }
            else                                                                                    // 只有剩余时间发生改变
            {
                onlyLeftTimeUpdated = true;
            }

            // Fields are copied into the stored object instead of swapping it, so the element in
            // _challengeList and any reference taken from ChallengeList see the new values.
            originalInfo.Value = challengeInfo.Value;
            originalInfo.Status = challengeInfo.Status;
            originalInfo.ReduceSeconds = challengeInfo.ReduceSeconds;
            originalInfo.IsOverSee = challengeInfo.IsOverSee;
            originalInfo.Total = challengeInfo.Total;
            UpdateChallengeTimeInfo(challengeInfo);

            // Progress-only changes keep the current order, matching IsNeedSortChallengeList,
            // which returns false for ProgressUpdate.
            if (isNewFinish || onlyLeftTimeUpdated)
            {
                _challengeList.Sort(SortChallenge);
            }
        }
        UpdateChallengeTimeInfo(challengeInfo);
        // The alert and timer are recomputed after the countdown entries change; UpdateTimer stops
        // the timer if the last entry was removed.
        UpdateMinLeftTimeChallenge();
        UpdateTimer();
        UpdateOpenState();

        if (isAddNew)
        {
            // These flags are only raised here; HasNewChallenge is cleared by
            // ClearNewChallengeList and HasFinishedChallenge by UpdateHasFinishedChallenge.
            HasNewChallenge = true;
        }
        if (isNewFinish)
        {
            HasFinishedChallenge = true;
        }

        if (OnChallengeUpdateEvent != null)
        {
            // Priority is Add, then ProgressUpdate, then Finish, then LeftTimeUpdate.
            LimitTimeChallengeUpdateType uType = LimitTimeChallengeUpdateType.None;
            if (isAddNew)
            {
                uType = LimitTimeChallengeUpdateType.Add;
            }
            else if (onlyProgressUpdated)
            {
                uType = LimitTimeChallengeUpdateType.ProgressUpdate;
            }
            else if (isNewFinish)
            {
                uType = LimitTimeChallengeUpdateType.Finish;
            }
            else if (onlyLeftTimeUpdated)
            {
                uType = LimitTimeChallengeUpdateType.LeftTimeUpdate;
            }

            OnChallengeUpdateEvent(challengeInfo, uType);
        }
    }

    private void ResLimitTimeChallengeReward(Message message)
    {
        ResLimitTimeChallengeRewardMessage mes = message as ResLimitTimeChallengeRewardMessage;
        // A nonzero Result leaves all state untouched and only logs in debug builds.
        if (mes.Result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LimitTimeChallenge reward failed " + mes.LimitTimeChallengeId);
            }
            return;
        }
        LimitTimeChallengeInfoIns challengeInfo = GetChallengeInfo(mes.LimitTimeChallengeId);
        // The status is set before removal, so the event below hands listeners the removed object
        // already marked Rewarded.
        challengeInfo.Status = (int)CondtionRewardMissionStatus.Rewarded;
        RemoveChallengeInfo(challengeInfo.LimitTimeChallengeId);
        UpdateHasFinishedChallenge();
        UpdateOpenState();
        if (OnChallengeUpdateEvent != null)
        {
            OnChallengeUpdateEvent(challengeInfo, LimitTimeChallengeUpdateType.Rewarded);
        }
    }

    private void ResConfirmLimitTimeChallenge(Message message)
    {
        ResLimitTimeChallengeInfoBySeeMessage mes = message as ResLimitTimeChallengeInfoBySeeMessage;
        LimitTimeChallengeInfoIns challengeInfo = mes.LimitTimeChallengeInfoIns;
        // IsOverSee 1 drops the challenge entirely; RemoveChallengeTimeInfo also takes its id out
        // of the time-over list and refreshes HasTimeOverChallenge.
        if (challengeInfo.IsOverSee == 1)           // overSee, remove the challenge info
        {
            RemoveChallengeInfo(challengeInfo.LimitTimeChallengeId);
            RemoveChallengeTimeInfo(challengeInfo.LimitTimeChallengeId);
            UpdateOpenState();
            if (OnChallengeUpdateEvent != null)
            {
                OnChallengeUpdateEvent(challengeInfo, LimitTimeChallengeUpdateType.TimeOverRemoved);
            }
        }
        else                                        // update
        {
            // Otherwise the server sent fresh values for an existing challenge: they are copied
            // into the stored object, and its countdown, the alert and the timer are refreshed.
            LimitTimeChallengeInfoIns exitChallengeInfo = GetChallengeInfo(challengeInfo.LimitTimeChallengeId);
            exitChallengeInfo.ReduceSeconds = challengeInfo.ReduceSeconds;
            exitChallengeInfo.Value = challengeInfo.Value;
            exitChallengeInfo.Status = challengeInfo.Status;
            exitChallengeInfo.Total = challengeInfo.Total;
            UpdateChallengeTimeInfo(challengeInfo);
            UpdateMinLeftTimeChallenge();
            UpdateTimer();

            if (exitChallengeInfo.Status == (int)CondtionRewardMissionStatus.Finished)
            {
                // Only raises the finished flag; a status that is no longer Finished does not
                // clear it here.
                HasFinishedChallenge = true;
            }

            _challengeList.Sort(SortChallenge);
            if (OnChallengeUpdateEvent != null)
            {
                // The event receives the message's instance, not the stored exitChallengeInfo.
                OnChallengeUpdateEvent(challengeInfo, LimitTimeChallengeUpdateType.LeftTimeUpdate);
            }
        }
    }

    /// <summary>
    /// 请求领取奖励
    /// </summary>
    public void ReqGetReward(int challengeId)
    {
        // Only sends the request; local state changes when ResLimitTimeChallengeReward handles the
        // reply.
        ReqLimitTimeChallengeRewardMessage message = new ReqLimitTimeChallengeRewardMessage();
        message.LimitTimeChallengeId = challengeId;
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    /// <summary>
    /// 请求确认已经超时的挑战
    /// </summary>
    public void ReqConfirmChallengeTimeover(int challengeId)
    {
        // The reply is handled by ResConfirmLimitTimeChallenge; ConfirmChallengeTimeOver wraps
        // this call with checks.
        ReqLimitTimeChallengeSeeMessage message = new ReqLimitTimeChallengeSeeMessage();
        message.LimitTimeChallengeId = challengeId;
        Singleton<UnityNetWork>.Instance.SendMessage(message);
    }

    /// <summary>
    /// Finished challenges lose their countdown entry; any other status gets one created if missing
    /// and restarted from ReduceSeconds.
    /// </summary>
    private void UpdateChallengeTimeInfo(LimitTimeChallengeInfoIns challengeInfo)
    {
        LimitTimeChallengeTime tInfo = GetChallengeTimeInfo(challengeInfo.LimitTimeChallengeId);
        if (challengeInfo.Status == (int)CondtionRewardMissionStatus.Finished)
        {
            if (tInfo != null)
            {
                RemoveChallengeTimeInfo(challengeInfo.LimitTimeChallengeId);
            }
        }
        else
        {
            if (tInfo == null)
            {
                tInfo = new LimitTimeChallengeTime();
                tInfo.id = challengeInfo.LimitTimeChallengeId;
                _challengesTimeInfoList.Add(tInfo);
            }
            tInfo.leftTime = challengeInfo.ReduceSeconds;
            // Anchoring to SystemTime lets each tick recompute leftTime from the clock, so the
            // remaining time does not depend on how regularly the timer fires.
            tInfo.endTime = tInfo.leftTime + Singleton<TimeManager>.Instance.SystemTime;
        }
    }

    /// <summary>
    /// Timer callback. It walks backwards so RemoveAt does not skip the next entry. E.g. endTime
    /// 1120 at SystemTime 1119.4 gives 0.6; at 1121 Mathf.Max clamps to 0 and the entry expires.
    /// </summary>
    private void UpdateChallengeLeftTime()
    {
        for (int i = _challengesTimeInfoList.Count - 1; i >= 0; i--)
        {
            LimitTimeChallengeTime challenge = _challengesTimeInfoList[i];
            challenge.leftTime = Mathf.Max(0, challenge.endTime - Singleton<TimeManager>.Instance.SystemTime);

            // Fills the alert slot only while it is empty; with threshold 60, the first entry seen
            // at 0 < leftTime <= 60 takes it, and a shorter one found later does not replace it
            // until UpdateMinLeftTimeChallenge runs.
            if (_minLeftTimeChallengeId == -1 && challenge.leftTime > 0 && challenge.leftTime <= _minLeftTimeToAlert)
            {
                _minLeftTimeChallengeId = challenge.id;
                if (OnMinLeftTimeChallengeChangedEvent != null)
                {
                    OnMinLeftTimeChallengeChangedEvent();
                }
            }
            else if (challenge.leftTime == 0)
            {
                // The IndexOf check keeps ids unique in the time-over list. If the expiring entry
                // held the alert slot, the slot is recomputed from the entries still present.
                if (_timeOverChallengeList.IndexOf(challenge.id) == -1)
                {
                    _timeOverChallengeList.Add(challenge.id);
                }
                _challengesTimeInfoList.RemoveAt(i);
                if (challenge.id == _minLeftTimeChallengeId)
                {
                    UpdateMinLeftTimeChallenge();
                }
            }
        }

        // Stops ticking once nothing counts down; UpdateTimer starts a new timer when entries
        // appear again.
        if (_challengesTimeInfoList.Count == 0 && _timerEvent != null)      // no timer to count limit time
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }

        // Recomputed every tick; the setter raises its event only on a real change.
        HasTimeOverChallenge = _timeOverChallengeList.Count > 0;

        if (OnLimitTimeChallengeTickEvent != null)
        {
            OnLimitTimeChallengeTickEvent();
        }
    }

    /// <summary>
    /// Creates a timer when countdown entries exist and none is running, and cancels it when the
    /// list is empty.
    /// </summary>
    private void UpdateTimer()
    {
        bool noLimitTimeChallenge = _challengesTimeInfoList.Count == 0;
        if (noLimitTimeChallenge)
        {
            if (_timerEvent != null)
            {
                _timerEvent.Cancel();
                _timerEvent = null;
            }
        }
        else
        {
            if (_timerEvent == null)
            {
                _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, UpdateChallengeLeftTime, 0, 1f, TimeType.Unscaled);
            }
        }
    }
    /// <summary>
    /// Full rescan for the smallest leftTime inside (0, threshold]; time 0 means none found yet,
    /// which works because candidates are always above 0. E.g. threshold 60 and entries 45, 30, 90
    /// pick the 30-second one.
    /// </summary>
    private void UpdateMinLeftTimeChallenge()
    {
        float time = 0;
        int newChallengeId = -1;
        for (int i = 0; i < _challengesTimeInfoList.Count; i++)
        {
            LimitTimeChallengeTime challenge = _challengesTimeInfoList[i];
            if (challenge.leftTime > 0 && challenge.leftTime <= _minLeftTimeToAlert)
            {
                if (time == 0 || time > challenge.leftTime)
                {
                    time = challenge.leftTime;
                    newChallengeId = challenge.id;
                }
            }
        }
        if (newChallengeId != _minLeftTimeChallengeId)      // something changed
        {
            _minLeftTimeChallengeId = newChallengeId;
            if (OnMinLeftTimeChallengeChangedEvent != null)
            {
                OnMinLeftTimeChallengeChangedEvent();
            }
        }
    }

    /// <summary>
    /// Returns the last computed value and 0 for any id without a countdown entry, whether
    /// finished, expired or unknown.
    /// </summary>
    public float GetChallengeLeftTime(int challengeId)
    {
        for (int i = 0; i < _challengesTimeInfoList.Count; i++)
        {
            LimitTimeChallengeTime info = _challengesTimeInfoList[i];
            if (challengeId == info.id)
            {
                return info.leftTime;
            }
        }
        return 0;
    }

    private LimitTimeChallengeTime GetChallengeTimeInfo(int challengeId)
    {
        for (int i = 0; i < _challengesTimeInfoList.Count; i++)
        {
            LimitTimeChallengeTime info = _challengesTimeInfoList[i];
            if (challengeId == info.id)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes at most one countdown entry, then the id's time-over membership; the flag is
    /// refreshed only if the id was in that list.
    /// </summary>
    private void RemoveChallengeTimeInfo(int challengeId)
    {
        for (int i = _challengesTimeInfoList.Count - 1; i >= 0; i--)
        {
            if (_challengesTimeInfoList[i].id == challengeId)
            {
                _challengesTimeInfoList.RemoveAt(i);
                break;
            }
        }
        if (_timeOverChallengeList.Remove(challengeId))
        {
            HasTimeOverChallenge = _timeOverChallengeList.Count > 0;
        }
    }

    /// <summary>
    /// True if any stored challenge is Finished; the setter fires only when the result differs.
    /// </summary>
    private void UpdateHasFinishedChallenge()
    {
        bool hasFinished = false;
        for (int i = 0; i < _challengeList.Count; i++)
        {
            LimitTimeChallengeInfoIns chanlengeInfo = _challengeList[i];
            if (chanlengeInfo.Status == (int)CondtionRewardMissionStatus.Finished)
            {
                hasFinished = true;
                break;
            }
        }
        HasFinishedChallenge = hasFinished;
    } 

    /// <summary>
    /// Linear search by id; returns null when the id is not stored.
    /// </summary>
    public LimitTimeChallengeInfoIns GetChallengeInfo(int challengeId)
    {
        for (int i = 0; i < _challengeList.Count; i++)
        {
            LimitTimeChallengeInfoIns info = _challengeList[i];
            if (info.LimitTimeChallengeId == challengeId)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// 确认任务限时已经超了
    /// </summary>
    public void ConfirmChallengeTimeOver(int challengeId)
    {
        LimitTimeChallengeInfoIns info = GetChallengeInfo(challengeId);
        // IsTimeOverChallenge is checked first, so info is read only for ids already in the
        // time-over list; the request is sent only if the server has not marked it IsOverSee.
        if (IsTimeOverChallenge(challengeId) && info.IsOverSee == 0)
        {
            ReqConfirmChallengeTimeover(challengeId);
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("confirm over challenge task is not over: " + challengeId);
            }
        }
    }

    /// <summary>
    /// Removes the first match, then re-sorts with the current remaining times.
    /// </summary>
    private void RemoveChallengeInfo(int challengeId)
    {
        for (int i = _challengeList.Count - 1; i >= 0; i--)
        {
            LimitTimeChallengeInfoIns info = _challengeList[i];
            if (info.LimitTimeChallengeId == challengeId)
            {
                _challengeList.RemoveAt(i);
                break;
            }
        }
        _challengeList.Sort(SortChallenge);
    }

    /// <summary>
    /// 任务挑战排序规则
    /// 1.可领取的放在最前面
    /// 2.未完成的按照剩余时间排序，剩余时间短的排在前面
    /// 3.已经领取过的放在最后
    /// </summary>
    private int SortChallenge(LimitTimeChallengeInfoIns a, LimitTimeChallengeInfoIns b)
    {
        // Finished first by id. Every other status is ordered by GetChallengeLeftTime, then by id.
        // Entries without a countdown read 0 and sort ahead of running ones: Finished id 7,
        // expired D, running C at 10s and B at 30s order as 7, D, C, B.
        if (a.Status == (int)CondtionRewardMissionStatus.Finished && b.Status == (int)CondtionRewardMissionStatus.Finished)
        {
            return a.LimitTimeChallengeId.CompareTo(b.LimitTimeChallengeId);
        }
        else if (a.Status == (int)CondtionRewardMissionStatus.Finished && b.Status != (int)CondtionRewardMissionStatus.Finished)
        {
            return -1;
        }
        else if (a.Status != (int)CondtionRewardMissionStatus.Finished && b.Status == (int)CondtionRewardMissionStatus.Finished)
        {
            return 1;
        }
        else
        {
            float aLeftTime = GetChallengeLeftTime(a.LimitTimeChallengeId);
            float bLeftTime = GetChallengeLeftTime(b.LimitTimeChallengeId);
            if (aLeftTime < bLeftTime)
            {
                return -1;
            }
            else if (aLeftTime > bLeftTime)
            {
                return 1;
            }
            else
            {
                return a.LimitTimeChallengeId.CompareTo(b.LimitTimeChallengeId);
            }

        }
    }
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Only level changes can open the system, and once it is open, later level-ups skip the
        // check.
        if(type != PlayerAttributeType.Level){
            return;
        }

        if (_isOpen)
        {
            return;
        }
        UpdateOpenState();
    }
    private void UpdateOpenState()
    {
        GlobalSetting globalSetting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);

        GameManager gameMgr = Singleton<GameManager>.Instance;

        // Both conditions are required: with a needed level of 20, a level-25 player with an empty
        // list stays closed.
        IsSystemOpened = globalSetting.LimitTimeNeedLevel <= gameMgr.MainPlayer.PlayerInfo.PlayerLevel && _challengeList.Count > 0;
    }

    public void ClearNewChallengeList()
    {
        // Clears both the id list and the flag, so IsNewChallenge is false for every id
        // afterwards.
        _newChallengeList.Clear();
        HasNewChallenge = false;
    }

    public bool IsNewChallenge(int challengeId)
    {
        // Linear scans; both checks cost O(n) in the list size.
        return _newChallengeList.IndexOf(challengeId) >= 0;
    }

    public bool IsTimeOverChallenge(int challengeId)
    {
        return _timeOverChallengeList.IndexOf(challengeId) >= 0;
    }

    public bool HasFinishedChallenge
    {
        get { return _hasFinishedChallenge; }
        private set
        {
            // This setter and the two below raise their event only when the value actually
            // changes.
            if (_hasFinishedChallenge != value)
            {
                _hasFinishedChallenge = value;
                if (HasFinishedChallengeStateChangedEvent != null)
                {
                    HasFinishedChallengeStateChangedEvent(_hasFinishedChallenge);
                }
            }
        }
    }

    public bool HasTimeOverChallenge
    {
        get { return _hasTimeOverChallenge; }
        private set
        {
            if (_hasTimeOverChallenge != value)
            {
                _hasTimeOverChallenge = value;
                if (HasTimeOverChallengeStateChangedEvent != null)
                {
                    HasTimeOverChallengeStateChangedEvent(_hasTimeOverChallenge);
                }
            }
        }
    }

    public bool HasNewChallenge
    {
        get { return _hasNewChallenge; }
        private set
        {
            if (_hasNewChallenge != value)
            {
                _hasNewChallenge = value;
                if (HasNewChallengeStateChangedEvent != null)
                {
                    HasNewChallengeStateChangedEvent(_hasNewChallenge);
                }
            }
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so later sorts and removals are visible to holders.
    /// </summary>
    public List<LimitTimeChallengeInfoIns> ChallengeList
    {
        get { return _challengeList; }
    }

    public List<int> TimeOverChallengeList
    {
        get { return _timeOverChallengeList; }
    }

    public int MinLeftTimeChallengeId
    {
        get { return _minLeftTimeChallengeId; }
    }

    /// <summary>
    /// Matches the resort decisions above: every update type except None and ProgressUpdate may
    /// change the order.
    /// </summary>
    public static bool IsNeedSortChallengeList(LimitTimeChallengeUpdateType updateType)
    {
        return updateType != LimitTimeChallengeUpdateType.None  && updateType != LimitTimeChallengeUpdateType.ProgressUpdate;
    }
}
