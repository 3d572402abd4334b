/*
 * Declares the Salesforce partner sync orchestration lifecycle as HandleAsync overloads: create,
 * process, rewind and terminate, chosen by the request type in
 * SalesforcePartnerSyncOrchestrationCommand.
 */
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands
{
    public interface ISalesforcePartnerSyncOrchestrationCommandHandler
    {
        /// <summary>
        /// Creation wraps OrchestrationCreateWithoutInputRequest inside OrchestrationCreateRequest,
        /// whereas the referral bonus handler takes the without-input request directly.
        /// </summary>
        Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<OrchestrationCreateRequest<OrchestrationCreateWithoutInputRequest>> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Processing alone has a domain-specific request and result type; rewind and terminate
        /// reuse the shared requests and return the orchestration model.
        /// </summary>
        Task<SalesforcePartnerSyncOrchestrationProcessResultModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<SalesforcePartnerSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
        Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
        Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
