using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// The parts keep process-wide state (singletons, EnterpriseInfo, the WCF context, SQLite's
// function list): test collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("PeldaLin.Tests.HostsLastOrderer", "PeldaLin.Tests")]

namespace PeldaLin.Tests
{
    /// <summary>
    /// Runs the collection that hosts BaseService over WCF in this process last: under Mono the
    /// pool threads that served its calls keep a completed TransactionScope and the call's
    /// OperationContext, which later SQLite connections and in-process BaseService calls trip on.
    /// </summary>
    public class HostsLastOrderer : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName == "TELLAFEN client" ? 1 : 0).ThenBy(c => c.DisplayName);
        }
    }
}
