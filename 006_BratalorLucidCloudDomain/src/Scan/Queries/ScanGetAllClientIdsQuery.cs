using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

/// <summary>
/// The ids of the clients that have scans in an account.
/// </summary>
[Identifier("Scans")]
public class ScanGetAllClientIdsQuery
{
    public ScanGetAllClientIdsQuery()
    {
        Paged = true;
    }

    public PageParametersModel PageParameters { get; set; }

    [Identifier("Accounts")]
    public string AccountId { get; set; }

    public bool Paged { get; set; }
}
