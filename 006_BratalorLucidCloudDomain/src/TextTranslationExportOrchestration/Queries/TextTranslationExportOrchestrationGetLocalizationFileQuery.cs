using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Queries;

/// <summary>
/// The file an export run wrote.
/// </summary>
public class TextTranslationExportOrchestrationGetLocalizationFileQuery
{
    [Identifier("TextTranslationExportOrchestrations")]
    public string Id { get; set; }
}
