/*
 * Answers sync orchestration queries. The by-id, paged-list and last-run queries pass straight to
 * the reader. The last-successful lookup walks the paged list itself, five runs per page,
 * following continuation tokens until none remain, and returns the first run whose status is
 * Completed.
 */
namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Queries;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

public class SalesforcePartnerSyncOrchestrationQueryHandler : ISalesforcePartnerSyncOrchestrationQueryHandler
{
    private readonly ISalesforcePartnerSyncOrchestrationReader salesforcePartnerSyncOrchestrationReader;

    public SalesforcePartnerSyncOrchestrationQueryHandler(ISalesforcePartnerSyncOrchestrationReader salesforcePartnerSyncOrchestrationReader)
    {
        this.salesforcePartnerSyncOrchestrationReader = salesforcePartnerSyncOrchestrationReader;
    }

    public async Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        return await salesforcePartnerSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<SalesforcePartnerSyncOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
    {
        return await salesforcePartnerSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
    {
        return await salesforcePartnerSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// finds the last run that completed successfully (used by the incremental sync)
    /// because the newest run is often a still-running backfill loop, or a run that failed
    /// with an error which would hide the most recent useful run</summary>
    /// <param name="query">the query</param>
    /// <param name="cancellationToken">the cancellation token</param>
    /// <returns>the last successful orchestration</returns>
    public async Task<SalesforcePartnerSyncOrchestrationModel> HandleAsync(SalesforcePartnerSyncOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
    {
        string continuationToken = null;
        do
        {
            // Calls this class's own paged overload, so runs are checked in whatever order the
            // reader returns them.
            var pagedResult = await HandleAsync(new OrchestrationSequentialGetAllQuery
            {
                PageParameters = new PageParametersModel { ContinuationToken = continuationToken, MaxItemCount = 5 }
            }, cancellationToken).ConfigureAwait(false);

            // An empty page that still carries a token leads on to the next page.
            if (pagedResult.Items != null && pagedResult.Items.Any())
            {
                foreach (var item in pagedResult.Items)
                {
                    // Example: if the first page holds Running, Failed, Completed, Completed and
                    // Running, the third item is returned and no further page is read.
                    if (item.Status == OrchestrationStatusEnum.Completed)
                    {
                        return item;
                    }
                }
            }

            continuationToken = pagedResult.ContinuationToken;
        } while (continuationToken != null);

        // Reached only when every page has been read without a Completed run, including when the
        // list is empty.
        throw new ObjectNotFoundException("No successful incremental sync runs were found");
    }
}
