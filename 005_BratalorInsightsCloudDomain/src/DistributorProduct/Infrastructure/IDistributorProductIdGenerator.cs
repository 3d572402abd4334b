/*
 * Supplies the next distributor product id, asynchronously and cancellably, taking the distributor
 * id as input.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure
{
    public interface IDistributorProductIdGenerator
    {
        Task<string> GetNextIdAsync(string distributorId, CancellationToken cancellationToken = default);
    }
}
