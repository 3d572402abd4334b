/*
 * Answers orchestration queries by passing the by-id, paged get-all and get-last queries straight
 * to the injected reader. The last-successful lookup is built on top of the paged get-all. It
 * walks pages of five items, following the continuation token, and returns the first item whose
 * status is Succeeded. It returns null once the pages run out.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Queries
{
    /// <inheritdoc />
    public class InsightsAccountImportOrchestrationQueryHandler : IInsightsAccountImportOrchestrationQueryHandler
    {
        /// <summary>
        /// This is the sole dependency, and every query ends in one of this reader's HandleAsync
        /// overloads.
        /// </summary>
        private readonly IInsightsAccountImportOrchestrationReader  insightsAccountImportOrchestrationReader;

        /// <summary>
        /// Constructor
        /// </summary>
        public InsightsAccountImportOrchestrationQueryHandler(IInsightsAccountImportOrchestrationReader insightsAccountImportOrchestrationReader)
        {
            this.insightsAccountImportOrchestrationReader = insightsAccountImportOrchestrationReader;    
        }

        /// <inheritdoc />
        public async Task<InsightsAccountImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await insightsAccountImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<PagedResult<InsightsAccountImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await insightsAccountImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<InsightsAccountImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await insightsAccountImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<InsightsAccountImportOrchestrationModel> HandleAsync(InsightsAccountImportOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
        {
            // Null requests the first page, and each later pass of the loop carries the token from
            // the previous result.
            string continuationToken = null;

            do
            {
                var getAllQuery = new OrchestrationSequentialGetAllQuery
                {
                    PageParameters = new()
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 5
                    }
                };
                
                // Goes through this class's own get-all handler, so paging behaves the same as it
                // does for external get-all calls.
                var result = await HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);

                // Null or empty pages are skipped rather than ending the search, because a later
                // page may still hold items.
                if (result.Items is not null && result.Items.Any())
                {
                    foreach (var item in result.Items)
                    {
                        if (item.Status == OrchestrationStatusEnum.Succeeded)
                        {
                            // Stops at the first Succeeded item in the order the reader returns
                            // them, and later pages are not fetched.
                            return item;
                        }
                    }
                }

                // A null token marks the last page, and it is the only way out of the loop besides
                // a match.
                if (result.ContinuationToken is null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            } while (true);
            
            // Null means no page held a Succeeded orchestration, including when there are no
            // orchestrations at all.
            return null;
        }
    }
}
