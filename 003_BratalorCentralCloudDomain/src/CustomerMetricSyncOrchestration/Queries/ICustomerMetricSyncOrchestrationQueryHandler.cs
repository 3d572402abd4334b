/*
 * Adds a last-successful lookup, returning one CustomerMetricSyncOrchestrationModel, on top of the
 * generic IOrchestrationQueryHandler for metric sync orchestrations.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Queries;

public interface ICustomerMetricSyncOrchestrationQueryHandler : IOrchestrationQueryHandler<CustomerMetricSyncOrchestrationModel>
{
    Task<CustomerMetricSyncOrchestrationModel> HandleAsync(CustomerMetricSyncOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
}
