/*
 * Supplies the next product id, scoped by the owning distributor's id.
 */
namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Infrastructure;

public interface IDistributorProductIdGenerator
{
    Task<string> GetNextIdAsync(
        string distributorId,
        CancellationToken cancellationToken = default);
}
