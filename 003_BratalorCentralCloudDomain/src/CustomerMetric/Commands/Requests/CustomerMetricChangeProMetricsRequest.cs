/*
 * Replaces the pro metrics slot as a whole; a non-null model must carry all five sub-product
 * models.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests
{
    public class CustomerMetricChangeProMetricsRequest : ICustomerMetricRequest, IAggregateRequest
    {
        public CustomerMetricProMetricsModel ProMetrics { get; set; }
    }
}
