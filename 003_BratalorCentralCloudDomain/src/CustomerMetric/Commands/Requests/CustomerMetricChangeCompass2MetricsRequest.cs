/*
 * Replaces the Compass2 slot of an existing aggregate; a null model clears the slot rather than
 * leaving it unchanged.
 */
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests
{
    public class CustomerMetricChangeCompass2MetricsRequest : ICustomerMetricRequest, IAggregateRequest
    {
        public CustomerMetricSoftwareProductMetricsModel Compass2Metrics { get; set; }
    }
}
