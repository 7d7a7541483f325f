/*
 * Replays a UITweener every interval seconds on unscaled time. The tween plays forward from its
 * start, and on finishing its object is hidden and a timer replays it. StopPlay force-stops, hides
 * and cancels the timer.
 */
using UnityEngine;

public class IntervalPlayTween : MonoBehaviour
{
    public UITweener tween;
    public float interval;

    TimerEvent _timer;

    void Awake()
    {
        tween.gameObject.SetActive(false);
        // Registered once here, so every completed play schedules the next one.
        EventDelegate.Add(tween.onFinished, OnFinished);
    }

    void OnDestroy()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    /// <summary>
    /// Does not cancel a pending timer; one already scheduled will still replay the tween.
    /// </summary>
    public void StartPlay()
    {
        tween.gameObject.SetActive(true);
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    public void StopPlay()
    {
        tween.ForceStop();
        tween.gameObject.SetActive(false);

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    void OnFinished()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        tween.gameObject.SetActive(false);
        // The object stays hidden for interval seconds before PlayTween shows and restarts it.
        _timer = Singleton<TimerEventMgr>.Instance.Add(interval, PlayTween, TimeType.Unscaled);
    }

    void PlayTween()
    {
        tween.gameObject.SetActive(true);
        tween.ResetToBeginning();
        tween.PlayForward();
    }
}
