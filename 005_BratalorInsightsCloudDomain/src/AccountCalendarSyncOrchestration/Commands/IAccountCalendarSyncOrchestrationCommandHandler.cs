/*
 * Drives calendar sync as an orchestration. The operations create one without input, process a
 * batch, rewind, or terminate. Three of the four reuse generic request types from the
 * Orchestration namespace. Only the batch request is specific to calendar sync.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Commands
{
    public interface IAccountCalendarSyncOrchestrationCommandHandler
    {
        Task<AccountCalendarSyncOrchestrationModel> HandleAsync(
            AccountCalendarSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Batch processing returns a batch result model, not the orchestration model that the
        /// other three overloads return.
        /// </summary>
        Task<AccountCalendarSyncBatchResultModel> HandleAsync(
            AccountCalendarSyncOrchestrationCommand<AccountCalendarSyncOrchestrationProcessBatchRequest> command,
            CancellationToken cancellationToken = default);

        Task<AccountCalendarSyncOrchestrationModel> HandleAsync(
            AccountCalendarSyncOrchestrationCommand<OrchestrationRewindRequest> command,
            CancellationToken cancellationToken = default);

        Task<AccountCalendarSyncOrchestrationModel> HandleAsync(
            AccountCalendarSyncOrchestrationCommand<OrchestrationTerminateRequest> command,
            CancellationToken cancellationToken = default);
    }
}
