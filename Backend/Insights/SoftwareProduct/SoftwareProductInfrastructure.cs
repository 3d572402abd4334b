/*
 * Serves software product queries and storage over the shared InsightsStore and supplies the list
 * of feature ids from configuration. The plain reader and the cache reader both read the same
 * store. The cache reader filters the SoftwareProducts collection itself by id and archive flag.
 * The feature id reader reads its configuration section once, in its constructor.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.SoftwareProduct;

public class SoftwareProductReader : ISoftwareProductReader
{
    private readonly InsightsStore store;

    public SoftwareProductReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SoftwareProductModel>(store, query));

    public Task<PagedResult<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<SoftwareProductModel>(store, query));
}

public class SoftwareProductRepository : AggregateRepository<SoftwareProductIdentifier, SoftwareProductAggregate, SoftwareProductModel, ISoftwareProductRequest>, ISoftwareProductRepository
{
    public SoftwareProductRepository(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>The store is in memory, so the cached reads read it directly.</summary>
public class SoftwareProductCacheReader : ISoftwareProductCacheReader
{
    private readonly InsightsStore store;

    public SoftwareProductCacheReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdWithCacheQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<SoftwareProductModel>(store, query));

    /// <summary>
    /// Each filter is skipped when null, and Archived false keeps only products whose Archived is
    /// false. An empty Ids list keeps nothing, and ToList fixes the result at the time of the call.
    /// </summary>
    public Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllWithCacheQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<SoftwareProductModel>>(QueryFilter.All<SoftwareProductModel>(store, "SoftwareProducts")
            .Where(p => (query.Ids == null || query.Ids.Contains(p.Id)) && (query.Archived == null || p.Archived == query.Archived)).ToList());
}

/// <summary>The features a software product may name (setting Insights:SoftwareProductFeatureIds).</summary>
public class SoftwareProductFeatureIdReader : ISoftwareProductFeatureIdReader
{
    private readonly List<string> ids;

    public SoftwareProductFeatureIdReader(IConfiguration configuration)
    {
        // A missing section binds to null, which becomes an empty list; changes to the
        // configuration after construction are not seen.
        ids = configuration.GetSection("Insights:SoftwareProductFeatureIds").Get<List<string>>() ?? new List<string>();
    }

    /// <summary>
    /// A new list is returned on each call, so callers cannot change the one this instance holds.
    /// </summary>
    public IEnumerable<string> GetAll() => ids.ToList();
}
