/*
 * Produces the next scan id as a string for the given account id.
 */
using System.Threading;
using System.Threading.Tasks;
namespace Bratalor.Lucid.Cloud.Domain.Scan.Infrastructure
{

    public interface IScanIdGenerator
    {
        Task<string> GetNextIdAsync(string accountId, CancellationToken cancellationToken = default);
    }
}
