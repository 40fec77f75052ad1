// The engine stand-in is one static scene, so the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
