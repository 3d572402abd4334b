using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

/// <summary>
/// How many products a region, categories and product groups leave for a client.
/// </summary>
public class ScanGetProductCountQuery
{
    [Identifier("Accounts")]
    public string AccountId { get; set; }

    [Required]
    public string ClientId { get; set; }

    [Required]
    public string DistributorId { get; set; }

    public string DistributorRegionId { get; set; }

    public IEnumerable<string> DistributorCategoryIds { get; set; }

    public IEnumerable<string> AccountProductGroupIds { get; set; }
}
