using System.Collections;
using Backend.Host;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Orchestration;

/// <summary>
/// An aggregate repository that also keeps each written version at `{path}/Versions/{version}`, for the
/// GetByIdAndVersion queries.
/// </summary>
public class VersionedRepository<TIdentifier, TAggregate, TModel> : AggregateRepository<TIdentifier, TAggregate, TModel>
{
    public VersionedRepository(InsightsStore store)
        : base(store)
    {
    }

    public override async Task<TModel> InsertAsync(TAggregate aggregate, string createdByUserId = null, DateTime? _OccurredOn = null,
        string eventId = null, DateTime? eventDate = null, CancellationToken cancellationToken = default)
    {
        var model = await base.InsertAsync(aggregate, createdByUserId, _OccurredOn, eventId, eventDate, cancellationToken);
        KeepVersion(IdentifierPath.Of(aggregate));
        return model;
    }

    public override async Task<TModel> UpdateAsync(AggregateWithMetadata<TAggregate> aggregateWithMetadata, string userId = null,
        DateTime? _OccurredOn = null, CancellationToken cancellationToken = default)
    {
        var model = await base.UpdateAsync(aggregateWithMetadata, userId, _OccurredOn, cancellationToken);
        KeepVersion(aggregateWithMetadata.Path ?? IdentifierPath.Of(aggregateWithMetadata.Aggregate));
        return model;
    }

    private void KeepVersion(string path)
    {
        var document = Store.Get(path);
        Store.Insert($"{path}/Versions/{document.AggregateInfo.Version}", document.ToModelJson(), document.AggregateInfo.LastModifiedByUserId);
    }
}

/// <summary>Reading helpers shared by the Insights readers.</summary>
public static class InsightsRead
{
    /// <summary>A version kept by <see cref="VersionedRepository{TIdentifier, TAggregate, TModel}"/>.</summary>
    public static TModel GetVersion<TModel>(DocumentStore store, object query)
    {
        // The version's pair (Versions/n) goes after the aggregate's own path, wherever the query declares it.
        var segments = IdentifierPath.Of(query).Split('/');
        var pairs = Enumerable.Range(0, segments.Length / 2).Select(i => $"{segments[2 * i]}/{segments[2 * i + 1]}").ToList();
        var path = string.Join("/", pairs.Where(p => !p.StartsWith("Versions/")).Concat(pairs.Where(p => p.StartsWith("Versions/"))));
        return StoreJson.ToObject<TModel>((store.Get(path) ?? throw new ObjectNotFoundException($"{path} was not found.")).Content);
    }

    /// <summary>
    /// Summaries (parent ids from the path, Id, ETag, BlobLastModifiedDate) of the documents whose path starts with
    /// the prefix (and lie in the collection, when given), modified on or after the date.
    /// </summary>
    public static PagedResult<TSummary> Summaries<TSummary>(DocumentStore store, string prefix, DateTime? modifiedOnOrAfter,
        PageParametersModel page, string collection = null)
    {
        var documents = store.Collection(collection ?? prefix.TrimEnd('/').Split('/')[^1])
            .Where(d => d.Path.StartsWith(prefix) && (modifiedOnOrAfter == null || d.AggregateInfo.LastModifiedDate >= modifiedOnOrAfter))
            .Select(d =>
            {
                var summary = new JObject { ["Id"] = d.Id, ["ETag"] = d.ETag, ["BlobLastModifiedDate"] = d.AggregateInfo.LastModifiedDate };
                var segments = d.Path.Split('/');
                for (var i = 0; i + 3 < segments.Length; i += 2)
                    summary[segments[i].TrimEnd('s') + "Id"] = segments[i + 1];
                return summary;
            }).ToList();
        return Page<TSummary>(documents, page);
    }

    private static PagedResult<T> Page<T>(IReadOnlyList<JObject> items, PageParametersModel page)
    {
        var offset = int.TryParse(page?.ContinuationToken, out var start) ? start : 0;
        var max = page?.MaxItemCount ?? 100;
        return new PagedResult<T>
        {
            Items = items.Skip(offset).Take(max).Select(StoreJson.ToObject<T>).ToList(),
            ContinuationToken = offset + max < items.Count ? (offset + max).ToString() : null,
            Count = items.Count,
        };
    }
}
