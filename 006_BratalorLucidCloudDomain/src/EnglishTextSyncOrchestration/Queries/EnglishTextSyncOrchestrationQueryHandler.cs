/*
 * Answers sync orchestration queries. Lookups by id, paged lists and the last run go straight to
 * the reader. Finding a successful run is built on the paged list: it requests pages of five runs,
 * scans each page in the order returned, and stops at the first run whose status is Succeeded.
 */
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Queries
{
    public class EnglishTextSyncOrchestrationQueryHandler : IEnglishTextSyncOrchestrationQueryHandler
    {
        private readonly IEnglishTextSyncOrchestrationReader englishTextSyncOrchestrationReader;

        public EnglishTextSyncOrchestrationQueryHandler(IEnglishTextSyncOrchestrationReader englishTextSyncOrchestrationReader)
        {
            this.englishTextSyncOrchestrationReader = englishTextSyncOrchestrationReader;
        }

        public async Task<EnglishTextSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default) => await this.englishTextSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        public async Task<PagedResult<EnglishTextSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default) => await this.englishTextSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        public async Task<EnglishTextSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default) => await this.englishTextSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// The result is the first Succeeded item in the reader's list order, and later pages are
        /// fetched only while none has been found. For example, a first page of Failed, Running,
        /// Succeeded, Succeeded, Failed returns the third item and makes no further call.
        /// </summary>
        public async Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationGetLastSucessfulQuery query, CancellationToken cancellationToken = default)
        {
            string? continuationToken = null;
            while (true)
            {
                // Calls this class's own list handler, so the reader's ordering decides which run
                // counts as first.
                var result = await this.HandleAsync(new OrchestrationSequentialGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        MaxItemCount = 5,
                        ContinuationToken = continuationToken
                    }
                }).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    foreach (var item in result.Items)
                    {
                        if (item.Status == OrchestrationStatusEnum.Succeeded)
                        {
                            return item!;
                        }
                    }
                }

                // A null token means the last page was read without a Succeeded run, which ends
                // the loop.
                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            }

            // Reached when no page held a Succeeded run, including when there are no runs at all.
            throw new ObjectNotFoundException("No successful incremental sync runs were found");
        }
    }
}
