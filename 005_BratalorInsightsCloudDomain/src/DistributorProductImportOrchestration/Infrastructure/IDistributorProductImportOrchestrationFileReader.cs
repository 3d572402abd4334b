/*
 * Fetches a stored import file by its string id and returns its content as a MemoryStream,
 * asynchronously and cancellably.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Infrastructure
{
    public interface IDistributorProductImportOrchestrationFileReader
    {
        Task<MemoryStream> GetAsync(string fileId, CancellationToken cancellationToken = default);
    }
}
