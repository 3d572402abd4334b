using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AngularTranslationImportOrchestrationCommand can carry.
    /// </summary>
    public interface IAngularTranslationImportOrchestrationRequest : IAggregateRequest
    {
    }
}
