/*
 * Declares the asynchronous client operations for customer metric orchestrations. Reads use the
 * general OrchestrationSequential query types from ZettaVision.CloudCore, and the result type is
 * fixed to CustomerMetricOrchestrationModel. Create and terminate use the general orchestration
 * requests wrapped in CustomerMetricOrchestrationCommand.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models;

namespace Bratalor.Central.WebClient.Domain.CustomerMetricOrchestration
{
    /// <summary>
    /// What CustomerMetricOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface ICustomerMetricOrchestrationWebClient
    {
        Task<CustomerMetricOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CustomerMetricOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The create request is parameterised by CustomerMetricOrchestrationCreateInputModel,
        /// which holds the input for the new orchestration.
        /// </summary>
        Task<CustomerMetricOrchestrationModel> HandleAsync(CustomerMetricOrchestrationCommand<OrchestrationCreateRequest<CustomerMetricOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Terminate shares the general OrchestrationTerminateRequest with the other orchestration
        /// clients. The command wrapper type is what routes it to this one.
        /// </summary>
        Task<CustomerMetricOrchestrationModel> HandleAsync(CustomerMetricOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
