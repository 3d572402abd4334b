/*
 * Answers sync-orchestration read queries by passing each one unchanged, with its cancellation
 * token, to the orchestration reader. The reader's result comes back as is. Three overloads cover
 * lookup by id, a paged list and the last orchestration. None of them checks arguments or adds
 * properties, so callers get exactly what the reader returns.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Queries
{
    public class AccountCalendarSyncOrchestrationQueryHandler : IAccountCalendarSyncOrchestrationQueryHandler
    {
        private readonly IAccountCalendarSyncOrchestrationReader accountCalendarSyncOrchestrationReader;

        public AccountCalendarSyncOrchestrationQueryHandler(IAccountCalendarSyncOrchestrationReader accountCalendarSyncOrchestrationReader)
        {
            this.accountCalendarSyncOrchestrationReader = accountCalendarSyncOrchestrationReader;
        }

        /// <summary>
        /// Whatever the reader yields for the id, including null, comes back without a not-found
        /// check here.
        /// </summary>
        public async Task<AccountCalendarSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await accountCalendarSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The page passes through with no work per item, unlike the appointment-setting handler,
        /// which adds calculated properties to each item.
        /// </summary>
        public async Task<PagedResult<AccountCalendarSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await accountCalendarSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Which orchestration counts as the last one is decided entirely by the reader.
        /// </summary>
        public async Task<AccountCalendarSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await accountCalendarSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
