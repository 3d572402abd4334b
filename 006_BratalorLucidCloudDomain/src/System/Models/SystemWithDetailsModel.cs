namespace Bratalor.Lucid.Cloud.Domain.System.Models;

/// <summary>
/// A body system with its biomarkers.
/// </summary>
public class SystemWithDetailsModel
{
    public SystemModel System { get; set; }

    public IEnumerable<Bratalor.Lucid.Cloud.Domain.Biomarker.Models.BiomarkerSummaryModel> Biomarkers { get; set; }
}
