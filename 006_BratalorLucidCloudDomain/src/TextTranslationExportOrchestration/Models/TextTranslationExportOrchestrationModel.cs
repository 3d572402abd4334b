using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;

/// <summary>
/// SHELL
/// </summary>
public class TextTranslationExportOrchestrationModel : OrchestrationModel
{
}
