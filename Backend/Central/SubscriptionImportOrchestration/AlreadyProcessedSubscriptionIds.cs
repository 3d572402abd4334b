/*
 * Keeps, for each import orchestration, the list of subscription ids already processed, as one
 * JSON document in Central's store. The document's path is built from the orchestration id.
 * GetAllAsync reads the document's SubscriptionIds array, and UpsertAsync replaces the whole list
 * each time rather than appending to it.
 */
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Infrastructure;
using Backend.Host;
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.SubscriptionImportOrchestration;

/// <summary>The subscription ids an import orchestration has processed: one document per orchestration.</summary>
public class AlreadyProcessedSubscriptionIds : ISubscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsReader, ISubscriptionImportOrchestrationAlreadyProcessedSubscriptionIdsRepository
{
    private readonly CentralStore store;

    public AlreadyProcessedSubscriptionIds(CentralStore store)
    {
        this.store = store;
    }

    private static string PathOf(string orchestrationId) => $"SubscriptionImportOrchestrationAlreadyProcessedSubscriptionIds/{orchestrationId}";

    /// <summary>
    /// A missing document or a missing SubscriptionIds array reads as an empty list.
    /// </summary>
    public Task<IEnumerable<string>> GetAllAsync(string orchestrationId, CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<string>>(store.Get(PathOf(orchestrationId))?.Content["SubscriptionIds"]?.ToObject<List<string>>() ?? new List<string>());

    public Task UpsertAsync(string orchestrationId, IEnumerable<string> alreadyProcessedSubscriptionIds, CancellationToken cancellationToken = default)
    {
        // A null input stores an empty array.
        var content = new JObject { ["Id"] = orchestrationId, ["SubscriptionIds"] = new JArray(alreadyProcessedSubscriptionIds ?? Enumerable.Empty<string>()) };
        // The lock keeps the existence check and the insert or replace together against other
        // upserts here, since these also lock the store, so two first writes can't both insert.
        lock (store)
        {
            if (store.Get(PathOf(orchestrationId)) == null)
                store.Insert(PathOf(orchestrationId), content, null);
            else
                store.Replace(PathOf(orchestrationId), content, null, null);
        }

        return Task.CompletedTask;
    }
}
