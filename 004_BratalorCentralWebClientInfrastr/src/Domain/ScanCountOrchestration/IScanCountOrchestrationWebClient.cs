/*
 * Covers scan count orchestrations: look one up by id, page through all of them, start one from a
 * ScanCountOrchestrationCreateInputModel, or terminate one. Every member is named HandleAsync, so
 * calls are told apart only by argument type. The cancellation token defaults to none, so callers
 * may leave it out.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Exceptions;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.WebClient.Domain.ScanCountOrchestration
{
    /// <summary>
    /// What ScanCountOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface IScanCountOrchestrationWebClient
    {
        Task<ScanCountOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<ScanCountOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The input model sits inside OrchestrationCreateRequest, which is itself wrapped in the
        /// scan count command.
        /// </summary>
        Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationCommand<OrchestrationCreateRequest<ScanCountOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

        Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
