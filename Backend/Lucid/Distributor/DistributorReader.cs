/*
 * Answers distributor queries from the Lucid store: a lookup by id, and a listing with no extra
 * filter beyond the query's own criteria.
 */
using Bratalor.Lucid.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Distributor;

public class DistributorReader : IDistributorReader
{
    private readonly LucidStore store;

    public DistributorReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<DistributorModel> HandleAsync(DistributorGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<DistributorModel>(store, query));

    /// <summary>
    /// No predicate is passed, so the listing depends only on what LucidQuery.Find does with the
    /// query.
    /// </summary>
    public Task<PagedResult<DistributorModel>> HandleAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<DistributorModel>(store, query));
}
