namespace Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Queries
{
    using System.Threading;
    using System.Threading.Tasks;
    using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Models;
    using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
    using ZettaVision.CloudCore.Domain;

    /// <summary>
    /// Defines the <see cref="AccountMetricOrchestrationQueryHandler" />.
    /// </summary>
    public class AccountMetricOrchestrationQueryHandler : IAccountMetricOrchestrationQueryHandler
    {
        /// <summary>
        /// Defines the <see cref="accountMetricOrchestrationReader" />.
        /// </summary>
        private readonly IAccountMetricOrchestrationReader accountMetricOrchestrationReader;

        /// <summary>
        /// The Constructor.
        /// </summary>
        /// <param name="accountMetricOrchestrationReader">The <see cref="IAccountMetricOrchestrationReader"/>.</param>
        public AccountMetricOrchestrationQueryHandler(IAccountMetricOrchestrationReader accountMetricOrchestrationReader)
        {
            // Every query below is passed straight to this reader, so this handler adds no
            // filtering, paging or null handling of its own.
            this.accountMetricOrchestrationReader = accountMetricOrchestrationReader;
        }

        /// <summary>
        /// The HandleAsync.
        /// </summary>
        /// <param name="query">The <see cref="OrchestrationSequentialGetByIdQuery"/>.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/>.</param>
        /// <returns>The <see cref="Task"/> containing the <see cref="AccountMetricOrchestrationModel"/>.</returns>
        public async Task<AccountMetricOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Whatever the reader returns for an unknown id is passed through unchanged; this
            // handler maps nothing to a not-found error.
            return await this.accountMetricOrchestrationReader.HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The HandleAsync.
        /// </summary>
        /// <param name="query">The <see cref="OrchestrationSequentialGetAllQuery"/>.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/>.</param>
        /// <returns>The <see cref="Task"/> containing the <see cref="AccountMetricOrchestrationModel"/>.</returns>
        public async Task<PagedResult<AccountMetricOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Paging follows the query and the reader; the result is handed back as received.
            return await this.accountMetricOrchestrationReader.HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The HandleAsync.
        /// </summary>
        /// <param name="query">The <see cref="OrchestrationSequentialGetLastQuery"/>.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/>.</param>
        /// <returns>The <see cref="Task"/> containing the <see cref="AccountMetricOrchestrationModel"/>.</returns>
        public async Task<AccountMetricOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Gets the last run in the sequence; this handler adds no ordering of its own.
            return await this.accountMetricOrchestrationReader.HandleAsync(query, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
