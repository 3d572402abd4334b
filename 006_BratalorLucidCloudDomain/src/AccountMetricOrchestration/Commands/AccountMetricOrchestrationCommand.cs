/*
 * Command for the account-metric orchestration aggregate. It accepts any IAggregateRequest and
 * always passes a null user id to the base command.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands
{
	public class AccountMetricOrchestrationCommand<T> : AggregateCommand<AccountMetricOrchestrationIdentifier,T> where T: IAggregateRequest
    {
        public AccountMetricOrchestrationCommand(AccountMetricOrchestrationIdentifier identifier, T request) : base(identifier,
            request, null)
        {
        }
    }
}
