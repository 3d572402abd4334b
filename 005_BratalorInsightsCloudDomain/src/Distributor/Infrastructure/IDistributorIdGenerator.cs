/*
 * Supplies the next identifier for a new distributor, asynchronously and cancellably, and takes no
 * input.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure
{
    public interface IDistributorIdGenerator
    {
        Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
    }
}
