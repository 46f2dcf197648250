// The engine stand-in is one static world (objects, frame clock, settings): the tests that run it in this
// process share one collection and run one at a time. The tests through the player run it in processes of
// their own, a test class at a time beside the others.
[assembly: Xunit.CollectionBehavior(MaxParallelThreads = 4)]
