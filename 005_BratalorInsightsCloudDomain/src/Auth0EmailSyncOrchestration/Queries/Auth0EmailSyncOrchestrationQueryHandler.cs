/*
 * Answers queries about Auth0 email sync orchestrations. Three of the four HandleAsync overloads
 * pass the get-by-id, get-all and get-last queries straight to the injected reader. The fourth
 * overload answers the last-successful query. It pages through the get-all results five at a time,
 * following continuation tokens, and returns the first orchestration whose Status is Completed. If
 * every page has been read without one, it throws ObjectNotFoundException.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Queries
{
    public class Auth0EmailSyncOrchestrationQueryHandler :
        IAuth0EmailSyncOrchestrationQueryHandler
    {
        #region Data Members

        /// <summary>
        /// Sole data source; every overload ends in one of its HandleAsync calls.
        /// </summary>
        readonly IAuth0EmailSyncOrchestrationReader auth0EmailSyncOrchestrationReader;

        #endregion

        #region Creation

        public Auth0EmailSyncOrchestrationQueryHandler(
            IAuth0EmailSyncOrchestrationReader auth0EmailSyncOrchestrationReader)
        {
            this.auth0EmailSyncOrchestrationReader = auth0EmailSyncOrchestrationReader;
        }

        #endregion

        #region Operations

        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await auth0EmailSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<Auth0EmailSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await auth0EmailSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await auth0EmailSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The first Completed item met wins, in the order the reader returns pages and items.
        /// Example: if page one holds two orchestrations that are not Completed followed by a
        /// Completed one, that third item is returned and no second page is requested.
        /// </summary>
        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationGetLastSucessfulQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null for the first page request; after that it holds the token returned by the
            // previous page.
            string continuationToken = null;
            while (true)
            {
                // Each request asks for at most five items. The scan stops at the first Completed
                // one, so a match early in the results costs only a single small page.
                const int maxItemCount = 5;
                var page = await HandleAsync(new OrchestrationSequentialGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = maxItemCount
                    }
                })
                .ConfigureAwait(false);

                // A null or empty Items list does not end the search; the loop still follows the
                // continuation token below.
                if (page.Items != null && page.Items.Any())
                {
                    foreach (var o in page.Items)
                    {
                        if (o.Status == Bratalor.Insights.Cloud.Domain.Orchestration.Models.OrchestrationStatusEnum.Completed)
                        {
                            return o;
                        }
                    }
                }
                // Only a null token ends the loop. Carrying on with a null token would request the
                // first page again and repeat forever.
                if (page.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = page.ContinuationToken;
            }
            // Reached only after every page was scanned with no Completed orchestration, including
            // when the reader returns no items at all.
            throw new ObjectNotFoundException("No successful incremental sync runs were found");
        }

        #endregion
    }
}
