/*
 * Produces the next scan result id as a string for the given account id.
 */
using System.Threading;
using System.Threading.Tasks;
namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Infrastructure
{

    public interface IScanResultIdGenerator
    {
        Task<string> GetNextIdAsync(string accountId, CancellationToken cancellationToken = default);
    }
}
