using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure
{
    /// <summary>
    /// EnglishTextSyncOrchestration file reader interface.
    /// </summary>
    public interface IEnglishTextSyncOrchestrationFileReader
    {
        /// <summary>
        /// Gets model by the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<Dictionary<string, string>> GetAsync(string id, CancellationToken cancellationToken = default);
    }
}
