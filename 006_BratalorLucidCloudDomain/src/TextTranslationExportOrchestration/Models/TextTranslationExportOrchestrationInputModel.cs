namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;

/// <summary>
/// What an export covers: one target language, the text types, optionally only some distributors, and whether machine translations are added.
/// </summary>
public class TextTranslationExportOrchestrationInputModel
{
    public string Language { get; set; }

    public IEnumerable<Bratalor.Lucid.Cloud.Domain.EnglishText.Models.EnglishTextTypeEnum> Types { get; set; }

    public IEnumerable<string> DistributorIds { get; set; }

    public bool AddMachineTranslations { get; set; }
}
