using Xunit;

// The engine stand-in keeps one scene, one frame loop and one PlayerPrefs store: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
