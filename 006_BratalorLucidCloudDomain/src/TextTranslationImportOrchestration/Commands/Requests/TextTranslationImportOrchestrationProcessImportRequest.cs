using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationImportOrchestration.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class TextTranslationImportOrchestrationProcessImportRequest : IAggregateRequest
{
}
