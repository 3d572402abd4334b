/*
 * Identifies one subscription insights import by Id, optionally with an ETag. Id carries the same
 * SubscriptionInsightsImports attribute as the aggregate's Id and is sealed against further
 * overriding.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands
{
    public class SubscriptionInsightsImportIdentifier : AggregateIdentifier
    {
        public SubscriptionInsightsImportIdentifier() { }

        public SubscriptionInsightsImportIdentifier(string id)
        {
            Id = id;
        }

        public SubscriptionInsightsImportIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("SubscriptionInsightsImports")]
        public sealed override string Id { get; set; }
    }
}
