/*
 * Handles migrations and legacy libraries. The reader answers by-id, paged, next-id and
 * last-migration queries from the InsightsStore and the Migrations id sequence, the repository
 * saves through AggregateRepository, and the enqueuer puts migrate commands on CommandQueue.
 * LegacyLibraryReader loads a JSON library file once, at construction. For each lookup it returns
 * a deep copy whose items also list the requested collection libraries that contain them.
 */
using Backend.Host;
using Newtonsoft.Json;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Migration.Aggregate;
using Bratalor.Insights.Cloud.Domain.Migration.Commands;
using Bratalor.Insights.Cloud.Domain.Migration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Migration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using Bratalor.Insights.Cloud.Domain.Migration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Migration;

public class MigrationReader : IMigrationReader
{
    private readonly InsightsStore store;
    /// <summary>
    /// Used here only to answer MigrationGetNextIdQuery.
    /// </summary>
    private readonly IdSequence ids;

    public MigrationReader(InsightsStore store, IdSequence ids)
    {
        this.store = store;
        this.ids = ids;
    }

    public Task<MigrationModel> HandleAsync(MigrationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<MigrationModel>(store, query));

    public Task<PagedResult<MigrationModel>> HandleAsync(MigrationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<MigrationModel>(store, query));

    /// <summary>
    /// NextAsync runs on each call, and the reader keeps no count of its own.
    /// </summary>
    public Task<string> HandleAsync(MigrationGetNextIdQuery query, CancellationToken cancellationToken = default) =>
        ids.NextAsync("Migrations");

    /// <summary>
    /// Takes the final entry of the Migrations collection in whatever order the store yields it. An
    /// empty collection throws ObjectNotFoundException from the call itself.
    /// </summary>
    public Task<MigrationModel> HandleAsync(MigrationGetLastQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult((store.Collection("Migrations").LastOrDefault() ?? throw new ObjectNotFoundException("No migration yet.")).ToModel<MigrationModel>());
}

public class MigrationRepository : AggregateRepository<MigrationIdentifier, MigrationAggregate, MigrationModel>, IMigrationRepository
{
    public MigrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

public class MigrationCommandEnqueuer : IMigrationCommandEnqueuer
{
    private readonly CommandQueue queue;

    public MigrationCommandEnqueuer(CommandQueue queue)
    {
        this.queue = queue;
    }

    public Task EnqueueAsync(MigrationCommand<MigrationMigrateRequest> command, CancellationToken cancellationToken = default) =>
        queue.EnqueueAsync(command);
}

/// <summary>
/// Stand-in for the legacy library service: the libraries of the data file that the setting
/// Insights:LegacyLibrariesFile names ([{ "Id", "Items": [...] }]). An item that a collection library also holds
/// gets that library's id among its CollectionIds.
/// </summary>
public class LegacyLibraryReader : ILegacyLibraryReader
{
    /// <summary>
    /// Keyed by library id and filled once; lookups read it but never change it.
    /// </summary>
    private readonly Dictionary<string, LegacyLibraryModel> libraries;

    public LegacyLibraryReader(IConfiguration configuration)
    {
        // An unset or empty setting leaves the reader with no libraries, so every lookup then
        // throws not found.
        var file = configuration["Insights:LegacyLibrariesFile"];
        // The path is resolved against the app base directory. A missing file, a file holding the
        // JSON literal null, or duplicate or null library ids make construction throw.
        libraries = (string.IsNullOrEmpty(file) ? new List<LegacyLibraryModel>()
                : JsonConvert.DeserializeObject<List<LegacyLibraryModel>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file))))
            .ToDictionary(l => l.Id);
    }

    public Task<LegacyLibraryModel> GetLibraryByIdAsync(string id, IEnumerable<string> collectionLibraryIds = null, CancellationToken cancellationToken = default)
    {
        // A null id is looked up as the empty string, so it reaches the not-found exception
        // instead of throwing on a null dictionary key.
        if (!libraries.TryGetValue(id ?? string.Empty, out var library))
            throw new ObjectNotFoundException($"Legacy library {id} was not found.");
        // The JSON round trip makes a deep copy, so adding collection ids below never changes the
        // loaded library that later calls see.
        var copy = JsonConvert.DeserializeObject<LegacyLibraryModel>(JsonConvert.SerializeObject(library));
        foreach (var item in copy.Items ?? Enumerable.Empty<LegacyLibraryItemModel>())
        {
            // Suppose item X has CollectionIds ["A"] and the request is ["B", "C", "Z"], where
            // library B holds X, C does not and Z is unknown: X ends with ["A", "B"]. Item ids
            // must match exactly, a collection with null Items adds nothing, and Distinct drops
            // "A" if it is passed again.
            item.CollectionIds = (item.CollectionIds ?? Enumerable.Empty<string>())
                .Concat((collectionLibraryIds ?? Enumerable.Empty<string>()).Where(c => libraries.TryGetValue(c, out var collection) && collection.Items?.Any(i => i.Id == item.Id) == true))
                .Distinct().ToList();
        }

        return Task.FromResult(copy);
    }
}
