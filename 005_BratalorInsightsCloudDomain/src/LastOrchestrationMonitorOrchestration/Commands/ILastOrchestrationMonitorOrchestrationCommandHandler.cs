using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands
{
    /// <summary>
    /// LastOrchestrationMonitorOrchestration command handler.
    /// </summary>
    public interface ILastOrchestrationMonitorOrchestrationCommandHandler
    {
        /// <summary>
        /// LastOrchestrationMonitorOrchestration create command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// LastOrchestrationMonitorOrchestration send notifications command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<LastOrchestrationMonitorOrchestrationProgressModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<LastOrchestrationMonitorOrchestrationSendNotificationsRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// LastOrchestrationMonitorOrchestration rewind command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// LastOrchestrationMonitorOrchestration terminate command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
