/*
 * Declares the asynchronous client operations for customer import orchestrations. The queries are
 * the general OrchestrationSequentialGetByIdQuery and OrchestrationSequentialGetAllQuery types
 * from ZettaVision.CloudCore, not queries specific to this domain. The commands wrap the general
 * create and terminate requests in CustomerImportOrchestrationCommand.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models;

namespace Bratalor.Central.WebClient.Domain.CustomerImportOrchestration
{
    /// <summary>
    /// What CustomerImportOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface ICustomerImportOrchestrationWebClient
    {
        /// <summary>
        /// The same orchestration query types also appear in the other orchestration clients. This
        /// interface is what fixes the result as CustomerImportOrchestrationModel.
        /// </summary>
        Task<CustomerImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CustomerImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The create request is generic over CustomerImportOrchestrationCreateInputModel, which
        /// carries the input for the new orchestration. The new model comes back in the result.
        /// </summary>
        Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationCommand<OrchestrationCreateRequest<CustomerImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Terminate uses the general OrchestrationTerminateRequest inside this domain's command
        /// wrapper and returns the orchestration model.
        /// </summary>
        Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
