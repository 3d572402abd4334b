/*
 * Pairs a sync-orchestration identifier with a request of type T, limited to IAggregateRequest, by
 * passing both to the AggregateCommand base; the handler chooses its overload by T.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Commands
{
    public class AccountCalendarSyncOrchestrationCommand<T> : AggregateCommand<AccountCalendarSyncOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        public AccountCalendarSyncOrchestrationCommand(AccountCalendarSyncOrchestrationIdentifier identifier, T request)
            : base(identifier, request)
        {
        }
    }
}
