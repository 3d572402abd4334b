/*
 * Locates a scan result by its owning account id and its own id, with an optional ETag. The two
 * ids are tagged with Identifier attributes for Accounts and ScanResults respectively.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Commands;

public class ScanResultIdentifier : AggregateIdentifier
{
    public ScanResultIdentifier()
    {
    }

    public ScanResultIdentifier(string accountId, string id)
    {
        AccountId = accountId;
        Id = id;
    }

    public ScanResultIdentifier(string accountId, string id, string eTag)
    {
        AccountId = accountId;
        Id = id;
        ETag = eTag;
    }

    [Identifier("Accounts")]
    public string AccountId { get; set; } = null!;

    [Identifier("ScanResults")]
    public sealed override string Id { get; set; } = null!;
}
