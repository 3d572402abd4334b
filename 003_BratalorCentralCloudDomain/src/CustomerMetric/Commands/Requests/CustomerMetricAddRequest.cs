/*
 * Initial models for the three metric slots of a new customer metric aggregate; any of them may be
 * null, and the aggregate then stores that slot as null.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests
{
    public class CustomerMetricAddRequest : ICustomerMetricRequest, IAggregateRequest
    {
        public CustomerMetricSoftwareProductMetricsModel Compass2Metrics { get; set; }
        public CustomerMetricProMetricsModel ProMetrics { get; set; }
        public CustomerMetricSoftwareProductMetricsModel LucidMetrics { get; set; }
    }
}
