/*
 * Answers the three orchestration queries for virtual item import runs: by id, as a page, and the
 * last one. Each query goes unchanged to the run reader, and its result is returned as it is. No
 * checks, caching or mapping happen here, so the reader decides what a missing id or an empty page
 * yields.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemImportOrchestration.Queries;

public class VirtualItemImportOrchestrationQueryHandler : IVirtualItemImportOrchestrationQueryHandler
{
    /// <summary>
    /// The only dependency; every query is answered by this reader.
    /// </summary>
    private readonly IVirtualItemImportOrchestrationReader virtualItemImportOrchestrationReader;

    public VirtualItemImportOrchestrationQueryHandler(IVirtualItemImportOrchestrationReader virtualItemImportOrchestrationReader)
    {
        this.virtualItemImportOrchestrationReader = virtualItemImportOrchestrationReader;
    }

    public async Task<VirtualItemImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        return await virtualItemImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<PagedResult<VirtualItemImportOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
    {
        return await virtualItemImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    public async Task<VirtualItemImportOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
    {
        return await virtualItemImportOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }
}
