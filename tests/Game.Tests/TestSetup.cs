using Xunit;

// The engine stand-in's loop, scenes and singletons are process-wide, as in one Unity player: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
