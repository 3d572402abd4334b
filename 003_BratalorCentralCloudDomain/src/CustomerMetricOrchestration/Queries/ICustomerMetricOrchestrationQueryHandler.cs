/*
 * Adds a last-successful lookup, returning one CustomerMetricOrchestrationModel, on top of the
 * generic IOrchestrationQueryHandler for metric orchestrations.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Queries;

public interface ICustomerMetricOrchestrationQueryHandler : IOrchestrationQueryHandler<CustomerMetricOrchestrationModel>
{
    Task<CustomerMetricOrchestrationModel> HandleAsync(CustomerMetricOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
}
