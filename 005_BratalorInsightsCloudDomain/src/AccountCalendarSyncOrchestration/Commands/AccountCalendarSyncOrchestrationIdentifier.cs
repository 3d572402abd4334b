/*
 * Identifies one calendar sync orchestration by Id, optionally with an ETag. The sealed Id
 * override carries the AccountCalendarSyncOrchestrations identifier, and the three constructors
 * set nothing, the Id, or both values.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Commands
{
    public class AccountCalendarSyncOrchestrationIdentifier : AggregateIdentifier
    {
        public AccountCalendarSyncOrchestrationIdentifier()
        {
        }

        public AccountCalendarSyncOrchestrationIdentifier(string id)
        {
            Id = id;
        }

        public AccountCalendarSyncOrchestrationIdentifier(string id, string eTag)
        {
            Id = id;

            ETag = eTag;
        }

        [Identifier("AccountCalendarSyncOrchestrations")]
        public sealed override string Id { get; set; }
    }
}
