/*
 * Declares asynchronous generation of the next client id, given an account id.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.Client.Infrastructure
{
    public interface IClientIdGenerator
    {
        Task<string> GetNextIdAsync(string accountId, CancellationToken cancellationToken = default);
    }
}
