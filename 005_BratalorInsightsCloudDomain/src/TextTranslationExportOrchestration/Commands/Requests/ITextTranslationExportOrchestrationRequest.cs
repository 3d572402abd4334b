using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a TextTranslationExportOrchestrationCommand can carry.
    /// </summary>
    public interface ITextTranslationExportOrchestrationRequest : IAggregateRequest
    {
    }
}
