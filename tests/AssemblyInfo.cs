// The engine stand-in is static: one game at a time, so the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
