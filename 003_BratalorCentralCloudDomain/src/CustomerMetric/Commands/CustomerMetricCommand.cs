/*
 * Binds a customer metric identifier, a request limited to ICustomerMetricRequest types, and the
 * acting user id into the base aggregate command; the handler overloads pick the operation from
 * the request type.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Commands
{
    public class CustomerMetricCommand<T> : AggregateCommand<CustomerMetricIdentifier, T>
        where T : ICustomerMetricRequest
    {
        public CustomerMetricCommand(CustomerMetricIdentifier identifier, T request, string userId)
            : base(identifier, request, userId)
        {
        }
    }
}
