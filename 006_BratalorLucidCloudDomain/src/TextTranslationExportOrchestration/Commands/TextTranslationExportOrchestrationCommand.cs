using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands;

/// <summary>
/// Wraps a TextTranslationExportOrchestration request with its identifier and the acting user.
/// </summary>
public class TextTranslationExportOrchestrationCommand<T> : AggregateCommand<TextTranslationExportOrchestrationIdentifier, T>
    where T : IAggregateRequest
{
    public TextTranslationExportOrchestrationCommand(TextTranslationExportOrchestrationIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
