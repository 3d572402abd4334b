/*
 * Answers read queries for sync orchestration runs. The three sequential orchestration queries go
 * straight to the injected reader, and its result is returned unchanged. The last-successful query
 * builds on the get-all overload. It walks the reader's pages five runs at a time, follows
 * continuation tokens, and returns the first run whose status is Completed, in the order the
 * reader yields them. If no page holds such a run, it throws ObjectNotFoundException.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Queries
{
    /// <summary>
    /// Carries no parameters; its type alone selects the HandleAsync overload that searches for the
    /// first completed run.
    /// </summary>
    public class EnglishTextSyncOrchestrationGetLastSucessfulQuery
    {
        public EnglishTextSyncOrchestrationGetLastSucessfulQuery ()
        {
        }
    }

    public class EnglishTextSyncOrchestrationQueryHandler : IEnglishTextSyncOrchestrationQueryHandler, IOrchestrationQueryHandler<EnglishTextSyncOrchestrationModel>
    {
        private readonly IEnglishTextSyncOrchestrationReader englishTextSyncOrchestrationReader;

        public EnglishTextSyncOrchestrationQueryHandler (IEnglishTextSyncOrchestrationReader englishTextSyncOrchestrationReader)
        {
            this.englishTextSyncOrchestrationReader = englishTextSyncOrchestrationReader;
        }

        public async Task<EnglishTextSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await englishTextSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<EnglishTextSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await englishTextSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<EnglishTextSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await englishTextSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Example: page one holds five Failed runs and continuation token t1, so the loop requests
        /// the page after t1. If that page holds a Running run and then a Completed one, the
        /// Completed run is returned. A page whose Items is null or empty is skipped, but its token
        /// is still followed.
        /// </summary>
        public async Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationGetLastSucessfulQuery query, CancellationToken cancellationToken = default)
        {
            const int maxItemCount = 5;
            // Starts as null for the first request; each later request carries the token returned
            // with the previous page.
            string continuationToken = null;

            while(true)
            {
                PagedResult<EnglishTextSyncOrchestrationModel> results = await this.HandleAsync(
                    new OrchestrationSequentialGetAllQuery()
                    {
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel ()
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = maxItemCount
                        }
                    })
                    .ConfigureAwait(false);

                if(results.Items?.Any() == true)
                {
                    foreach(EnglishTextSyncOrchestrationModel result in results.Items)
                    {
                        if(result.Status == OrchestrationStatusEnum.Completed)
                        {
                            return result;
                        }
                    }
                }

                // Only a null token ends the loop, so an empty page that still returns a token
                // leads to another request.
                if(results.ContinuationToken == null)
                {
                    break;
                }
                else
                {
                    continuationToken = results.ContinuationToken;
                }
            }

            throw new ObjectNotFoundException("No successful incremental sync runs were found");
        }
    }
}
