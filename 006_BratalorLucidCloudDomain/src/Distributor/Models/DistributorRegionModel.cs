namespace Bratalor.Lucid.Cloud.Domain.Distributor.Models;

/// <summary>
/// A region a distributor sells in.
/// </summary>
public class DistributorRegionModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public bool Archived { get; set; }
}
