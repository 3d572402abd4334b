/*
 * Names a contraindication record by Id and, optionally, an ETag; its Id carries the same
 * Identifier("Contraindications") attribute as the aggregate's Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Commands
{
    public class ContraindicationIdentifier : AggregateIdentifier
    {
        public ContraindicationIdentifier() { }

        public ContraindicationIdentifier(string id)
        {
            Id = id;
        }

        public ContraindicationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("Contraindications")]
        public sealed override string Id { get; set; }
    }
}
