/*
 * Names one virtual item import run. Id carries the VirtualItemImportOrchestrations identifier
 * attribute, and only the two-argument constructor also sets the ETag.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Commands
{
    public class VirtualItemImportOrchestrationIdentifier : AggregateIdentifier
    {
        public VirtualItemImportOrchestrationIdentifier()
        {
        }

        public VirtualItemImportOrchestrationIdentifier(string id)
        {
            Id = id;
        }

        public VirtualItemImportOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [Identifier("VirtualItemImportOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
