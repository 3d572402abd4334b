/*
 * Distributor product id generation, reading and persistence over the shared InsightsStore. Ids
 * come from a separate IdSequence key per distributor. The reader answers by-id and list queries,
 * and the repository binds the product types, including the request type, to its generic base.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.Migration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.DistributorProduct;

/// <summary>
/// Wraps IdSequence with a key that includes the distributor id.
/// </summary>
public class DistributorProductIdGenerator : IDistributorProductIdGenerator
{
    private readonly IdSequence ids;

    public DistributorProductIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// The key "Distributors/{distributorId}/DistributorProducts" gives each distributor its own
    /// sequence, so product ids are drawn per distributor; unlike the distributor generator, no set
    /// of ids to pass over is given.
    /// </summary>
    public Task<string> GetNextIdAsync(string distributorId, CancellationToken cancellationToken = default) => ids.NextAsync($"Distributors/{distributorId}/DistributorProducts");
}

/// <summary>
/// Both handlers do their store lookup synchronously and return it in a completed task.
/// </summary>
public class DistributorProductReader : IDistributorProductReader
{
    private readonly InsightsStore store;

    public DistributorProductReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<DistributorProductModel> HandleAsync(DistributorProductGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<DistributorProductModel>(store, query));

    /// <summary>
    /// No extra predicate is passed to Find, so unlike the distributor reader no additional
    /// filtering is applied.
    /// </summary>
    public Task<PagedResult<DistributorProductModel>> HandleAsync(DistributorProductGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<DistributorProductModel>(store, query));
}

/// <summary>
/// Passes IDistributorProductRequest as the fourth type argument, as DistributorRepository does for
/// its own request type.
/// </summary>
public class DistributorProductRepository : AggregateRepository<DistributorProductIdentifier, DistributorProductAggregate, DistributorProductModel, IDistributorProductRequest>, IDistributorProductRepository
{
    public DistributorProductRepository(InsightsStore store)
        : base(store)
    {
    }
}
