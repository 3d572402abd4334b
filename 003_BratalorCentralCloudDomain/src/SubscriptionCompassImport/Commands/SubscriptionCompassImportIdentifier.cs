/*
 * Identifies one Compass import aggregate by Id and, optionally, ETag. Id is overridden and
 * sealed, and carries the same Identifier attribute as the aggregate's Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands
{
    public class SubscriptionCompassImportIdentifier : AggregateIdentifier
    {
        public SubscriptionCompassImportIdentifier()
        {
        }

        public SubscriptionCompassImportIdentifier(string id)
        {
            Id = id;
        }

        public SubscriptionCompassImportIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("SubscriptionCompassImports")]
        public override sealed string Id { get; set; }
    }
}
