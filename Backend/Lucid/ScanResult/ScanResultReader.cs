/*
 * Reads a single scan result by id from LucidStore through QueryFilter.GetById; no list query is
 * handled here.
 */
using Bratalor.Lucid.Cloud.Domain.ScanResult.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.ScanResult;

public class ScanResultReader : IScanResultReader
{
    private readonly LucidStore store;

    public ScanResultReader(LucidStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The result is wrapped in a completed task, so the cancellation token has no effect.
    /// </summary>
    public Task<ScanResultModel> HandleAsync(ScanResultGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ScanResultModel>(store, query));
}
