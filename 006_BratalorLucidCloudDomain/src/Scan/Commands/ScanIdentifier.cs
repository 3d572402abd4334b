/*
 * Identifies one scan by account id and scan id, with an optional ETag. The parameterless
 * constructor sets none of them, and ScanCommandHandler later assigns Id on create and clears ETag
 * on changes.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Commands;

public class ScanIdentifier : AggregateIdentifier
{
    public ScanIdentifier()
    {
    }

    public ScanIdentifier(string accountId, string id)
    {
        this.AccountId = accountId;
        this.Id = id;
    }

    public ScanIdentifier(string accountId, string id, string eTag)
    {
        this.AccountId = accountId;
        this.Id = id;
        this.ETag = eTag;
    }

    [Identifier("Accounts")]
    public string AccountId { get; set; }

    [Identifier("Scans")]
    public override sealed string Id { get; set; }
}
