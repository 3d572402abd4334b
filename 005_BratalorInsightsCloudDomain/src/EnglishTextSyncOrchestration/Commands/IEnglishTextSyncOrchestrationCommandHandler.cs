using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands
{
    /// <summary>
    /// EnglishTextSyncOrchestration command handler.
    /// </summary>
    public interface IEnglishTextSyncOrchestrationCommandHandler
    {
        /// <summary>
        /// EnglishTextSyncOrchestration create command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// EnglishTextSyncOrchestration process command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EnglishTextSyncOrchestrationProgressModel> HandleAsync(EnglishTextSyncOrchestrationCommand<EnglishTextSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// EnglishTextSyncOrchestration rewind command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// EnglishTextSyncOrchestration terminate command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
