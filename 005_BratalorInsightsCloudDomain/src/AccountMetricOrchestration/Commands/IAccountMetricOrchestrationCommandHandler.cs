/*
 * Declares the commands for the account metric orchestration: create, process a batch, rewind and
 * terminate. Create, rewind and terminate use generic request types from the shared Orchestration
 * namespace. Only the batch request comes from this domain.
 */
using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Commands;

public interface IAccountMetricOrchestrationCommandHandler {
    Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns an AccountMetricBatchResultModel instead of the orchestration model, so the caller
    /// gets the batch's result and not the orchestration state.
    /// </summary>
    Task<AccountMetricBatchResultModel> HandleAsync(AccountMetricOrchestrationCommand<AccountMetricOrchestrationProcessBatchRequest> command, CancellationToken cancellationToken = default);
    Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
    Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
