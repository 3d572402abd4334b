/*
 * Answers queries about sync runs. The three framework queries pass straight to the reader. The
 * last-successful query pages through all runs five at a time, in the order the reader returns
 * them, and returns the first run with Success status. If no page holds one, it throws
 * ObjectNotFoundException.
 */
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Queries
{
    public class Auth0EmailSyncOrchestrationQueryHandler : IAuth0EmailSyncOrchestrationQueryHandler
    {
        private readonly IAuth0EmailSyncOrchestrationReader auth0EmailSyncOrchestrationReader;

        public Auth0EmailSyncOrchestrationQueryHandler(IAuth0EmailSyncOrchestrationReader auth0EmailSyncOrchestrationReader)
        {
            this.auth0EmailSyncOrchestrationReader = auth0EmailSyncOrchestrationReader;
        }

        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await auth0EmailSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<ZettaVision.CloudCore.Domain.PagedResult<Auth0EmailSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await auth0EmailSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await auth0EmailSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Returns the first Success run found while paging and reads no more pages once it has
        /// one.
        /// </summary>
        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            do
            {
                // A new query is built for each page; only the continuation token differs between
                // them.
                var queryModel = new OrchestrationSequentialGetAllQuery()
                {
                    PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel()
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 5
                    }
                };

                var orchestrations = await this.HandleAsync(queryModel, cancellationToken).ConfigureAwait(false);
                // Items may be null or empty. Either case skips to the token check, so an empty
                // page that has a token still moves on.
                if (orchestrations.Items?.Any() ?? false)
                {
                    foreach (var orchestration in orchestrations.Items)
                    {
                        // Runs with any other status are passed over.
                        if (orchestration.Status == ZettaVision.CloudCore.Domain.Orchestration.Models.OrchestrationStatusEnum.Success)
                        {
                            return orchestration;
                        }
                    }
                }

                // No token means the reader has no more pages, so the loop exits to the throw
                // below.
                if (orchestrations.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = orchestrations.ContinuationToken;
            } while (true);

            // Also thrown when there are no runs at all, so callers get one exception for both
            // cases.
            throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException("No successful incremental sync runs were found");
        }
    }
}
