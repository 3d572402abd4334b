/*
 * Answers read queries for import orchestrations by forwarding each one to the injected reader.
 * The three overloads cover lookup by id, a paged list and the most recent run. Each passes its
 * query and cancellation token through unchanged and returns exactly what the reader yields. The
 * reader is the only state held. ConfigureAwait(false) keeps each continuation from resuming on a
 * captured synchronization context.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Queries
{
    public class DistributorProductImportOrchestrationQueryHandler : IDistributorProductImportOrchestrationQueryHandler
    {
        /// <summary>
        /// All three queries go through this one reader, so how runs are stored and filtered is
        /// decided there.
        /// </summary>
        private readonly IDistributorProductImportOrchestrationReader distributorProductImportOrchestrationReader;

        public DistributorProductImportOrchestrationQueryHandler(
            IDistributorProductImportOrchestrationReader distributorProductImportOrchestrationReader
        )
        {
            this.distributorProductImportOrchestrationReader = distributorProductImportOrchestrationReader;
        }

        /// <summary>
        /// Fetches a single run by the id the query carries, and returns the reader's result as is.
        /// </summary>
        public async Task<DistributorProductImportOrchestrationModel> HandleAsync(
            OrchestrationSequentialGetByIdQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await distributorProductImportOrchestrationReader.HandleAsync(
                query,
                cancellationToken
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns a page of runs wrapped in PagedResult, with paging taken from the query as the
        /// reader applies it.
        /// </summary>
        public async Task<PagedResult<DistributorProductImportOrchestrationModel>> HandleAsync(
            OrchestrationSequentialGetAllQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await distributorProductImportOrchestrationReader.HandleAsync(
                query,
                cancellationToken
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the run the reader treats as the latest, with no filtering or ordering added
        /// here.
        /// </summary>
        public async Task<DistributorProductImportOrchestrationModel> HandleAsync(
            OrchestrationSequentialGetLastQuery query,
            CancellationToken cancellationToken = default
        )
        {
            return await distributorProductImportOrchestrationReader.HandleAsync(
                query,
                cancellationToken
            ).ConfigureAwait(false);
        }
    }
}
