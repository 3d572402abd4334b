/*
 * Declares the asynchronous client operations for customer metric sync orchestrations, in the same
 * pattern as the other orchestration clients. There are general OrchestrationSequential queries
 * for reads, plus create and terminate commands inside CustomerMetricSyncOrchestrationCommand, all
 * returning CustomerMetricSyncOrchestrationModel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;

namespace Bratalor.Central.WebClient.Domain.CustomerMetricSyncOrchestration
{
    /// <summary>
    /// What CustomerMetricSyncOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface ICustomerMetricSyncOrchestrationWebClient
    {
        /// <summary>
        /// The query types are shared with the other orchestration clients, so which client
        /// receives them decides which orchestration kind is read.
        /// </summary>
        Task<CustomerMetricSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CustomerMetricSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The create request carries a CustomerMetricSyncOrchestrationCreateInputModel and returns
        /// the new orchestration model.
        /// </summary>
        Task<CustomerMetricSyncOrchestrationModel> HandleAsync(CustomerMetricSyncOrchestrationCommand<OrchestrationCreateRequest<CustomerMetricSyncOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

        Task<CustomerMetricSyncOrchestrationModel> HandleAsync(CustomerMetricSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
