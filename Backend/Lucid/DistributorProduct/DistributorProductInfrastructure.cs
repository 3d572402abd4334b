/*
 * Issues distributor product ids from a sequence per distributor, and stores distributor product
 * aggregates in the Lucid store.
 */
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Aggregate;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Infrastructure;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.DistributorProduct;

public class DistributorProductIdGenerator : IDistributorProductIdGenerator
{
    private readonly IdSequence ids;

    public DistributorProductIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// The key embeds the distributor id, so each distributor's products draw from their own
    /// counter under Distributors/{distributorId}/DistributorProducts.
    /// </summary>
    public Task<string> GetNextIdAsync(string distributorId, CancellationToken cancellationToken = default) => ids.NextAsync($"Distributors/{distributorId}/DistributorProducts");
}

/// <summary>
/// Like the distributor repository, this one also takes the request type as a fourth type argument.
/// </summary>
public class DistributorProductRepository : AggregateRepository<DistributorProductIdentifier, DistributorProductAggregate, DistributorProductModel, IDistributorProductRequest>, IDistributorProductRepository
{
    public DistributorProductRepository(LucidStore store)
        : base(store)
    {
    }
}
