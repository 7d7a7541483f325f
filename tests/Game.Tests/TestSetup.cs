using Xunit;

// The engine stand-in's loop, scenes and singletons are process-wide, as in one Unity player: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The server stand-in's log as a test reads it: the server writes it under its lock from its own threads, so
/// a read takes the same lock.</summary>
public class ServerLog : System.IO.StringWriter
{
    public override string ToString() { lock (this) return base.ToString(); }
}
