/*
 * Serves distributor product reads from the shared LucidStore. A single product comes from
 * QueryFilter.GetById, and a list comes as a page from LucidQuery.Find with an extra region and
 * category test. Both handlers wrap a synchronous result in a completed task, so the cancellation
 * token is never consulted.
 */
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.DistributorProduct;

public class DistributorProductReader : IDistributorProductReader
{
    private readonly LucidStore store;

    public DistributorProductReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<DistributorProductModel> HandleAsync(DistributorProductGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<DistributorProductModel>(store, query));

    /// <summary>
    /// A null filter passes every product. A set filter keeps only products whose id list contains
    /// it, and a product with a null list fails it, because `?.Contains` yields null, which is not
    /// `== true`. For example, RegionId "3" keeps a product with RegionIds ["1","3"] and drops one
    /// whose RegionIds is null.
    /// </summary>
    public Task<PagedResult<DistributorProductModel>> HandleAsync(DistributorProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<DistributorProductModel>(store, query,
            p => (query.RegionId == null || p.RegionIds?.Contains(query.RegionId) == true)
                && (query.CategoryId == null || p.CategoryIds?.Contains(query.CategoryId) == true)));
}
