/*
 * Provides the scan result repository, taking storage behaviour from AggregateRepository over
 * LucidStore, and an id generator whose sequence is scoped to one account.
 */
using Bratalor.Lucid.Cloud.Domain.ScanResult.Aggregate;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Commands;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.ScanResult;

public class ScanResultRepository : AggregateRepository<ScanResultIdentifier, ScanResultAggregate, ScanResultModel>, IScanResultRepository
{
    public ScanResultRepository(LucidStore store)
        : base(store)
    {
    }
}

public class ScanResultIdGenerator : IScanResultIdGenerator
{
    private readonly IdSequence ids;

    public ScanResultIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// For example, account 42 draws from "Accounts/42/ScanResults", so scan result ids count up
    /// per account and apart from scan ids.
    /// </summary>
    public Task<string> GetNextIdAsync(string accountId, CancellationToken cancellationToken = default) => ids.NextAsync($"Accounts/{accountId}/ScanResults");
}
