// Preferences and ResourceHelper are static, shared by every test: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
