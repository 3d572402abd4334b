/*
 * Declares the commands for the account setup orchestration: create, process a batch, rewind and
 * terminate. Create, rewind and terminate reuse the shared orchestration request types. Batch
 * processing returns an AccountSetupBatchResultModel instead of the orchestration model.
 */
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Commands;

public interface IAccountSetupOrchestrationCommandHandler {
    /// <summary>
    /// Create carries an AccountSetupOrchestrationCreateInputModel inside the generic
    /// OrchestrationCreateRequest, whereas the account metric orchestration uses the request
    /// without input.
    /// </summary>
    Task<AccountSetupOrchestrationModel> HandleAsync(AccountSetupOrchestrationCommand<OrchestrationCreateRequest<AccountSetupOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
    Task<AccountSetupBatchResultModel> HandleAsync(AccountSetupOrchestrationCommand<AccountSetupOrchestrationProcessBatchRequest> command, CancellationToken cancellationToken = default);
    Task<AccountSetupOrchestrationModel> HandleAsync(AccountSetupOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
    Task<AccountSetupOrchestrationModel> HandleAsync(AccountSetupOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
