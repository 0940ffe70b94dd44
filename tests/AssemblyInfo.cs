using Xunit;

// The engine stand-in keeps one world (objects, time, frames): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
