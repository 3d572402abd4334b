using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

/// <summary>
/// One scan of an account.
/// </summary>
public class ScanGetByIdQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    [Identifier("Scans")]
    public string Id { get; set; }
}
