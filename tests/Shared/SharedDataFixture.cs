using Shared.Data;

// The game's state is static (its globals, the server's game state, the databases): the test
// classes run one after another, not beside each other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Shared;

/// <summary>
/// The game data as the loading screen loads it, loaded once for the tests that read the shared
/// databases; the collection keeps those tests from running beside each other.
/// </summary>
public sealed class SharedDataFixture
{
    public SharedDataFixture()
    {
        if (ItemDataBase.DataMap.Count == 0)
            new global::ObteRa.Data.SharedDataSetups.SharedDataSetup().SharedSetup();
    }
}

[CollectionDefinition(Name)]
public sealed class SharedDataCollection : ICollectionFixture<SharedDataFixture>
{
    public const string Name = "Shared data";
}
