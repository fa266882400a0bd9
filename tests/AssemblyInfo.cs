using Xunit;

// The parts keep process-wide state (singletons, EnterpriseInfo, the WCF context, SQLite's
// function list): test collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
