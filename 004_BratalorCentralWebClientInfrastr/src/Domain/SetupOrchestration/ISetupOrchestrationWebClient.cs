/*
 * Serves setup orchestrations: get one by id, page through all of them, terminate one, or create
 * one from a SetupOrchestrationInputModel. The request type nested in SetupOrchestrationCommand
 * chooses between terminate and create. Each call accepts an optional cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Exceptions;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Domain.SetupOrchestration
{
    /// <summary>
    /// What SetupOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface ISetupOrchestrationWebClient
    {
        Task<SetupOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<SetupOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Create answers with a SetupOrchestrationModel, the same type the queries return.
        /// </summary>
        Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationCreateRequest<SetupOrchestrationInputModel>> command, CancellationToken cancellationToken = default);
    }
}
