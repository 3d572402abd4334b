/*
 * Supplies the next account identifier as a string, asynchronously, and can be cancelled through
 * the optional token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.Account.Infrastructure
{
    public interface IAccountIdGenerator
    {
        Task<string> GetNextIdAsync(CancellationToken cancellationToken = default(CancellationToken));
    }
}
