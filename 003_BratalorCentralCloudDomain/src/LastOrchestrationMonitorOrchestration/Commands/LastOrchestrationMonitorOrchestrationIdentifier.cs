/*
 * Identifies a staleness-monitor orchestration aggregate by id and an optional ETag, building on
 * the base aggregate identifier.
 */
namespace Bratalor.Central.Cloud.Domain.LastOrchestrationMonitorOrchestration.Commands
{
    using ZettaVision.CloudCore.Domain;

    public class LastOrchestrationMonitorOrchestrationIdentifier : AggregateIdentifier
    {
        public LastOrchestrationMonitorOrchestrationIdentifier()
            : base()
        {
        }

        public LastOrchestrationMonitorOrchestrationIdentifier(string id)
            : base()
        {
            this.Id = id;
        }

        public LastOrchestrationMonitorOrchestrationIdentifier(string id, string eTag)
            : base()
        {
            this.Id = id;
            this.ETag = eTag;
        }

        /// <summary>
        /// The Identifier attribute tags Id with "LastOrchestrationMonitorOrchestrations", and
        /// sealing the override stops subclasses from replacing it.
        /// </summary>
        [Identifier("LastOrchestrationMonitorOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
