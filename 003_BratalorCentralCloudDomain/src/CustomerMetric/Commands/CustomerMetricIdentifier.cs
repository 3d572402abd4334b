/*
 * Identifies a customer metric aggregate by Id, tagged with the same CustomerMetrics identifier
 * attribute as the aggregate, plus an optional ETag inherited from the base identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Commands
{
    public class CustomerMetricIdentifier : AggregateIdentifier
    {
        public CustomerMetricIdentifier() { }

        public CustomerMetricIdentifier(string id)
        {
            Id = id;
        }

        public CustomerMetricIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("CustomerMetrics")]
        public sealed override string Id { get; set; }
    }
}
