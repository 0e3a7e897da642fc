using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// One booted program serves every flow test, one test at a time, in a fixed order.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("FlowOrder", "Flow")]

/// <summary>The first-run setup first (only a fresh user folder shows it), then the "Game" collection.</summary>
public sealed class FlowOrder : ITestCollectionOrderer
{
	public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
	{
		return collections.OrderBy(c => c.DisplayName != "First run").ThenBy(c => c.DisplayName);
	}
}

[CollectionDefinition("First run")]
public sealed class FirstRunCollection : ICollectionFixture<BootedGame> { }
