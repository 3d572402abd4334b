/*
 * Identifies an extended aggregate by Id and an optional ETag. Id carries the same
 * CustomerMetricSyncOrchestrationExtendeds name as the aggregate and its queries. The change
 * handlers null the ETag before loading.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands
{
    public class CustomerMetricSyncOrchestrationExtendedIdentifier : AggregateIdentifier
    {
        public CustomerMetricSyncOrchestrationExtendedIdentifier() { }

        public CustomerMetricSyncOrchestrationExtendedIdentifier(string id)
        {
            Id = id;
        }

        public CustomerMetricSyncOrchestrationExtendedIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("CustomerMetricSyncOrchestrationExtendeds")]
        public sealed override string Id { get; set; }
    }
}
