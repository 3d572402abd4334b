/*
 * Identifies a sync orchestration aggregate by Id and an optional ETag. The Identifier attribute
 * on the sealed Id override ties it to the CustomerMetricSyncOrchestrations name.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestration.Commands
{
    public class CustomerMetricSyncOrchestrationIdentifier : AggregateIdentifier
    {
        public CustomerMetricSyncOrchestrationIdentifier() { }

        public CustomerMetricSyncOrchestrationIdentifier(string id)
        {
            Id = id;
        }

        public CustomerMetricSyncOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("CustomerMetricSyncOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
