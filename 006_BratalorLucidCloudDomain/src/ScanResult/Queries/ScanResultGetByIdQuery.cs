/*
 * Query for one scan result by account id and scan result id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Queries;

public class ScanResultGetByIdQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    [Identifier("ScanResults")]
    public string Id { get; set; }
}
