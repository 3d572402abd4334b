/*
 * Answers role sync orchestration queries. Three overloads pass straight through to the reader.
 * The fourth pages through the full listing to find a completed run, and throws when it finds
 * none.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Queries;

public class RoleSyncOrchestrationQueryHandler : IRoleSyncOrchestrationQueryHandler
{
    private readonly IRoleSyncOrchestrationReader roleSyncOrchestrationReader;

    public RoleSyncOrchestrationQueryHandler(IRoleSyncOrchestrationReader roleSyncOrchestrationReader)
    {
        this.roleSyncOrchestrationReader = roleSyncOrchestrationReader;
    }

    public async Task<RoleSyncOrchestrationModel?> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        return await roleSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<RoleSyncOrchestrationModel>?> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
    {
        return await roleSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<RoleSyncOrchestrationModel?> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
    {
        return await roleSyncOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Reads pages of five from the start of the listing and returns the first item whose status is
    /// Completed. Which run is "last" therefore depends on the order in which the reader lists
    /// runs.
    /// </summary>
    public async Task<RoleSyncOrchestrationModel?> HandleAsync(RoleSyncOrchestrationGetLastSucessfulQuery query, CancellationToken cancellationToken = default)
    {
        string? continuationToken = null;
        while (true)
        {
            var result = await this.HandleAsync(new OrchestrationSequentialGetAllQuery
            {
                PageParameters = new()
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 5
                }
            }, cancellationToken).ConfigureAwait(false);
            // An empty page does not end the search; only a missing continuation token stops the
            // loop.
            if (result?.Items != null && result.Items.Any())
            {
                foreach (var item in result.Items)
                {
                    if (item.Status == OrchestrationStatusEnum.Completed)
                    {
                        return item;
                    }
                }
            }

            // If the listing is exhausted without a match, control falls out of the loop.
            if (result!.ContinuationToken == null)
            {
                break;
            }

            continuationToken = result.ContinuationToken;
        }

        // Finding no match ends in an exception rather than null, so callers must catch
        // ObjectNotFoundException.
        throw new ObjectNotFoundException("No successful incremental sync runs were found");
    }
}
