/*
 * Serves cached customers with their metadata from the CentralStore. The reader answers id lookups
 * and filtered lists, and the repository stores the aggregates through the generic
 * AggregateRepository base.
 */
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Aggregate;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Commands;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Infrastructure;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;
using Backend.Host;
using Backend.Lucid;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.CachedCustomerWithMetadata;

public class CachedCustomerWithMetadataReader : ICachedCustomerWithMetadataReader
{
    private readonly CentralStore store;

    public CachedCustomerWithMetadataReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<CachedCustomerWithMetadataModel> HandleAsync(CachedCustomerWithMetadataGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<CachedCustomerWithMetadataModel>(store, query));

    /// <summary>The account ids are those of the cached customer's metadata; CacheModifiedOnOrAfter is when the copy was last written.</summary>
    public Task<PagedResult<CachedCustomerWithMetadataModel>> HandleAsync(CachedCustomerWithMetadataGetAllQuery query, CancellationToken cancellationToken = default)
    {
        // A value passes when the single filter is null or equal to it, and the list filter is
        // null or contains it. With both filters null everything passes, and an empty list passes
        // nothing. A customer with null Metadata has a null value, so it fails any non-null single
        // filter.
        static bool In(string value, string one, IEnumerable<string> many) => (one == null || value == one) && (many == null || many.Contains(value));
        // Only Ids, SearchText and PageParameters are copied into a fresh query for
        // LucidQuery.Find; the four account-id pairs and CacheModifiedOnOrAfter are checked by the
        // predicate instead. For example, CompassAccountId "a" with ProClinicIds ["b","c"] keeps
        // customers whose Compass id is "a" and whose ProClinic id is "b" or "c".
        return Task.FromResult(LucidQuery.Find<CachedCustomerWithMetadataModel>(store, new CachedCustomerWithMetadataGetAllQuery { Ids = query.Ids, SearchText = query.SearchText, PageParameters = query.PageParameters },
            m => In(m.Model?.Metadata?.CompassAccountId, query.CompassAccountId, query.CompassAccountIds)
                && In(m.Model?.Metadata?.ProClinicId, query.ProClinicId, query.ProClinicIds)
                && In(m.Model?.Metadata?.LinkAccountId, query.LinkAccountId, query.LinkAccountIds)
                && In(m.Model?.Metadata?.InsightsAccountId, query.InsightsAccountId, query.InsightsAccountIds)
                && (query.CacheModifiedOnOrAfter == null || LucidQuery.Modified(m) >= query.CacheModifiedOnOrAfter)));
    }
}

public class CachedCustomerWithMetadataRepository : AggregateRepository<CachedCustomerWithMetadataIdentifier, CachedCustomerWithMetadataAggregate, CachedCustomerWithMetadataModel>, ICachedCustomerWithMetadataRepository
{
    public CachedCustomerWithMetadataRepository(CentralStore store)
        : base(store)
    {
    }
}
