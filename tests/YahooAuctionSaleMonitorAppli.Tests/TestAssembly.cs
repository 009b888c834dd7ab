using Xunit;

// Mono's Windows Forms is not safe across threads: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
