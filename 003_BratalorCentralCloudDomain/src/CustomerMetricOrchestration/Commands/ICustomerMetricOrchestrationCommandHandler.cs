/*
 * Declares the commands for a customer metric orchestration: create from a
 * CustomerMetricOrchestrationCreateInputModel, two processing steps, and terminate. Processing is
 * split into separate ProOrCompass and Lucid requests, each with its own result model. Create and
 * terminate use the generic orchestration requests and return CustomerMetricOrchestrationModel.
 * Unlike the import orchestration handler, it declares no rewind overload.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands;

public interface ICustomerMetricOrchestrationCommandHandler
{
    Task<CustomerMetricOrchestrationModel> HandleAsync(CustomerMetricOrchestrationCommand<OrchestrationCreateRequest<CustomerMetricOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
    Task<CustomerMetricOrchestrationProcessProOrCompassResultModel> HandleAsync(CustomerMetricOrchestrationCommand<CustomerMetricOrchestrationProcessProOrCompassRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerMetricOrchestrationProcessLucidResultModel> HandleAsync(CustomerMetricOrchestrationCommand<CustomerMetricOrchestrationProcessLucidRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerMetricOrchestrationModel> HandleAsync(CustomerMetricOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
