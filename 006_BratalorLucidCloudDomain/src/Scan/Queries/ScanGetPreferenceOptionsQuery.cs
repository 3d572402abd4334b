using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

/// <summary>
/// The regions, categories and groups a client can choose for a scan.
/// </summary>
public class ScanGetPreferenceOptionsQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    [Required]
    public string ClientId { get; set; }

    [Required]
    public string DistributorId { get; set; }
}
