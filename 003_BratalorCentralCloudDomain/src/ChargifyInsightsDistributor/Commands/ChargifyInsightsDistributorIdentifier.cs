/*
 * Identifies one mapped distributor record by id, optionally with an ETag. The constructors allow
 * empty, id-only and id-plus-ETag forms, and the overridden Id carries the
 * ChargifyInsightsDistributors identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands
{
    public class ChargifyInsightsDistributorIdentifier : AggregateIdentifier
    {
        public ChargifyInsightsDistributorIdentifier() { }

        public ChargifyInsightsDistributorIdentifier(string id)
        {
            Id = id;
        }

        public ChargifyInsightsDistributorIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("ChargifyInsightsDistributors")]
        public sealed override string Id { get; set; }
    }
}
