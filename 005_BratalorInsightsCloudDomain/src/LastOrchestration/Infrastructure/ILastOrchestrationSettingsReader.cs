using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.LastOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestration.Infrastructure
{
    /// <summary>
    /// Last orchestration settings reader interface.
    /// </summary>
    public interface ILastOrchestrationSettingsReader
    {
        /// <summary>
        /// Reads the last orchestration settings.
        /// </summary>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<IEnumerable<LastOrchestrationSettingModel>> ReadFromCacheAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the by type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<LastOrchestrationSettingModel> GetByTypeFromCacheAsync(string type, CancellationToken cancellationToken = default);
    }
}
