/*
 * Saves an import file under a string id chosen by the caller, from either a Stream or a byte
 * array. Neither overload returns anything beyond completion.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Infrastructure
{
    public interface IDistributorProductImportOrchestrationFileRepository
    {
        Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default);
        Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default);
    }
}
