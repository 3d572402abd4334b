using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a EnglishTextSyncOrchestrationCommand can carry.
    /// </summary>
    public interface IEnglishTextSyncOrchestrationRequest : IAggregateRequest
    {
    }
}
