/*
 * Serves subscription import orchestrations: get one by id, page through all of them, create one
 * from a SubscriptionImportCreateInputModel, or terminate one. No request namespace is imported,
 * so both command overloads spell out the full ZettaVision request type names. The generic
 * argument inside SubscriptionImportOrchestrationCommand is what separates create from terminate.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.SubscriptionImportOrchestration
{
    /// <summary>
    /// What SubscriptionImportOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface ISubscriptionImportOrchestrationWebClient
    {
        Task<SubscriptionImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PagedResult<SubscriptionImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Create wraps the input model in OrchestrationCreateRequest, the same shape the other
        /// orchestrations that take input use.
        /// </summary>
        Task<SubscriptionImportOrchestrationModel> HandleAsync(SubscriptionImportOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationCreateRequest<SubscriptionImportCreateInputModel>> command, CancellationToken cancellationToken = default(CancellationToken));

        Task<SubscriptionImportOrchestrationModel> HandleAsync(SubscriptionImportOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default(CancellationToken));
    }
}
