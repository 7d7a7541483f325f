using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers driven by the player loop. A timer first fires after its delay, then every interval
/// (-1 = the delay) until it has fired count times (0 = until cancelled). Scaled timers follow
/// Time.deltaTime, Unscaled ones keep running while Time.timeScale is zero, Fixed ones advance in
/// FixedUpdate. A timer never fires inside the Add call that made it.
/// </summary>
public class TimerEventMgr : Singleton<TimerEventMgr>
{
    private readonly List<TimerEvent> _events = new List<TimerEvent>();

    // One clock per TimeType, advanced by the loop.
    private readonly float[] _clocks = new float[3];

    /// <summary>
    /// One tick after delay seconds.
    /// </summary>
    public TimerEvent Add(float delay, Callback callback, TimeType timeType)
    {
        return Add(delay, callback, null, 1, delay, timeType);
    }

    /// <summary>
    /// count ticks, delay seconds apart.
    /// </summary>
    public TimerEvent Add(float delay, Callback callback, int count, TimeType type)
    {
        return Add(delay, callback, null, count, delay, type);
    }

    public TimerEvent Add(float delay, Callback callback, int count = 0, float interval = -1f, TimeType type = TimeType.Scaled)
    {
        return Add(delay, callback, null, count, interval, type);
    }

    /// <summary>
    /// Repeats until cancelled, every unitCount seconds.
    /// </summary>
    public TimerEvent Add(float delay, Callback callback, float unitCount, TimeType type = TimeType.Scaled)
    {
        return Add(delay, callback, null, 0, unitCount, type);
    }

    /// <summary>
    /// One tick after delay seconds that passes arg to the callback.
    /// </summary>
    public TimerEvent Add<T>(float delay, Callback<T> callback, T arg, TimeType type)
    {
        return Add(delay, () => callback(arg), null, 1, delay, type);
    }

    /// <summary>
    /// count ticks, then onComplete.
    /// </summary>
    public TimerEvent Add(float delay, Callback callback, Callback onComplete, int count, float interval = -1f, TimeType type = TimeType.Scaled)
    {
        TimerEvent timer = new TimerEvent();
        timer.owner = this;
        timer.callback = callback;
        timer.onComplete = onComplete;
        timer.count = count;
        timer.interval = interval < 0f ? delay : interval;
        timer.type = type;
        timer.fireTime = Now(type) + delay;
        _events.Add(timer);
        return timer;
    }

    public void Cancel(TimerEvent timer)
    {
        if (timer != null)
        {
            timer.Cancel();
        }
    }

    internal float Now(TimeType type)
    {
        return _clocks[(int)type];
    }

    private void Update()
    {
        _clocks[(int)TimeType.Scaled] += Time.deltaTime;
        _clocks[(int)TimeType.Unscaled] += Time.unscaledDeltaTime;
        Tick(TimeType.Scaled, TimeType.Unscaled);
    }

    private void FixedUpdate()
    {
        _clocks[(int)TimeType.Fixed] += Time.fixedDeltaTime;
        Tick(TimeType.Fixed, TimeType.Fixed);
    }

    /// <summary>
    /// Each due timer fires at most once per pass. Timers added by a callback wait for the next
    /// pass; a callback may cancel any timer, its own included.
    /// </summary>
    private void Tick(TimeType type1, TimeType type2)
    {
        _events.RemoveAll(IsDone);

        int count = _events.Count;
        for (int i = 0; i < count; i++)
        {
            TimerEvent timer = _events[i];
            if (timer.isDone || (timer.type != type1 && timer.type != type2) || Now(timer.type) < timer.fireTime)
            {
                continue;
            }

            // The state moves on before the callback runs, so a callback that throws or adds
            // timers leaves this one consistent.
            timer.fired++;
            bool last = timer.count > 0 && timer.fired >= timer.count;
            if (last)
            {
                timer.isDone = true;
            }
            else
            {
                timer.fireTime = System.Math.Max(timer.fireTime + timer.interval, Now(timer.type));
            }

            if (timer.callback != null)
            {
                timer.callback();
            }

            // A callback that cancels its own timer on the last tick also skips the completion.
            if (last && !timer.cancelled && timer.onComplete != null)
            {
                timer.onComplete();
            }
        }
    }

    private static bool IsDone(TimerEvent timer)
    {
        return timer.isDone;
    }
}
