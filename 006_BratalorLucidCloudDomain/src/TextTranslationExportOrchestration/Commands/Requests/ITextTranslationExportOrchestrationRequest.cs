using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands.Requests;

/// <summary>
/// Marks the requests that TextTranslationExportOrchestration commands carry.
/// </summary>
public interface ITextTranslationExportOrchestrationRequest : IAggregateRequest
{
}
