/*
 * Serves reads of subscription import orchestration runs. The three framework queries (get by id,
 * get all and get last) go straight to the injected reader. The last-successful query is built on
 * the handler's own get-all path. It pages through results five at a time, follows continuation
 * tokens, and returns the first run whose status is Completed, in the order the reader returns
 * them.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Queries
{
    public class SubscriptionImportOrchestrationQueryHandler : ISubscriptionImportOrchestrationQueryHandler
    {
        /// <summary>
        /// Injected reader that does all storage access; the handler keeps no state of its own.
        /// </summary>
        private readonly ISubscriptionImportOrchestrationReader subscriptionImportOrchestrationReader;

        public SubscriptionImportOrchestrationQueryHandler(ISubscriptionImportOrchestrationReader subscriptionImportOrchestrationReader)
        {
            this.subscriptionImportOrchestrationReader = subscriptionImportOrchestrationReader;
        }

        public async Task<SubscriptionImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await subscriptionImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<SubscriptionImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await subscriptionImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<SubscriptionImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await subscriptionImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Stops at the first Completed item, so which run comes back depends on the reader's
        /// ordering; runs in any other status are passed over. Each page costs one reader call. For
        /// example, a completed run preceded by twelve non-completed runs takes three calls: items
        /// 1–5, then 6–10, then 11–12 plus the match.
        /// </summary>
        public async Task<SubscriptionImportOrchestrationModel> HandleAsync(SubscriptionImportOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
        {
            var continuationToken = (string)null;
            while (true)
            {
                var queryResult = await HandleAsync(new OrchestrationSequentialGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 5
                    }
                }, cancellationToken).ConfigureAwait(false);

                // A page may come back null or empty yet still carry a continuation token, so the
                // token check below runs in either case.
                if (queryResult.Items != null && queryResult.Items.Any())
                {
                    foreach (var item in queryResult.Items)
                    {
                        if (item.Status == OrchestrationStatusEnum.Completed)
                        {
                            return item;
                        }
                    }
                }

                // A null token marks the last page, and it is the only way out of the loop other
                // than finding a match.
                if (queryResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = queryResult.ContinuationToken;
            }

            // Null when no run has ever completed.
            return null;
        }
    }
}
