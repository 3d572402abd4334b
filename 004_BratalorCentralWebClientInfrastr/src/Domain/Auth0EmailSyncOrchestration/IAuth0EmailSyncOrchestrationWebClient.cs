/*
 * Declares what the Auth0 email sync orchestration web client can answer. Its reads take the
 * generic orchestration queries, so only the commands and the returned models are specific to this
 * orchestration. Single reads return the model, and lists return a PagedResult. Every overload
 * defaults its cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.WebClient.Domain.Auth0EmailSyncOrchestration
{
    /// <summary>
    /// What Auth0EmailSyncOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface IAuth0EmailSyncOrchestrationWebClient
    {
        /// <summary>
        /// The query type is shared with the other orchestration clients, and it is this
        /// interface's return type that makes the result an Auth0EmailSyncOrchestrationModel.
        /// </summary>
        Task<Auth0EmailSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<Auth0EmailSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The create request is OrchestrationCreateWithoutInputRequest, so no input model goes
        /// with it, unlike the cache orchestration's create.
        /// </summary>
        Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Terminating uses the generic terminate request, wrapped in this orchestration's command
        /// type.
        /// </summary>
        Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
