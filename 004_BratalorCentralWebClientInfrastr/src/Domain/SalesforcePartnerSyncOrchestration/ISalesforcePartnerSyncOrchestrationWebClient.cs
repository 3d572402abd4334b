/*
 * Lets callers read and control Salesforce partner sync orchestrations. Two queries fetch one
 * orchestration or a page of them, and two commands create or terminate one. Every member is an
 * overload of HandleAsync, so the compile-time type of the argument picks the operation, including
 * the request type inside the generic command wrapper.
 */
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Domain.SalesforcePartnerSyncOrchestration
{
    /// <summary>
    /// What SalesforcePartnerSyncOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface ISalesforcePartnerSyncOrchestrationWebClient
    {
        Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<SalesforcePartnerSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Create sends no input model, because its request type is
        /// OrchestrationCreateWithoutInputRequest.
        /// </summary>
        Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);

        Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
