using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationImportOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a TextTranslationImportOrchestrationCommand can carry.
    /// </summary>
    public interface ITextTranslationImportOrchestrationRequest : IAggregateRequest
    {
    }
}
