using Xunit;

// The app keeps its services, database and plugins in static singletons: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
