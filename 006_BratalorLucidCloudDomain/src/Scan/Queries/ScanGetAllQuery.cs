using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

/// <summary>
/// Scans of an account, newest first, in pages unless Paged is false.
/// </summary>
[Identifier("Scans")]
public class ScanGetAllQuery
{
    public ScanGetAllQuery()
    {
        Paged = true;
    }

    public PageParametersModel PageParameters { get; set; }

    [Identifier("Accounts")]
    public string AccountId { get; set; }

    public string ClientId { get; set; }

    public DateTime? CreatedOnOrAfter { get; set; }

    public DateTime? CreatedBefore { get; set; }

    public bool Paged { get; set; }
}
