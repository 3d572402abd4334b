/*
 * Keeps a copy of each version of an aggregate document and reads those copies back.
 * VersionedRepository lets the base repository write first and then calls Keep, so each copy holds
 * the state and the version number that were just stored.
 */
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Host;

/// <summary>
/// Earlier versions of an aggregate, each kept as a copy at `{path}/Versions/{version}` (the path that a
/// query's [Identifier("Versions")] property names).
/// </summary>
public static class Versions
{
    public static void Keep(DocumentStore store, string path)
    {
        var document = store.Get(path);
        var copy = (JObject)document.Content.DeepClone();
        // The metadata and ETag are written into the cloned content, so each copy carries the
        // version data it was taken at.
        copy["AggregateInfo"] = JObject.FromObject(document.AggregateInfo, StoreJson.Serializer);
        copy["ETag"] = document.ETag;
        // For version 3 this stores the copy at, for example, Accounts/7/Versions/3, recorded
        // against the user who made that change.
        store.Insert($"{path}/Versions/{document.AggregateInfo.Version}", copy, document.AggregateInfo.LastModifiedByUserId);
    }

    public static TModel Get<TModel>(DocumentStore store, object query)
    {
        var pairs = IdentifierPath.Of(query).Split('/').Chunk(2).ToList();
        // The path is read as name/value pairs and the Versions pair is moved to the end, so
        // Versions/3/Accounts/7 becomes Accounts/7/Versions/3, which is the key Keep writes.
        var path = string.Join("/", pairs.Where(p => p[0] != "Versions").Concat(pairs.Where(p => p[0] == "Versions")).SelectMany(p => p));
        var document = store.Get(path) ?? throw new ObjectNotFoundException($"{path} was not found.");
        var content = (JObject)document.Content.DeepClone();
        // The third segment from the end is the aggregate's own id, which is 7 in that example.
        content["Id"] = path.Split('/')[^3];
        return StoreJson.ToObject<TModel>(content);
    }
}

/// <summary>A repository that keeps every version it writes (see Versions).</summary>
public class VersionedRepository<TIdentifier, TAggregate, TModel> : AggregateRepository<TIdentifier, TAggregate, TModel>
{
    public VersionedRepository(DocumentStore store)
        : base(store)
    {
    }

    public override async Task<TModel> InsertAsync(TAggregate aggregate, string createdByUserId = null, DateTime? _OccurredOn = null,
        string eventId = null, DateTime? eventDate = null, CancellationToken cancellationToken = default)
    {
        var model = await base.InsertAsync(aggregate, createdByUserId, _OccurredOn, eventId, eventDate, cancellationToken);
        Versions.Keep(Store, IdentifierPath.Of(aggregate));
        return model;
    }

    public override async Task<TModel> UpdateAsync(AggregateWithMetadata<TAggregate> aggregateWithMetadata, string userId = null,
        DateTime? _OccurredOn = null, CancellationToken cancellationToken = default)
    {
        var model = await base.UpdateAsync(aggregateWithMetadata, userId, _OccurredOn, cancellationToken);
        // Uses the metadata's path when it is set, and otherwise one built from the aggregate.
        Versions.Keep(Store, aggregateWithMetadata.Path ?? IdentifierPath.Of(aggregateWithMetadata.Aggregate));
        return model;
    }
}
