/*
 * Provides the scan repository over LucidStore and a scan id generator whose sequence is scoped to
 * one account.
 */
using Bratalor.Lucid.Cloud.Domain.Scan.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Scan.Commands;
using Bratalor.Lucid.Cloud.Domain.Scan.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Scan;

public class ScanRepository : AggregateRepository<ScanIdentifier, ScanAggregate, ScanModel>, IScanRepository
{
    public ScanRepository(LucidStore store)
        : base(store)
    {
    }
}

public class ScanIdGenerator : IScanIdGenerator
{
    private readonly IdSequence ids;

    public ScanIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// The key embeds the account id, so account 42 draws from "Accounts/42/Scans" and each account
    /// numbers its scans separately.
    /// </summary>
    public Task<string> GetNextIdAsync(string accountId, CancellationToken cancellationToken = default) => ids.NextAsync($"Accounts/{accountId}/Scans");
}
