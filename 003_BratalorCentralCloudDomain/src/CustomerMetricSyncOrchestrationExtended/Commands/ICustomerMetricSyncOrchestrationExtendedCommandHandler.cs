/*
 * Declares add, change and add-or-change commands for the extended metric sync orchestration
 * record, each wrapped in a CustomerMetricSyncOrchestrationExtendedCommand and each returning the
 * resulting model. Unlike the orchestration handlers, all three take requests from this namespace
 * rather than generic orchestration requests.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands;

public interface ICustomerMetricSyncOrchestrationExtendedCommandHandler
{
    Task<CustomerMetricSyncOrchestrationExtendedModel> HandleAsync(CustomerMetricSyncOrchestrationExtendedCommand<CustomerMetricSyncOrchestrationExtendedAddRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerMetricSyncOrchestrationExtendedModel> HandleAsync(CustomerMetricSyncOrchestrationExtendedCommand<CustomerMetricSyncOrchestrationExtendedChangeRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerMetricSyncOrchestrationExtendedModel> HandleAsync(CustomerMetricSyncOrchestrationExtendedCommand<CustomerMetricSyncOrchestrationExtendedAddOrChangeRequest> command, CancellationToken cancellationToken = default);
}
