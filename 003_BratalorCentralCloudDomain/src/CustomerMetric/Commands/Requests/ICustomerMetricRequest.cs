using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a customer metric command can carry.
    /// </summary>
    public interface ICustomerMetricRequest : IAggregateRequest
    {
    }
}
