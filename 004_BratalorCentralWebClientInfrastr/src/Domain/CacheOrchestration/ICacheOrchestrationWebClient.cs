/*
 * Declares what the cache orchestration web client can answer. The reads use the generic
 * orchestration queries, while the create and terminate commands are wrapped in
 * CacheOrchestrationCommand. Single reads return the model and lists return a PagedResult, and
 * every overload defaults its cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.WebClient.Domain.CacheOrchestration
{
    /// <summary>
    /// What CacheOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface ICacheOrchestrationWebClient
    {
        /// <summary>
        /// The query type is shared with the other orchestrations, and the return type here is what
        /// yields CacheOrchestrationModel.
        /// </summary>
        Task<CacheOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CacheOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The create request is generic over CacheOrchestrationCreateInputModel, so starting one
        /// carries that input model, where the Auth0 sync create carries none.
        /// </summary>
        Task<CacheOrchestrationModel> HandleAsync(CacheOrchestrationCommand<OrchestrationCreateRequest<CacheOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Uses the generic terminate request inside this orchestration's command type.
        /// </summary>
        Task<CacheOrchestrationModel> HandleAsync(CacheOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
