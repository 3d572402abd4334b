/*
 * Declares the query contract for invoice import orchestrations. It inherits the generic
 * orchestration queries for its model and adds one overload that returns the last successful run.
 */
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Queries;

public interface IInvoiceNetSuiteImportOrchestrationQueryHandler : IOrchestrationQueryHandler<InvoiceNetSuiteImportOrchestrationModel>
{
    Task<InvoiceNetSuiteImportOrchestrationModel> HandleAsync(InvoiceNetSuiteImportOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
}
