using Xunit;

// The engine stand-in and the game keep static state (scenes, singletons), so tests run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
