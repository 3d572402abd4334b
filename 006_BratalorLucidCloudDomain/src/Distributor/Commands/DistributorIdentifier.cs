/*
 * Identifies a distributor by id, with an optional ETag. The sealed Id override carries the
 * Identifier attribute with the argument "Distributors".
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands
{
    public class DistributorIdentifier : AggregateIdentifier
    {
        public DistributorIdentifier()
        {
        }

        public DistributorIdentifier(string id)
        {
            this.Id = id;
        }

        public DistributorIdentifier(string id, string eTag)
        {
            this.Id = id;
            this.ETag = eTag;
        }

        [Identifier("Distributors")]
        public override sealed string Id { get; set; }
    }
}
