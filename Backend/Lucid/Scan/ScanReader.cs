using Bratalor.Lucid.Cloud.Domain.Scan.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Scan;

/// <summary>An account's scans, newest first (the last scan is the first item).</summary>
public class ScanReader : IScanReader
{
    private readonly LucidStore store;

    public ScanReader(LucidStore store)
    {
        this.store = store;
    }

    public Task<ScanModel> HandleAsync(ScanGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ScanModel>(store, query));

    public Task<PagedResult<ScanModel>> HandleAsync(ScanGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<ScanModel>(store, query, order: Newest));

    /// <summary>The ids of the clients with a scan, each once, the most recently scanned first.</summary>
    public Task<PagedResult<string>> HandleAsync(ScanGetAllClientIdsQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Page(Newest(LucidQuery.Models<ScanModel>(store, query)).Select(s => s.ClientId).Distinct().ToList(), query.PageParameters));

    private static IEnumerable<ScanModel> Newest(IEnumerable<ScanModel> scans) => scans.OrderByDescending(LucidQuery.Created);
}
