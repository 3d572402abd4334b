/*
 * Serves read queries for sync orchestrations by delegating every overload to the injected reader.
 * The by-id, paged-list and latest-run queries each pass their query and cancellation token
 * through untouched, and the reader's result is returned without change. No other state is kept,
 * so all filtering, paging and ordering happen in the reader. Each await uses
 * ConfigureAwait(false) so the continuation does not need the caller's synchronization context.
 */
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Queries
{
    public class DistributorProductSyncOrchestrationQueryHandler : IDistributorProductSyncOrchestrationQueryHandler
    {
        /// <summary>
        /// The single data source behind all three query overloads.
        /// </summary>
        private readonly IDistributorProductSyncOrchestrationReader distributorProductSyncOrchestrationReader;

        public DistributorProductSyncOrchestrationQueryHandler(
            IDistributorProductSyncOrchestrationReader distributorProductSyncOrchestrationReader
        )
        {
            this.distributorProductSyncOrchestrationReader = distributorProductSyncOrchestrationReader;
        }

        /// <summary>
        /// Fetches one run by the id in the query and returns the reader's answer directly.
        /// </summary>
        public async Task<DistributorProductSyncOrchestrationModel> HandleAsync(
            OrchestrationSequentialGetByIdQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await distributorProductSyncOrchestrationReader.HandleAsync(
                query,
                cancellationToken
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns runs as a PagedResult, with page size and position coming from the query.
        /// </summary>
        public async Task<PagedResult<DistributorProductSyncOrchestrationModel>> HandleAsync(
            OrchestrationSequentialGetAllQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await distributorProductSyncOrchestrationReader.HandleAsync(
                query,
                cancellationToken
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns whichever run the reader considers the last, with nothing added here.
        /// </summary>
        public async Task<DistributorProductSyncOrchestrationModel> HandleAsync(
            OrchestrationSequentialGetLastQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await distributorProductSyncOrchestrationReader.HandleAsync(
                query,
                cancellationToken
            ).ConfigureAwait(false);
        }
    }
}
