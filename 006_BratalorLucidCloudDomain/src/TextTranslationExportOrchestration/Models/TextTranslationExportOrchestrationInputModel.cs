namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;

/// <summary>
/// SHELL
/// </summary>
public class TextTranslationExportOrchestrationInputModel
{
}
