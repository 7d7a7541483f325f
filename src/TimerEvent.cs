/// <summary>
/// A timer made by TimerEventMgr.Add. It fires after its delay, then every interval until it has
/// fired count times (0 = until cancelled), and runs its completion callback after the last tick.
/// </summary>
public class TimerEvent
{
    internal Callback callback;
    internal Callback onComplete;
    internal int count;
    internal int fired;
    internal float interval;
    internal TimeType type;
    internal float fireTime;
    internal bool isDone;
    internal bool cancelled;
    internal TimerEventMgr owner;

    /// <summary>
    /// Seconds left until the next tick, on the timer's own clock.
    /// </summary>
    public float DurationLeft
    {
        get { return isDone ? 0f : System.Math.Max(0f, fireTime - owner.Now(type)); }
    }

    /// <summary>
    /// Stops the timer; nothing more fires, not even the completion callback. Safe to call twice
    /// or after the timer has finished.
    /// </summary>
    public void Cancel()
    {
        isDone = true;
        cancelled = true;
    }
}
