/*
 * Identifier for subscription import orchestrations, built empty, from an id, or from an id and an
 * ETag, and tagged with the SubscriptionImportOrchestrations collection.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands
{
    public class SubscriptionImportOrchestrationIdentifier : AggregateIdentifier
    {
        public SubscriptionImportOrchestrationIdentifier()
        {
        }

        public SubscriptionImportOrchestrationIdentifier(string id)
        {
            Id = id;
        }

        public SubscriptionImportOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// The sealed override stops derived identifiers from overriding Id again.
        /// </summary>
        [Identifier(Collection: "SubscriptionImportOrchestrations")]
        public sealed override string Id
        {
            get;
            set;
        }
    }
}
