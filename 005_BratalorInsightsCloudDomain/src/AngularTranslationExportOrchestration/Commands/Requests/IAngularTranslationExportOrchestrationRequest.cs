using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationExportOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AngularTranslationExportOrchestrationCommand can carry.
    /// </summary>
    public interface IAngularTranslationExportOrchestrationRequest : IAggregateRequest
    {
    }
}
