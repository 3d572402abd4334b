/*
 * Names one sync orchestration by Id, with an optional ETag. The Identifier attribute tags the
 * sealed Id override with the DistributorProductSyncOrchestrations name for the base framework.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Commands
{
    public class DistributorProductSyncOrchestrationIdentifier : AggregateIdentifier
    {
        /// <summary>
        /// Leaves Id and ETag unset, so callers must assign Id before use.
        /// </summary>
        public  DistributorProductSyncOrchestrationIdentifier()
        {
        }

        public  DistributorProductSyncOrchestrationIdentifier(string id)
        {
            Id = id;
        }
        
        public  DistributorProductSyncOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("DistributorProductSyncOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
