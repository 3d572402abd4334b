/*
 * Defines the command that carries an account-metric request and the identifier of the metric
 * aggregate it targets, plus the issuing user's id.
 */
using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Commands
{
    public class AccountMetricCommand<T> : AggregateCommand<AccountMetricIdentifier, T>
        where T : IAccountMetricRequest
    {
        public AccountMetricCommand(AccountMetricIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
