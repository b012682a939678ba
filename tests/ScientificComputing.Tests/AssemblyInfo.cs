// The engine keeps global state (the main option element, the cancellation token) and Windows
// Forms runs one message loop under Mono: the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
