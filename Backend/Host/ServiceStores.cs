using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Host;

// One document store per service, so that the same collection name (Accounts, Clients, ...) in two services
// names two sets of documents. Each service's infrastructure takes its own store.
public class CentralStore : DocumentStore
{
}

public class InsightsStore : DocumentStore
{
}

public class LucidStore : DocumentStore
{
}

public class SessionCounterStore : DocumentStore
{
}

/// <summary>
/// The cache of records copied from NetSuite by an outside system: loaded at start from the data file that the
/// setting LegacyNetSuiteCache:DataFile names (empty when unset).
/// </summary>
public class LegacyNetSuiteCacheStore : DocumentStore
{
    public LegacyNetSuiteCacheStore(IConfiguration configuration)
    {
        var file = configuration["LegacyNetSuiteCache:DataFile"];
        if (!string.IsNullOrEmpty(file))
            LoadFile(Path.Combine(AppContext.BaseDirectory, file));
    }
}

/// <summary>
/// Issues ids for the id generators: a counter per scope (a collection, or a collection within a parent).
/// </summary>
public class IdSequence
{
    private readonly Dictionary<string, long> last = new();

    /// <summary>The scope's next id, passing over those given (ids that the setup run gives from the settings).</summary>
    public Task<string> NextAsync(string scope, ICollection<string> passOver = null)
    {
        lock (last)
        {
            do
                last[scope] = last.GetValueOrDefault(scope) + 1;
            while (passOver?.Contains(last[scope].ToString()) == true);
            return Task.FromResult(last[scope].ToString());
        }
    }
}
