/*
 * Wraps one aggregate request of type T together with the orchestration identifier it targets. It
 * passes null as the base command's third argument, where the extended command passes a user id.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Commands
{
    public class CustomerMetricOrchestrationCommand<T> : AggregateCommand<CustomerMetricOrchestrationIdentifier, T> where T: IAggregateRequest
    {
        public CustomerMetricOrchestrationCommand(CustomerMetricOrchestrationIdentifier identifier, T request) : base(identifier, request, null)
        {
        }
    }
}
