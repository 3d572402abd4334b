/*
 * Supplies the next account identifier as a string, asynchronously and cancellably.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Lucid.Cloud.Domain.Account.Infrastructure
{
    public interface IAccountIdGenerator
    {
        Task<string> GetNextIdAsync(CancellationToken cancellationToken = default);
    }
}
