/*
 * Declares the commands that drive a subscription import orchestration, overloaded by the request
 * wrapped in SubscriptionImportOrchestrationCommand<T>. Create, rewind and terminate reuse shared
 * generic orchestration requests and return the orchestration model. Create carries a
 * SubscriptionImportCreateInputModel as its input.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands
{
    public interface ISubscriptionImportOrchestrationCommandHandler
    {
        Task<SubscriptionImportOrchestrationModel> HandleAsync(SubscriptionImportOrchestrationCommand<OrchestrationCreateRequest<SubscriptionImportCreateInputModel>> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Process is the only command with a domain-specific request, and it returns a separate
        /// process-result model instead of the orchestration model.
        /// </summary>
        Task<SubscriptionImportOrchestrationProcessResultModel> HandleAsync(SubscriptionImportOrchestrationCommand<SubscriptionImportOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
        Task<SubscriptionImportOrchestrationModel> HandleAsync(SubscriptionImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
        Task<SubscriptionImportOrchestrationModel> HandleAsync(SubscriptionImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
