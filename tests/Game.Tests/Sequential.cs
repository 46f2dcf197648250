// The engine stand-in is one static world (objects, frame clock, settings): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
