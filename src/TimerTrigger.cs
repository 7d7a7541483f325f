/*
 * Runs OnTimeOutEvent once, duration seconds after StartTiming, on scaled or unscaled time;
 * restarting replaces the pending timer and disabling cancels it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimerTrigger : MonoBehaviour
{
    public float duration;
    public bool timeScale = false;

    private float _startTime;

    private TimerEvent _timer;

    public List<EventDelegate> OnTimeOutEvent;

    private void OnDisable()
    {
        // Forced so the timer is cancelled even though the component may already count as inactive
        // while it is being disabled.
        StopTiming(true);
    }

    public void StartTiming()
    {
        if (!NGUITools.GetActive(this))
        {
            return;
        }

        TimerEventMgr mgr = Singleton<TimerEventMgr>.Instance;
        if (_timer != null)
        {
            mgr.Cancel(_timer);
            _timer = null;
        }

        // timeScale true follows the game's time scale; false counts on the unscaled clock.
        _timer = mgr.Add(duration, OnTimeOut, timeScale ? TimeType.Scaled : TimeType.Unscaled);
    }

    public void StopTiming(bool isForceStop = false)
    {
        if (!isForceStop && !NGUITools.GetActive(this))
        {
            return;
        }

        TimerEventMgr mgr = Singleton<TimerEventMgr>.Instance;
        if (mgr != null)
        {
            if (_timer != null)
            {
                mgr.Cancel(_timer);
                _timer = null;
            }
        }
    }

    private void OnTimeOut()
    {
        // Clearing the timer before running the delegates lets a delegate call StartTiming to
        // begin a fresh countdown.
        if (_timer != null)
        {
            Singleton<TimerEventMgr>.Instance.Cancel(_timer);
            _timer = null;
        }

        EventDelegate.Execute(OnTimeOutEvent);
    }
}
