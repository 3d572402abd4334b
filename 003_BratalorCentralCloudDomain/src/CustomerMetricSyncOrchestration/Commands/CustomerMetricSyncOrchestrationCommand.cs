/*
 * Binds an aggregate request of type T to a customer metric sync orchestration identifier, passing
 * both unchanged to the AggregateCommand base.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands;

public class CustomerMetricSyncOrchestrationCommand<T> : AggregateCommand<CustomerMetricSyncOrchestrationIdentifier, T> where T : IAggregateRequest
{
    public CustomerMetricSyncOrchestrationCommand(CustomerMetricSyncOrchestrationIdentifier identifier, T request) : base(identifier, request)
    {
    }
}
