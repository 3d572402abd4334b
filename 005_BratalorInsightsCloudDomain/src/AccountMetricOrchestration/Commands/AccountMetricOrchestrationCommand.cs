namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Commands
{
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Requests;

    /// <summary>
    /// Defines the <see cref="AccountMetricOrchestrationCommand{T}" />.
    /// </summary>
    /// <typeparam name="T">The request type.</typeparam>
    public class AccountMetricOrchestrationCommand<T> : AggregateCommand<AccountMetricOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        /// <param name="identifier">The <see cref="AccountMetricOrchestrationIdentifier"/>.</param>
        /// <param name="request">The request.</param>
        public AccountMetricOrchestrationCommand(AccountMetricOrchestrationIdentifier identifier, T request)
            : base(identifier, request)
        {
        }
    }
}
