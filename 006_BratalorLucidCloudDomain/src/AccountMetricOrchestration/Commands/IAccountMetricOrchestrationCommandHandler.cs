/*
 * Commands that drive an account-metric orchestration: create it from an input model, process one
 * batch, and terminate or rewind it. Create, terminate and rewind reuse the generic orchestration
 * request types and return the orchestration model. Batch processing has its own request type and
 * returns a batch result instead.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands.Requests;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands
{
    public interface IAccountMetricOrchestrationCommandHandler
    {
        Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationCreateRequest<AccountMetricOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

        Task<AccountMetricOrchestrationBatchResultModel> HandleAsync(AccountMetricOrchestrationCommand<AccountMetricOrchestrationProcessBatchRequest> command, CancellationToken cancellationToken = default);

        Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);

        Task<AccountMetricOrchestrationModel> HandleAsync(AccountMetricOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
    }
}
