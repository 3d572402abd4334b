namespace Bratalor.Lucid.Cloud.Domain.Indication.Models;

/// <summary>
/// The short form of a indication.
/// </summary>
public class IndicationSummaryModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }
}
