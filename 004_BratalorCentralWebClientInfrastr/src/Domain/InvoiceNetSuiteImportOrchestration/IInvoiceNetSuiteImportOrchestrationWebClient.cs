/*
 * Declares how callers inspect and control the NetSuite invoice import orchestration. They can
 * fetch one instance or a paged set with the shared sequential orchestration queries, start an
 * instance from its create input model, or terminate one. Each operation is a HandleAsync overload
 * resolved by argument type and returns the orchestration model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Queries;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models;
using System;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.WebClient.Domain.InvoiceNetSuiteImportOrchestration
{
    /// <summary>
    /// What InvoiceNetSuiteImportOrchestrationWebClient answers over HTTP.
    /// </summary>
    public interface IInvoiceNetSuiteImportOrchestrationWebClient
    {
        Task<InvoiceNetSuiteImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<InvoiceNetSuiteImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The request types are spelled out in full because their namespace is not imported here.
        /// They are the same create and terminate request types that the insights account import
        /// orchestration client uses.
        /// </summary>
        Task<InvoiceNetSuiteImportOrchestrationModel> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationCreateRequest<InvoiceNetSuiteImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);

        Task<InvoiceNetSuiteImportOrchestrationModel> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
