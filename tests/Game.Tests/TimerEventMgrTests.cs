using UnityEngine;
using Xunit;

public class TimerEventMgrTests
{
    [Fact]
    public void OneShotRepeatingAndCancelledTimersRunOnTheLoop()
    {
        EngineHost.Reset();
        EngineHost.FrameStep = 0.125f;
        TimerEventMgr mgr = Singleton<TimerEventMgr>.Instance;

        int delayed = 0, ticks = 0, completed = 0, cancelled = 0, polls = 0;
        // A delayed one-shot, as panels open a popup after an effect.
        mgr.Add(0.5f, () => delayed++, TimeType.Unscaled);
        // Counted ticks with a completion callback, as StarsPanel reveals its stars.
        mgr.Add(0f, () => ticks++, () => completed++, 3, 0.125f, TimeType.Unscaled);
        // A timer cancelled before it fires, as TimerTrigger restarts.
        TimerEvent dropped = mgr.Add(0.25f, () => cancelled++, TimeType.Unscaled);
        mgr.Cancel(dropped);
        // A repeating timer (0 = for ever) that its owner cancels after two ticks, as managers do
        // in OnDestroy.
        TimerEvent poll = null;
        poll = mgr.Add(0f, () => { if (++polls == 2) { poll.Cancel(); poll = null; } }, 0, 0.25f, TimeType.Unscaled);

        Assert.Equal(0, ticks + delayed);
        EngineHost.Step(2);
        Assert.Equal(0, delayed);
        EngineHost.Step(10);

        Assert.Equal(1, delayed);
        Assert.Equal(3, ticks);
        Assert.Equal(1, completed);
        Assert.Equal(0, cancelled);
        Assert.Equal(2, polls);
        Assert.Null(poll);
        EngineHost.Reset();
    }
}
