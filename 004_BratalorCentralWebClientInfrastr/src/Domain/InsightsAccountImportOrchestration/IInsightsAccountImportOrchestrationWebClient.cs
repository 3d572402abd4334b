/*
 * Declares the contract for reading and controlling one kind of sequential orchestration. Two
 * queries fetch a single instance or a paged set, and two commands start a new instance from a
 * create input model or terminate a running one. Every member is an overload of HandleAsync, so
 * the argument type alone picks the operation. Each returns the orchestration model, so the caller
 * gets its state back after starting or stopping an instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Domain.InsightsAccountImportOrchestration
{
    /// <summary>
    /// What InsightsAccountImportOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface IInsightsAccountImportOrchestrationWebClient
    {
        Task<InsightsAccountImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken));

        Task<PagedResult<InsightsAccountImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The create input model travels inside the generic create request, which the domain
        /// command wraps.
        /// </summary>
        Task<InsightsAccountImportOrchestrationModel> HandleAsync(InsightsAccountImportOrchestrationCommand<OrchestrationCreateRequest<InsightsAccountImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default(CancellationToken));

        Task<InsightsAccountImportOrchestrationModel> HandleAsync(InsightsAccountImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default(CancellationToken));
    }
}
