/*
 * Answers cache orchestration queries. The by-id, get-all and get-last queries pass straight
 * through to the injected reader, while the last-successful query is built on the get-all
 * overload. That search pages through orchestrations five at a time, following continuation
 * tokens. It returns the first model whose status is Succeeded, in the order the reader yields
 * them. If the pages run out without a match, it throws ObjectNotFoundException.
 */
using System.Diagnostics.CodeAnalysis;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Queries;

[SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Query not required to be argument checked")]
public class CacheOrchestrationQueryHandler : ICacheOrchestrationQueryHandler
{
    private readonly ICacheOrchestrationReader cacheOrchestrationReader;

    public CacheOrchestrationQueryHandler(ICacheOrchestrationReader cacheOrchestrationReader)
    {
        this.cacheOrchestrationReader = cacheOrchestrationReader;
    }

    public async Task<CacheOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        return await cacheOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<CacheOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
    {
        return await cacheOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<CacheOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
    {
        return await cacheOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<CacheOrchestrationModel> HandleAsync(CacheOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default)
    {
        string continuationToken = null;
        while(true)
        {
            // The page size is fixed at five, and the first pass sends a null continuation token.
            var page = await HandleAsync(new OrchestrationSequentialGetAllQuery { PageParameters = new() {ContinuationToken = continuationToken, MaxItemCount = 5}}, cancellationToken).ConfigureAwait(false);

            // A null or empty page does not end the search, so the loop stops only on a match or
            // when no token comes back.
            if(page.Items is not null && page.Items.Any())
                foreach(var cacheOrchestrationModel in page.Items)
                    if(cacheOrchestrationModel.Status == OrchestrationStatusEnum.Succeeded)
                        return cacheOrchestrationModel;

            // A null token means there are no further pages to fetch; this is the only exit that
            // does not return a model.
            if(page.ContinuationToken == null)
                break;
            continuationToken = page.ContinuationToken;
        }

        // Reached only after every page has been scanned without finding a Succeeded status.
        throw new ObjectNotFoundException("No successful incremental sync runs were found");
    }
}
