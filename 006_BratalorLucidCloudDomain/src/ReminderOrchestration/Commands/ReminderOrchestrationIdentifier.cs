/*
 * Identifies one reminder orchestration by Id, optionally with an ETag; Id is sealed against
 * further overriding and tagged with the ReminderOrchestrations identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Commands
{
    public class ReminderOrchestrationIdentifier : AggregateIdentifier
    {
        public ReminderOrchestrationIdentifier()
        {
        }

        public ReminderOrchestrationIdentifier(string id)
        {
            this.Id = id;
        }

        public ReminderOrchestrationIdentifier(string id, string eTag)
        {
            this.Id = id;
            ETag = eTag;
        }

        [Identifier("ReminderOrchestrations")]
        public override sealed string Id { get; set; }
    }
}
