// Stand-in for the CloudCore framework's cloud database and blob storage: in memory.
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace ZettaVision.CloudCore.Domain.Storage;

public interface IOrchestrationRepository<TIdentifier, TModel>
{
    Task<TModel> CreateAsync(object input = null, CancellationToken cancellationToken = default);

    Task<TModel> RewindAsync(TIdentifier identifier, string reason, CancellationToken cancellationToken = default);

    Task<TModel> TerminateAsync(TIdentifier identifier, string reason, CancellationToken cancellationToken = default);
}

/// <summary>
/// Records orchestrations (what the durable-function host kept): a document per orchestration in the collection
/// that TIdentifier's Id names, with Status, Input, Progress, Error, Duration and History. The host's runner
/// moves them on through <see cref="OrchestrationRecords"/>.
/// </summary>
public class OrchestrationRepository<TIdentifier, TModel> : IOrchestrationRepository<TIdentifier, TModel>
{
    public OrchestrationRepository(DocumentStore store)
    {
        Store = store;
        Collection = IdentifierPath.CollectionOf(typeof(TIdentifier));
        store.MarkOrchestrationCollection(Collection);
    }

    protected DocumentStore Store { get; }

    protected string Collection { get; }

    public virtual Task<TModel> CreateAsync(object input = null, CancellationToken cancellationToken = default)
    {
        // An OrchestrationCreateRequest<T> is given whole by some callers: its Input is the input.
        var inputProperty = input?.GetType().GetProperty("Input");
        if (inputProperty != null)
        {
            input = inputProperty.GetValue(input);
        }

        var id = Guid.NewGuid().ToString();
        var record = new JObject
        {
            ["Id"] = id,
            ["Status"] = OrchestrationRecords.Pending,
            ["Duration"] = TimeSpan.Zero.ToString(),
            ["History"] = new JArray(OrchestrationRecords.HistoryItem(OrchestrationRecords.Pending, "Created", null)),
        };
        if (input != null)
        {
            record["Input"] = StoreJson.ToJToken(input);
        }

        return Task.FromResult(Store.Insert($"{Collection}/{id}", record, null).ToModel<TModel>());
    }

    /// <summary>A failed or terminated orchestration runs again from its saved progress.</summary>
    public virtual Task<TModel> RewindAsync(TIdentifier identifier, string reason, CancellationToken cancellationToken = default) =>
        Task.FromResult(Store.SetOrchestrationStatus(IdentifierPath.Of(identifier), OrchestrationRecords.Running, reason,
            OrchestrationRecords.Failed, OrchestrationRecords.Terminated).ToModel<TModel>());

    public virtual Task<TModel> TerminateAsync(TIdentifier identifier, string reason, CancellationToken cancellationToken = default) =>
        Task.FromResult(Store.SetOrchestrationStatus(IdentifierPath.Of(identifier), OrchestrationRecords.Terminated, reason,
            OrchestrationRecords.Pending, OrchestrationRecords.Running).ToModel<TModel>());
}

/// <summary>The orchestration records of a store, and the changes the host's runner makes to them.</summary>
public static class OrchestrationRecords
{
    public const string Pending = "Pending";
    public const string Running = "Running";
    public const string Completed = "Completed";
    public const string Failed = "Failed";
    public const string Terminated = "Terminated";

    /// <summary>The records of every orchestration repository that are Pending or Running, oldest first.</summary>
    public static IReadOnlyList<StoredDocument> Orchestrations(this DocumentStore store) =>
        store.OrchestrationDocuments()
            .Where(d => d.Content.Value<string>("Status") is Pending or Running)
            .ToList();

    /// <summary>Sets the status (only from one of the given statuses, when any are given) and notes it in History.</summary>
    public static StoredDocument SetOrchestrationStatus(this DocumentStore store, string path, string status,
        string reason = null, params string[] from)
    {
        if (store.Get(path) == null) throw new ObjectNotFoundException($"{path} was not found.");
        return store.Modify(path, record =>
        {
            var current = record.Value<string>("Status");
            if (current == status || from.Length > 0 && !from.Contains(current)) return;
            record["Status"] = status;
            if (status is Running) record.Remove("Error");
            Note(record, store.Get(path), status, reason, null);
        });
    }

    public static StoredDocument SaveOrchestrationProgress(this DocumentStore store, string path, object progress) =>
        store.Modify(path, record =>
        {
            record["Progress"] = StoreJson.ToJToken(progress);
            record["Duration"] = Duration(store.Get(path)).ToString();
        });

    public static StoredDocument CompleteOrchestration(this DocumentStore store, string path) =>
        store.SetOrchestrationStatus(path, Completed, null, Pending, Running);

    public static StoredDocument FailOrchestration(this DocumentStore store, string path, string error) =>
        store.Modify(path, record =>
        {
            record["Status"] = Failed;
            record["Error"] = error;
            Note(record, store.Get(path), Failed, null, error);
        });

    internal static JObject HistoryItem(string status, string eventType, string reason, string details = null) => new()
    {
        ["EventType"] = eventType,
        ["Timestamp"] = DateTime.UtcNow,
        ["OrchestrationStatus"] = status,
        ["Reason"] = reason,
        ["Details"] = details,
    };

    private static void Note(JObject record, StoredDocument stored, string status, string reason, string details)
    {
        record["Duration"] = Duration(stored).ToString();
        if (record["History"] is not JArray history) record["History"] = history = new JArray();
        history.Add(HistoryItem(status, status, reason, details));
    }

    private static TimeSpan Duration(StoredDocument stored) => DateTime.UtcNow - stored.AggregateInfo.CreatedDate;
}
