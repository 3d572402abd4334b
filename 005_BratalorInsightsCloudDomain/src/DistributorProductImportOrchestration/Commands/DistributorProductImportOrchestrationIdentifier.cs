/*
 * Identifies one product import orchestration run by id and optional ETag. The sealed Id override
 * carries the "DistributorProductImportOrchestrations" Identifier attribute, as the section-option
 * queries tag their own ids.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Commands
{
    public class DistributorProductImportOrchestrationIdentifier : AggregateIdentifier
    {
        public DistributorProductImportOrchestrationIdentifier()
        {
        }

        public DistributorProductImportOrchestrationIdentifier(string id)
        {
            Id = id;
        }

        public DistributorProductImportOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("DistributorProductImportOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
