/*
 * Pairs an AccountMonthMetricIdentifier with one month-metric request and an optional user id,
 * passing all three to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands
{
    public class AccountMonthMetricCommand<T> : AggregateCommand<AccountMonthMetricIdentifier, T> where T : Requests.IAccountMonthMetricRequest
    {
        public AccountMonthMetricCommand(AccountMonthMetricIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
