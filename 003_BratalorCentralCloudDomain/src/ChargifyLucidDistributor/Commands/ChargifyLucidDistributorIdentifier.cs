/*
 * Identifier for a distributor record: the constructors set only Id, or Id with ETag, and the
 * sealed Id override carries the same identifier attribute as the aggregate's Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands
{
    public class ChargifyLucidDistributorIdentifier : AggregateIdentifier
    {
        public ChargifyLucidDistributorIdentifier()
        {
        }

        public ChargifyLucidDistributorIdentifier(string id)
        {
            this.Id = id;
        }

        public ChargifyLucidDistributorIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [ZettaVision.CloudCore.Domain.Identifier("ChargifyLucidDistributors")]
        public sealed override string Id { get; set; }
    }
}
