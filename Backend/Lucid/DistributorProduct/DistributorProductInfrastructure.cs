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

    public Task<string> GetNextIdAsync(string distributorId, CancellationToken cancellationToken = default) => ids.NextAsync($"Distributors/{distributorId}/DistributorProducts");
}
