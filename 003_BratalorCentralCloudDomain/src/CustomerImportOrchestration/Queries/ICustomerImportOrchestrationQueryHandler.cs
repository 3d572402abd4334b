/*
 * Adds a last-successful lookup, returning one CustomerImportOrchestrationModel, on top of the
 * generic IOrchestrationQueryHandler for customer import orchestrations.
 */
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Queries;

public interface ICustomerImportOrchestrationQueryHandler : IOrchestrationQueryHandler<CustomerImportOrchestrationModel>
{
    Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
}
