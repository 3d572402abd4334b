/*
 * Query for one customer metric, passed unchanged to the reader.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Queries
{
    public class CustomerMetricGetByIdQuery
    {
        [Identifier("CustomerMetrics")]
        public string Id { get; set; }
    }
}
