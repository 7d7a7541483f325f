using Xunit;

// The engine stand-in's loop, scenes and singletons are process-wide, as in one Unity player: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: FreshStart]

/// <summary>The server stand-in's log as a test reads it: the server writes it under its lock from its own threads, so
/// a read takes the same lock.</summary>
public class ServerLog : System.IO.StringWriter
{
    public override string ToString() { lock (this) return base.ToString(); }
}

/// <summary>Each test starts as a fresh app would: no objects of an earlier test's game (a test that ends without
/// EngineHost.Reset leaves its game, whose handlers would hear this test's network), and the statics that a fresh process
/// starts empty, and that a boot in the same process keeps, cleared: the system the city opens at its next start, and the
/// screen recorder (its poll timer holds the first game's timers, and through them that game's loaded assets).</summary>
[System.AttributeUsage(System.AttributeTargets.Assembly)]
public class FreshStartAttribute : Xunit.Sdk.BeforeAfterTestAttribute
{
    public override void Before(System.Reflection.MethodInfo methodUnderTest)
    {
        UnityEngine.EngineHost.Reset();
        MainSceneUIManager.SetCurSystem(SystemType.None);
        typeof(WeRecHelper).GetField("recorder_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }
}
