/*
 * Pairs an account-setup orchestration identifier with a request so the two can be sent together
 * as one aggregate command; the base class takes both, and T must implement IAggregateRequest.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Commands
{
    public class AccountSetupOrchestrationCommand<T> : AggregateCommand<AccountSetupOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        public AccountSetupOrchestrationCommand(AccountSetupOrchestrationIdentifier identifier, T request)
            : base(identifier, request)
        {
        }
    }
}
