using Xunit;

// The engine keeps process-wide state (the application, the template hooks, the log router), so the
// test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
