using Xunit;

// The app keeps one SQLite file, static caches and one host: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
