using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries;

/// <summary>
/// Query for getting a distributor id by name from the cache.
/// </summary>
public class ChargifyLucidDistributorGetIdByNameFromCacheQuery
{
    /// <summary>
    /// Name.
    /// </summary>
    [Required]
    public string Name { get; set; }
}
