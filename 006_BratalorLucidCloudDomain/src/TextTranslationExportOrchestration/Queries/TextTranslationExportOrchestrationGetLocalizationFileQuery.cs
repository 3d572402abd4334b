namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Queries;

/// <summary>
/// SHELL
/// </summary>
public class TextTranslationExportOrchestrationGetLocalizationFileQuery
{
}
