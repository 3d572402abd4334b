namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Models;

/// <summary>
/// The short form of a biomarker.
/// </summary>
public class BiomarkerSummaryModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }
}
