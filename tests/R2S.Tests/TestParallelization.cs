// The viewer's objects resolve their services through the static Locator.Services, which a test of the program's
// start-up sets: test classes run one after another so that none reads another's services.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
