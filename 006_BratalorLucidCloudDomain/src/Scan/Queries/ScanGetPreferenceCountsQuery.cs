using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

/// <summary>
/// How many products and services a set of scan preferences leaves.
/// </summary>
public class ScanGetPreferenceCountsQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    [Required]
    public string ClientId { get; set; }

    [Required]
    public ScanPreferencesModel ScanPreferences { get; set; }
}
