using Xunit;

// The app keeps its state in statics (AppContext, Location) and the device is one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
