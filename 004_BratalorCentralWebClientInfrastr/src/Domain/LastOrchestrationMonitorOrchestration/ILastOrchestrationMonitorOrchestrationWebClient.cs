/*
 * Declares reads and controls for the orchestration that monitors last orchestrations. The shared
 * sequential queries fetch one instance or a page, and two commands start or terminate an
 * instance. Each is a HandleAsync overload picked by argument type, and each returns the
 * orchestration model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Models;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Domain.LastOrchestrationMonitorOrchestration
{
    /// <summary>
    /// What LastOrchestrationMonitorOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface ILastOrchestrationMonitorOrchestrationWebClient
    {
        Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<LastOrchestrationMonitorOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Start uses the create request without input, so unlike the import orchestrations no
        /// input model goes with the command. The fully qualified names take the place of a using
        /// directive.
        /// </summary>
        Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);

        Task<LastOrchestrationMonitorOrchestrationModel> HandleAsync(LastOrchestrationMonitorOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
