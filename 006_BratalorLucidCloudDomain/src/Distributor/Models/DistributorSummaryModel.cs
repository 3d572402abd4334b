namespace Bratalor.Lucid.Cloud.Domain.Distributor.Models;

/// <summary>
/// The short form of a distributor.
/// </summary>
public class DistributorSummaryModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Abbreviation { get; set; }

    public bool Archived { get; set; }

    public bool Published { get; set; }
}
