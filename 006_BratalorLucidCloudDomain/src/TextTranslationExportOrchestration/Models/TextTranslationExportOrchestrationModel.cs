using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;

/// <summary>
/// A run that writes the translation file of one language.
/// </summary>
public class TextTranslationExportOrchestrationModel : OrchestrationModel
{
    public TextTranslationExportOrchestrationInputModel Input { get; set; }

    public TextTranslationExportOrchestrationProgressModel Progress { get; set; }
}
