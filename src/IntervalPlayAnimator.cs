/*
 * Loops a sprite animation on and off on unscaled time: StartPlay shows and plays it, then
 * PausePlay hides it after interval seconds and schedules StartPlay again after another interval.
 */
using UnityEngine;

public class IntervalPlayAnimator : MonoBehaviour
{
    public tk2dSpriteAnimator animator;
    public float interval;
    TimerEvent _timer;

    void Awake()
    {
        // The animator object starts hidden until StartPlay is called.
        animator.gameObject.SetActive(false);
    }

    public void StartPlay()
    {
        animator.gameObject.SetActive(true);
        animator.Play();

        // Any pending timer is canceled so only one cycle is ever scheduled.
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }

        _timer = Singleton<TimerEventMgr>.Instance.Add(interval, PausePlay, TimeType.Unscaled);
    }

    void PausePlay()
    {
        animator.Stop();
        animator.gameObject.SetActive(false);
        // This is the timer that just fired; it is released before the next one is created.
        _timer.Cancel();
        _timer = null;
        
        // Init another timer event
        _timer = Singleton<TimerEventMgr>.Instance.Add(interval, StartPlay, TimeType.Unscaled);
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
    /// Stops the animation and the cycle but leaves the animator object active.
    /// </summary>
    public void StopPlay()
    {
        animator.Stop();

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }
}
