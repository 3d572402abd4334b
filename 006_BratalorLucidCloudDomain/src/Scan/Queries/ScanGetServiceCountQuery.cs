using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

/// <summary>
/// How many services the service groups leave.
/// </summary>
public class ScanGetServiceCountQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    public IEnumerable<string> AccountServiceGroupIds { get; set; }
}
