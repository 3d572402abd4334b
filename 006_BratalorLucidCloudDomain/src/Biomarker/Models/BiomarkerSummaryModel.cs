namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Models;

/// <summary>
/// SHELL
/// </summary>
public class BiomarkerSummaryModel
{
}
