/*
 * Replaces the Lucid slot of an existing aggregate; a null model clears the slot rather than
 * leaving it unchanged.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests
{
    public class CustomerMetricChangeLucidMetricsRequest : ICustomerMetricRequest, IAggregateRequest
    {
        public CustomerMetricSoftwareProductMetricsModel LucidMetrics { get; set; }
    }
}
