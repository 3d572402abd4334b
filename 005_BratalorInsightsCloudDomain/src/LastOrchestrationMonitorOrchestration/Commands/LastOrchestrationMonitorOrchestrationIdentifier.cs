/*
 * Identifies one monitor run by Id, optionally with an ETag; the parameterless constructor leaves
 * both unset.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands
{
    public class LastOrchestrationMonitorOrchestrationIdentifier : AggregateIdentifier
    {
        public LastOrchestrationMonitorOrchestrationIdentifier()
        {
        }

        public LastOrchestrationMonitorOrchestrationIdentifier(string id)
        {
            Id = id;
        }

        public LastOrchestrationMonitorOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        /// <summary>
        /// Because the override is sealed, subclasses keep this Identifier attribute, which ties Id
        /// to the name LastOrchestrationMonitorOrchestrations.
        /// </summary>
        [Identifier("LastOrchestrationMonitorOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
