/*
 * Declares the commands for a metric sync orchestration: create from a
 * CustomerMetricSyncOrchestrationCreateInputModel, one process step returning its own result
 * model, and terminate. Create and terminate use the generic orchestration requests and return
 * CustomerMetricSyncOrchestrationModel; no rewind overload is declared.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands;

public interface ICustomerMetricSyncOrchestrationCommandHandler
{
    Task<CustomerMetricSyncOrchestrationModel> HandleAsync(CustomerMetricSyncOrchestrationCommand<OrchestrationCreateRequest<CustomerMetricSyncOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
    Task<CustomerMetricSyncOrchestrationProcessResultModel> HandleAsync(CustomerMetricSyncOrchestrationCommand<CustomerMetricSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerMetricSyncOrchestrationModel> HandleAsync(CustomerMetricSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
