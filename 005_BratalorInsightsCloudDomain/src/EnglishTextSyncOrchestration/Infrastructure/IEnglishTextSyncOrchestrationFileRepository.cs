using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure
{
    /// <summary>
    /// EnglishTextSyncOrchestration file repository interface.
    /// </summary>
    public interface IEnglishTextSyncOrchestrationFileRepository
    {
        /// <summary>
        /// Inserts the model.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task InsertAsync(string id, Stream stream, CancellationToken cancellationToken = default);

        /// <summary>
        /// Inserts the model.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="bytes">The bytes.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task InsertAsync(string id, byte[] bytes, CancellationToken cancellationToken = default);
    }
}
